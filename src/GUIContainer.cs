/*
 * Keeps the time label's color tied to the options color scheme, applying it in Awake and on each
 * scheme change until OnDestroy unsubscribes, and registers its object with DynamicObjects in
 * Start.
 */
using UnityEngine;

public class GUIContainer : Singleton<GUIContainer>
{
	public GUIText TimeLabel;
	public PlayerLabels[] PlayerLabels;

	protected void Awake()
	{
		OptionsManager.OnColorSchemeChanged += SetColorScheme;	
		SetColorScheme(OptionsManager.GetActiveColor(), OptionsManager.GetInactiveColor(), OptionsManager.GetShadowColor(), OptionsManager.GetBackgroundColor());
	}

	protected void OnDestroy()
	{
		OptionsManager.OnColorSchemeChanged -= SetColorScheme;
	}

	public void SetColorScheme(Color active, Color inactive, Color shadow, Color background)
	{
		TimeLabel.color = inactive.WithAlpha(TimeLabel.color.a);
	}

	void Start () 
	{
		DynamicObjects.AddGUI(this.gameObject);
	}

}

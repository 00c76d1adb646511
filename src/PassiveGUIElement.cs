/*
 * Keeps a GUIText in the inactive colour of the current scheme while preserving its alpha. The
 * colour is applied on Awake and again on each scheme change, and the subscription ends on
 * destroy.
 */
using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class PassiveGUIElement : MonoBehaviourExtended {
	
	protected void Awake() {
		OptionsManager.OnColorSchemeChanged += SetColorScheme;
		SetColorScheme(OptionsManager.GetActiveColor(), OptionsManager.GetInactiveColor(), OptionsManager.GetShadowColor(), OptionsManager.GetBackgroundColor());
	}
	
	protected void OnDestroy() {
		OptionsManager.OnColorSchemeChanged -= SetColorScheme;
	}
	
	public void SetColorScheme(Color active, Color inactive, Color shadow, Color background) {
		GetComponent<GUIText>().color = inactive.WithAlpha(GetComponent<GUIText>().color.a);
	}
}

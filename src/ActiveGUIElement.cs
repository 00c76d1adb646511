/*
 * Shows this object's GUIText in the active color of the current color scheme. It applies the
 * scheme once in Awake and again on each OptionsManager.OnColorSchemeChanged event until OnDestroy
 * unsubscribes.
 */
using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class ActiveGUIElement : MonoBehaviourExtended
{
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
        // Only the color's RGB follows the scheme; the text's existing alpha is kept, so fades set
        // elsewhere survive a scheme change.
        GetComponent<GUIText>().color = active.WithAlpha(GetComponent<GUIText>().color.a);
    }
}

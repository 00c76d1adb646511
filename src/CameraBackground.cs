/*
 * Keeps the camera's clear color in step with the options' background color. It applies the color
 * once on Awake and again on each scheme change, until the object is destroyed.
 */
using UnityEngine;

public class CameraBackground : MonoBehaviourExtended 
{
    public Camera Camera;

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
        // Only the RGB channels follow the scheme; the camera's existing alpha is kept.
        Camera.backgroundColor = background.WithAlpha(Camera.backgroundColor.a);
	}
}

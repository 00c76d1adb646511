/*
 * Shows a fading progress overlay while the menu-open input is held, and opens the menu once that
 * progress reaches 1. Awake subscribes to color-scheme changes and applies the current scheme
 * straight away. OnDestroy unsubscribes so the static event stops calling into a destroyed object.
 * Update reads InputManager.GetMenuProgress each frame while the menu is not accepting input, and
 * picks one of three outcomes: open the menu, show and stretch the bar, or fade everything out.
 */
using UnityEngine;

public class MenuOpenProgress : MonoBehaviourExtended
{
    public GUIText ProgressText;
    public GUITexture ProgressForeground;
    public GUITexture ProgressBackground;
    public GUITexture Background;

    bool isVisible;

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
        // Each element keeps its current alpha, so a scheme change during a fade does not reset
        // its opacity.
        ProgressText.color = inactive.WithAlpha(ProgressText.color.a);
        ProgressForeground.color = inactive.WithAlpha(ProgressForeground.color.a);
        ProgressBackground.color = inactive.WithAlpha(ProgressBackground.color.a);
        Background.color = background.WithAlpha(Background.color.a);
    }

    void Update()
    {
        if (!Menu.IsAcceptingInput && InputManager.GetMenuProgress() >= 1)
        {
            Menu.Enable();
        }
        else if (!Menu.IsAcceptingInput && InputManager.GetMenuProgress() > 0.1f)
        {
            // The flag makes the fade-in tweens start once per appearance instead of being
            // restarted every frame.
            if (!isVisible)
            {
                isVisible = true;
                iTween.FadeTo(ProgressText.gameObject, 1.0f, 0.25f);
                iTween.FadeTo(ProgressForeground.gameObject, 0.25f, 0.25f);
                iTween.FadeTo(ProgressBackground.gameObject, 0.5f, 0.25f);
                iTween.FadeTo(Background.gameObject, 0.43137254901960784f, 0.25f);
            }

            // The bar's width is the background width scaled by progress, e.g. 200 px × 0.5 gives
            // a 100 px bar.
            ProgressForeground.pixelInset = new Rect(ProgressForeground.pixelInset.x, ProgressForeground.pixelInset.y, ProgressBackground.pixelInset.width * InputManager.GetMenuProgress(), ProgressForeground.pixelInset.height);
        }
        else if (isVisible)
        {
            isVisible = false;
            iTween.FadeTo(gameObject, 0, 0.25f);
        }
    }
}

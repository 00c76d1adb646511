using UnityEngine;

/// <summary>
/// Fades the colour of the GUITexture beside it over time. A new fade replaces the running one;
/// subclasses that override Update must call base.Update.
/// </summary>
public class GuiTextureFader : MonoBehaviourExtended
{
    private Color fadeFrom;

    private Color fadeTo;

    private float fadeDuration;

    private float fadeTime;

    private bool fading;

    public Color Color
    {
        get { return GetComponent<GUITexture>().color; }
        set { GetComponent<GUITexture>().color = value; }
    }

    /// <summary>
    /// Stops the running fade where it is.
    /// </summary>
    public void AbortFade()
    {
        fading = false;
    }

    /// <summary>
    /// Fades only the alpha; the colour stays as it is now.
    /// </summary>
    public void Fade(float fromAlpha, float toAlpha, float duration)
    {
        Fade(this.Color.WithAlpha(fromAlpha), this.Color.WithAlpha(toAlpha), duration);
    }

    /// <summary>
    /// Starts at from at once and reaches to after duration seconds; a duration of 0 or less sets
    /// to at once.
    /// </summary>
    public void Fade(Color from, Color to, float duration)
    {
        fadeFrom = from;
        fadeTo = to;
        fadeDuration = duration;
        fadeTime = 0f;

        if (duration > 0f)
        {
            this.Color = from;
            fading = true;
        }
        else
        {
            this.Color = to;
            fading = false;
        }
    }

    protected virtual void Update()
    {
        if (fading)
        {
            fadeTime += Time.deltaTime;

            float t = Mathf.Clamp01(fadeTime / fadeDuration);
            this.Color = UnityEngine.Color.Lerp(fadeFrom, fadeTo, t);

            if (t >= 1f)
            {
                fading = false;
            }
        }
    }
}

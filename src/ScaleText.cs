using UnityEngine;

/// <summary>
/// Wraps the GUIText beside it. Font sizes are given for the default resolution
/// (Globals.DefaultResWidth/Height) and scaled with the screen height, so a text keeps its share of
/// the screen at any resolution. fontSize reads and writes that unscaled size; the GUIText holds
/// the scaled one.
/// </summary>
[RequireComponent(typeof(GUIText))]
public class ScaleText : MonoBehaviourExtended
{
    private GUIText textElement;

    private bool textElementFound;

    /// <summary>
    /// -1 until it is read from the GUIText. 0 means the font's default size, which is not scaled.
    /// </summary>
    private int baseFontSize = -1;

    private int scaledForHeight;

    /// <summary>
    /// Looked up once, on first use, as other scripts may reach this text before its Awake. Once
    /// found it stays readable after the object is destroyed, e.g. for a projectile still flying
    /// to a removed word (CharProjectileToWord).
    /// </summary>
    public GUIText GUIText
    {
        get
        {
            if (!textElementFound)
            {
                textElement = GetComponent<GUIText>();
                textElementFound = true;
            }
            return textElement;
        }
    }

    public string text
    {
        get { return GUIText.text; }
        set { GUIText.text = value; }
    }

    public Color color
    {
        get { return GUIText.color; }
        set { GUIText.color = value; }
    }

    public int fontSize
    {
        get
        {
            readBaseFontSize();
            return baseFontSize;
        }
        set
        {
            baseFontSize = value;
            applyScale();
        }
    }

    public Vector2 pixelOffset
    {
        get { return GUIText.pixelOffset; }
        set { GUIText.pixelOffset = value; }
    }

    /// <summary>
    /// Shows or hides the text itself, not just this wrapper.
    /// </summary>
    public new bool enabled
    {
        get { return GUIText.enabled; }
        set { GUIText.enabled = value; }
    }

    void Awake()
    {
        readBaseFontSize();
        applyScale();
    }

    void Update()
    {
        // Follows resolution changes.
        if (scaledForHeight != Screen.height)
        {
            applyScale();
        }
    }

    public bool HitTest(Vector3 screenPosition)
    {
        return GUIText.HitTest(screenPosition);
    }

    public Rect GetScreenRect()
    {
        return GUIText.GetScreenRect();
    }

    /// <summary>
    /// The pixel rect the given text would take with this text's font, size and style.
    /// </summary>
    public Rect GetScreenRect(string text)
    {
        return GUIManager.GetScreenRect(GUIText, text);
    }

    /// <summary>
    /// The width of the current text in pixels.
    /// </summary>
    public float GetWidth()
    {
        return GetScreenRect().width;
    }

    /// <summary>
    /// A highlighted text is drawn bold. The text itself is left alone, as callers read it back.
    /// </summary>
    public void SetHighlighted(bool highlighted)
    {
        GUIText.fontStyle = highlighted ? FontStyle.Bold : FontStyle.Normal;
    }

    private void readBaseFontSize()
    {
        if (baseFontSize < 0)
        {
            baseFontSize = GUIText.fontSize;
        }
    }

    /// <summary>
    /// E.g. size 20 at a screen height of 864 instead of 576 becomes 30.
    /// </summary>
    private void applyScale()
    {
        scaledForHeight = Screen.height;

        if (baseFontSize > 0)
        {
            GUIText.fontSize = Mathf.Max(1, Mathf.RoundToInt(1.0f * baseFontSize * Screen.height / Globals.DefaultResHeight));
        }
    }
}

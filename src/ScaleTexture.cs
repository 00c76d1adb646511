using UnityEngine;

/// <summary>
/// A GUITexture that grows around its centre while highlighted, e.g. the field of the word the
/// local player is typing.
/// </summary>
[RequireComponent(typeof(GUITexture))]
public class ScaleTexture : MonoBehaviourExtended
{
    /// <summary>
    /// Size while highlighted, as a multiple of the normal size.
    /// </summary>
    public float HighlightScale = 1.2f;

    private bool highlighted;

    private Rect normalInset;

    /// <summary>
    /// Only a real change touches the texture, so it may be called every frame.
    /// </summary>
    public void SetHighlighted(bool highlighted)
    {
        if (this.highlighted == highlighted)
        {
            return;
        }

        this.highlighted = highlighted;

        GUITexture texture = GetComponent<GUITexture>();
        if (highlighted)
        {
            normalInset = texture.pixelInset;

            float width = normalInset.width * HighlightScale;
            float height = normalInset.height * HighlightScale;
            texture.pixelInset = new Rect(normalInset.x - (width - normalInset.width) / 2, normalInset.y - (height - normalInset.height) / 2, width, height);
        }
        else
        {
            texture.pixelInset = normalInset;
        }
    }
}

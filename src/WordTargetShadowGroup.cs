/*
 * One layer of a word's shadow. It mirrors the word's target text and both player texts into its
 * own texts, keeping its own depth, fading their colour toward the background and applying a pixel
 * offset.
 */
using UnityEngine;

public class WordTargetShadowGroup : MonoBehaviourExtended
{
    public ScaleText TargetText;

    public ScaleText[] PlayerTexts;

    public float ColorStrength = 0.2f;

    public void ShadowWordTarget(WordTarget WordTarget, Vector2 pixelOffset, bool ignorePos)
    {
        ShadowGuiText(WordTarget.TargetText, TargetText, pixelOffset, ignorePos);
        ShadowGuiText(WordTarget.PlayerTexts[0], PlayerTexts[0], pixelOffset, ignorePos);
        ShadowGuiText(WordTarget.PlayerTexts[1], PlayerTexts[1], pixelOffset, ignorePos);
    }

    void ShadowGuiText(ScaleText original, ScaleText shadow, Vector2 pixelOffset, bool ignorePos)
    {
        shadow.gameObject.transform.localPosition = new Vector3(original.gameObject.transform.localPosition.x,
            original.gameObject.transform.localPosition.y, shadow.gameObject.transform.localPosition.z);
        shadow.text = original.text;
        // With the default ColorStrength of 0.2, the shadow is 20% the original colour and 80%
        // background.
        shadow.color = Color.Lerp(OptionsManager.GetBackgroundColor(), original.color, ColorStrength);
        shadow.fontSize = original.fontSize;
        if (!ignorePos)
            shadow.pixelOffset = pixelOffset;
    }
}

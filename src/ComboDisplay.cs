/*
 * Each GUI pass writes the current combo modifier's name into this object's GUIText; a value
 * outside the four cases leaves the previous text in place.
 */
using UnityEngine;

public class ComboDisplay : MonoBehaviourExtended
{
    void OnGUI()
    {
        switch (Singleton<OptionsManager>.Instance.ComboModifier)
        {
            case ComboModifier.None: GetComponent<GUIText>().text = "None"; break;
            case ComboModifier.Weak: GetComponent<GUIText>().text = "Weak"; break;
            case ComboModifier.Medium: GetComponent<GUIText>().text = "Medium"; break;
            case ComboModifier.Strong: GetComponent<GUIText>().text = "Strong"; break;
        }
    }
}

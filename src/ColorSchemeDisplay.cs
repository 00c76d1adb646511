/*
 * Each GUI pass copies the current color scheme's name from OptionsManager into this GUIText.
 */
using UnityEngine;

public class ColorSchemeDisplay : MonoBehaviourExtended
{
    private void OnGUI()
    {
        GetComponent<GUIText>().text = Singleton<OptionsManager>.Instance.ColorSchemeName;
    }
}

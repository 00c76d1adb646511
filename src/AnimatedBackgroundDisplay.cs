/*
 * Each GUI pass writes the AnimatedBackground option, formatted by GUIManager.DisplayBool, into
 * this object's GUIText.
 */
using UnityEngine;

public class AnimatedBackgroundDisplay : MonoBehaviour
{
    private void OnGUI()
    {
        GetComponent<GUIText>().text = GUIManager.DisplayBool(Singleton<OptionsManager>.Instance.AnimatedBackground);
    }
}

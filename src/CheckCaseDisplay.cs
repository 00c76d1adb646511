/*
 * Each GUI pass shows the CheckCase option, formatted by GUIManager.DisplayBool, in this GUIText.
 */
using UnityEngine;

public class CheckCaseDisplay : MonoBehaviourExtended
{
    private void OnGUI()
    {
        GetComponent<GUIText>().text = GUIManager.DisplayBool(Singleton<OptionsManager>.Instance.CheckCase);
    }
}

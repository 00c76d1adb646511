/*
 * Each GUI pass shows the AI speed to one decimal with an "x" suffix, e.g. "1.5x".
 */
using UnityEngine;

public class OptionsGetAISpeed : MonoBehaviourExtended
{
    void OnGUI()
    {
        GetComponent<GUIText>().text = Singleton<OptionsManager>.Instance.AISpeed.ToString("F1") + "x";
    }
}

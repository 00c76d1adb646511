/*
 * Each GUI pass shows the game speed modifier to one decimal with an "x" suffix, e.g. "0.8x".
 */
using UnityEngine;

public class OptionsGetSpeedModifier : MonoBehaviourExtended
{
    void OnGUI()
    {
        GetComponent<GUIText>().text = Singleton<OptionsManager>.Instance.SpeedModifier.ToString("F1") + "x";
    }
}

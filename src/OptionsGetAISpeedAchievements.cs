/*
 * Each GUI pass shows an achievements-disabled warning, but only when achievements are supported
 * and the current AI speed is not valid for them; otherwise the text is empty.
 */
using UnityEngine;

public class OptionsGetAISpeedAchievements : MonoBehaviourExtended
{
    void OnGUI()
    {
        if (StatisticsAPIManager.AISpeedValid() || !StatisticsAPIManager.SupportsAchievements())
        {
            GetComponent<GUIText>().text = string.Empty;
        }
        else
        {
            GetComponent<GUIText>().text = "Achievements disabled!";
        }
    }
}

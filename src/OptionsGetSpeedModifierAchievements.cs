/*
 * Each GUI pass warns that achievements are disabled when they are supported but the current game
 * speed does not qualify; otherwise the text is empty.
 */
using UnityEngine;

public class OptionsGetSpeedModifierAchievements : MonoBehaviourExtended
{
    void OnGUI()
    {
        if (StatisticsAPIManager.GameSpeedValid() || !StatisticsAPIManager.SupportsAchievements())
        {
            GetComponent<GUIText>().text = string.Empty;
        }
        else
        {
            GetComponent<GUIText>().text = "Achievements disabled!";
        }
    }
}

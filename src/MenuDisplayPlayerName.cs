/*
 * Sets the label once at start to the opponent's network name or the local statistics user name,
 * with fixed fallbacks when empty.
 */
using UnityEngine;

public class MenuDisplayPlayerName : MonoBehaviourExtended
{
    public bool Other;
    public GUIText GUIText;

    // Use this for initialization
    private void Start()
    {
        if(Other)
        {
            if(IsNetworkActive)
            {
                string playerName = NetworkManager.OtherPlayerName;
                GUIText.text = (playerName != string.Empty ? playerName : "Opponent");
            }
            else
            {
                // Without an active network no opponent name is looked up.
                GUIText.text = "AI Opponent";
            }
        }
        else
        {
            string playerName = StatisticsAPIManager.GetUserName();
            GUIText.text = (playerName != string.Empty ? playerName : "You");
        }
    }
}

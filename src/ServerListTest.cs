/*
 * Draws an immediate-mode test menu. One button requests the lobby list and stores whatever array
 * the callback delivers, and each stored lobby gets a button that joins it.
 */
using UnityEngine;

// Example client to obtain the list of servers
public class ServerListTest : MonoBehaviour
{
    private ServerData[] serverList = new ServerData[0];

    private void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 150, 50), "Update Server List"))
        {
            StatisticsAPIManager.UpdateLobbies(result => this.serverList = result);
        }

        for (int i = 0; i < serverList.Length; i++)
        {
            // Buttons stack 60 pixels apart below the update button, so the first server sits at y
            // = 70.
            if (GUI.Button(new Rect(10, 10 + 60 * (i + 1), 150, 50),
                                       serverList[i].Name + " ("
                                       + serverList[i].CurrPlayers + "/"
                                       + serverList[i].MaxPlayers
                                       + ")"))
            {
                StatisticsAPIManager.JoinLobby(serverList[i]);
            }
        }
    }
}

/*
 * Marks the start of a statistics session, then loads the lobby.
 */
using UnityEngine;

public class MenuSingleplayer : MenuEntryCallback {
	
	public override void Callback() {
		StatisticsAPIManager.OnSessionStart();
		Loader.LoadLobby();
	}
}

/*
 * Disconnects while networking is active, otherwise loads the disconnected level.
 */
using UnityEngine;

public class MenuExit : MenuEntryCallback {

	public override void Callback() {
		if (IsNetworkActive) {
			NetworkManager.Disconnect();
		} else {
			Loader.LoadDisconnectedLevel();
		}
	}
}

/*
 * Refreshes the server list once on Start, and again whenever chosen.
 */
using UnityEngine;

public class MenuRefreshServerList : MenuEntryCallback {
	
	void Start() {
		Callback();
	}
	
	public override void Callback() {
		ServerListManager.Refresh();
	}
}

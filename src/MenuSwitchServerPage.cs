/*
 * Moves the server list to its next page through ServerListManager.
 */
using UnityEngine;

public class MenuSwitchServerPage : MenuEntryCallback {
	
	public override void Callback() {
		ServerListManager.SwitchPage();
	}
}

/*
 * Joins the server held by TempServer through ServerListManager and shows its name while
 * connecting or after a failure. Without a TempServer it does nothing.
 */
using UnityEngine;

public class MenuJoinTempServer : MenuEntryCallback {
	
	public GUIText WaitingText;
	
	public MenuGroup MenuGroup;
	
	public TempServer TempServer;
	
	public override void Callback() {
		if (TempServer == null) {
			return;
		}
		WaitingText.text = "Connecting to '" + TempServer.CurrentServerData.Name + "'...";
		ServerListManager.Join(TempServer.CurrentServerData);
		EffectsManager.PlayCommandHitSound(LocalPlayerId);
		Menu.AddMenuGroup(MenuGroup);
	}
	
	void OnFailedToConnect(NetworkConnectionError error) {
		WaitingText.text = "Could not connect to '" + TempServer.CurrentServerData.Name + "'.";
	}
}

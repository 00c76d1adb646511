/*
 * Connects to the typed host at Globals.Port and reports in WaitingText. The host is remembered in
 * LastIp, which pre-fills the field whenever this component is enabled.
 */
using UnityEngine;

public class MenuJoin : MenuInputCallback {
	
	public GUIText WaitingText;
	
	public MenuGroup MenuGroup;
	
	public InputField InputField;
	
	void OnEnable() {
		InputField.UpdateDefaultContent(Singleton<OptionsManager>.Instance.LastIp);
	}
	
	public override void Callback(string text) {
		// The text "l" is replaced by a fixed preset address.
		string ip = text == "l" ? "127.0.0.1" : text;
		WaitingText.text = "Connecting to '" + ip + ":" + Globals.Port + "'...";
		NetworkConnectionError error = Network.Connect(ip, Globals.Port);
		// Only immediate errors are caught here; later failures arrive through OnFailedToConnect.
		if (error != NetworkConnectionError.NoError) {
			WaitingText.text = "Could not connect to '" + ip + ":" + Globals.Port + "'.";
			EffectsManager.PlayCommandMissSound(LocalPlayerId);
		} else {
			EffectsManager.PlayCommandHitSound(LocalPlayerId);
		}
		// Stored even after a failed attempt, so a retry is pre-filled.
		Singleton<OptionsManager>.Instance.LastIp = ip;
		Menu.AddMenuGroup(MenuGroup);
	}
	
	void OnFailedToConnect(NetworkConnectionError error) {
		WaitingText.text = "Could not connect to '" + Singleton<OptionsManager>.Instance.LastIp + ":" + Globals.Port + "'.";
	}
}

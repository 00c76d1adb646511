/*
 * Sets a lobby status line on every GUI pass. Offline it is empty. A server first waits for a
 * client to connect, then for the other side to ready up, then prompts for its own ready. A client
 * only waits for the other side to ready up.
 */
using UnityEngine;

public class NetworkStatusDisplay : MonoBehaviourExtended {
	
	void OnGUI() {
		if (!IsNetworkActive) {
			this.GetComponent<GUIText>().text = string.Empty;
		} else if (HasAuthority) {
			if (!NetworkManager.IsOtherConnected()) {
				this.GetComponent<GUIText>().text = "Waiting for client to connect...";
			} else if (!NetworkManager.IsOtherReady()) {
				// A known name is shown in bold through rich text; an empty name falls back to a
				// generic wording.
				if (NetworkManager.OtherPlayerName != string.Empty) {
					this.GetComponent<GUIText>().text = "Waiting for <b>'" + NetworkManager.OtherPlayerName + "'</b> to ready up...";
				} else {
					this.GetComponent<GUIText>().text = "Waiting for client to ready up...";
				}
			} else {
				this.GetComponent<GUIText>().text = "Ready up to start the game!";
			}
		} else {
			if (!NetworkManager.IsOtherReady()) {
				if (NetworkManager.OtherPlayerName != string.Empty) {
					this.GetComponent<GUIText>().text = "Waiting for <b>'" + NetworkManager.OtherPlayerName + "'</b> to ready up...";
				} else {
					this.GetComponent<GUIText>().text = "Waiting for server to ready up...";
				}
			} else {
				this.GetComponent<GUIText>().text = "Ready up to start the game!";
			}
		}
	}
}

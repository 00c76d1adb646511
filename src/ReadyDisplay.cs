/*
 * Shows the local ready flag as text through GUIManager.DisplayBool.
 */
using UnityEngine;

public class ReadyDisplay : MonoBehaviourExtended {
	
	void OnGUI() {
		GetComponent<GUIText>().text = GUIManager.DisplayBool(NetworkManager.IsReady());
	}
}

/*
 * Shows the online statistics option as text through GUIManager.DisplayBool.
 */
using UnityEngine;

public class OnlineStatsDisplay : MonoBehaviour {
	
	void OnGUI() {
		GetComponent<GUIText>().text = GUIManager.DisplayBool(Singleton<OptionsManager>.Instance.OnlineStats);
	}
}

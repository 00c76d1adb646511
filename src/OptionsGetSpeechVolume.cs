/*
 * Shows the speech volume as a rounded percent, so 0.756 appears as "76%".
 */
using UnityEngine;

public class OptionsGetSpeechVolume : MonoBehaviourExtended {
	
	void OnGUI() {
		GetComponent<GUIText>().text = Mathf.Round(Singleton<OptionsManager>.Instance.VolumeSpeech * 100) + "%";
	}
}

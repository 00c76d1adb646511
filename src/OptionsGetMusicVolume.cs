/*
 * Shows the music volume as a rounded percent, so 0.756 appears as "76%".
 */
using UnityEngine;

public class OptionsGetMusicVolume : MonoBehaviourExtended {
	
	void OnGUI() {
		GetComponent<GUIText>().text = Mathf.Round(Singleton<OptionsManager>.Instance.VolumeMusic * 100) + "%";
	}
}

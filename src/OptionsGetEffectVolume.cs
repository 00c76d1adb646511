/*
 * Shows the effects volume as a rounded percent, so 0.756 appears as "76%".
 */
using UnityEngine;

public class OptionsGetEffectVolume : MonoBehaviourExtended {
	
	void OnGUI() {
		GetComponent<GUIText>().text = Mathf.Round(Singleton<OptionsManager>.Instance.VolumeEffects * 100) + "%";
	}
}

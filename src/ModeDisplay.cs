/*
 * On every GUI pass, shows the multiplayer mode name while networking is active and the
 * singleplayer mode name otherwise.
 */
using UnityEngine;

public class ModeDisplay : MonoBehaviourExtended {
	
	void OnGUI() {
		if (IsNetworkActive) {
			this.GetComponent<GUIText>().text = GameController.GetModeName(Singleton<OptionsManager>.Instance.GameModeIdMp);
		} else {
			this.GetComponent<GUIText>().text = GameController.GetModeName(Singleton<OptionsManager>.Instance.GameModeIdSp);
		}
	}
}

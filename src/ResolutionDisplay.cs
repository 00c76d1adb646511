/*
 * Shows the stored resolution as width x height, for example "1280x720".
 */
using UnityEngine;

public class ResolutionDisplay : MonoBehaviour {
	
	void OnGUI() {
		GetComponent<GUIText>().text = Singleton<OptionsManager>.Instance.ResolutionWidth + "x" + Singleton<OptionsManager>.Instance.ResolutionHeight;
	}
}

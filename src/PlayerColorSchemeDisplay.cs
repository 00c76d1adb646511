/*
 * Shows the name of the current player colour scheme on every GUI pass.
 */
using UnityEngine;

public class PlayerColorSchemeDisplay : MonoBehaviourExtended {
	
	void OnGUI() {
		GetComponent<GUIText>().text = Singleton<OptionsManager>.Instance.PlayerColorSchemeName;
	}
}

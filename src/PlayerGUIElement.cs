/*
 * Colours a GUIText with the local colour (scheme index 0) or the remote one (index 1), chosen by
 * ForLocalPlayer, keeping its alpha. The colour is applied on Awake and on every player colour
 * change, and the handler is removed on destroy.
 */
using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class PlayerGUIElement : MonoBehaviourExtended {
	
	public bool ForLocalPlayer = true;
	
	protected void Awake() {
		OptionsManager.OnPlayerColorSchemeChanged += SetPlayerColorScheme;
		SetPlayerColorScheme(OptionsManager.GetPlayerColor(0), OptionsManager.GetPlayerColor(1));
	}
	
	protected void OnDestroy() {
		OptionsManager.OnPlayerColorSchemeChanged -= SetPlayerColorScheme;
	}
	
	public void SetPlayerColorScheme(Color local, Color remote) {
		if (ForLocalPlayer) {
			GetComponent<GUIText>().color = local.WithAlpha(GetComponent<GUIText>().color.a);
		} else {
			GetComponent<GUIText>().color = remote.WithAlpha(GetComponent<GUIText>().color.a);
		}
	}
}

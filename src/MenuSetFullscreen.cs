/*
 * Saves the chosen fullscreen setting, then removes the menu group through Menu.
 */
using UnityEngine;

public class MenuSetFullscreen : MenuEntryCallback {
	
	public bool Fullscreen;

	public override void Callback() {
		Singleton<OptionsManager>.Instance.Fullscreen = Fullscreen;
		Menu.RemoveMenuGroup(false);
	}
}

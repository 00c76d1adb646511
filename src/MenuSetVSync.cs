/*
 * Saves the VSync option from VSync, then removes the menu group.
 */
using UnityEngine;

public class MenuSetVSync : MenuEntryCallback {
	
	public bool VSync;

	public override void Callback() {
		Singleton<OptionsManager>.Instance.VSync = VSync;
		Menu.RemoveMenuGroup(false);
	}
}

/*
 * Applies the default colour scheme at SchemeIndex, then removes the menu group.
 */
using UnityEngine;

public class MenuSetColorScheme : MenuEntryCallback {
	
	public int SchemeIndex;

	public override void Callback() {
		OptionsManager.ApplyDefaultColorScheme(SchemeIndex);
		Menu.RemoveMenuGroup(false);
	}
}

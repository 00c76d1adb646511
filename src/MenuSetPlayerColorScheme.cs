/*
 * Applies the default player colour scheme at SchemeIndex, then removes the menu group.
 */
using UnityEngine;

public class MenuSetPlayerColorScheme : MenuEntryCallback {
	
	public int SchemeIndex;
	
	public override void Callback() {
		OptionsManager.ApplyDefaultPlayerColorScheme(SchemeIndex);
		Menu.RemoveMenuGroup(false);
	}
}

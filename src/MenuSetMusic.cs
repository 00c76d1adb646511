/*
 * Removes the menu group through Menu when this entry is chosen.
 */
using UnityEngine;

public class MenuSetMusic : MenuEntryCallback {
	
	public bool Music;

	public override void Callback() {
		Menu.RemoveMenuGroup(false);
	}
}

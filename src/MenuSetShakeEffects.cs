/*
 * Saves the screen-shake option from Shake, then removes the menu group.
 */
using UnityEngine;

public class MenuSetShakeEffects : MenuEntryCallback {
	
	public bool Shake;
	
	public override void Callback() {
		Singleton<OptionsManager>.Instance.ShakeEffects = Shake;
		Menu.RemoveMenuGroup(false);
	}
}

/*
 * Saves Value as the animated-background option, then removes the menu group through Menu.
 */
using UnityEngine;

public class MenuSetAnimatedBackground : MenuEntryCallback {
	
	public bool Value;
	
	public override void Callback() {
		Singleton<OptionsManager>.Instance.AnimatedBackground = Value;
		Menu.RemoveMenuGroup(false);
	}
}

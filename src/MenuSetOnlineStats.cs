/*
 * Saves Value as the online statistics option, then removes the menu group.
 */
using UnityEngine;

public class MenuSetOnlineStats : MenuEntryCallback {
	
	public bool Value;
	
	public override void Callback() {
		Singleton<OptionsManager>.Instance.OnlineStats = Value;
		Menu.RemoveMenuGroup(false);
	}
}

/*
 * Sends the Ready flag to NetworkManager, then removes the menu group.
 */
using UnityEngine;

public class MenuSetReady : MenuEntryCallback {
	
	public bool Ready;
	
	public override void Callback() {
		Singleton<NetworkManager>.Instance.SetReady(Ready);
		Menu.RemoveMenuGroup(false);
	}
}

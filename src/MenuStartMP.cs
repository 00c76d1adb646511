/*
 * Sets the game mode, then starts a server for four connections with NAT when there is no public
 * address, and pushes MenuGroup.
 */
using UnityEngine;

public class MenuStartMP : MenuEntryCallback {
	
	public int Mode;
	
	public MenuGroup MenuGroup;
	
	public override void Callback() {
		GameController.SetMode(Mode);
		Network.InitializeSecurity();
		Network.InitializeServer(4, 27734, !Network.HavePublicAddress());
		Menu.AddMenuGroup(MenuGroup);
	}
}

/*
 * Removes the menu group, then one second later calls OnErrorClosed on the menu, which must be a
 * MainMenu for the cast to succeed.
 */
using UnityEngine;

public class MenuErrorOk : MenuEntryCallback {

	public override void Callback() {
		Menu.RemoveMenuGroup(false);
		ExecuteWithScheduler(CategoryType.Menu, 1.0f,
		() => ((MainMenu)(Singleton<Menu>.Instance)).OnErrorClosed()		
		);
	}
}

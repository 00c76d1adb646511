/*
 * Applies the width and height held by TempResolution, then removes the menu group through Menu.
 */
using UnityEngine;

public class MenuSetResolution : MenuEntryCallback {
	
	public TempResolution TempResolution;
	
	public override void Callback() {
		Singleton<OptionsManager>.Instance.SetResolution(TempResolution.Width, TempResolution.Height);
		Menu.RemoveMenuGroup(false);
	}
}

/*
 * Loads Level, synched or not. A synched load can only be chosen by the authority, so Start
 * deactivates the entry otherwise.
 */
using UnityEngine;

public class MenuLoadScene : MenuEntryCallback {
	
	public string Level;
	
	public bool Synched;
	
	public MenuEntry MenuEntry;
	
	private void Start() {
		MenuEntry.Active = HasAuthority || !Synched;
	}
	
	public override void Callback() {
		Loader.LoadLevel(Level, Synched);
	}
}

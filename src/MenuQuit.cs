/*
 * Quits the application; in a web player build, it deactivates its own object each frame that
 * object is active.
 */
using UnityEngine;

public class MenuQuit : MenuEntryCallback {
	
	public MenuEntry menuEntry;
	
	void Update() {
		if (this.gameObject.activeSelf && Application.isWebPlayer) {
			gameObject.SetActive(false);
		}
	}
	
	public override void Callback() {
		Application.Quit();
	}
}

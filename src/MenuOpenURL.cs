/*
 * Opens URL through the platform's default handler when chosen.
 */
using UnityEngine;

public class MenuOpenURL : MenuEntryCallback {
	
	public string URL;

	public override void Callback() {
		Application.OpenURL(URL);
	}
}

/*
 * Starts a server for four connections at Globals.Port, using NAT only when a facilitator is
 * available and there is no public address. It reports progress or failure in WaitingText and
 * pushes MenuGroup either way. Callback hosts as online directly.
 */
using UnityEngine;

public class MenuHost : MenuEntryCallback {
	
	public bool Private;
	
	public GUIText WaitingText;
	
	public MenuGroup MenuGroup;
	
	int pingCount = 0;
	
	Ping ping;
	
	string pingAddress = "8.8.8.8";
	
	public override void Callback() {
		host(true);
	}
	
	/// <summary>
	/// Each retry waits as many seconds as its attempt number. After five unfinished pings, 15 s in
	/// total, pingCheck hosts offline.
	/// </summary>
	void doPing() {
		pingCount++;
		ping = new Ping(pingAddress);
		ExecuteWithScheduler(CategoryType.System, pingCount, pingCheck);
	}
	
	void host(bool facilitatorAvailable) {
		Network.InitializeSecurity();
		WaitingText.text = "Starting " + (facilitatorAvailable ? "online" : "offline") + " server at port " + Globals.Port + "...";
		Singleton<NetworkManager>.Instance.NextServerPrivate = Private;
		
		Debug.Log("facilitatorAvailable: " + facilitatorAvailable);
		Debug.Log("useNat: " + !Network.HavePublicAddress());
		NetworkConnectionError error = Network.InitializeServer(4, Globals.Port, facilitatorAvailable && !Network.HavePublicAddress());
		
		if (error != NetworkConnectionError.NoError) {
			WaitingText.text = "Could not start server at port " + Globals.Port + ".";
		}
		Menu.AddMenuGroup(MenuGroup);
	}
	
	void pingCheck() {
		if (ping.isDone) {
			host(true);
		} else {
			if (pingCount < 5) {
				doPing();
			} else {
				host(false);
			}
		}
	}
}

/*
 * Forwards to one of two callbacks, depending on whether the statistics API supports matchmaking.
 */
using UnityEngine;

public class MenuSwitchMatchmaking : MenuEntryCallback {

	public MenuEntryCallback Matchmaking;
	
	public MenuEntryCallback NoMatchmaking;
	
	public override void Callback() {
		if (StatisticsAPIManager.SupportsMatchmaking()) {
			Matchmaking.Callback();
		} else {
			NoMatchmaking.Callback();
		}
	}
}

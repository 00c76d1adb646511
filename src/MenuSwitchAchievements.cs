/*
 * Forwards to one of two callbacks, depending on whether the statistics API supports achievements.
 */
using UnityEngine;

public class MenuSwitchAchievements : MenuEntryCallback {
	
	public MenuEntryCallback Achievements;
	
	public MenuEntryCallback NoAchievements;
	
	public override void Callback() {
		if (StatisticsAPIManager.SupportsAchievements()) {
			Achievements.Callback();
		} else {
			NoAchievements.Callback();
		}
	}
}

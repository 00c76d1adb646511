/*
 * Starts a game in Mode after a scheduled half-second delay.
 */
using UnityEngine;

public class MenuStartSP : MenuEntryCallback {
	
	public int Mode;
	
	public override void Callback() {
		ExecuteWithScheduler(CategoryType.System, 0.5f, () => GameController.StartGame(Mode));
	}
}

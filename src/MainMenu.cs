using UnityEngine;

/// <summary>
/// The menu of the main menu level, where a session ends up after a disconnect. A reason left in
/// NetworkManager.ErrorMessage is shown on the error page first, and the menu holds off while a
/// lobby invitation from the platform is being joined.
/// </summary>
public class MainMenu : Menu {
	
	public MenuGroup ErrorMenuGroup;
	
	public GUIText ErrorText;
	
	public GUIText CurrentPlayersText;
	
	private bool waitingForInvitation;
	
	/// <summary>
	/// The message is shown once: it is cleared here, and closing the error page opens the menu
	/// (MenuErrorOk calls OnErrorClosed).
	/// </summary>
	protected override void enable() {
		string errorMessage = NetworkManager.Instance.ErrorMessage;
		if (!string.IsNullOrEmpty(errorMessage)) {
			ErrorText.text = errorMessage;
			NetworkManager.Instance.ErrorMessage = string.Empty;
			AddMenuGroup(ErrorMenuGroup);
		} else {
			OnErrorClosed();
		}
	}
	
	/// <summary>
	/// A pending invitation is joined before the menu opens; until it is handled, abort gives it up.
	/// </summary>
	public void OnErrorClosed() {
		waitingForInvitation = StatisticsAPIManager.ProcessPendingInvitation();
		if (!waitingForInvitation) {
			base.enable();
		}
	}
	
	protected override void Update() {
		// The platform answers true until the invitation has been handed to the lobby join.
		if (waitingForInvitation && !StatisticsAPIManager.ProcessPendingInvitation()) {
			waitingForInvitation = false;
			base.enable();
		}
		
		// -1 until the platform reports a count; platforms without one show nothing.
		int currentPlayers = StatisticsAPIManager.GetCurrentPlayers();
		CurrentPlayersText.text = currentPlayers >= 0 ? currentPlayers + " players online" : string.Empty;
		
		base.Update();
	}
	
	public override void OnAbortKey() {
		if (waitingForInvitation) {
			StatisticsAPIManager.AbortPendingInvitation();
			waitingForInvitation = false;
			base.enable();
		} else {
			base.OnAbortKey();
		}
	}
}

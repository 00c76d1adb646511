using UnityEngine;

/// <summary>
/// Runs the multiplayer session around the engine's network messages: a started server or a
/// made connection opens the lobby, the two players tell each other their names, platforms and
/// ready flags, and the end of the session returns to the main menu with a reason to show.
///
/// Kept across level loads with the other managers; its NetworkView carries the exchanges below.
/// </summary>
public class NetworkManager : Singleton<NetworkManager>
{
	private bool ready;
	private bool otherReady;
	private string otherPlayerName = string.Empty;
	/// <summary>
	/// Set while this side ends the session itself, so OnDisconnectedFromServer keeps the message
	/// chosen here instead of reporting the other side's leave.
	/// </summary>
	private bool endingSession;
	/// <summary>
	/// A failed join retries the lobby's stored server address once (StatisticsAPIManager.ReJoinLobby).
	/// </summary>
	private bool rejoinTried;

	/// <summary>
	/// Why the last session ended, for the error page of the main menu; empty when there is nothing
	/// to report.
	/// </summary>
	public string ErrorMessage = string.Empty;

	/// <summary>
	/// Whether the lobby of the next server started here is private (set by MenuHost).
	/// </summary>
	public bool NextServerPrivate;

	/// <summary>
	/// The address others reach this peer at, "UNASSIGNED_SYSTEM_ADDRESS" while unknown.
	/// </summary>
	public string ExternalIP
	{
		get { return Network.player.externalIP; }
	}

	/// <summary>
	/// Ends the session on purpose: the other side is told, and both return to the main menu.
	/// </summary>
	public static void Disconnect()
	{
		Instance.endSession(string.Empty);
	}

	public static bool IsOtherConnected()
	{
		return Network.connections.Length > 0;
	}

	public static bool IsOtherReady()
	{
		return Instance.otherReady;
	}

	public static bool IsReady()
	{
		return Instance.ready;
	}

	/// <summary>
	/// The other player's name, empty while unknown or when their platform has none.
	/// </summary>
	public static string OtherPlayerName
	{
		get { return Instance.otherPlayerName; }
	}

	/// <summary>
	/// Brings both lobbies in line with the host's settings; called by each peer once its lobby is
	/// there.
	/// </summary>
	public static void Synch()
	{
		Instance.synch();
	}

	private void synch()
	{
		if (!IsNetworkActive)
			return;

		if (HasAuthority)
		{
			Singleton<OptionsManager>.Instance.SendOptions();
			GameController.SetMode(Singleton<OptionsManager>.Instance.GameModeIdMp);
		}
		else
		{
			// The client's lobby only exists now, so it asks the host to send its settings.
			GetComponent<NetworkView>().RPC("requestSynch", RPCMode.Server);
		}
	}

	[RPC]
	private void requestSynch()
	{
		synch();
	}

	/// <summary>
	/// Sets this player's ready flag on both peers. Once both players are ready, the host starts
	/// the round in the multiplayer mode.
	/// </summary>
	public void SetReady(bool ready)
	{
		ExecuteSynchronzied<int, bool>(setReady, LocalPlayerId, ready);
	}

	[RPC]
	private void setReady(int playerId, bool ready)
	{
		if (IsPlayerIdLocal(playerId))
			this.ready = ready;
		else
			otherReady = ready;

		// The half-second delay lets the ready word's effects play, as with the other start
		// entries.
		if (IsNetworkActive && HasAuthority && this.ready && otherReady)
			ExecuteWithScheduler(CategoryType.System, 0.5f, startGame);
	}

	private void startGame()
	{
		// Checked again: new settings in the meantime reset the client's flag. The flags are spent
		// by the start, so a second ready in the meantime starts nothing more.
		if (IsNetworkActive && ready && otherReady)
		{
			ready = false;
			otherReady = false;
			GameController.StartGame(Singleton<OptionsManager>.Instance.GameModeIdMp);
		}
	}

	/// <summary>
	/// Called on the host before it sends new settings: the client has to ready up again for them.
	/// </summary>
	public void ResetClientReady()
	{
		otherReady = false;
	}

	/// <summary>
	/// Every level starts with nobody ready, so a lobby reached after a round waits for both again.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		ready = false;
		otherReady = false;
	}

	private void endSession(string message)
	{
		ErrorMessage = message;
		endingSession = true;
		Network.Disconnect();
	}

	private string otherPlayerDisplayName()
	{
		return otherPlayerName != string.Empty ? "'" + otherPlayerName + "'" : "The other player";
	}

	/// <summary>
	/// Tells the other peer this player's name and platform.
	/// </summary>
	private void sendPlayerInfo()
	{
		GetComponent<NetworkView>().RPC("receivePlayerInfo", RPCMode.Others, StatisticsAPIManager.GetUserName(), Singleton<Globals>.Instance.Platform);
	}

	[RPC]
	private void receivePlayerInfo(string playerName, string platform)
	{
		otherPlayerName = playerName;
		StatisticsAPIManager.UpdateOtherPlayerPlatform(platform);
	}

	#region Network Messages

	/// <summary>
	/// The server runs: a lobby opens for others to find, and the host waits in the lobby level.
	/// </summary>
	private void OnServerInitialized()
	{
		endingSession = false;
		otherPlayerName = string.Empty;
		StatisticsAPIManager.CreateLobby(NextServerPrivate);
		StatisticsAPIManager.OnSessionStart();
		Loader.LoadLobby();
	}

	/// <summary>
	/// A new client has to ready up, and so has the host again, whatever it chose while waiting.
	/// </summary>
	private void OnPlayerConnected(NetworkPlayer player)
	{
		otherReady = false;
		SetReady(false);
		sendPlayerInfo();
	}

	/// <summary>
	/// A game has two players, so the host ends the session once its client has gone.
	/// </summary>
	private void OnPlayerDisconnected(NetworkPlayer player)
	{
		endSession(otherPlayerDisplayName() + " has left the game.");
	}

	private void OnConnectedToServer()
	{
		endingSession = false;
		rejoinTried = false;
		otherPlayerName = string.Empty;
		sendPlayerInfo();
		StatisticsAPIManager.OnSessionStart();
		Loader.LoadLobby();
	}

	/// <summary>
	/// The joining pages report the failure themselves. A join through a lobby tries the lobby's
	/// stored server address once more before the lobby is left.
	/// </summary>
	private void OnFailedToConnect(NetworkConnectionError error)
	{
		if (!rejoinTried && StatisticsAPIManager.ReJoinLobby())
		{
			rejoinTried = true;
			return;
		}
		rejoinTried = false;
		StatisticsAPIManager.LeaveLobby();
	}

	/// <summary>
	/// Reached on both sides when a session ends: a dictionary received from the host is dropped,
	/// the lobby is left and the main menu shows why, unless this side left on purpose.
	/// </summary>
	private void OnDisconnectedFromServer(NetworkDisconnection info)
	{
		if (!endingSession)
		{
			if (info == NetworkDisconnection.LostConnection)
				ErrorMessage = "The connection to " + (otherPlayerName != string.Empty ? "'" + otherPlayerName + "'" : "the other player") + " was lost.";
			else
				ErrorMessage = otherPlayerDisplayName() + " has left the game.";
		}
		endingSession = false;
		ready = false;
		otherReady = false;
		otherPlayerName = string.Empty;

		DictionaryManager.OnDisconnectFromServer();
		StatisticsAPIManager.LeaveLobby();
		Loader.LoadDisconnectedLevel();
	}

	#endregion
}

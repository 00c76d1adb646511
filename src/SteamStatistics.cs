/*
 * Implements the game's statistics, achievements, leaderboard and lobby interface on top of
 * Steamworks. Initialization registers Steam callbacks and requests the user's stats, and the
 * caller's callback fires only once those stats arrive. Stat and achievement writes set a changed
 * flag that Update flushes through StoreStats. Leaderboard uploads run one at a time through a
 * queue, where each find-then-upload chain starts the next one. As host, it creates a lobby and
 * publishes metadata keys that the client-side lobby listing reads back into ServerData. Clients
 * measure latency by exchanging P2P packets with lobby owners, which Update reads each frame, and
 * then join either by GUID or by the lobby's game server address.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

public class SteamStatistics : StatisticsImplementation
{
    public GameObject SteamManagerObject;

    private Action<bool> initCallback;

    /// <summary>
    /// Indexed by Achievement value. OnUserStatsReceived fills it and GetRemoteAchievements returns
    /// this same array.
    /// </summary>
    private bool[] unlockedAchievements;

    /// <summary>
    /// Stays -1 until the first player-count result arrives.
    /// </summary>
    private int currentPlayers = -1;

    private struct LeaderboardEntry
    {
        public string id;

        public int score;

        public LeaderboardEntry(string id, int score)
        {
            this.id = id;

            this.score = score;
        }
    }

    /// <summary>
    /// The head is the entry whose find or upload is in flight; a non-empty queue means a chain is
    /// already running.
    /// </summary>
    private Queue<LeaderboardEntry> pendingLeaderboards;

    /// <summary>
    /// Set by every SetStat or SetAchievement call, and cleared only once StoreStats returns true,
    /// so a failed store is retried on the next frame.
    /// </summary>
    private bool changed;

    private bool initialized;

    private Steamworks.CGameID gameID;

    private Steamworks.CSteamID lobbyID;

    /// <summary>
    /// Raw text that follows "+connect_lobby" on the command line. It is parsed into invitedLobbyID
    /// only after Steam has initialized.
    /// </summary>
    private string invitedLobbyIDTemp = String.Empty;

    /// <summary>
    /// Nil means no invitation is pending. It is cleared once the join is issued, or when the
    /// invitation is aborted.
    /// </summary>
    private Steamworks.CSteamID invitedLobbyID = Steamworks.CSteamID.Nil;

    protected Steamworks.Callback<Steamworks.GameOverlayActivated_t> GameOverlayActivated;

    protected Steamworks.Callback<Steamworks.UserStatsReceived_t> UserStatsReceived;

    protected Steamworks.Callback<Steamworks.UserStatsStored_t> UserStatsStored;

    protected Steamworks.Callback<Steamworks.UserAchievementStored_t> UserAchievementStored;

    protected Steamworks.Callback<Steamworks.GameLobbyJoinRequested_t> LobbyJoinRequested;

    protected Steamworks.Callback<Steamworks.P2PSessionRequest_t> P2PSessionRequested;

    protected Steamworks.Callback<Steamworks.LobbyChatMsg_t> LobbyChatMsg;

    /// <summary>
    /// Each call result is bound to its handler during initialization and armed per request by
    /// calling Set with the API call handle.
    /// </summary>
    protected Steamworks.CallResult<Steamworks.NumberOfCurrentPlayers_t> NumberOfCurrentPlayersResult;

    protected Steamworks.CallResult<Steamworks.LeaderboardFindResult_t> LeaderboardFindResult;

    protected Steamworks.CallResult<Steamworks.LeaderboardScoreUploaded_t> LeaderboardScoreUploadedResult;

    protected Steamworks.CallResult<Steamworks.LobbyCreated_t> LobbyCreatedResult;

    protected Steamworks.CallResult<Steamworks.LobbyMatchList_t> LobbyMatchListResult;

    protected Steamworks.CallResult<Steamworks.LobbyEnter_t> LobbyEntered;

    /// <summary>
    /// Remembered so that a lobby creation failing with an IO error can be retried with the same
    /// visibility.
    /// </summary>
    private bool isNextLobbyPrivate;

    private Action<ServerData[]> updateLobbiesCallback;

    /// <summary>
    /// Keyed by the lobby owner's Steam ID, not the lobby ID, because ping packets arrive from the
    /// owner. It is rebuilt on each lobby listing.
    /// </summary>
    private Dictionary<Steamworks.CSteamID, ServerData> serverLookup = new Dictionary<Steamworks.CSteamID, ServerData>();

    /// <summary>
    /// Takes the argument that follows "+connect_lobby" as the invited lobby ID. If the flag
    /// appears more than once, the last value wins.
    /// </summary>
    private void Awake()
    {
        string[] args = Environment.GetCommandLineArgs();

        bool foundLobbyId = false;

        foreach (string arg in args)
        {
            if (foundLobbyId)
            {
                invitedLobbyIDTemp = arg;

                Debug.Log("Lobby ID '" + invitedLobbyIDTemp + "'");

                foundLobbyId = false;
            }
            else if (arg == "+connect_lobby")
            {
                foundLobbyId = true;
            }
        }

        OptionsManager.OnGameModeChange += OnGameModeChange;

        OptionsManager.OnDictionaryChange += OnDictionaryChange;
    }

    /// <summary>
    /// On success this does not call the callback itself. OnUserStatsReceived reports the result
    /// once RequestCurrentStats answers, while a failed Steam start reports false right away.
    /// </summary>
    public override void initializeStatistics(Action<bool> callback)
    {
        initCallback = callback;

        // Sized by the number of Achievement names. OnUserStatsReceived casts each index back to
        // Achievement, so the enum's values are taken to run from 0 to count-1.
        unlockedAchievements = new bool[Enum.GetNames(typeof(Achievement)).Length];

        pendingLeaderboards = new Queue<LeaderboardEntry>();

        SteamManagerObject.SetActive(true);

        initialized = SteamManager.Initialized;

        if (initialized)
        {
            gameID = new Steamworks.CGameID(Steamworks.SteamUtils.GetAppID());

            GameOverlayActivated = Steamworks.Callback<Steamworks.GameOverlayActivated_t>.Create(OnGameOverlayActivated);

            UserStatsReceived = Steamworks.Callback<Steamworks.UserStatsReceived_t>.Create(OnUserStatsReceived);

            UserStatsStored = Steamworks.Callback<Steamworks.UserStatsStored_t>.Create(OnUserStatsStored);

            UserAchievementStored = Steamworks.Callback<Steamworks.UserAchievementStored_t>.Create(OnAchievementStored);

            LobbyJoinRequested = Steamworks.Callback<Steamworks.GameLobbyJoinRequested_t>.Create(OnLobbyJoinRequested);

            P2PSessionRequested = Steamworks.Callback<Steamworks.P2PSessionRequest_t>.Create(OnP2PSessionRequested);

            LobbyChatMsg = Steamworks.Callback<Steamworks.LobbyChatMsg_t>.Create(OnLobbyChatMsg);

            NumberOfCurrentPlayersResult = Steamworks.CallResult<Steamworks.NumberOfCurrentPlayers_t>.Create(OnNumberOfCurrentPlayersResult);

            LeaderboardFindResult = Steamworks.CallResult<Steamworks.LeaderboardFindResult_t>.Create(OnLeaderboardFindResult);

            LeaderboardScoreUploadedResult = Steamworks.CallResult<Steamworks.LeaderboardScoreUploaded_t>.Create(OnLeaderboardScoreUploadedResult);

            LobbyCreatedResult = Steamworks.CallResult<Steamworks.LobbyCreated_t>.Create(OnLobbyCreatedResult);

            LobbyMatchListResult = Steamworks.CallResult<Steamworks.LobbyMatchList_t>.Create(OnLobbyMatchListResult);

            LobbyEntered = Steamworks.CallResult<Steamworks.LobbyEnter_t>.Create(OnLobbyEntered);

            if (invitedLobbyIDTemp != string.Empty)
            {
                // A non-numeric lobby argument makes UInt64.Parse throw at this point.
                invitedLobbyID = new Steamworks.CSteamID(UInt64.Parse(invitedLobbyIDTemp));
            }

            Steamworks.SteamUserStats.RequestCurrentStats();

            // Starts a poll that requeues itself every 30 seconds through SchedulingManager.
            updateCurrentPlayers();
        }
        else
        {
            initCallback(false);
        }
    }

    public override bool IsPaid()
    {
        return true;
    }

    public override bool SupportsAutoUpdates()
    {
        return true;
    }

    public override ulong GetUserId()
    {
        ulong id;

        // Parses the Steam ID's string form and returns 0 if parsing fails.
        bool success = UInt64.TryParse(Steamworks.SteamUser.GetSteamID().ToString(), out id);

        return success ? id : 0;
    }

    public override string GetUserName()
    {
        return Steamworks.SteamFriends.GetPersonaName();
    }

    private void updateCurrentPlayers()
    {
        NumberOfCurrentPlayersResult.Set(Steamworks.SteamUserStats.GetNumberOfCurrentPlayers());

        SchedulingManager.QueueAction(CategoryType.System, 30.0f, updateCurrentPlayers, gameObject);
    }

    public override int GetCurrentPlayers()
    {
        return currentPlayers;
    }

    private void OnNumberOfCurrentPlayersResult(Steamworks.NumberOfCurrentPlayers_t pCallback, bool bIOFailure)
    {
        currentPlayers = pCallback.m_cPlayers;
    }

    /// <summary>
    /// Opening the overlay during a running game enables the game menu if it is not already taking
    /// input. Closing the overlay closes that menu again.
    /// </summary>
    private void OnGameOverlayActivated(Steamworks.GameOverlayActivated_t pCallback)
    {
        if (pCallback.m_bActive != 0)
        {
            if (Menu.Instance is GameMenu && !Menu.IsAcceptingInput && GameController.Instance.IsGameRunning)
            {
                Menu.Enable();
            }
        }
        else
        {
            if (Menu.Instance is GameMenu && GameController.Instance.IsGameRunning)
            {
                Menu.Instance.Close();
            }
        }
    }

    private void Update()
    {
        if (changed)
        {
            // Retries the store every frame until Steam accepts it.
            changed = !Steamworks.SteamUserStats.StoreStats();
        }

        uint pcubMsgSize;

        // Drains every waiting P2P packet. The contents are never read; only the sender and the
        // arrival time matter.
        while (Steamworks.SteamNetworking.IsP2PPacketAvailable(out pcubMsgSize))
        {
            byte[] pubDest = new byte[pcubMsgSize];

            uint pcubMsgSizeOut;

            Steamworks.CSteamID psteamIDRemote;

            bool success = Steamworks.SteamNetworking.ReadP2PPacket(pubDest, pcubMsgSize, out pcubMsgSizeOut, out psteamIDRemote);

            if (success)
            {
                if (!Network.isServer)
                {
                    // Latency takes two round trips. The listing's first ping comes back with
                    // PingCount 0, so the time is stamped and a second ping is sent. That second
                    // ping's echo sets Ping, so PingTime 10.000 and an arrival at 10.045 give 45
                    // ms.
                    if (serverLookup.ContainsKey(psteamIDRemote))
                    {
                        ServerData serverData = serverLookup[psteamIDRemote];

                        if (serverData.PingCount == 0)
                        {
                            serverData.PingCount = 1;

                            serverData.PingTime = Time.realtimeSinceStartup;

                            SendPingPacket(psteamIDRemote);
                        }
                        else
                        {
                            serverData.Ping = Mathf.RoundToInt((Time.realtimeSinceStartup - serverData.PingTime) * 1000.0f);

                            ServerListManager.OnServerDataUpdated(serverData.Index);
                        }
                    }
                }
                else if (Network.isServer && lobbyID != Steamworks.CSteamID.Nil)
                {
                    // The host echoes each packet back to its sender while it owns a lobby.
                    SendPingPacket(psteamIDRemote);
                }
            }
        }

        if (initialized)
        {
            // An empty "gamename" means the lobby metadata is not visible yet, so the host
            // republishes all of it.
            if (Network.isServer && lobbyID != Steamworks.CSteamID.Nil && Steamworks.SteamMatchmaking.GetLobbyData(lobbyID, "gamename") == string.Empty)
            {
                updateAllLobbyData();
            }
        }
    }

    public override bool supportsAchievements()
    {
        return true;
    }

    public override bool[] GetRemoteAchievements()
    {
        return unlockedAchievements;
    }

    public override void submitAchievement(Achievement achievement)
    {
        Steamworks.SteamUserStats.SetAchievement(achievement.ToString());

        changed = true;
    }

    private void OnAchievementStored(Steamworks.UserAchievementStored_t pCallback)
    {
    }

    public override void submitStatistics(string key, int value)
    {
        Steamworks.SteamUserStats.SetStat(key, value);

        changed = true;

        submitLeaderboard(key, value);
    }

    public override void submitStatistics(string key, float value)
    {
        Steamworks.SteamUserStats.SetStat(key, value);

        changed = true;

        // Float stats go to leaderboards as thousandths, so 2.5 uploads as 2500.
        submitLeaderboard(key, Mathf.RoundToInt(value * 1000.0f));
    }

    private void OnUserStatsReceived(Steamworks.UserStatsReceived_t pCallback)
    {
        // Callbacks for other game IDs are ignored. Achievement flags are read only after a
        // successful stats fetch.
        if ((ulong)gameID == pCallback.m_nGameID)
        {
            if (pCallback.m_eResult == Steamworks.EResult.k_EResultOK)
            {
                for (int i = 0; i < unlockedAchievements.Length; ++i)
                {
                    bool success = Steamworks.SteamUserStats.GetAchievement(((Achievement)i).ToString(), out unlockedAchievements[i]);

                    if (!success)
                    {
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + (Achievement)i);
                    }
                }

                initCallback(true);
            }
            else
            {
                Debug.LogWarning("RequestStats - failed, " + pCallback.m_eResult);

                initCallback(false);
            }
        }
    }

    private void OnUserStatsStored(Steamworks.UserStatsStored_t pCallback)
    {
        if ((ulong)gameID == pCallback.m_nGameID)
        {
            if (pCallback.m_eResult == Steamworks.EResult.k_EResultOK)
            { }
            else if (pCallback.m_eResult == Steamworks.EResult.k_EResultInvalidParam)
            {
                Debug.Log("StoreStats - some failed to validate");
            }
            else
            {
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    /// <summary>
    /// Only the entry that makes the queue length 1 starts a find. With A and B submitted back to
    /// back, A starts its find and B waits until OnLeaderboardFinished dequeues A and looks up B.
    /// </summary>
    private void submitLeaderboard(string key, int value)
    {
        pendingLeaderboards.Enqueue(new LeaderboardEntry(key, value));

        if (pendingLeaderboards.Count == 1)
        {
            LeaderboardFindResult.Set(Steamworks.SteamUserStats.FindLeaderboard(key));
        }
    }

    private void OnLeaderboardFindResult(Steamworks.LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        if (pCallback.m_bLeaderboardFound != 0)
        {
            // The score comes from the queue head, which is the entry this find was issued for.
            // KeepBest leaves a better existing score in place.
            LeaderboardScoreUploadedResult.Set(Steamworks.SteamUserStats.UploadLeaderboardScore(pCallback.m_hSteamLeaderboard, Steamworks.ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, pendingLeaderboards.Peek().score, null, 0));
        }
        else
        {
            Debug.LogWarning("Missing leaderboard '" + pendingLeaderboards.Peek().id + "'!");

            OnLeaderboardFinished();
        }
    }

    private void OnLeaderboardScoreUploadedResult(Steamworks.LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
    {
        // A failed upload is only logged, and the queue still moves on to the next entry.
        if (pCallback.m_bSuccess != 1)
        {
            Debug.LogWarning("Failed to upload score to leaderboard '" + pendingLeaderboards.Peek().id + "'!");
        }

        OnLeaderboardFinished();
    }

    /// <summary>
    /// Removes the finished head and, if more entries are waiting, starts the lookup for the next
    /// one.
    /// </summary>
    private void OnLeaderboardFinished()
    {
        pendingLeaderboards.Dequeue();

        if (pendingLeaderboards.Count > 0)
        {
            LeaderboardFindResult.Set(Steamworks.SteamUserStats.FindLeaderboard(pendingLeaderboards.Peek().id));
        }
    }

    public override bool supportsMatchmaking()
    {
        return true;
    }

    public override void CreateLobby(bool isPrivate)
    {
        isNextLobbyPrivate = isPrivate;

        // The member limit of 2 lets the host and one opponent into the lobby.
        LobbyCreatedResult.Set(Steamworks.SteamMatchmaking.CreateLobby(isPrivate ? Steamworks.ELobbyType.k_ELobbyTypePrivate : Steamworks.ELobbyType.k_ELobbyTypePublic, 2));
    }

    private void OnLobbyCreatedResult(Steamworks.LobbyCreated_t param, bool bIOFailure)
    {
        if (!bIOFailure)
        {
            lobbyID = (Steamworks.CSteamID)param.m_ulSteamIDLobby;

            updateAllLobbyData();
        }
        else
        {
            // IO failures retry creation with the same visibility, with no limit on attempts.
            CreateLobby(isNextLobbyPrivate);
        }
    }

    /// <summary>
    /// Publishes the metadata keys that OnLobbyMatchListResult reads. The game server address is
    /// set only when the external IP is not the unassigned marker, and the mode and dictionary keys
    /// come from the two change handlers.
    /// </summary>
    private void updateAllLobbyData()
    {
        if (NetworkManager.Instance.ExternalIP != "UNASSIGNED_SYSTEM_ADDRESS")
        {
            Steamworks.SteamMatchmaking.SetLobbyGameServer(lobbyID, convertIPFromString(NetworkManager.Instance.ExternalIP), (ushort)Network.player.externalPort, Steamworks.SteamUser.GetSteamID());
        }

        Steamworks.SteamMatchmaking.SetLobbyData(lobbyID, "gamename", GetUserName() + "'s game");

        Steamworks.SteamMatchmaking.SetLobbyData(lobbyID, "guid", Network.player.guid);

        Steamworks.SteamMatchmaking.SetLobbyData(lobbyID, "owner", Steamworks.SteamUser.GetSteamID().ToString());

        OnGameModeChange();

        OnDictionaryChange();
    }

    /// <summary>
    /// Runs only on a host that has a lobby, so option changes at other times are ignored.
    /// </summary>
    private void OnGameModeChange()
    {
        if (initialized)
        {
            if (Network.isServer && lobbyID != Steamworks.CSteamID.Nil)
            {
                Steamworks.SteamMatchmaking.SetLobbyData(lobbyID, "gamemode", OptionsManager.Instance.GameModeIdMp.ToString());
            }
        }
    }

    private void OnDictionaryChange()
    {
        if (initialized)
        {
            if (Network.isServer && lobbyID != Steamworks.CSteamID.Nil)
            {
                // A "defaultdict" of -1 marks a custom dictionary, whose name and size go in the
                // next two keys. Without one, the name is empty and the size is 0.
                Steamworks.SteamMatchmaking.SetLobbyData(lobbyID, "defaultdict", (OptionsManager.Instance.UseCustomDictionary ? -1 : OptionsManager.Instance.DictionaryId).ToString());

                Steamworks.SteamMatchmaking.SetLobbyData(lobbyID, "customdictname", OptionsManager.Instance.UseCustomDictionary ? FileSystemManager.GetFileNameWithoutExtension(OptionsManager.Instance.CustomDictionary) : string.Empty);

                Steamworks.SteamMatchmaking.SetLobbyData(lobbyID, "customdictsize", (OptionsManager.Instance.UseCustomDictionary ? FileSystemManager.GetDictionaryFileSize(OptionsManager.Instance.CustomDictionary) : 0).ToString());
            }
        }
    }

    public override void LeaveLobby()
    {
        Steamworks.SteamMatchmaking.LeaveLobby(lobbyID);

        // Resetting to Nil turns off the host-only paths: packet echoes, P2P accepts and metadata
        // updates.
        lobbyID = Steamworks.CSteamID.Nil;
    }

    public override void UpdateLobbies(Action<ServerData[]> callback)
    {
        updateLobbiesCallback = callback;

        LobbyMatchListResult.Set(Steamworks.SteamMatchmaking.RequestLobbyList());
    }

    /// <summary>
    /// Rebuilds ServerData and the owner lookup, and sends each owner a ping. Missing or unparsable
    /// keys become "Unknown game", "Unknown dict" or -1. Lobbies that share an owner ID, including
    /// every lobby without an "owner" key (they map to Nil), collapse to the last one in
    /// serverLookup.
    /// </summary>
    private void OnLobbyMatchListResult(Steamworks.LobbyMatchList_t param, bool bIOFailure)
    {
        this.ServerData = new ServerData[param.m_nLobbiesMatching];

        serverLookup.Clear();

        for (int i = 0; i < (int)param.m_nLobbiesMatching; i++)
        {
            Steamworks.CSteamID id = Steamworks.SteamMatchmaking.GetLobbyByIndex(i);

            string gameName = Steamworks.SteamMatchmaking.GetLobbyData(id, "gamename");

            int gameModeIndex = -1;

            bool gameModeSuccess = Int32.TryParse(Steamworks.SteamMatchmaking.GetLobbyData(id, "gamemode"), out gameModeIndex);

            int dictionaryIndex = -1;

            bool dictionarySuccess = Int32.TryParse(Steamworks.SteamMatchmaking.GetLobbyData(id, "defaultdict"), out dictionaryIndex);

            string customDictionaryName = Steamworks.SteamMatchmaking.GetLobbyData(id, "customdictname");

            long customDictionarySize = -1;

            bool customDictionarySuccess = Int64.TryParse(Steamworks.SteamMatchmaking.GetLobbyData(id, "customdictsize"), out customDictionarySize);

            string ownerId = Steamworks.SteamMatchmaking.GetLobbyData(id, "owner");

            ulong ownerSteamId;

            Steamworks.CSteamID userId = ownerId != string.Empty && UInt64.TryParse(ownerId, out ownerSteamId) ? new Steamworks.CSteamID(ownerSteamId) : Steamworks.CSteamID.Nil;

            this.ServerData[i] = new ServerData(i,
                                           id,
                                           userId,
                                           gameName == string.Empty ? "Unknown game" : gameName,
                                           gameModeSuccess ? gameModeIndex : -1,
                                           dictionarySuccess ? dictionaryIndex : -1,
                                           customDictionaryName == string.Empty ? "Unknown dict" : customDictionaryName,
                                           customDictionarySuccess ? customDictionarySize : -1,
                                           Steamworks.SteamMatchmaking.GetNumLobbyMembers(id),
                                           Steamworks.SteamMatchmaking.GetLobbyMemberLimit(id));

            serverLookup[userId] = this.ServerData[i];

            SendPingPacket(userId);
        }

        updateLobbiesCallback(this.ServerData);
    }

    /// <summary>
    /// Sends eight zero bytes reliably. Receivers never read the payload, only who sent it.
    /// </summary>
    private bool SendPingPacket(Steamworks.CSteamID user)
    {
        byte[] byteBuffer = new byte[8];

        using (MemoryStream stream = new MemoryStream(byteBuffer))
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(0UL);
            }
        }

        return Steamworks.SteamNetworking.SendP2PPacket(user, byteBuffer, (uint)byteBuffer.Length, Steamworks.EP2PSend.k_EP2PSendReliable);
    }

    /// <summary>
    /// Joining clients announce their name as a lobby chat message, and the host shows it as a
    /// System line. Reads up to 4096 bytes.
    /// </summary>
    private void OnLobbyChatMsg(Steamworks.LobbyChatMsg_t pCallback)
    {
        Steamworks.CSteamID senderId;

        byte[] data = new byte[4096];

        Steamworks.EChatEntryType type;

        int length = Steamworks.SteamMatchmaking.GetLobbyChatEntry((Steamworks.CSteamID)pCallback.m_ulSteamIDLobby, (int)pCallback.m_iChatID, out senderId, data, data.Length, out type);

        if (Network.isServer && ChatDisplayScript.InstanceIsValid)
        {
            ChatDisplayScript.Instance.AppendLine(-1, Encoding.UTF8.GetString(data, 0, length) + " connecting...");
        }
    }

    private void OnP2PSessionRequested(Steamworks.P2PSessionRequest_t pCallback)
    {
        // P2P sessions are accepted only while this host owns a lobby, which covers the ping
        // exchange.
        if (Network.isServer && lobbyID != Steamworks.CSteamID.Nil)
        {
            Steamworks.SteamNetworking.AcceptP2PSessionWithUser(pCallback.m_steamIDRemote);
        }
    }

    public override void JoinLobby(ServerData serverData)
    {
        LobbyEntered.Set(Steamworks.SteamMatchmaking.JoinLobby((Steamworks.CSteamID)serverData.ID));
    }

    /// <summary>
    /// Reconnects to the stored lobby's game server address, and returns false if the lobby has
    /// none.
    /// </summary>
    public override bool ReJoinLobby()
    {
        uint ip;

        ushort port;

        Steamworks.CSteamID gameServerSteamId;

        bool success = Steamworks.SteamMatchmaking.GetLobbyGameServer(lobbyID, out ip, out port, out gameServerSteamId);

        if (success)
        {
            Debug.Log(convertIPToString(ip) + ":" + port);

            Network.Connect(convertIPToString(ip), port);
        }

        return success;
    }

    private void OnLobbyJoinRequested(Steamworks.GameLobbyJoinRequested_t param)
    {
        LobbyEntered.Set(Steamworks.SteamMatchmaking.JoinLobby(param.m_steamIDLobby));
    }

    /// <summary>
    /// Stores the lobby and sends the user's name to the host. It then connects by the host's GUID
    /// when one is set, otherwise by the server address. If neither is available it leaves the
    /// lobby and loads the disconnected level with an error message.
    /// </summary>
    private void OnLobbyEntered(Steamworks.LobbyEnter_t param, bool bIOFailure)
    {
        lobbyID = (Steamworks.CSteamID)param.m_ulSteamIDLobby;

        uint ip;

        ushort port;

        Steamworks.CSteamID gameServerSteamId;

        bool success = Steamworks.SteamMatchmaking.GetLobbyGameServer(lobbyID, out ip, out port, out gameServerSteamId);

        string guid = Steamworks.SteamMatchmaking.GetLobbyData(lobbyID, "guid");

        byte[] data = Encoding.UTF8.GetBytes(GetUserName());

        Steamworks.SteamMatchmaking.SendLobbyChatMsg(lobbyID, data, data.Length);

        if (guid != string.Empty)
        {
            Network.Connect(guid);
        }
        else if (success)
        {
            Debug.Log(convertIPToString(ip) + ":" + port);

            Network.Connect(convertIPToString(ip), port);
        }
        else
        {
            LeaveLobby();

            NetworkManager.Instance.ErrorMessage = "Failed to find steam server information.";

            Loader.LoadDisconnectedLevel();
        }
    }

    private uint convertIPFromString(string ip)
    {
        string[] octets = ip.Split(new char[]{'.'});

        return (UInt32.Parse(octets[0]) << 24)
             + (UInt32.Parse(octets[1]) << 16)
             + (UInt32.Parse(octets[2]) << 8)
             + UInt32.Parse(octets[3]);
    }

    /// <summary>
    /// Inverse of convertIPFromString: 16909060 turns back into 1.2.3.4.
    /// </summary>
    private string convertIPToString(uint ip)
    {
        return ((ip >> 24) & 0xFF) + "."
             + ((ip >> 16) & 0xFF) + "."
             + ((ip >> 8) & 0xFF) + "."
             + (ip & 0xFF);
    }

    /// <summary>
    /// Returns true whenever an invitation is stored. Before Steam initializes, the invitation is
    /// kept so a later call can join it.
    /// </summary>
    public override bool ProcessPendingInvitation()
    {
        if (invitedLobbyID != Steamworks.CSteamID.Nil)
        {
            if (initialized)
            {
                LobbyEntered.Set(Steamworks.SteamMatchmaking.JoinLobby(invitedLobbyID));

                invitedLobbyID = Steamworks.CSteamID.Nil;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Drops the invitation and leaves any current lobby.
    /// </summary>
    public override void AbortPendingInvitation()
    {
        invitedLobbyID = Steamworks.CSteamID.Nil;

        LeaveLobby();
    }

    private void OnDestroy()
    {
        OptionsManager.OnGameModeChange -= OnGameModeChange;

        OptionsManager.OnDictionaryChange -= OnDictionaryChange;
    }
}

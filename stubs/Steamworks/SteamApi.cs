// Stand-in for Steamworks.NET (the Steam API): Steam is a sign-in and ownership service that
// these machines do not have, so nothing here talks to Steam and nothing answers as if it did.
// These are the static calls SteamStatistics makes. Each gives the answer of a Steam that is not
// there: false for "did it work", 0, empty text, the Nil id, and call handles that never
// complete. SteamStatistics only registers its handlers when SteamManager.Initialized is true,
// which it never is here, but its Update still asks SteamNetworking for packets every frame.
namespace Steamworks
{
    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            return new AppId_t();
        }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            return CSteamID.Nil;
        }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            return string.Empty;
        }
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats()
        {
            return false;
        }

        public static SteamAPICall_t GetNumberOfCurrentPlayers()
        {
            return new SteamAPICall_t();
        }

        public static bool StoreStats()
        {
            return false;
        }

        public static bool SetAchievement(string pchName)
        {
            return false;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            return false;
        }

        public static bool SetStat(string pchName, int nData)
        {
            return false;
        }

        public static bool SetStat(string pchName, float fData)
        {
            return false;
        }

        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            return new SteamAPICall_t();
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            return new SteamAPICall_t();
        }
    }

    public static class SteamNetworking
    {
        public static bool IsP2PPacketAvailable(out uint pcubMsgSize)
        {
            pcubMsgSize = 0;
            return false;
        }

        public static bool ReadP2PPacket(byte[] pubDest, uint cubDest, out uint pcubMsgSize, out CSteamID psteamIDRemote)
        {
            pcubMsgSize = 0;
            psteamIDRemote = CSteamID.Nil;
            return false;
        }

        public static bool SendP2PPacket(CSteamID steamIDRemote, byte[] pubData, uint cubData, EP2PSend eP2PSendType)
        {
            return false;
        }

        public static bool AcceptP2PSessionWithUser(CSteamID steamIDRemote)
        {
            return false;
        }
    }

    public static class SteamMatchmaking
    {
        public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
        {
            return new SteamAPICall_t();
        }

        public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby)
        {
            return new SteamAPICall_t();
        }

        public static SteamAPICall_t RequestLobbyList()
        {
            return new SteamAPICall_t();
        }

        public static void LeaveLobby(CSteamID steamIDLobby)
        {
            // Not in a lobby: there is nothing to leave.
        }

        public static CSteamID GetLobbyByIndex(int iLobby)
        {
            return CSteamID.Nil;
        }

        public static string GetLobbyData(CSteamID steamIDLobby, string pchKey)
        {
            return string.Empty;
        }

        public static bool SetLobbyData(CSteamID steamIDLobby, string pchKey, string pchValue)
        {
            return false;
        }

        public static int GetNumLobbyMembers(CSteamID steamIDLobby)
        {
            return 0;
        }

        public static int GetLobbyMemberLimit(CSteamID steamIDLobby)
        {
            return 0;
        }

        public static void SetLobbyGameServer(CSteamID steamIDLobby, uint unGameServerIP, ushort unGameServerPort, CSteamID steamIDGameServer)
        {
            // No lobby to record the server on.
        }

        public static bool GetLobbyGameServer(CSteamID steamIDLobby, out uint punGameServerIP, out ushort punGameServerPort, out CSteamID psteamIDGameServer)
        {
            punGameServerIP = 0;
            punGameServerPort = 0;
            psteamIDGameServer = CSteamID.Nil;
            return false;
        }

        public static int GetLobbyChatEntry(CSteamID steamIDLobby, int iChatID, out CSteamID pSteamIDUser, byte[] pvData, int cubData, out EChatEntryType peChatEntryType)
        {
            pSteamIDUser = CSteamID.Nil;
            peChatEntryType = default(EChatEntryType);
            return 0;
        }

        public static bool SendLobbyChatMsg(CSteamID steamIDLobby, byte[] pvMsgBody, int cubMsgBody)
        {
            return false;
        }
    }
}

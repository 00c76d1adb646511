// Stand-in for Steamworks.NET (the Steam API): Steam is a sign-in and ownership service that
// these machines do not have, so nothing here talks to Steam and nothing answers as if it did.
// Callback<T> and CallResult<T> ignore their handler and never fire, because no Steam client is
// there to send anything. The result structs carry the fields that
// SteamStatistics reads.
namespace Steamworks
{
    /// <summary>A handler for a Steam notification of type T; it is never called here.</summary>
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>();
        }
    }

    /// <summary>A handler for the result of one asynchronous call; it is never called here.</summary>
    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        public static CallResult<T> Create(APIDispatchDelegate func)
        {
            return new CallResult<T>();
        }

        /// <summary>Waits for the given call; no result ever comes.</summary>
        public void Set(SteamAPICall_t hAPICall)
        {
        }
    }

    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
    }

    public struct GameLobbyJoinRequested_t
    {
        public CSteamID m_steamIDLobby;
    }

    public struct P2PSessionRequest_t
    {
        public CSteamID m_steamIDRemote;
    }

    public struct LobbyChatMsg_t
    {
        public ulong m_ulSteamIDLobby;
        public uint m_iChatID;
    }

    public struct NumberOfCurrentPlayers_t
    {
        public int m_cPlayers;
    }

    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    public struct LeaderboardScoreUploaded_t
    {
        public byte m_bSuccess;
    }

    public struct LobbyCreated_t
    {
        public ulong m_ulSteamIDLobby;
    }

    public struct LobbyEnter_t
    {
        public ulong m_ulSteamIDLobby;
    }

    public struct LobbyMatchList_t
    {
        public uint m_nLobbiesMatching;
    }
}

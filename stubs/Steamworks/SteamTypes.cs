// Stand-in for Steamworks.NET (the Steam API): Steam is a sign-in and ownership service that
// these machines do not have, so nothing here talks to Steam and nothing answers as if it did.
// These are the id and handle types SteamStatistics names; they only carry their numbers.
namespace Steamworks
{
    /// <summary>A Steam user or lobby id. Nil (0) is "no id"; ToString gives the decimal id.</summary>
    public struct CSteamID : System.IEquatable<CSteamID>
    {
        public static readonly CSteamID Nil = new CSteamID();

        public ulong m_SteamID;

        public CSteamID(ulong id)
        {
            m_SteamID = id;
        }

        public static explicit operator CSteamID(ulong id)
        {
            return new CSteamID(id);
        }

        public static bool operator ==(CSteamID x, CSteamID y)
        {
            return x.m_SteamID == y.m_SteamID;
        }

        public static bool operator !=(CSteamID x, CSteamID y)
        {
            return !(x == y);
        }

        public bool Equals(CSteamID other)
        {
            return m_SteamID == other.m_SteamID;
        }

        public override bool Equals(object other)
        {
            return other is CSteamID && Equals((CSteamID)other);
        }

        public override int GetHashCode()
        {
            return m_SteamID.GetHashCode();
        }

        public override string ToString()
        {
            return m_SteamID.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>An application id; 0 is no application.</summary>
    public struct AppId_t
    {
        public uint m_AppId;
    }

    /// <summary>A game id made from an application id; as a number it is that application id.</summary>
    public struct CGameID
    {
        public ulong m_GameID;

        public CGameID(AppId_t appId)
        {
            m_GameID = appId.m_AppId;
        }

        public static explicit operator ulong(CGameID id)
        {
            return id.m_GameID;
        }
    }

    /// <summary>The handle of an asynchronous call; 0 is no call.</summary>
    public struct SteamAPICall_t
    {
    }

    /// <summary>The handle of a leaderboard; 0 is none.</summary>
    public struct SteamLeaderboard_t
    {
    }
}

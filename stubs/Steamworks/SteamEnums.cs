// Stand-in for Steamworks.NET (the Steam API): Steam is a sign-in and ownership service that
// these machines do not have, so nothing here talks to Steam and nothing answers as if it did.
// These are the enums SteamStatistics names, with only the values it uses.
namespace Steamworks
{
    public enum EResult
    {
        // 0 is left unnamed (no result), so a zeroed result struct does not read as OK.
        k_EResultOK = 1,
        k_EResultInvalidParam
    }

    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodKeepBest
    }

    public enum ELobbyType
    {
        k_ELobbyTypePrivate,
        k_ELobbyTypePublic
    }

    public enum EP2PSend
    {
        k_EP2PSendReliable
    }

    /// <summary>Only the type of an out parameter in SteamStatistics; no value is used.</summary>
    public enum EChatEntryType
    {
    }
}

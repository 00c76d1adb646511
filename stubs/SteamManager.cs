// Stand-in for SteamManager, the helper MonoBehaviour that comes with Steamworks.NET and starts
// the Steam API. Steam is a sign-in and ownership service that these machines do not have, so it
// never starts here: Initialized stays false and SteamStatistics reports its statistics as
// unavailable.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get; private set; }
}

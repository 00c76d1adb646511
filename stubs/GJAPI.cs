// Stand-in for the Game Jolt API for Unity (GJAPI). Game Jolt is a sign-in service that these
// machines do not have: Init does nothing, Users.Verify answers through
// VerifyCallback that the user could not be verified, and scores, trophies and sessions are not
// sent anywhere (GameJoltStatistics only sends them after a successful verification anyway).
public static class GJAPI
{
    public static void Init(int gameId, string privateKey, bool verbose, int version)
    {
    }

    public static class Users
    {
        /// <summary>Hears whether a Verify call succeeded.</summary>
        public static event System.Action<bool> VerifyCallback;

        /// <summary>There is no Game Jolt to ask, so every user fails verification at once.</summary>
        public static void Verify(string name, string token)
        {
            if (VerifyCallback != null)
            {
                VerifyCallback(false);
            }
        }
    }

    public static class Scores
    {
        public static void Add(string score, uint sort, uint table, string extraData)
        {
            // No Game Jolt to send the score to.
        }
    }

    public static class Trophies
    {
        public static void Add(uint trophyId)
        {
            // No Game Jolt to send the trophy to.
        }
    }

    public static class Sessions
    {
        public static void Open()
        {
            // No Game Jolt to open a session with.
        }

        public static void Close()
        {
            // No session was opened.
        }

        public static void Ping(bool active)
        {
            // No session to keep alive.
        }
    }
}

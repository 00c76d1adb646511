/*
 * Tracks per-session and per-round game events, decides which achievements they earn, and forwards
 * achievements, statistics and lobby calls to a StatisticsImplementation component. Start
 * registers with the loader and begins the implementation's initialization. Its callback sets
 * initialized, which gates every unlock and submission and is what IsFinished reports. Game code
 * calls OnSessionStart, then OnRoundStart, the Update and OnWordInput hooks during play, and
 * finally OnRoundEnd, which reads the accumulated counters. Mode-specific awards are decided only
 * where HasAuthority holds and are delivered through a synchronized call to sendAchievement.
 */
using News;
using System;
using UnityEngine;

// General accessor
public class StatisticsAPIManager : Singleton<StatisticsAPIManager>, ILoadingInBackground
{
    /// <summary>
    /// One flag per game mode, indexed by the mode passed to OnRoundEnd, so modes must lie in 0 to
    /// 7. These flags are cleared only at session start.
    /// </summary>
    private bool[] modesPlayed = new bool[8];
    private bool[] modesWon = new bool[8];
    public StatisticsImplementation implementation;
    protected bool initialized;
    private string otherPlayerPlatform = string.Empty;
    private float twitchSpeed;
    private int sunken;
    /// <summary>
    /// For each player, records whether a word starting with each letter a to z was entered this
    /// round.
    /// </summary>
    private bool[,] wordsKnown = new bool[Globals.MaxPlayers, 26];
    private float tugDistance;
    /// <summary>
    /// Holds the shortest word each player entered this round. It starts at 1024, so the first word
    /// always lowers it.
    /// </summary>
    private int[] minWordLength = new int[Globals.MaxPlayers];
    private float[] projectileDistance = new float[Globals.MaxPlayers];
    private int[] guessCount = new int[Globals.MaxPlayers];
    private int[] guessRight = new int[Globals.MaxPlayers];
    /// <summary>
    /// One flag for each of the three words that together earn Fanboy within a round.
    /// </summary>
    private bool[] fanboyWords = new bool[3];
    /// <summary>
    /// Round-end limits: a largest twitch time of at most 2, a largest tug share of at most 0.15, a
    /// shortest word of at least 8, and a guess hit rate of at least 0.8.
    /// </summary>
    private static int TWITCHSPEED_THRESHOLD = 2;
    private static float TUG_THRESHOLD = 0.15f;
    private static int HEAVYHITTER_THRESHOLD = 8;
    private static float PSYCHIC_PERCENTAGE = 0.8f;

    /// <summary>
    /// Local record of unlocked achievements, indexed by Achievement value. It is replaced by the
    /// saved file once initialization succeeds.
    /// </summary>
    private bool[] alreadyAchieved;

    void Start()
    {
        // Add to loading queue
        Loader.Instance.LoadingInBackgroundObjects.Add(this);

        // Sized to the number of Achievement values, so each value has a slot before anything is
        // loaded.
        alreadyAchieved = new bool[Enum.GetNames(typeof(Achievement)).Length];

        // Enable manually
        implementation.enabled = true;

        // Initialize
        implementation.initializeStatistics(OnImplementationInitialized);
    }

    /// <summary>
    /// Called by the implementation with its initialization result. When achievements are
    /// supported, the saved list for this user replaces the fresh array, and any achievement saved
    /// locally but missing remotely is unlocked again. This expects the remote array to be at least
    /// as long as the saved one.
    /// </summary>
    public void OnImplementationInitialized(bool result)
    {
        initialized = result;
        if (initialized && implementation.supportsAchievements())
        {
            alreadyAchieved = FileSystemManager.LoadAchievements(implementation.GetUserId());

            // Make sure all already achieved achievements are locally saved
            bool[] remoteAchievements = implementation.GetRemoteAchievements();
            for (int i = 0; i < alreadyAchieved.Length; i++)
            {
                if (alreadyAchieved[i] && !remoteAchievements[i])
                {
                    unlockAchievement((Achievement)i);
                }
            }
        }
    }

    public static bool IsPaid()
    {
        return Instance.implementation.IsPaid();
    }

    public static bool SupportsAutoUpdates()
    {
        return Instance.implementation.SupportsAutoUpdates();
    }

    public static string GetUserName()
    {
        return Instance.implementation.GetUserName();
    }

    public static int GetCurrentPlayers()
    {
        return Instance.implementation.GetCurrentPlayers();
    }

    public static void OnSessionStart()
    {
        Instance.onSessionStart();
    }

    /// <summary>
    /// Clears the played and won flags, so TypingTour and TourDeForce count modes within one
    /// session only.
    /// </summary>
    private void onSessionStart()
    {
        for (int i = 0; i < modesPlayed.Length; i++)
        {
            modesPlayed[i] = false;
            modesWon[i] = false;
        }
    }

    public static void OnRoundStart()
    {
        Instance.onRoundStart();
    }

    /// <summary>
    /// Resets the per-round counters. The minWordLength, projectileDistance, guessCount and
    /// guessRight entries are reset for players 0 and 1.
    /// </summary>
    private void onRoundStart()
    {
        sunken = 0;
        twitchSpeed = 0;
        fanboyWords[0] = false;
        fanboyWords[1] = false;
        fanboyWords[2] = false;
        for (int j = 0; j < Globals.MaxPlayers; j++)
        {
            for (int i = 0; i < 26; i++)
            {
                wordsKnown[j, i] = false;
            }
        }
        tugDistance = 0;
        minWordLength[0] = 1024;
        minWordLength[1] = 1024;
        projectileDistance[0] = 0;
        projectileDistance[1] = 0;
        guessCount[0] = 0;
        guessCount[1] = 0;
        guessRight[0] = 0;
        guessRight[1] = 0;


        // TrueColors #1
        if (Singleton<OptionsManager>.Instance.UseCustomDictionary)
        {
            unlockAchievement(Achievement.LibraryAccess);
        }

        // Each round start also rechecks TrueColors against the current color options.
        OnColorSchemeUpdate();
    }

    public static void OnWordInput(int playerId, string word)
    {
        Instance.onWordInput(playerId, word);
    }

    /// <summary>
    /// Only the local player's words can unlock the word-based achievements, and the check uses the
    /// lowercased word, so any capitalization matches. Letter and length tracking runs for every
    /// player. The first character is lowercased and offset from 'a', so "Zebra" marks index 25.
    /// This requires the word to start with an ASCII letter.
    /// </summary>
    private void onWordInput(int playerId, string word)
    {
        if (IsPlayerIdLocal(playerId))
        {
            string wordLowerCase = word.ToLower();
            if (wordLowerCase == "typefighters")
            {
                // Typefighters
                unlockAchievement(Achievement.Typefighters);
            }
            else if (wordLowerCase == "crowbar")
            {
                // Fanboy
                fanboyWords[0] = true;
                // Fanboy needs all three words in the same round, in any order, because
                // onRoundStart clears the flags.
                checkFanboy();
            }
            else if (wordLowerCase == "lambda")
            {
                // Fanboy
                fanboyWords[1] = true;
                checkFanboy();
            }
            else if (wordLowerCase == "gordon")
            {
                // Fanboy
                fanboyWords[2] = true;
                checkFanboy();
            }
        }

        // Alphabet
        wordsKnown[playerId, Char.ToLower(word[0]) - 'a'] = true;

        // Heavy Hitter
        minWordLength[playerId] = Mathf.Min(word.Length, minWordLength[playerId]);
    }

    public static void OnRoundEnd(int mode, int winner, float scoreOwn, float scoreOther, int words, float accuracy, float gwpmOwn, float gwpmOther, float nwpm, int highestCharSeries)
    {
        Instance.onRoundEnd(mode, winner, scoreOwn, scoreOther, words, accuracy, gwpmOwn, gwpmOther, nwpm, highestCharSeries);
    }

    /// <summary>
    /// Submits this round's speed and combo statistics, then unlocks the achievements each client
    /// decides for its own player. In networked games a local win counts toward the multiplayer
    /// statistics; offline it records the AI speed beaten.
    /// </summary>
    private void onRoundEnd(int mode, int winner, float scoreOwn, float scoreOther, int words, float accuracy, float gwpmOwn, float gwpmOther, float nwpm, int highestCharSeries)
    {
        bool winnerIsLocal = IsPlayerIdLocal(winner);
        SubmitGWPM(gwpmOwn);
        SubmitNWPM(nwpm);
        SubmitCombo(highestCharSeries);

        if (IsNetworkActive)
        {
            SubmitMPGamePlayed();
            if (winnerIsLocal)
            {
                SubmitMPGameWon();
                SubmitGameModeWon(mode);
            }
        }
        else if (winnerIsLocal)
        {
            SubmitAISpeedBeaten(Singleton<OptionsManager>.Instance.AISpeed);
            SubmitGameModeWon(mode);
        }

        // TypingTour
        modesPlayed[mode] = true;
        // TypingTour needs all eight modes played in this session, and this round's mode was
        // marked just above, so this round counts.
        bool allPlayed = true;
        for (int j = 0; j < modesPlayed.Length; j++)
        {
            allPlayed &= modesPlayed[j];
        }

        if (allPlayed)
        {
            unlockAchievement(Achievement.TypingTour);
        }

        if (winnerIsLocal)
        {
            // TourDeForce
            modesWon[mode] = true;
            // TourDeForce needs a local win in each of the eight modes within the session.
            bool allWon = true;
            for (int j = 0; j < modesWon.Length; j++)
            {
                allWon &= modesWon[j];
            }

            if (allWon)
            {
                unlockAchievement(Achievement.TourDeForce);
            }
        }

        // FlawlessTyping
        if (winnerIsLocal && accuracy >= 1)
        {
            unlockAchievement(Achievement.FlawlessTyping);
        }

        // ClashOfTitans
        if (gwpmOwn >= 40 && gwpmOther >= 40)
        {
            // Both players' gross WPM must be at least 40, and a local win is not required.
            unlockAchievement(Achievement.ClashOfTitans);
        }

        // ThatWasClose
        if (winnerIsLocal && scoreOwn - scoreOther <= 1)
        {
            // The win margin must be at most one point, for example 25 against 24.
            unlockAchievement(Achievement.ThatWasClose);
        }

        // HeroVsZero
        if (winnerIsLocal && scoreOther == 0)
        {
            unlockAchievement(Achievement.HeroVsZero);
        }

        // Social Typer
        if (IsNetworkActive)
        {
            unlockAchievement(Achievement.SocialTyper);
        }

        // Cross Player
        if (IsNetworkActive &&
                otherPlayerPlatform != Singleton<Globals>.Instance.Platform)
        {
            // Compares the platform string last set through UpdateOtherPlayerPlatform with this
            // client's own. The stored string starts empty.
            unlockAchievement(Achievement.CrossPlayer);
        }

        // Hyper Typer
        if (winnerIsLocal &&
                !IsNetworkActive &&
                Singleton<OptionsManager>.Instance.SpeedModifier >= 2 &&
                Singleton<OptionsManager>.Instance.AISpeed >= 2)
        {
            // Counts offline wins only, with both the speed modifier and the AI speed at 2 or
            // more.
            unlockAchievement(Achievement.HyperTyper);
        }

        // Only the side holding authority evaluates the mode-specific counters. Each award goes
        // through ExecuteSynchronzied to sendAchievement, which unlocks it only where the given
        // player is local.
        if (HasAuthority)
        {
            if (mode == GameMode.ATTENTION_ID)
            { // Attention
                // twitchSpeed holds the largest time reported this round, so every reported time
                // must be 2 or below.
                if (twitchSpeed <= TWITCHSPEED_THRESHOLD)
                {
                    this.ExecuteSynchronzied(sendAchievement, winner, (int)Achievement.Twitch);
                }
            }
            else if (mode == GameMode.GUESS_ID)
            { // Guess
                for (int player = 0; player < Globals.MaxPlayers; player++)
                {
                    // With 4 right out of 5 guesses the rate is 0.8, which qualifies. With no
                    // guesses, 0/0 gives NaN, which fails the comparison.
                    float percentage = (float)guessRight[player] / guessCount[player];
                    if (percentage >= PSYCHIC_PERCENTAGE)
                    {
                        this.ExecuteSynchronzied(sendAchievement, player, (int)Achievement.Psychic);
                    }
                }
            }
            else if (mode == GameMode.STREAM_ID)
            { // Stream
                // sunken counts InvalidateNoSink calls this round, and PowerTyper goes to the
                // winner only if there were none.
                if (sunken == 0)
                {
                    this.ExecuteSynchronzied(sendAchievement, winner, (int)Achievement.PowerTyper);
                }
            }
            else if (mode == GameMode.PROJECTILES_ID)
            { // Projectiles
                for (int player = 0; player < Globals.MaxPlayers; player++)
                {
                    // The largest projectile distance recorded for the player must stay at or
                    // below 0.5.
                    if (projectileDistance[player] <= 0.5f)
                    {
                        this.ExecuteSynchronzied(sendAchievement, player, (int)Achievement.Inferno);
                    }
                }
            }
            else if (mode == GameMode.TUG_ID)
            { // Tug
                // If the largest tug share this round stays at or below 0.15, every player is sent
                // the award.
                if (tugDistance <= TUG_THRESHOLD)
                {
                    for (int player = 0; player < Globals.MaxPlayers; player++)
                    {
                        this.ExecuteSynchronzied(sendAchievement, player, (int)Achievement.ElonMusk);
                    }
                }
            }
            else if (mode == GameMode.REFLECT_ID)
            { // Reflect
                // The winner's shortest word this round must be at least 8 characters. If the
                // winner entered no words, the value stays 1024 and passes.
                if (minWordLength[winner] >= HEAVYHITTER_THRESHOLD)
                {
                    this.ExecuteSynchronzied(sendAchievement, winner, (int)Achievement.Heavy);
                }
            }
            else if (mode == GameMode.CREATIVITY_ID)
            { // Creativity
                for (int player = 0; player < Globals.MaxPlayers; player++)
                {
                    // Requires words starting with each of the 26 letters from that player this
                    // round.
                    bool allCharactersKnown = true;
                    for (int i = 0; i < 26; i++)
                    {
                        allCharactersKnown &= wordsKnown[player, i];
                    }

                    if (allCharactersKnown)
                    {
                        this.ExecuteSynchronzied(sendAchievement, player, (int)Achievement.Alphabet);
                    }
                }
            }
        }
    }

    [RPC]
    void sendAchievement(int playerID, int achievement)
    {
        // Runs on every client that receives the synchronized call, and only the client whose
        // player matches unlocks the achievement.
        if (IsPlayerIdLocal(playerID))
        {
            Instance.unlockAchievement((Achievement)achievement);
        }
    }

    public static bool SupportsAchievements()
    {
        return Instance.implementation.supportsAchievements();
    }

    /// <summary>
    /// Unlocks only after successful initialization and while the current options allow
    /// achievements. The local record is saved before submitting, so OnImplementationInitialized
    /// can resubmit it later. Otherwise the unlock is dropped and is logged only in the editor.
    /// </summary>
    void unlockAchievement(Achievement achievement)
    {
        if (initialized && AchievementsPossible())
        {
            alreadyAchieved[(int)achievement] = true;
            FileSystemManager.SaveAchievements(alreadyAchieved, implementation.GetUserId());
            implementation.submitAchievement(achievement);
        }
        else if (Application.isEditor)
        {
            Debug.Log("Achievement blocked: " + achievement);
        }
    }

    public static void UpdateOtherPlayerPlatform(string platform)
    {
        Instance.otherPlayerPlatform = platform;
    }

    /// <summary>
    /// Each call disqualifies PowerTyper for the round, and onRoundStart resets the count.
    /// </summary>
    public static void InvalidateNoSink()
    {
        Instance.sunken++;
    }

    public static int GetSunken()
    {
        return Instance.sunken;
    }

    public static void UnlockOverkill(int playerId)
    {
        // Sent through the synchronized call like the round-end awards, so the player's own client
        // unlocks it.
        Instance.ExecuteSynchronzied(Instance.sendAchievement, playerId, (int)Achievement.Overkill);
    }

    public static float GetTwitchSpeed()
    {
        return Instance.twitchSpeed;
    }

    public static void UpdateTwitchSpeed(int playerId, float time)
    {
        Instance.updateTwitchSpeed(playerId, time);
    }

    private void updateTwitchSpeed(int playerId, float time)
    {
        // Keeps the largest time reported by any player this round.
        twitchSpeed = Mathf.Max(twitchSpeed, time);
    }

    public static int[] GetCreativity()
    {
        return Instance.getCreativity();
    }

    /// <summary>
    /// Counts distinct starting letters for players 0 and 1. For example, words starting with a, b
    /// and a give 2.
    /// </summary>
    private int[] getCreativity()
    {
        int[] ret = new int[2];
        for (int i = 0; i < 26; i++)
        {
            if (wordsKnown[0, i])
            {
                ret[0]++;
            }

            if (wordsKnown[1, i])
            {
                ret[1]++;
            }
        }
        return ret;
    }

    public static void UpdateTugDistance(float percentage)
    {
        Instance.updateTugDistance(percentage);
    }

    private void updateTugDistance(float percentage)
    {
        // Keeps the largest share reported this round.
        tugDistance = Mathf.Max(percentage, tugDistance);
    }

    public static float GetTugDistance()
    {
        return Instance.tugDistance;
    }

    public static int[] GetMinWordLength()
    {
        // Returns the field's own array, so callers see later updates and their writes change the
        // tracked values.
        return Instance.minWordLength;
    }

    public static void UpdateProjectileDistance(int playerId, float distance)
    {
        Instance.updateProjectileDistance(playerId, distance);
    }

    private void updateProjectileDistance(int playerId, float distance)
    {
        projectileDistance[playerId] = Mathf.Max(distance, projectileDistance[playerId]);
    }

    public static float[] GetProjectileDistance()
    {
        return Instance.projectileDistance;
    }

    public static void UpdateGuess(int playerId, bool right)
    {
        Instance.updateGuess(playerId, right);
    }

    private void updateGuess(int playerId, bool right)
    {
        guessCount[playerId]++;
        if (right)
        {
            guessRight[playerId]++;
        }
    }

    public static float[] GetGuessAccuracy()
    {
        return Instance.getGuessAccuracy();
    }

    private float[] getGuessAccuracy()
    {
        // A player with no guesses gets NaN from 0/0.
        return new float[] { (float)guessRight[0] / guessCount[0], (float)guessRight[1] / guessCount[1] };
    }

    /// <summary>
    /// TrueColors needs both custom color options on. It is checked at each round start and on each
    /// call to this method.
    /// </summary>
    public static void OnColorSchemeUpdate()
    {
        // TrueColors #2
        if (Singleton<OptionsManager>.Instance.UseCustomColorScheme && Singleton<OptionsManager>.Instance.UseCustomPlayerColorScheme)
        {
            Instance.unlockAchievement(Achievement.TrueColors);
        }
    }

    private void checkFanboy()
    {
        bool fanboyFinished = true;
        for (int i = 0; i < fanboyWords.Length; i++)
        {
            fanboyFinished &= fanboyWords[i];
        }

        if (fanboyFinished)
        {
            unlockAchievement(Achievement.Fanboy);
        }
    }

    /// <summary>
    /// Achievements and statistics count only while all five option checks pass, and a single
    /// failing check blocks both.
    /// </summary>
    public static bool AchievementsPossible()
    {
        return DictionaryValid() && GameLimitValid() && WordLengthValid() && GameSpeedValid() && AISpeedValid();
    }

    public static bool DictionaryValid()
    {
        return !Singleton<DictionaryManager>.Instance.DictionaryIsSparse;
    }

    /// <summary>
    /// A score-limit game needs a limit of at least 25, and a time-limit game needs at least 2. Any
    /// other victory condition fails. For example, a score limit of 20 fails and a time limit of 3
    /// passes.
    /// </summary>
    public static bool GameLimitValid()
    {
        return Singleton<OptionsManager>.Instance.VictoryCondition == VictoryCondition.Scorelimit
                        ? Singleton<OptionsManager>.Instance.ScoreLimit >= 25
                        : Singleton<OptionsManager>.Instance.VictoryCondition == VictoryCondition.Timelimit &&
                          Singleton<OptionsManager>.Instance.TimeLimit >= 2;
    }
    public static bool WordLengthValid()
    {
        return Singleton<OptionsManager>.Instance.WordLenghtMinReal >= 4;
    }

    public static bool GameSpeedValid()
    {
        return Singleton<OptionsManager>.Instance.SpeedModifier >= 1;
    }

    public static bool AISpeedValid()
    {
        // Network games pass regardless of the AI speed option.
        return IsNetworkActive || Singleton<OptionsManager>.Instance.AISpeed >= 1;
    }

    private void submitStatistics(string key, int value)
    {
        // Statistics also need the OnlineStats option enabled, unlike achievements.
        if (initialized && AchievementsPossible() && Singleton<OptionsManager>.Instance.OnlineStats)
        {
            implementation.submitStatistics(key, value);
        }
    }

    private void submitStatistics(string key, float value)
    {
        if (initialized && AchievementsPossible() && Singleton<OptionsManager>.Instance.OnlineStats)
        {
            implementation.submitStatistics(key, value);
        }
    }

    public static void SubmitGWPM(float gwpm)
    {
        Instance.submitStatistics("HighestGWPM", gwpm);
    }

    public static void SubmitNWPM(float nwpm)
    {
        Instance.submitStatistics("HighestNWPM", nwpm);
    }

    public static void SubmitCombo(int chars)
    {
        Instance.submitStatistics("HighestCharCombo", chars);
    }

    public static void SubmitGameModeWon(int mode)
    {
        // Mode 3 yields the key "GameMode3Won".
        Instance.submitStatistics("GameMode" + mode + "Won", 1);
    }

    public static void SubmitAISpeedBeaten(float speed)
    {
        Instance.submitStatistics("HighestAISpeedBeaten", speed);
    }

    public static void SubmitMPGamePlayed()
    {
        Instance.submitStatistics("MPGamesPlayed", 1);
    }

    public static void SubmitMPGameWon()
    {
        Instance.submitStatistics("MPGamesWon", 1);
    }

    public static bool SupportsMatchmaking()
    {
        return Instance.implementation.supportsMatchmaking();
    }

    public static void CreateLobby(bool isPrivate)
    {
        Instance.implementation.CreateLobby(isPrivate);
    }

    public static void LeaveLobby()
    {
        Instance.implementation.LeaveLobby();
    }

    public static ServerData[] Lobbies
    {
        // The implementation's current lobby array, which ServerListManager indexes using its own
        // Count.
        get { return Instance.implementation.ServerData; }
    }

    public static void UpdateLobbies(Action<ServerData[]> callback)
    {
        Instance.implementation.UpdateLobbies(callback);
    }

    public static void JoinLobby(ServerData serverData)
    {
        Instance.implementation.JoinLobby(serverData);
    }

    public static bool ReJoinLobby()
    {
        return Instance.implementation.ReJoinLobby();
    }

    public static bool ProcessPendingInvitation()
    {
        return Instance.implementation.ProcessPendingInvitation();
    }

    public static void AbortPendingInvitation()
    {
        Instance.implementation.AbortPendingInvitation();
    }

    /// <summary>
    /// Finished once initialization succeeded. A failed initialization leaves this false.
    /// </summary>
    public bool IsFinished()
    {
        return initialized;
    }

    public bool IsRequiredForLevel(int level)
    {
        // The loader waits for this object only on level 2.
        return level == 2;
    }
}

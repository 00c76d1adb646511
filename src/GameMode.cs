/*
 * Runs the shared rules of a two-player typing round: per-player statistics, the round clock, the
 * victory checks and a registry of word targets by id. Spawning and per-frame behaviour are left
 * to subclasses through virtual hooks such as OnStart, MyUpdate and OnWordFinished. Input arrives
 * through the On... callbacks. Stat changes go through public Inc... wrappers that hand a private
 * [RPC] method to ExecuteSynchronzied, and only the peer with HasAuthority triggers them or ends
 * the round. When a limit is reached, EndGame picks a winner and passes every final figure to the
 * endGame RPC, which freezes the clock, reports statistics and shows the game-over screen. Reset
 * is meant to run between rounds, before OnStart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class GameMode : MonoBehaviourExtended, TextInputTarget
{
    /// <summary>
    /// Per-player counters for one round. Every change goes through the Set/Inc methods so that the
    /// combo setters can keep their running maxima current.
    /// </summary>
    [Serializable]
    public class PlayerStats
    {
        /// <summary>
        /// The rate and accuracy properties return -1 while play time in minutes is below this
        /// value; with a threshold of zero that needs a negative play time.
        /// </summary>
        private const float _wpmTimeThresholdInMins = 0;

        public int Id { get; private set; }

        public float Score { get; private set; }

        public float Combo { get; private set; }

        public float HighestCombo { get; private set; }

        public int CharCombo { get; private set; }

        public int HighestCharCombo { get; private set; }

        public float ComboValue
        {
            // Score multiplier: 1 plus the options' combo modifier times Combo, capped at 8. With
            // a modifier of 2 and Combo 0.5 (ten hits at 0.05 each), the multiplier is 2.
            get { return Mathf.Min(1 + Singleton<OptionsManager>.Instance.ComboModifierValue * Combo, 8.0f); }
        }

        public int Hits { get; private set; }

        public int Misses { get; private set; }

        public int Words { get; private set; }

        public int PerfectWords { get; private set; }

        public float PlayTimeMin
        {
            // Reads the GameController's clock, not GameMode.GetGameTime, and converts seconds to
            // minutes.
            get { return GameController.GetGameTime() / 60; }
        }

        public float GWPM
        {
            // Gross words per minute, counting five typed characters as one word: 300 hits over 2
            // minutes give 300 / 5 / 2 = 30.
            get { return PlayTimeMin < _wpmTimeThresholdInMins ? -1 : Hits / 5.0f / PlayTimeMin; }
        }

        public float NWPM
        {
            // The net rate subtracts one word per miss and floors at zero before dividing: 300
            // hits and 10 misses over 2 minutes give (60 - 10) / 2 = 25.
            get { return PlayTimeMin < _wpmTimeThresholdInMins ? -1 : Mathf.Max((Hits / 5.0f) - Misses, 0) / PlayTimeMin; }
        }

        public float Accuracy
        {
            // Fraction of keystrokes that hit, in 0..1. The Hits == 0 guard also covers a round
            // with no input at all, where the divisor would be zero.
            get { return PlayTimeMin < _wpmTimeThresholdInMins ? -1 : (Hits == 0 ? 0 : 1.0f * Hits / (Hits + Misses)); }
        }

        public PlayerStats(int id)
        {
            Id = id;
            Reset();
        }

        public virtual void Reset()
        {
            SetScore(0);
            SetHits(0);
            SetMisses(0);
            SetWords(0);
            SetPerfectWords(0);
            ResetCombo();
            // ResetCombo goes through SetCombo(0), which raises HighestCombo to at least the base
            // multiplier of 1, so the maximum has to be cleared again after it.
            HighestCombo = 0.0f;
            HighestCharCombo = 0;
        }

        public void SetScore(float value)
        {
            Score = value;
        }

        public float IncScore(float value)
        {
            SetScore(Score + value);
            return Score;
        }

        public void SetCombo(float value)
        {
            Combo = value;
            // HighestCombo tracks the multiplier ComboValue, not the raw Combo, so it records
            // figures such as 1.5 rather than 0.25.
            HighestCombo = Mathf.Max(HighestCombo, ComboValue);
        }

        public float IncCombo(float value)
        {
            SetCombo(Combo + value);
            return Combo;
        }

        public void SetCharCombo(int value)
        {
            CharCombo = value;
            HighestCharCombo = Mathf.Max(HighestCharCombo, CharCombo);
        }

        public float IncCharCombo(int value)
        {
            SetCharCombo(CharCombo + value);
            return CharCombo;
        }

        public void ResetCombo()
        {
            SetCombo(0);
            SetCharCombo(0);
        }

        public void SetHits(int value)
        {
            Hits = value;
        }

        public void IncHits()
        {
            SetHits(Hits + 1);
        }

        public void SetMisses(int value)
        {
            Misses = value;
        }

        public void IncMisses()
        {
            SetMisses(Misses + 1);
        }

        public void SetWords(int value)
        {
            Words = value;
        }

        public void IncWords()
        {
            SetWords(Words + 1);
        }

        public void SetPerfectWords(int value)
        {
            PerfectWords = value;
        }

        public void IncPerfectWords()
        {
            SetPerfectWords(PerfectWords + 1);
        }
    }

    /// <summary>
    /// Numeric mode ids. Each subclass stores its own in ModeID during Awake, and that value goes
    /// to the game-over screen and the statistics calls.
    /// </summary>
    public static int ATTENTION_ID = 0;
    public static int CREATIVITY_ID = 1;
    public static int GUESS_ID = 2;
    public static int LINES_ID = 3;
    public static int PROJECTILES_ID = 4;
    public static int REFLECT_ID = 5;
    public static int STREAM_ID = 6;
    public static int TUG_ID = 7;

    protected int ModeID;
    public string ModeName;
    public bool MpOnly;

    protected PlayerStats[] playerStats;

    public bool running;
    protected bool paused;
    /// <summary>
    /// Game seconds accumulated before the current unpaused stretch; it is also the frozen value
    /// while paused or after the round ends.
    /// </summary>
    private float savedTime;
    /// <summary>
    /// Remaining time and remaining score from the previous check, used to detect the moment a
    /// countdown crosses a warning threshold.
    /// </summary>
    private float lastTimeLeft;
    public float lastScoreLeft;
    /// <summary>
    /// realtimeSinceStartup at the start of the current unpaused stretch. The value -1 means no
    /// round has started, and GetGameTime then reports 0.
    /// </summary>
    private float startTime = -1;

    /// <summary>
    /// Live word targets keyed by id. Subclasses add entries through OnWordGenerated and remove
    /// them through OnWordRemoved.
    /// </summary>
    protected IDictionary<int, WordTarget> wordTargetsAllById = new OrderedDictionary<int, WordTarget>();
    public IEnumerable<WordTarget> AllWordTargets
    {
        get
        {
            return wordTargetsAllById.Values;
        }
    }

    protected GameMode() { }

    public virtual WordTarget GetWordTarget(int wordId)
    {
        // A key that maps to a destroyed or null target is treated the same as a missing id.
        if (!wordTargetsAllById.ContainsKey(wordId) || wordTargetsAllById[wordId] == null)
        {
            throw new InvalidWordIdException();
        }
        return wordTargetsAllById[wordId];
    }

    public virtual Rect GetInputTargetScreenRect()
    {
        throw new InvalidWordIdException();
    }

    protected virtual void Awake()
    {
        // The stats are created once per component and reused across rounds by Reset. EndGame and
        // endGame read indices 0 and 1, so MaxPlayers must be at least two.
        playerStats = new PlayerStats[Globals.MaxPlayers];
        for (int playerId = 0; playerId < Globals.MaxPlayers; playerId++)
        {
            playerStats[playerId] = new PlayerStats(playerId);
        }
    }

    private void EndGame()
    {
        // Stops a second ending, for example when a later score change crosses the limit again
        // before the round is reset.
        if (!running)
        {
            return;
        }

        int winnerId = -1;
        // Scores are compared after rounding up. 12.3 against 11.8 becomes 13 to 12 and player 0
        // wins, while 12.3 against 12.9 is a tie at 13.
        float score1 = Mathf.CeilToInt(playerStats[0].Score);
        float score2 = Mathf.CeilToInt(playerStats[1].Score);
        if (score1 > score2)
        {
            winnerId = 0;
        }
        else if (score1 < score2)
        {
            winnerId = 1;
        }
        else
        {
            // On a tie the subclass may name a winner; the default -1 names none. The 0.1 bonus
            // makes the scores that are sent on reflect that pick.
            winnerId = GetTieBreakWinner();
            if (winnerId == 0)
            {
                score1 += 0.1f;
            }
            else if (winnerId == 1)
            {
                score2 += 0.1f;
            }
        }

        // Subclasses must return at least two strings, one per player, because indices 0 and 1 are
        // sent.
        string[] additionalValues = GetAdditionalValues();
        // All final figures are read here and passed as arguments to endGame, which applies them
        // instead of reading its own stats.
        this.ExecuteSynchronzied<int, float, float, float, float, float, float, float, float, int, int, int, int, float, float, int, int, float, string, string>(endGame
        , winnerId
        , score1
        , score2
        , playerStats[0].Accuracy
        , playerStats[1].Accuracy
        , playerStats[0].GWPM
        , playerStats[1].GWPM
        , playerStats[0].NWPM
        , playerStats[1].NWPM
        , playerStats[0].Words
        , playerStats[1].Words
        , playerStats[0].PerfectWords
        , playerStats[1].PerfectWords
        , playerStats[0].HighestCombo
        , playerStats[1].HighestCombo
        , playerStats[0].HighestCharCombo
        , playerStats[1].HighestCharCombo
        , GetGameTime()
        , additionalValues[0]
        , additionalValues[1]);
    }

    protected virtual string[] GetAdditionalValues()
    {
        return new string[] { string.Empty, string.Empty };
    }

    protected virtual int GetTieBreakWinner()
    {
        return -1;
    }

    [RPC]
    private void endGame(int winnerId, float score1, float score2, float acc1, float acc2, float gwpm1, float gwpm2, float nwpm1, float nwpm2, int words1, int words2, int perfectWords1, int perfectWords2, float highestSeries1, float highestSeries2, int highestCharSeries1, int highestCharSeries2, float gameTime, string additionalValue1, string additionalValue2)
    {
        playerStats[0].SetScore(score1);
        playerStats[1].SetScore(score2);
        // The final time is stored before running turns false, so from then on GetGameTime returns
        // this value.
        savedTime = gameTime;
        running = false;
        
        // ProcessStatistics receives the local player's figures in its own slots (score, words,
        // accuracy, net rate, char streak), with the opponent's score and gross rate added for
        // comparison.
        if (MonoBehaviourExtended.IsPlayerIdLocal(0))
        {
            ProcessStatistics(winnerId, score1, score2, words1, acc1, gwpm1, gwpm2, nwpm1, highestCharSeries1);
        }
        else
        {
            ProcessStatistics(winnerId, score2, score1, words2, acc2, gwpm2, gwpm1, nwpm2, highestCharSeries2);
        }

        AIManager.StopAIs();

        GameOverScreen.SetResult(ModeID
        , winnerId
        , new float[] { score1, score2 }
        , new float[] { acc1, acc2 }
        , new float[] { gwpm1, gwpm2 }
        , new float[] { nwpm1, nwpm2 }
        , new int[] { perfectWords1, perfectWords2 }
        , new float[] { highestSeries1, highestSeries2 }
        , gameTime
        , new string[] { additionalValue1, additionalValue2 });

        GameOverScreen.Enable();
    }

    private void ProcessStatistics(int winnerId, float scoreOwn, float scoreOther, int words, float acc, float gwpmOwn, float gwpmOther, float nwpm, int highestCharSeries)
    {
        StatisticsAPIManager.OnRoundEnd(ModeID, winnerId, scoreOwn, scoreOther, words, acc, gwpmOwn, gwpmOther, nwpm, highestCharSeries);
    }

    public virtual bool AcceptsLocalInput
    {
        get { return false; }
    }

    public virtual void ProcessLocalInput(string input) { }

    public virtual void OnCommandKey() { }

    public virtual void LocalAbort()
    {
        EffectsManager.PlayAbortMissSound(LocalPlayerId);
    }

    public virtual bool AI_TextInputActive(int playerId)
    {
        return false;
    }

    protected WordTarget GenerateWord(int id, Vector3 position, int length, int[] targetPlayerIds, bool mirrored)
    {
        return WordTargetManager.GenerateWord(id, position, length, targetPlayerIds, mirrored);
    }

    protected WordTarget GenerateWord(int id, Vector3 position, string word, int[] targetPlayerIds, bool mirrored)
    {
        return WordTargetManager.GenerateWord(id, position, word, targetPlayerIds, mirrored);
    }

    public virtual void Reset()
    {
        // Pending scheduled actions of the last round end with it (the modes outlive the level).
        StopAllCoroutines();
        running = false;
        paused = false;
        startTime = -1;
        wordTargetsAllById.Clear();

        foreach (PlayerStats stat in playerStats)
        {
            stat.Reset();
        }
    }

    public virtual void OnStart()
    {
        running = true;
        startTime = Time.realtimeSinceStartup;
        savedTime = 0;
        // Starts ten seconds above the limit, so the first Update sees the countdown arriving from
        // above every warning threshold.
        lastTimeLeft = Singleton<OptionsManager>.Instance.TimeLimit * 60 + 10;
        // Set just above the score limit for the same reason. The incPlayerScore(0, 0) that
        // follows runs the score-limit bookkeeping once on this peer without changing any score,
        // which brings lastScoreLeft down to the real distance.
        lastScoreLeft = Singleton<OptionsManager>.Instance.ScoreLimit + 0.0001f;

        incPlayerScore(0, 0);

        if (!IsNetworkActive)
        {
            // Without networking, AIManager is started with this mode.
            AIManager.InitAIPlayers(1, this);
        }

        StatisticsAPIManager.OnRoundStart();
    }

    public void SetPause(bool pause)
    {
        if (paused != pause)
        {
            if (pause)
            {
                // Pausing freezes the elapsed time, and resuming starts a new stretch from now.
                // Pausing at 40 s and then playing 5 s more reads 45 s.
                savedTime = GetGameTime();
            }
            else
            {
                startTime = Time.realtimeSinceStartup;
            }
            paused = pause;
        }
    }

    private void Update()
    {
        if (running && !paused)
        {
            // A warning sound fires only on the frame the remaining time first drops to or below
            // 60, 30 or 10 seconds. The else-if chain plays at most one per frame, testing the
            // smallest threshold first.
            if (Singleton<OptionsManager>.Instance.VictoryCondition == VictoryCondition.Timelimit)
            {
                float timeLeft = Singleton<OptionsManager>.Instance.TimeLimit * 60 - GetGameTime();
                if (lastTimeLeft > 10 && timeLeft <= 10)
                {
                    EffectsManager.PlayLeftSeconds10Sound();
                }
                else if (lastTimeLeft > 30 && timeLeft <= 30)
                {
                    EffectsManager.PlayLeftSeconds30Sound();
                }
                else if (lastTimeLeft > 60 && timeLeft <= 60)
                {
                    EffectsManager.PlayLeftSeconds60Sound();
                }

                lastTimeLeft = timeLeft;
            }

            // Only the authority ends a timed round; other peers keep running MyUpdate until the
            // endGame call reaches them. MyUpdate is skipped on the frame that ends the round.
            if (HasAuthority && Singleton<OptionsManager>.Instance.VictoryCondition == VictoryCondition.Timelimit && GetGameTime() >= Singleton<OptionsManager>.Instance.TimeLimit * 60)
            {
                EndGame();
            }
            else
            {
                MyUpdate();
            }
        }
    }

    public virtual void MyUpdate() { }

    public virtual void OnWordGenerated(WordTarget wordTarget)
    {
        wordTargetsAllById.Add(wordTarget.GetId(), wordTarget);
    }

    public virtual void OnWordFinished(int playerId, int wordId, bool perfect)
    {
        if (HasAuthority)
        {
            // Adds one point scaled by the current combo multiplier (see incPlayerScore). Counters
            // change only on the authority, while the effects below play on every peer that runs
            // this method.
            IncPlayerScore(playerId, 1);
            IncPlayerWords(playerId);
            if (perfect)
            {
                IncPlayerPerfectWords(playerId);
            }
        }

        playWordFinishedEffects(playerId);
    }

    protected void playWordFinishedEffects(int playerId)
    {
        EffectsManager.PlayWordFinishSound(playerId);
        EffectsManager.ShakeScreen(playerId);

        if (IsPlayerIdLocal(playerId))
        {
            // reset target highlighting
            GUIManager.SetTarget(-1, false);
        }
    }

    public virtual void OnWordRemoved(int wordId)
    {
        wordTargetsAllById.Remove(wordId);
    }

    public virtual void OnInputChars(int playerId, string chars)
    {
        // Keystrokes are dropped while no round is running or while it is paused.
        if (running && !paused)
        {
            WordTargetManager.ProcessString(chars, playerId);
        }
    }

    public virtual void OnInputCommand(int playerId, string command, string inputMask)
    {
        if (command == null)
        {
            Debug.LogWarning("OnInputCommand: Parameter 'commmand' is NULL.");
            return;
        }
        // Only a dictionary word changes counters, and only on the authority. The statistics call
        // at the end still runs for any non-null command.
        if (HasAuthority && DictionaryManager.IsWordValid(command))
        {
            bool perfect = true;
            // A null mask returns before the word count or the statistics call are reached.
            if (inputMask == null)
            {
                Debug.LogWarning("OnInputCommand: Parameter 'inputMask' is NULL.");
                return;
            }
            // Each mask character stands for a keystroke: '+' is a hit, '-' is a miss, and
            // anything else is ignored. For "++-+" this counts three hits and one miss, and the
            // word is not perfect.
            foreach (char c in inputMask)
            {
                if (c == '+')
                {
                    IncPlayerHits(playerId);
                }
                else if (c == '-')
                {
                    perfect = false;
                    IncPlayerMisses(playerId);
                }
            }
            IncPlayerWords(playerId);
            if (perfect)
            {
                IncPlayerPerfectWords(playerId);
            }
        }

        StatisticsAPIManager.OnWordInput(playerId, command);
    }

    public virtual void OnInputAbort(int playerId)
    {
        if (running && !paused)
        {
            WordTargetManager.ProcessAbort(playerId);
        }
    }

    public virtual void OnInputSwitch(int playerId)
    {
        if (running && !paused)
        {
            WordTargetManager.ProcessSwitch(playerId);
        }
    }

    public virtual void OnPlayerHit(int playerId)
    {
        if (HasAuthority)
        {
            IncPlayerHits(playerId);
        }

        EffectsManager.PlayCharHitSound(playerId);
    }

    public virtual void OnPlayerMiss(int playerId)
    {
        if (HasAuthority)
        {
            IncPlayerMisses(playerId);
        }

        EffectsManager.PlayCharMissSound(playerId);
    }

    protected Vector3 GetRandomPosition()
    {
        // A random point in normalized 0..1 coordinates, kept 0.1 away from every edge.
        return new Vector3(UnityEngine.Random.Range(0.1f, 0.9f), UnityEngine.Random.Range(0.1f, 0.9f), 0.0f);
    }

    /// <summary>
    /// Text entered into an InputField whose Target is this mode is forwarded to the GameController
    /// and is not handled here.
    /// </summary>
    public void OnTextInput(string commandString, string inputMask)
    {
        Singleton<GameController>.Instance.OnTextInput(commandString, inputMask);
    }

    public void IncPlayerScore(int playerId, float value)
    {
        // Each public wrapper like this one hands its private [RPC] method and arguments to
        // ExecuteSynchronzied; the private method holds the actual change.
        this.ExecuteSynchronzied<int, float>(incPlayerScore, playerId, value);
    }

    [RPC]
    private void incPlayerScore(int playerId, float value)
    {
        // The raw value is multiplied by the combo, so one point at ComboValue 1.5 adds 1.5.
        float newScore = playerStats[playerId].IncScore(value * playerStats[playerId].ComboValue);
        if (Singleton<OptionsManager>.Instance.VictoryCondition == VictoryCondition.Scorelimit)
        {
            if (HasAuthority && newScore >= Singleton<OptionsManager>.Instance.ScoreLimit)
            {
                EndGame();
            }
            else
            {
                // Taking the minimum keeps the remaining score from rising, and because both
                // players share it, it follows whoever is closest to the limit. With a limit of 20
                // and scores of 8, then 10, then 17, it goes 12, 10 (ten-point sound), then 3
                // (three-point sound).
                float scoreLeft = Mathf.Min(lastScoreLeft, Singleton<OptionsManager>.Instance.ScoreLimit - newScore);
                if (lastScoreLeft > 1 && scoreLeft <= 1)
                {
                    EffectsManager.PlayLeftPoints01Sound();
                }
                else if (lastScoreLeft > 3 && scoreLeft <= 3)
                {
                    EffectsManager.PlayLeftPoints03Sound();
                }
                else if (lastScoreLeft > 10 && scoreLeft <= 10)
                {
                    EffectsManager.PlayLeftPoints10Sound();
                }

                lastScoreLeft = scoreLeft;
            }
        }
    }

    public void IncPlayerHits(int playerId)
    {
        this.ExecuteSynchronzied<int>(incPlayerHits, playerId);
    }

    [RPC]
    private void incPlayerHits(int playerId)
    {
        // Each hit adds 0.05 to the combo and one to the character streak; a miss clears both.
        playerStats[playerId].IncCombo(0.05f);
        playerStats[playerId].IncCharCombo(1);
        playerStats[playerId].IncHits();
    }

    public void IncPlayerMisses(int playerId)
    {
        this.ExecuteSynchronzied<int>(incPlayerMisses, playerId);
    }

    [RPC]
    private void incPlayerMisses(int playerId)
    {
        playerStats[playerId].ResetCombo();
        playerStats[playerId].IncMisses();
    }

    public void IncPlayerWords(int playerId)
    {
        this.ExecuteSynchronzied<int>(incWords, playerId);
    }

    [RPC]
    private void incWords(int playerId)
    {
        playerStats[playerId].IncWords();
    }

    public void IncPlayerPerfectWords(int playerId)
    {
        this.ExecuteSynchronzied<int>(incPlayerPerfectWords, playerId);
    }

    [RPC]
    private void incPlayerPerfectWords(int playerId)
    {
        playerStats[playerId].IncPerfectWords();
    }

    public float GetDisplayTime()
    {
        if (Singleton<OptionsManager>.Instance.VictoryCondition == VictoryCondition.Timelimit)
        {
            // In a timed round the display counts down and stops at 0. Otherwise it shows the
            // elapsed time.
            return Mathf.Max(Singleton<OptionsManager>.Instance.TimeLimit * 60 - GetGameTime(), 0);
        }

        return GetGameTime();
    }

    public float GetGameTime()
    {
        // Elapsed time comes from the unscaled real-time clock, so changes to Time.timeScale do
        // not slow it. Before the first start it is 0, and while paused or ended it is the frozen
        // savedTime.
        if (startTime < 0)
        {
            return 0;
        }
        else if (paused || !running)
        {
            return savedTime;
        }

        return savedTime + Time.realtimeSinceStartup - startTime;
    }

    public PlayerStats GetPlayerStats(int playerId)
    {
        // There is no range check, so the id must be below Globals.MaxPlayers.
        return playerStats[playerId];
    }

    protected void FlyWordOut(int playerId, int wordId)
    {
        this.ExecuteSynchronzied<int, int>(flyWordOut, playerId, wordId);
    }

    [RPC]
    private void flyWordOut(int playerId, int wordId)
    {
        // Tweens the word over 1.5 s to the finishing player's base, as seen from this peer, then
        // calls Destroy on the word's own object. The id must still be registered when this runs.
        iTween.MoveTo(wordTargetsAllById[wordId].gameObject, iTween.Hash(
        "position", GetPlayerBase(LocalizePlayerId(playerId)),
        "time", 1.5f,
        "easetype", iTween.EaseType.easeInOutCubic,
        "oncomplete", "Destroy",
        "oncompletetarget", wordTargetsAllById[wordId].gameObject));
    }

    /// <summary>
    /// Defaults for modes without field indicators: registration is refused and lookups return
    /// null.
    /// </summary>
    public virtual bool RegisterFieldIndicator(int id, FieldIndicator fieldIndicator)
    {
        return false;
    }

    public virtual FieldIndicator GetFieldIndicator(int fieldIndicatorId)
    {
        return null;
    }
}

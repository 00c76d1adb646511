/*
 * Central singleton that routes input, word events and queries to the current GameMode, chosen
 * from the modes array by currentModeId. The mode is set through a synchronized call and restored
 * from stored options on entering the lobby. StartGame uses it and lets only the authority load
 * the gameplay level. Keyboard input is split by network role: the authority applies it as player
 * 0, while a client applies it as player 1 and forwards it by RPC to the server, which also
 * applies it as player 1. Pause combines a local flag with a remote one that counts only while
 * networking is active, and drives the menu, the gameplay and AI schedulers, and the mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameController : Singleton<GameController>, TextInputTarget, TypingInterface
{
    public GameMode[] modes;

    int currentModeId;

    // set local
    bool pausedLocal;

    // remote (mp)
    bool pausedRemote;

    /// <summary>
    /// currentModeId is used unchecked here; setMode ignores out-of-range ids, but OnLevelLoaded
    /// assigns the stored id directly.
    /// </summary>
    GameMode mode
    {
        get { return modes[currentModeId]; }
    }

    // public

    public GameMode AI_CurrentMode
    {
        get { return mode; }
    }

    public static IEnumerable<WordTarget> AllWordTargets
    {
        get { return Instance.mode.AllWordTargets; }
    }

    public static WordTarget GetWordTarget(int wordId)
    {
        return Instance.mode.GetWordTarget(wordId);
    }

    public static Rect GetInputTargetScreenRect()
    {
        return Instance.mode.GetInputTargetScreenRect();
    }

    public static void SetMode(int modeId)
    {
        Instance.ExecuteSynchronzied(Instance.setMode, modeId);
    }

    [RPC]
    void setMode(int modeId)
    {
        // Out-of-range ids are ignored, and the current mode is kept.
        if (modeId < 0 || modeId >= modes.Length)
            return;

        currentModeId = modeId;
    }

    public static string GetModeName(int modeId)
    {
        // Out-of-range ids yield "Unknown" rather than throwing.
        if (modeId < 0 || modeId >= Instance.modes.Length)
            return "Unknown";

        return Instance.modes[modeId].ModeName;
    }

    public static bool GetModeMpOnly(int modeId)
    {
        return Instance.modes[modeId].MpOnly;
    }

    public static void StartGame(int modeId)
    {
        SetMode(modeId);

        // Peers without authority only set the mode here.
        if (HasAuthority)
            Loader.LoadGameplayLevel();
    }

    public static void SetPause(bool pause)
    {
        Instance.setPause(pause);
    }

    private void setPause(bool pause)
    {
        // Acting only on a change keeps repeated calls from resending the RPC or re-running
        // OnPauseChanged.
        if (pause != pausedLocal)
        {
            pausedLocal = pause;

            // The peer stores this as pausedRemote through SendPause, which sends nothing back.
            if (IsNetworkActive)
                GetComponent<NetworkView>().RPC("SendPause", RPCMode.Others, pause);

            OnPauseChanged();
        }
    }

    [RPC]
    public void SendPause(bool pause)
    {
        pausedRemote = pause;

        OnPauseChanged();
    }

    void OnPauseChanged()
    {
        // The effective pause is pausedLocal, or pausedRemote while networking is active; an open
        // menu is closed when that is false, and a closed one is opened when it is true.
        if ((Menu.IsAcceptingInput && !pausedLocal) && (!pausedRemote || !IsNetworkActive))
            GameMenu.Disable();
        else if ((!Menu.IsAcceptingInput) && (pausedLocal || (pausedRemote && IsNetworkActive)))
            Menu.Enable();

        // AI scheduling is paused along with gameplay, so AIPlayer's pending state switches wait
        // as well.
        SchedulingManager.Pause(CategoryType.Gameplay, pausedLocal || (pausedRemote && IsNetworkActive));
        SchedulingManager.Pause(CategoryType.AI, pausedLocal || (pausedRemote && IsNetworkActive));
        Instance.mode.SetPause(pausedLocal || (pausedRemote && IsNetworkActive));
    }

    public bool IsGameRunning
    {
        get { return mode.running; }
    }

    public static void RestartGame()
    {
        // A restart reuses the full start path, including the level load that only the authority
        // performs.
        StartGame(Instance.currentModeId);
    }

    // lobby and gameplay only
    public void OnLevelLoading()
    {
        // cleanup old stuff
        SchedulingManager.Clear(CategoryType.Gameplay);
        // Effects tasks are cleared but not paused; AI tasks are unpaused but not cleared.
        SchedulingManager.Clear(CategoryType.Effects);
        SchedulingManager.Pause(CategoryType.Gameplay, false);
        SchedulingManager.Pause(CategoryType.AI, false);

        foreach (GameMode m in modes)
            m.Reset();
    }

    // lobby and gameplay only
    public static void Start()
    {
        Instance.start();
    }

    void start()
    {
        // Both pause flags are cleared so that a new level starts unpaused.
        pausedLocal = false;
        pausedRemote = false;

        // Metrics and the mode start only in the gameplay level, not in the lobby.
        if (Loader.IsLevelNameLoaded(Loader.Instance.GamePlayLevel))
        {
            DictionaryManager.DebugWordCount();
            MetricsManager.Reset();
            mode.OnStart();
        }
    }

    public void OnLevelLoaded()
    {
        // Multiplayer and single-player keep separate stored mode ids.
        if (Loader.IsLevelNameLoaded(Loader.Instance.LobbyLevel))
        {
            // load gamemode
            currentModeId = IsNetworkActive ? StoredOptionsManager.Instance.GameModeIdMp : StoredOptionsManager.Instance.GameModeIdSp;
        }
    }

    public static void OnWordCreated(WordTarget wordTarget)
    {
        Instance.mode.OnWordGenerated(wordTarget);
    }

    public static void OnHit(int playerId)
    {
        Instance.mode.OnPlayerHit(playerId);
    }

    public static void OnMiss(int playerId)
    {
        Instance.mode.OnPlayerMiss(playerId);
    }

    public static void OnWordFinished(int playerId, int wordId, bool perfect)
    {
        Instance.mode.OnWordFinished(playerId, wordId, perfect);
    }

    public static void OnWordRemoved(int wordId)
    {
        Instance.mode.OnWordRemoved(wordId);
    }

    // GameState

    public static bool LocalInputActive
    {
        get { return Instance.mode.AcceptsLocalInput; }
    }

    // lobby and gameplay only

    public static bool RegisterFieldIndicator(int id, FieldIndicator fieldIndicator)
    {
        return Instance.mode.RegisterFieldIndicator(id, fieldIndicator);
    }

    public static FieldIndicator GetFieldIndicator(int fieldIndicatorId)
    {
        return Instance.mode.GetFieldIndicator(fieldIndicatorId);
    }

    //InputListener Methods
    public void OnInputChars(string inputString)
    {
        // While the mode accepts local input it takes the keys itself; otherwise they are typed
        // into word targets under the local player's id.
        if (mode.AcceptsLocalInput)
            mode.ProcessLocalInput(inputString);
        else if (HasAuthority)
            ProcessString(inputString, 0);
        else
        {
            // The client applies its own keys at once as player 1, then sends them to the server.
            ProcessString(inputString, 1);
            SendInputString(inputString);
        }
    }

    public void OnCommandKey()
    {
        mode.OnCommandKey();
    }

    public void OnSwitchKey()
    {
        // Switching has no local-input counterpart and is ignored while the mode takes local
        // input.
        if (!mode.AcceptsLocalInput)
        {
            if (HasAuthority)
                ProcessSwitch(0);
            else
            {
                ProcessSwitch(1);
                SendInputSwitch();
            }
        }
    }

    public void OnAbortKey()
    {
        if (mode.AcceptsLocalInput)
            mode.LocalAbort();
        else if (HasAuthority)
            ProcessAbort(0);
        else
        {
            ProcessAbort(1);
            SendInputAbort();
        }
    }

    public void OnPauseKey()
    {
        // The pause key only opens a menu that exists and is closed; it never closes one.
        if (Menu.InstanceIsValid && !Menu.IsAcceptingInput)
            Menu.Enable();
    }

    public void OnTextInput(string commandString, string inputMask)
    {
        Instance.ProcessCommand(commandString, LocalPlayerId, inputMask);

        // The command is applied locally first; only a client forwards it, to the server.
        if (!HasAuthority)
            Instance.SendInputCommand(commandString, LocalPlayerId, inputMask);
    }

    //
    // Send Game input to GameMode
    //

    [RPC]
    public void ProcessString(string inputString, int playerId)
    {
        mode.OnInputChars(playerId, inputString);
    }

    private void SendInputString(string inputString)
    {
        GetComponent<NetworkView>().RPC("ReceiveInputString", RPCMode.Server, inputString);
    }

    [RPC]
    private void ReceiveInputString(string inputString)
    {
        // Runs on the server for input forwarded by a client, which is always player 1; the
        // command, abort and switch receivers below follow the same rule.
        ProcessString(inputString, 1);
    }


    [RPC]
    public void ProcessCommand(string commandString, int playerId, string inputMask)
    {
        mode.OnInputCommand(playerId, commandString, inputMask);
    }

    private void SendInputCommand(string commandString, int playerId, string inputMask)
    {
        GetComponent<NetworkView>().RPC("ReceiveInputCommand", RPCMode.Server, commandString, playerId, inputMask);
    }

    [RPC]
    private void ReceiveInputCommand(string commandString, int playerId, string inputMask)
    {
        // The playerId argument sent by the client is ignored in favour of 1.
        ProcessCommand(commandString, 1, inputMask);
    }


    // abort

    [RPC]
    private void ProcessAbort(int playerId)
    {
        mode.OnInputAbort(playerId);
    }

    private void SendInputAbort()
    {
        GetComponent<NetworkView>().RPC("ReceiveInputAbort", RPCMode.Server);
    }

    [RPC]
    private void ReceiveInputAbort()
    {
        ProcessAbort(1);
    }


    // switch

    [RPC]
    private void ProcessSwitch(int playerId)
    {
        mode.OnInputSwitch(playerId);
    }

    private void SendInputSwitch()
    {
        GetComponent<NetworkView>().RPC("ReceiveInputSwitch", RPCMode.Server);
    }

    [RPC]
    private void ReceiveInputSwitch()
    {
        ProcessSwitch(1);
    }

    //End of InputListener Methods

    // gameplay only

    public static float GetGameTime()
    {
        return Instance.mode.GetGameTime();
    }

    public static float GetDisplayTime()
    {
        return Instance.mode.GetDisplayTime();
    }

    public static GameMode.PlayerStats GetPlayerStats(int playerId)
    {
        return Instance.mode.GetPlayerStats(playerId);
    }
}

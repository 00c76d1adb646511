using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads levels. Every object hears OnLevelLoading before the switch; after it, OnLevelLoaded
/// waits until the background work the new level needs (ILoadingInBackground) is finished, and
/// then the lobby and gameplay levels start GameController.
///
/// Kept across level loads with the other managers; its NetworkView carries synched loads.
/// </summary>
public class Loader : Singleton<Loader>
{
    /// <summary>
    /// Level names (inspector data).
    /// </summary>
    public string GamePlayLevel = "Game";
    public string LobbyLevel = "Lobby";
    /// <summary>
    /// Where a session ends up after a disconnect or an exit: the main menu.
    /// </summary>
    public string DisconnectedLevel = "Menu";

    /// <summary>
    /// Background work registers itself here (DictionaryManager, StatisticsAPIManager).
    /// </summary>
    public List<ILoadingInBackground> LoadingInBackgroundObjects = new List<ILoadingInBackground>();

    #region Static Methods

    /// <summary>
    /// With synched set, the level is loaded on the other peer of a network session as well; only
    /// the authority starts synched loads.
    /// </summary>
    public static void LoadLevel(string levelName, bool synched)
    {
        Instance.loadLevel(levelName, synched);
    }

    public static void LoadGameplayLevel()
    {
        LoadLevel(Instance.GamePlayLevel, true);
    }

    /// <summary>
    /// Each peer loads the lobby by itself: single player directly, a session when it starts.
    /// </summary>
    public static void LoadLobby()
    {
        LoadLevel(Instance.LobbyLevel, false);
    }

    public static void LoadDisconnectedLevel()
    {
        LoadLevel(Instance.DisconnectedLevel, false);
    }

    public static bool IsLevelNameLoaded(string levelName)
    {
        return Application.loadedLevelName == levelName;
    }

    public static bool IsLevelIndexLoaded(int levelIndex)
    {
        return Application.loadedLevel == levelIndex;
    }

    #endregion

    #region Instance Methods

    private void loadLevel(string levelName, bool synched)
    {
        if (synched)
            ExecuteSynchronzied<string>(doLoadLevel, levelName);
        else
            doLoadLevel(levelName);
    }

    /// <summary>
    /// Reached by name on the other peer for a synched load.
    /// </summary>
    [RPC]
    private void doLoadLevel(string levelName)
    {
        SendMessageToAllGameObjects("OnLevelLoading", null);
        Application.LoadLevel(levelName);
    }

    /// <summary>
    /// Sent by Unity once the new level's objects exist.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        // A wait still running for a level that has been left again is dropped.
        StopAllCoroutines();
        StartCoroutine(finishLoading(level));
    }

    private IEnumerator finishLoading(int level)
    {
        while (!isBackgroundLoadingFinished(level))
            yield return null;

        SendMessageToAllGameObjects("OnLevelLoaded", null);

        // lobby and gameplay only
        if (IsLevelNameLoaded(LobbyLevel) || IsLevelNameLoaded(GamePlayLevel))
            GameController.Start();
    }

    private bool isBackgroundLoadingFinished(int level)
    {
        foreach (ILoadingInBackground loading in LoadingInBackgroundObjects)
        {
            if (loading.IsRequiredForLevel(level) && !loading.IsFinished())
                return false;
        }
        return true;
    }

    #endregion
}

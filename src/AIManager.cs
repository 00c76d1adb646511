/*
 * Creates and tracks the computer opponents. InitAIPlayers picks the AIPlayer prefab variant that
 * matches the game mode's type, creates one instance per requested player and starts each with a
 * player id. StopAIs disables every tracked AI and forgets it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIManager : Singleton<AIManager>
{
    public AIPlayer AIPlayerPrefab;

    public AIPlayerLines AIPlayerLinesPrefab;

    public AIPlayerProjectiles AIPlayerProjectilesPrefab;

    private List<AIPlayer> aiPlayers = new List<AIPlayer>();

    // static

    public static void InitAIPlayers(int count, GameMode mode)
    {
        Instance.initAIPlayers(count, mode);
    }

    // private

    private void initAIPlayers(int count, GameMode mode)
    {
        aiPlayers.Clear();

        // creat AIPlayer for every player
        for (int i = 0; i < count; ++i)
        {
            AIPlayer aiPlayer = (Extensions.InstantiateObjectLocal(getPrefabForMode(mode).gameObject, Vector3.zero) as GameObject).GetComponent<AIPlayer>();

            // Ids count down from 1, so a single AI plays as player 1 and a second one would play
            // as player 0.
            aiPlayer.Init(1 - i);

            aiPlayers.Add(aiPlayer);
        }
    }

    AIPlayer getPrefabForMode(GameMode mode)
    {
        if (mode is GameModeLines)
            return AIPlayerLinesPrefab;
        else if (mode is GameModeProjectiles)
            return AIPlayerProjectilesPrefab;

        // Modes that are neither lines nor projectiles get the base AIPlayer.
        return AIPlayerPrefab;
    }

    public static void StopAIs()
    {
        Instance.stopAIs();
    }

    private void stopAIs()
    {
        // call only local, disable the AIs
        foreach (AIPlayer ai in aiPlayers)
            ai.enabled = false;
        aiPlayers.Clear();
    }
}

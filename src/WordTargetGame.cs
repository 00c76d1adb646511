/*
 * Word target used during gameplay. It registers with WordTargetManager and forwards hits, misses
 * and completions to the controller and manager.
 */
using UnityEngine;

public class WordTargetGame : WordTarget
{
    // overrides

    protected override bool FocusOverridden
    {
        get { return WordTargetManager.FocusOverridden; }
    }

    protected override void Register(int[] playerIds)
    {
        WordTargetManager.Register(this, playerIds);
    }

    protected override void OnHit(int playerId)
    {
        GameController.OnHit(playerId);
    }

    protected override void OnMiss(int playerId)
    {
        GameController.OnMiss(playerId);
    }

    protected override void OnFinished(int playerId, bool perfect)
    {
        // Both players' progress is reported, since either of them may have typed part of the
        // word.
        ReportCharsTyped(0);
        ReportCharsTyped(1);

        WordTargetManager.OnWordFinished(playerId, id, perfect);
    }

    protected override void ReportCharsTyped(int playerId)
    {
        if (playerPositions[playerId] > 0 && startingTimes[playerId] > 0f)
            MetricsManager.OnCharsTyped(playerId, playerPositions[playerId], Time.realtimeSinceStartup - startingTimes[playerId]);

        // Clearing the start time means a repeated report for the same run sends nothing; for
        // example, 5 characters typed over 2 seconds are reported once.
        startingTimes[playerId] = 0f;
    }
}

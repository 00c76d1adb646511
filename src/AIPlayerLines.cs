/*
 * Computer player for the lines mode. Instead of picking a random visible word, it first blocks
 * lines the opponent is close to completing, then works on one randomly chosen line, and falls
 * back to any word target. The chosen line index persists across searches, and Update clears it
 * while the mode is between games, so each board gets a new line.
 */
using System;
using System.Linq;
using UnityEngine;

public class AIPlayerLines : AIPlayer
{
    int currentLine = -1;


    protected override void Update()
    {
        base.Update();

        if (GameController.Instance.AI_CurrentMode is GameModeLines)
        {
            var linesMode = GameController.Instance.AI_CurrentMode as GameModeLines;
            if (linesMode.BetweenGames)
            {
                currentLine = -1;
            }
        }
    }

    // Overrides

    protected override WordTarget getNextTarget()
    {
        var wordTargets = WordTargetManager.GetWordTargetsForPlayer(playerId);

        if (GameController.Instance.AI_CurrentMode is GameModeLines)
        {
            var linesMode = GameController.Instance.AI_CurrentMode as GameModeLines;

            if (linesMode.BetweenGames)
                return null;

            // A line is picked at random once and kept until the next board.
            if (currentLine < 0)
                currentLine = UnityEngine.Random.Range(0, linesMode.AI_LineRelations.Count);

            WordTarget defensiveTarget = LinesModeGetDefensiveTarget(linesMode);

            if (defensiveTarget != null)
                return defensiveTarget;

            // Returns the first word, in the manager's order, whose id belongs to the chosen line.
            foreach (var target in wordTargets)
            {
                for (int i = 0; i < linesMode.AI_LineRelations[currentLine].Length; ++i)
                {
                    if (target.GetId() == linesMode.AI_LineRelations[currentLine][i])
                        return target;
                }
            }
        }

        // Unlike the base class, this fallback does not filter by visibility.
        return wordTargets.GetRandomObject();
    }

    private WordTarget LinesModeGetDefensiveTarget(GameModeLines linesMode)
    {
        // Lines are scanned in index order, and the first one that meets the threshold wins.
        for (int i = 0; i < linesMode.AI_LineRelations.Count; ++i)
        {
            var line = linesMode.AI_LineRelations[i];
            int opponentHold = 0;
            WordTarget defensiveTargetWord = null;

            for (int j = 0; j < line.Length; j++)
            {
                var wordTarget = linesMode.GetWordTarget(line[j]);
                if (wordTarget != null)
                {
                    // A later matching word in the same line overwrites an earlier one.
                    if (wordTarget.IsTargetForPlayer(playerId))
                        defensiveTargetWord = wordTarget;
                }


                // For example, in a three-field line a single field owned by the opponent already
                // meets the threshold checked below.
                if (linesMode.AI_GetOwner(line[j]) == InvertPlayerId(playerId))
                    opponentHold += 1;
            }

            // Once the opponent holds all but two fields of a line, the last word on it that this
            // player can target is returned.
            if (opponentHold >= (line.Length - 2) && defensiveTargetWord != null)
                return defensiveTargetWord;
        }
        return null;
    }
}

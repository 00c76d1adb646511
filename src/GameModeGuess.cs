/*
 * Guessing mode. A shared opening word decides who writes first: finishing it makes the other
 * player scoringPlayer and unlocks the finisher's field. A valid word written by the non-scoring
 * player makes that writer scoringPlayer and spawns the word among two random decoys of the same
 * length, mirrored toward the opponent. scoringPlayer gains score every frame until the opponent
 * writes a word of their own. The guess is resolved in OnTargetFinished when the opponent finishes
 * the real word or it drifts off screen, which unlocks the guesser's field. defense is true only
 * between OnWordsCreated and OnTargetFinished, and firstTry lets one attempt per target count
 * toward guess accuracy.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameModeGuess : GameMode
{
    public InputField InputFieldPrefab;

    /// <summary>
    /// The player currently gaining time-based score. It is -1 until the opening word is finished,
    /// and MyUpdate does nothing while it is.
    /// </summary>
    private int scoringPlayer = -1;
    private int lastId = 0;
    /// <summary>
    /// True while a written word's guesses are on screen; it blocks new commands and AI typing
    /// until OnTargetFinished.
    /// </summary>
    private bool defense;

    private InputField InputField;

    /// <summary>
    /// Id of the real word among the three spawned; the other two are decoys.
    /// </summary>
    private int targetId = -1;
    /// <summary>
    /// Makes only the first finished or expired word per target count toward guess accuracy.
    /// </summary>
    private bool firstTry = true;

    protected override void Awake()
    {
        ModeID = GUESS_ID;

        base.Awake();
    }

    public override void Reset()
    {
        base.Reset();
        scoringPlayer = -1;
        firstTry = true;
    }

    /// <summary>
    /// Locking hides the field and drops its current input, and unlocking shows it selected and
    /// forced.
    /// </summary>
    private void SetInputFieldLock(bool locked)
    {
        if (locked)
        {
            InputField.Forced = false;
            InputField.Selected = false;
            InputField.Abort(false);
            InputField.gameObject.SetActive(false);
        }
        else
        {
            InputField.gameObject.SetActive(true);
            InputField.Selected = true;
            InputField.Forced = true;
        }
    }

    public override void OnStart()
    {
        InputField = (InputFieldPrefab.InstantiateObjectLocal(new Vector3(0.5f, 0.02f, 2)) as GameObject).GetComponent<InputField>();
        InputField.Target = this;

        base.OnStart();

        if (HasAuthority)
        {
            // Only the authority spawns the opening word, at the centre and targeted at both
            // players.
            GenerateWord(lastId, new Vector3(0.5f, 0.5f, 0.0f), -1, new int[] { 0, 1 }, false);
            lastId++;
        }
    }

    public override Rect GetInputTargetScreenRect()
    {
        if (InputField != null)
        {
            return InputField.GetScreenRect();
        }
        throw new InvalidWordIdException();
    }

    public override bool AcceptsLocalInput
    {
        get { return running && !paused && InputField != null && InputField.Selected; }
    }

    public override void ProcessLocalInput(string input)
    {
        if (InputField != null)
        {
            InputField.ProcessString(input);
        }
    }

    public override void OnCommandKey()
    {
        // Toggles only while selected, so this key can deselect the field but not select it again.
        if (InputField != null && InputField.Selected)
        {
            InputField.ToggleSelected();
        }
    }

    public override void LocalAbort()
    {
        if (InputField != null)
        {
            InputField.Abort(true);
        }
    }

    public override bool AI_TextInputActive(int playerId)
    {
        // The AI types only while no guesses are on screen and only for the opponent of the
        // scoring player.
        return !defense && InvertPlayerId(scoringPlayer) == playerId;
    }

    public override void MyUpdate()
    {
        if (scoringPlayer >= 0)
        {
            if (HasAuthority)
            {
                // The scoring player earns the gameplay delta time as raw score each frame, which
                // incPlayerScore then scales by the combo.
                IncPlayerScore(scoringPlayer, SchedulingManager.DeltaTime(CategoryType.Gameplay));
            }

            bool outOfScreen = false;
            IList<int> emptyWordTargetIds = new List<int>();
            IList<int> expiredWordTargetIds = new List<int>();
            // Removals wait until after the loop because the dictionary is being enumerated here.
            foreach (KeyValuePair<int, WordTarget> kvp in wordTargetsAllById)
            {
                WordTarget wordTarget = kvp.Value;
                if (wordTarget != null)
                {
                    // Each word drifts vertically at 0.1 units per gameplay second, in the
                    // direction LocalizeDirectionY gives for its first target player. It expires
                    // once it is past y 0 or 1 in that direction and no longer visible.
                    int offsetDirection = LocalizeDirectionY(wordTarget.GetTargetPlayers()[0]);
                    wordTarget.gameObject.transform.Translate(new Vector3(0, 0.1f * offsetDirection, 0) * SchedulingManager.DeltaTime(CategoryType.Gameplay));

                    if ((offsetDirection < 0 && wordTarget.GetPosition3D().y < 0) || (offsetDirection > 0 && wordTarget.GetPosition3D().y > 1))
                    {
                        if (!wordTarget.IsVisible())
                        {
                            // Only the real word leaving the screen ends the guess, and it counts
                            // as a failed first try for the guessing player.
                            if (HasAuthority && kvp.Key == targetId)
                            {
                                outOfScreen = true;

                                if (firstTry)
                                {
                                    firstTry = false;
                                    StatisticsAPIManager.UpdateGuess(wordTarget.GetTargetPlayers()[0], false);
                                }
                            }
                            expiredWordTargetIds.Add(kvp.Key);
                        }
                    }
                }
                else
                {
                    // Entries whose object is already gone are only dropped from the registry and
                    // are not destroyed again.
                    emptyWordTargetIds.Add(kvp.Key);
                }
            }

            foreach (int expiredWordTargetId in expiredWordTargetIds)
            {
                if (HasAuthority)
                {
                    WordTargetManager.DestroyWord(expiredWordTargetId);
                }
                wordTargetsAllById.Remove(expiredWordTargetId);
            }
            foreach (int emptyWordTargetId in emptyWordTargetIds)
            {
                wordTargetsAllById.Remove(emptyWordTargetId);
            }

            if (HasAuthority && outOfScreen)
            {
                this.ExecuteSynchronzied<int, int>(OnTargetFinished, targetId, scoringPlayer);
            }
        }
    }

    public override void OnWordGenerated(WordTarget wordTarget)
    {
        base.OnWordGenerated(wordTarget);

        if (!HasAuthority && scoringPlayer >= 0)
        {
            // On other peers, once play has begun, the word's y is set to its first target
            // player's index (0 or 1), replacing the spawn y.
            wordTarget.gameObject.transform.position += new Vector3(0, wordTarget.GetTargetPlayers()[0] - wordTarget.gameObject.transform.position.y, 0);
        }
    }

    public override void OnWordFinished(int playerId, int wordId, bool perfect)
    {
        // Finishing the opening word makes the other player the scoring one and unlocks the
        // finisher's field for writing the first word.
        if (scoringPlayer < 0)
        {
            scoringPlayer = InvertPlayerId(playerId);
            defense = false;

            if (IsPlayerIdLocal(playerId))
            {
                SetInputFieldLock(false);
            }
        }
        else if (HasAuthority)
        {
            // With a guess pending, the real word resolves it, while a decoy only uses up the
            // first try as a miss. Either way the finished word is destroyed below.
            if (wordId == targetId)
            {
                if (firstTry)
                {
                    firstTry = false;
                    StatisticsAPIManager.UpdateGuess(playerId, true);
                }

                this.ExecuteSynchronzied<int, int>(OnTargetFinished, wordId, scoringPlayer);
            }
            else
            {
                if (firstTry)
                {
                    firstTry = false;
                    StatisticsAPIManager.UpdateGuess(playerId, false);
                }
            }
        }

        if (HasAuthority)
        {
            IncPlayerWords(playerId);
            if (perfect)
            {
                IncPlayerPerfectWords(playerId);
            }

            WordTargetManager.DestroyWord(wordId);
        }

        playWordFinishedEffects(playerId);
    }

    [RPC]
    private void OnTargetFinished(int wordId, int playerId)
    {
        // Runs when the real word is guessed or leaves the screen. The next try counts again, and
        // the player who is not scoring gets the field back to write a reply.
        defense = false;
        firstTry = true;

        if (!IsPlayerIdLocal(playerId))
        {
            SetInputFieldLock(false);
        }

        if (HasAuthority)
        {
            // Every remaining word except the target id is destroyed.
            foreach (int otherId in wordTargetsAllById.Keys)
            {
                if (otherId != targetId)
                {
                    WordTargetManager.DestroyWord(otherId);
                }
            }
        }
    }

    [RPC]
    private void OnWordsCreated(int playerId)
    {
        // The writer becomes the scoring player and loses the field until its word is resolved.
        defense = true;
        scoringPlayer = playerId;

        if (IsPlayerIdLocal(playerId))
        {
            SetInputFieldLock(true);
        }
    }

    public override void OnInputCommand(int playerId, string command, string inputMask)
    {
        // Commands are ignored while guesses are on screen and when they come from the scoring
        // player.
        if (!defense && scoringPlayer != playerId)
        {
            if (DictionaryManager.IsWordValid(command))
            {
                base.OnInputCommand(playerId, command, inputMask);

                if (HasAuthority)
                {
                    this.ExecuteSynchronzied<int>(OnWordsCreated, playerId);

                    // The integer Range excludes 3, so the real word lands in slot 0, 1 or 2, at x
                    // 0.25, 0.5 or 0.75 and at y equal to the writer's id. With index 2, the
                    // decoys take 0.25 and 0.5.
                    int correctWordIndex = UnityEngine.Random.Range(0, 3);

                    GenerateWord(lastId, new Vector3(0.25f + correctWordIndex * 0.25f, playerId, 0.0f), command, new int[] { InvertPlayerId(playerId) }, true);
                    targetId = lastId;
                    lastId++;

                    for (int i = 0; i <= 2; i++)
                    {
                        if (i != correctWordIndex)
                        {
                            // Decoys use the length overload, so they match the real word's
                            // length. All three words target only the opponent and are mirrored.
                            GenerateWord(lastId, new Vector3(0.25f + i * 0.25f, playerId, 0.0f), command.Length, new int[] { InvertPlayerId(playerId) }, true);
                            lastId++;
                        }
                    }
                }

                EffectsManager.PlayCommandHitSound(playerId);
            }
            else
            {
                if (HasAuthority)
                {
                    EffectsManager.CreateWordShrinkMirrored(GetPlayerBase(playerId) + new Vector3(0.0f, 0.13f - playerId * 0.26f, 0.0f), command, playerId, true);
                }
                EffectsManager.PlayCommandMissSound(playerId);
            }

            StatisticsAPIManager.OnWordInput(playerId, command);
        }
    }

    protected override string[] GetAdditionalValues()
    {
        float[] guessAcc = StatisticsAPIManager.GetGuessAccuracy();
        // Each player's accuracy is clamped to 0..1 and shown as a percentage with two decimals,
        // so 0.756 becomes "75.60%".
        return new string[] { (Mathf.Clamp01(guessAcc[0]) * 100.0f).ToString("n2") + "%", (Mathf.Clamp01(guessAcc[1]) * 100.0f).ToString("n2") + "%" };
    }
}

using System.Collections.Generic;
using UnityEngine;

public class GameModeProjectiles : GameMode
{
    public InputField InputFieldPrefab;

    /// <summary>
    /// Screen units per second of gameplay time that a launched word travels toward its target.
    /// </summary>
    public float WordSpeed = 0.1f;

    private InputField InputField;

    private int lastId = 0;

    protected override void Awake()
    {
        ModeID = PROJECTILES_ID;

        base.Awake();
    }

    public override void Reset()
    {
        base.Reset();

        if (InputField != null)
        {
            InputField.gameObject.DestroyObjectLocal();
        }
    }

    /// <summary>
    /// The input field starts closed: typing goes to the incoming words until the command key opens
    /// the field for a word to launch.
    /// </summary>
    public override void OnStart()
    {
        InputField = (InputFieldPrefab.InstantiateObjectLocal(new Vector3(0.5f, 0.02f, 2)) as GameObject).GetComponent<InputField>();
        InputField.Target = this;

        base.OnStart();

        InputField.gameObject.SetActive(true);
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

    /// <summary>
    /// The command key opens the field, and pressed again it launches the typed word and closes the
    /// field.
    /// </summary>
    public override void OnCommandKey()
    {
        if (InputField != null)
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

    /// <summary>
    /// Words move on every peer, toward the base of the player they are aimed at as seen locally.
    /// The authority decides when a word reaches that base: the word is lost for the target player
    /// and its sender scores.
    /// </summary>
    public override void MyUpdate()
    {
        IList<int> arrivedWordTargetIds = new List<int>();
        foreach (KeyValuePair<int, WordTarget> kvp in wordTargetsAllById)
        {
            WordTarget wordTarget = kvp.Value;
            if (wordTarget == null)
            {
                continue;
            }

            int targetPlayerId = wordTarget.GetTargetPlayers()[0];
            int offsetDirection = LocalizeDirectionY(targetPlayerId);
            wordTarget.gameObject.transform.Translate(new Vector3(0, WordSpeed * offsetDirection, 0) * SchedulingManager.DeltaTime(CategoryType.Gameplay));

            // The distance is the share of the way from the sender's base to the target's base:
            // 0 at the sender, 1 on arrival.
            float senderBaseY = GetPlayerBase(LocalizePlayerId(InvertPlayerId(targetPlayerId))).y;
            float targetBaseY = GetPlayerBase(LocalizePlayerId(targetPlayerId)).y;
            float distance = Mathf.Clamp01((wordTarget.GetPosition3D().y - senderBaseY) / (targetBaseY - senderBaseY));
            StatisticsAPIManager.UpdateProjectileDistance(targetPlayerId, distance);

            // A word typed to its end in this frame is already out of the game and is not lost.
            if (HasAuthority && distance >= 1 && WordTargetManager.GetWordTarget(kvp.Key) != null)
            {
                arrivedWordTargetIds.Add(kvp.Key);
            }
        }

        // Every word moves and records its distance before any arrival scores (a score may end the
        // round, which reads the distances).
        foreach (int arrivedWordTargetId in arrivedWordTargetIds)
        {
            int targetPlayerId = wordTargetsAllById[arrivedWordTargetId].GetTargetPlayers()[0];
            IncPlayerScore(InvertPlayerId(targetPlayerId), 1);
            this.ExecuteSynchronzied<int>(OnWordLost, targetPlayerId);
            WordTargetManager.DestroyWord(arrivedWordTargetId);
        }
    }

    [RPC]
    private void OnWordLost(int playerId)
    {
        EffectsManager.PlayWordLostSound(playerId);
    }

    /// <summary>
    /// Typing an incoming word destroys it; the defender scores as for any finished word.
    /// </summary>
    public override void OnWordFinished(int playerId, int wordId, bool perfect)
    {
        base.OnWordFinished(playerId, wordId, perfect);

        if (HasAuthority)
        {
            WordTargetManager.DestroyWord(wordId);
        }
    }

    /// <summary>
    /// A valid word is accepted at any time during the round and launched from just in front of the
    /// sender's base, at a random x, aimed at the opponent.
    /// </summary>
    public override void OnInputCommand(int playerId, string command, string inputMask)
    {
        if (DictionaryManager.IsWordValid(command))
        {
            base.OnInputCommand(playerId, command, inputMask);

            if (HasAuthority && running)
            {
                Vector3 position = GetPlayerBase(playerId) + new Vector3(0.0f, 0.13f - playerId * 0.26f, 0.0f);
                position.x = UnityEngine.Random.Range(0.1f, 0.9f);
                GenerateWord(lastId, position, command, new int[] { InvertPlayerId(playerId) }, true);
                lastId++;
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

            StatisticsAPIManager.OnWordInput(playerId, command);
        }
    }

    protected override string[] GetAdditionalValues()
    {
        float[] projectileDistance = StatisticsAPIManager.GetProjectileDistance();
        // How far the nearest word came toward each player's base, as a percentage of the way.
        return new string[] { (projectileDistance[0] * 100.0f).ToString("n2") + "%", (projectileDistance[1] * 100.0f).ToString("n2") + "%" };
    }
}

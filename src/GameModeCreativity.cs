/*
 * Free-word mode: players type into a local input field, and each dictionary word not yet used in
 * the round counts, scoring its length scaled by the combo. Repeats are matched case-insensitively
 * through a lower-cased set, which Reset clears along with destroying the field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameModeCreativity : GameMode
{
    public InputField InputFieldPrefab;
    private InputField InputField;

    private HashSet<string> usedWords;

    protected override void Awake()
    {
        ModeID = CREATIVITY_ID;
        usedWords = new HashSet<string>();

        base.Awake();
    }

    public override void Reset()
    {
        base.Reset();

        if (InputField != null)
        {
            InputField.gameObject.DestroyObjectLocal();
        }
        usedWords.Clear();
    }

    public override void OnStart()
    {
        // The field is created and aimed at this mode before base.OnStart, then shown, selected
        // and forced once the round is running.
        InputField = (InputFieldPrefab.InstantiateObjectLocal(new Vector3(0.5f, 0.02f, 2)) as GameObject).GetComponent<InputField>();
        InputField.Target = this;

        base.OnStart();

        InputField.gameObject.SetActive(true);
        InputField.Selected = true;
        InputField.Forced = true;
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

    public override bool AI_TextInputActive(int playerId)
    {
        return true;
    }

    public override void OnInputCommand(int playerId, string command, string inputMask)
    {
        // A word counts only if it is in the dictionary and new this round; base.OnInputCommand
        // then tallies hits, misses and perfect words from the mask. A four-letter word at
        // ComboValue 1.5 scores 6.
        if (DictionaryManager.IsWordValid(command) && !usedWords.Contains(command.ToLower()))
        {
            base.OnInputCommand(playerId, command, inputMask);

            if (HasAuthority)
            {
                EffectsManager.CreateWordProjectileFromPlayer(playerId, command, GetRandomPosition());
                IncPlayerScore(playerId, command.Length);
            }

            // The used set is updated outside the authority check, on every peer that runs this
            // method.
            usedWords.Add(command.ToLower());
            EffectsManager.PlayCommandHitSound(playerId);
        }
        else
        {
            if (HasAuthority)
            {
                // Rejected words shrink away near the typing player's base, offset by +0.13 in y
                // for player 0 and by -0.13 for player 1.
                EffectsManager.CreateWordShrinkMirrored(GetPlayerBase(playerId) + new Vector3(0.0f, 0.13f - playerId * 0.26f, 0.0f), command, playerId, true);
            }
            EffectsManager.PlayCommandMissSound(playerId);
        }

        StatisticsAPIManager.OnWordInput(playerId, command);
    }

    protected override string[] GetAdditionalValues()
    {
        // GetCreativity supplies one integer per player, shown as plain numbers.
        int[] creativity = StatisticsAPIManager.GetCreativity();
        return new string[] { creativity[0].ToString(), creativity[1].ToString() };
    }
}

/*
 * Drives one computer player as a small state machine run from Update. It searches for a visible
 * word target and types it one character per scheduled delay, sometimes pressing a deliberate
 * wrong key. When the mode opens text input, it submits a random dictionary word instead.
 * Transitions go through switchState, which parks the AI in Idle until a delay scheduled in the AI
 * category has passed, so pausing that category freezes the AI. All delays shrink as the AISpeed
 * option grows.
 */
using System;
using UnityEngine;

public class AIPlayer : MonoBehaviourExtended
{
    protected AIState state;

    protected WordTarget currentTarget;

    protected int playerId;

    protected float currentSearchDelay;

    // public

    public void Init(int playerId)
    {
        this.playerId = playerId;

        switchState(AIState.SearchingTarget);
    }

    // virtual

    protected virtual void Update()
    {
        switch (state)
        {
            case AIState.SearchingTarget:
                if (GameController.Instance.AI_CurrentMode.AI_TextInputActive(playerId))
                {
                    // Int Random.Range excludes its upper bound, hence the +1 that makes the
                    // maximum length reachable.
                    int lenght = UnityEngine.Random.Range(OptionsManager.Instance.WordLenghtMinReal, OptionsManager.Instance.WordLenghtMaxReal + 1);

                    state = AIState.InputtingWord;
                    // The whole word is submitted at once, after one per-character delay for each
                    // letter, which imitates the time typing would take.
                    ExecuteWithScheduler(CategoryType.AI, lenght * getDelay(AIState.InputtingWord), delegate()
                            {
                                inputWord(lenght);
                            });
                }
                else
                {
                    currentSearchDelay -= Time.deltaTime;

                    if (currentSearchDelay <= 0f)
                    {
                        currentTarget = getNextTarget();

                        // With no target the AI stays in searching and retries after a fresh
                        // delay.
                        if (currentTarget != null)
                            switchState(AIState.TypingWord);

                        currentSearchDelay = getDelay(AIState.SearchingTarget);
                    }
                }
                break;

            case AIState.InputtingWord:
                if (!GameController.Instance.AI_CurrentMode.AI_TextInputActive(playerId))
                    state = AIState.SearchingTarget;
                break;

            case AIState.TypingWord:
                type();
                break;
        }
    }

    protected virtual WordTarget getNextTarget()
    {
        return WordTargetManager.GetWordTargetsForPlayer(playerId).GetRandomObject(wordTarget => wordTarget.IsVisible());
    }

    protected void type()
    {
        var wordFinished = true;

        var target = WordTargetManager.GetTarget(playerId);

        if (target != null)
            currentTarget = target;

        // wordFinished stays true when there is nothing valid to type, which sends the AI back to
        // searching.
        if (currentTarget != null && !currentTarget.IsFinished(playerId) && currentTarget.IsTargetForPlayer(playerId))
        {
            wordFinished = currentTarget.WillBeLastChar(playerId);

            char c = currentTarget.GetNextChar(playerId);

            // At AISpeed 1 the miss chance is 1/20; at AISpeed equal to MAX_AISPEED it falls to
            // 1/(20*MAX_AISPEED).
            float missChance = (OptionsManager.MAX_AISPEED + 1f - OptionsManager.Instance.AISpeed)
                / (OptionsManager.MAX_AISPEED * 20f);

            if (UnityEngine.Random.Range(0f, 1f) < missChance)
                c = (c == 't' ? 'f' : 't');

            GameController.Instance.ProcessString(c.ToString(), playerId);
        }

        if (wordFinished)
            onWordFinished();
        else
            switchState(AIState.TypingWord);
    }

    protected virtual void inputWord(int lenght)
    {
        // Checked again because the input may have closed during the scheduled delay.
        if (GameController.Instance.AI_CurrentMode.AI_TextInputActive(playerId))
        {
            var command = DictionaryManager.GetRandomWord(lenght);

            GameController.Instance.ProcessCommand(command, playerId, string.Empty.PadRight(lenght, '+'));
        }

        switchState(AIState.SearchingTarget);
    }

    void onWordFinished()
    {
        switchState(AIState.SearchingTarget);
    }

    protected void switchState(AIState nextState)
    {
        // Idle has no case in Update, so the AI does nothing until the scheduled callback sets
        // nextState.
        state = AIState.Idle;
        ExecuteWithScheduler(CategoryType.AI, getDelay(nextState), delegate()
                {
                    state = nextState;
                });
    }

    protected float getDelay(AIState state)
    {
        if (state == AIState.InputtingWord)
            return 1f / OptionsManager.Instance.AISpeed * UnityEngine.Random.Range(0.5f, 1.5f);
        if (state == AIState.SearchingTarget)
            return 0.1f + (1f - (OptionsManager.Instance.AISpeed - OptionsManager.MIN_AISPEED) / OptionsManager.MAX_AISPEED) * UnityEngine.Random.Range(0.5f, 1.5f);

        // This branch serves TypingWord; for example, AISpeed 2 gives a per-character delay
        // between 0.125 and 0.375 seconds.
        return 0.5f / OptionsManager.Instance.AISpeed * UnityEngine.Random.Range(0.5f, 1.5f);
    }
}

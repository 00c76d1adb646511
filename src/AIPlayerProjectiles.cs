/*
 * Computer player for the projectiles mode, replacing the base Update. Whenever it is searching,
 * it either types a target it found or submits a random word, with no search countdown and no
 * check for text input.
 */
using System;
using UnityEngine;

public class AIPlayerProjectiles : AIPlayer
{
    protected override void Update()
    {
        switch (state)
        {
            case AIState.SearchingTarget:
                var target = getNextTarget();
                // Int Random.Range(0, 2) yields 0 or 1, so a found target is taken half the time;
                // otherwise a word is submitted.
                if (target != null && UnityEngine.Random.Range(0, 2) == 1)
                {
                    currentTarget = target;
                    switchState(AIState.TypingWord);
                }
                else
                {
                    int lenght = UnityEngine.Random.Range(OptionsManager.Instance.WordLenghtMinReal, OptionsManager.Instance.WordLenghtMaxReal + 1);

                    state = AIState.InputtingWord;
                    ExecuteWithScheduler(CategoryType.AI, lenght * getDelay(AIState.InputtingWord), delegate()
                            {
                                inputWord(lenght);
                            });
                }
                break;

            case AIState.InputtingWord:
                // Nothing to do here; the scheduled inputWord returns the AI to searching.
                break;

            case AIState.TypingWord:
                type();
                break;
        }
    }

    protected override void inputWord(int lenght)
    {
        var command = DictionaryManager.GetRandomWord(lenght);

        GameController.Instance.ProcessCommand(command, playerId, string.Empty.PadRight(lenght, '+'));

        switchState(AIState.SearchingTarget);
    }
}

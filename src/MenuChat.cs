/*
 * Posts submitted text to the chat display as the local player, then deselects input.
 */
using UnityEngine;

public class MenuChat : MenuInputCallback
{
    public InputField InputField;
    public ChatDisplayScript ChatDisplay;

    public override void Callback(string text)
    {
        ChatDisplay.AppendLine(MonoBehaviourExtended.LocalPlayerId, text);
        InputField.Selected = false;
    }
}

/*
 * Shows the chat prompt only while a network game is active, and otherwise clears the label.
 */
using UnityEngine;

public class ChatHint : MonoBehaviourExtended
{
    public GUIText GuiText;

    // Use this for initialization
    private void Start()
    {
        if (IsNetworkActive)
        {
            GuiText.text = "Press Enter to chat ---->";
        }
        else
        {
            GuiText.text = string.Empty;
        }
    }
}

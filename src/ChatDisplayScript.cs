/*
 * Keeps a chat log in a GUIText, labelling each line with its sender. AppendLine passes the
 * request through ExecuteSynchronzied to the RPC-marked appendLine. That method picks a sender
 * label, wraps the line to the chat area's width and plays a hit sound. AddFormatedLine does the
 * wrapping by measuring the rendered text, and then trims the log to its newest lines.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChatDisplayScript : Singleton<ChatDisplayScript>
{
    public GUIText GuiText;

    public void AppendLine(int playerId, string text)
    {
        ExecuteSynchronzied<int, string>(appendLine, playerId, text);
    }

    [RPC]
    private void appendLine(int playerId, string text)
    {
        string who = string.Empty;

        // A playerId of -1 marks a system message. Any other id is compared with the local
        // player's id, and an empty name falls back to a generic label.
        if (playerId == -1)
        {
            who = "System";
        }
        else if (!IsPlayerIdLocal(playerId))
        {
            who = NetworkManager.OtherPlayerName;

            if (who == string.Empty)
            {
                who = "Opponent";
            }
        }
        else
        {
            who = StatisticsAPIManager.GetUserName();

            if (who == string.Empty)
            {
                who = "You";
            }
        }

        // The wrap width is 27% of the screen, so an 800-pixel-wide screen gives 216 pixels, and
        // only the last 4 wrapped lines are kept.
        AddFormatedLine(GuiText, "<b>[" + who + "]</b> " + text, 0.27f * Screen.width, 4);

        EffectsManager.PlayCommandHitSound(LocalPlayerId);
    }
    
    /// <summary>
    /// Wraps newLine word by word, using the GUIText itself as a ruler. Each word and the line
    /// built so far are written into guiText.text and measured. A word that would push the width
    /// past maxAreaWidth starts a new line. Every word, including the last, ends with a trailing
    /// space. Returns the rectangle from the final measurement. If newLine holds no spaces, that
    /// rectangle is for the one word on its own.
    /// </summary>
    public static Rect AddFormatedLine(GUIText guiText, string newLine, float maxAreaWidth, int maxLines)
    {
        string[] lines = guiText.text.Split(new char[]{'\n'});

        string[] words = newLine.Split(new char[]{' '});

        List<string> pendingLines = new List<string>();

        for (int i = 0; i < lines.Length; i++)
            pendingLines.Add(lines[i]);

        pendingLines.Add(string.Empty);

        Rect rect = new Rect();

        // The empty entry added just above sits at index lines.Length, so the new text always
        // starts on a fresh line after the existing log.
        int currentLine = lines.Length;

        for (int i = 0; i < words.Length; i++)
        {
            // This overwrites the visible text only for measuring; the whole log is rebuilt after
            // the loop.
            guiText.text = pendingLines[currentLine] + words[i] + " ";

            rect = guiText.GetScreenRect();

            // A single word wider than the area still goes onto its own line, since nothing splits
            // words.
            if (rect.width > maxAreaWidth)
            {
                pendingLines.Add(string.Empty);

                currentLine++;
            }

            pendingLines[currentLine] += words[i] + " ";
        }

        guiText.text = string.Empty;

        // Keeps the last maxLines entries; with 6 pending lines and maxLines 4, entries 2 to 5 are
        // kept. Each entry is written with a leading newline, which the next call's Split reads
        // back as an empty first line.
        for (int i = Mathf.Max(0, pendingLines.Count - maxLines); i < pendingLines.Count; i++)
        {
            guiText.text += "\n" + pendingLines[i];
        }

        return rect;
    }
}

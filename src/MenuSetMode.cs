/*
 * Menu entry for one game mode id. Start labels it with the mode's name and enables it only for a
 * player with authority, and for multiplayer-only modes only while networking is active. Callback
 * applies the mode, stores it and sends the options.
 */
using UnityEngine;

public class MenuSetMode : MenuEntryCallback
{
    public int Mode;
    public GUIText InfoText;
    public MenuEntry MenuEntry;

    bool MultiplayerOnly
    {
        get
        {
            return GameController.GetModeMpOnly(Mode);
        }
    }

    void Start()
    {
        MenuEntry.Active = HasAuthority && (!MultiplayerOnly || IsNetworkActive);
        MenuEntry.TargetText.text = GameController.GetModeName(Mode);
        InfoText.enabled = false;

        // The multiplayer notice is checked first, so a player who lacks authority outside a
        // network session sees "Multiplayer only" rather than "Server setting".
        if (MultiplayerOnly && !IsNetworkActive)
        {
            InfoText.enabled = true;
            InfoText.text = "Multiplayer only";
        }
        else if (!HasAuthority)
        {
            InfoText.enabled = true;
            InfoText.text = "Server setting";
        }
    }

    public override void Callback()
    {
        GameController.SetMode(Mode);

        // Networked and single-player play store the mode in separate options, so each keeps its
        // own last choice.
        if (IsNetworkActive)
        {
            Singleton<OptionsManager>.Instance.GameModeIdMp = Mode;
        }
        else
        {
            Singleton<OptionsManager>.Instance.GameModeIdSp = Mode;
        }

        Singleton<OptionsManager>.Instance.SendOptions();
        Menu.RemoveMenuGroup();
    }
}

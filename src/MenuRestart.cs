/*
 * Menu entry that restarts the game; it is enabled only for a player with authority.
 */
using UnityEngine;

public class MenuRestart : MenuEntryCallback
{
    public MenuEntry menuEntry;

    void Start()
    {
        menuEntry.Active = HasAuthority;
    }

    public override void Callback()
    {
        GameController.RestartGame();
    }
}

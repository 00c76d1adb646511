/*
 * Menu entry that starts a given game mode. Outside a network session, multiplayer-only modes are
 * disabled and their label gets an " (MP)" suffix.
 */
using UnityEngine;

public class MenuSwitchMode : MenuEntryCallback
{
    public int Mode;
    public bool MultiplayerOnly;
    public MenuEntry MenuEntry;

    void Start()
    {
        MenuEntry.Active = HasAuthority && (!MultiplayerOnly || IsNetworkActive);
        MenuEntry.TargetText.text = GameController.GetModeName(Mode) + (MultiplayerOnly && !IsNetworkActive ? " (MP)" : string.Empty);
    }

    public override void Callback()
    {
        // The start is queued 0.5 s later under the system category and tied to the
        // GameController's object.
        SchedulingManager.QueueAction(CategoryType.System, 0.5f, () => GameController.StartGame(Mode), GameController.Instance.gameObject);
    }
}

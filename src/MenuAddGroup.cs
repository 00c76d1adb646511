using UnityEngine;

/// <summary>
/// Opens a further menu page on top of the current one.
/// </summary>
public class MenuAddGroup : MenuEntryCallback
{
    public MenuGroup MenuGroup;

    public override void Callback()
    {
        Menu.AddMenuGroup(MenuGroup);
    }
}

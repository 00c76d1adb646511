/*
 * Applies the player color scheme chosen in the file list, notifies the statistics manager and
 * removes two menu groups.
 */
using UnityEngine;

public class MenuSetCustomPlayerColorScheme : MenuEntryCallback
{
    public CustomFileList CustomFileList;

    public override void Callback()
    {
        OptionsManager.ApplyCustomPlayerColorScheme(CustomFileList.Value);
        StatisticsAPIManager.OnColorSchemeUpdate();
        Menu.RemoveMenuGroup(true);
        Menu.RemoveMenuGroup();
    }
}

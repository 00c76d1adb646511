/*
 * Applies the color scheme chosen in the file list, notifies the statistics manager, then removes
 * two menu groups.
 */
using UnityEngine;

public class MenuSetCustomColorScheme : MenuEntryCallback
{
    public CustomFileList CustomFileList;

    public override void Callback()
    {
        OptionsManager.ApplyCustomColorScheme(CustomFileList.Value);
        StatisticsAPIManager.OnColorSchemeUpdate();
        Menu.RemoveMenuGroup(true);
        Menu.RemoveMenuGroup();
    }
}

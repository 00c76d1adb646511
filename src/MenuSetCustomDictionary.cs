/*
 * Selects the custom dictionary chosen in the file list, switches the options to use it, sends
 * them, then removes two menu groups.
 */
using UnityEngine;

public class MenuSetCustomDictionary : MenuEntryCallback
{
    public CustomFileList TempDictionary;

    public override void Callback()
    {
        Singleton<OptionsManager>.Instance.CustomDictionary = TempDictionary.Value;
        Singleton<OptionsManager>.Instance.UseCustomDictionary = true;
        Singleton<OptionsManager>.Instance.SendOptions();
        Menu.RemoveMenuGroup(true);
        Menu.RemoveMenuGroup();
    }
}

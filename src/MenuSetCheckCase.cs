/*
 * Menu entry that sets the case-checking option to its configured value, sends the options and
 * closes the group. Players without authority get a disabled entry labeled as a server setting.
 */
using UnityEngine;

public class MenuSetCheckCase : MenuEntryCallback
{
    public bool CheckCase;
    public GUIText InfoText;
    public MenuEntry MenuEntry;

    void Start()
    {
        MenuEntry.Active = HasAuthority;
        InfoText.enabled = false;

        if (!HasAuthority)
        {
            InfoText.enabled = true;
            InfoText.text = "Server setting";
        }
    }

    public override void Callback()
    {
        Singleton<OptionsManager>.Instance.CheckCase = CheckCase;
        Singleton<OptionsManager>.Instance.SendOptions();
        Menu.RemoveMenuGroup();
    }
}

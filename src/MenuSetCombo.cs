/*
 * Menu entry that applies its configured combo modifier, sends the options and closes the group.
 * Without authority the entry is disabled and shows a server-setting note.
 */
using UnityEngine;

public class MenuSetCombo : MenuEntryCallback
{
    public ComboModifier ComboModifier;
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
        Singleton<OptionsManager>.Instance.ComboModifier = this.ComboModifier;
        Singleton<OptionsManager>.Instance.SendOptions();
        Menu.RemoveMenuGroup();
    }
}

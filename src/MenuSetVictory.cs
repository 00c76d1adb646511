/*
 * Sets the configured victory condition and sends the options. It then opens a follow-up menu
 * group instead of closing the current one. Players without authority see a disabled entry labeled
 * as a server setting.
 */
using UnityEngine;

public class MenuSetVictory : MenuEntryCallback
{
    public VictoryCondition VictoryCondition;
    public GUIText InfoText;
    public MenuGroup MenuGroup;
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
        Singleton<OptionsManager>.Instance.VictoryCondition = this.VictoryCondition;
        Singleton<OptionsManager>.Instance.SendOptions();
        // Pushing MenuGroup leaves this group underneath, unlike the other option setters, which
        // remove groups.
        Menu.AddMenuGroup(MenuGroup);
    }
}

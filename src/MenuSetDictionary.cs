/*
 * Menu entry for one built-in dictionary id. Start labels it with that dictionary's name and
 * disables it for players without authority. Callback selects the dictionary, turns the custom
 * dictionary off and sends the options.
 */
using UnityEngine;

public class MenuSetDictionary : MenuEntryCallback
{
    public int Dictionary;
    public GUIText InfoText;
    public MenuEntry MenuEntry;

    void Start()
    {
        MenuEntry.Active = HasAuthority;
        MenuEntry.TargetText.text = DictionaryManager.GetDictionaryName(Dictionary);
        InfoText.enabled = false;

        if (!HasAuthority)
        {
            InfoText.enabled = true;
            InfoText.text = "Server setting";
        }
    }

    public override void Callback()
    {
        Singleton<OptionsManager>.Instance.DictionaryId = Dictionary;
        Singleton<OptionsManager>.Instance.UseCustomDictionary = false;
        Singleton<OptionsManager>.Instance.SendOptions();
        Menu.RemoveMenuGroup();
    }
}

/*
 * Makes the entry active only with authority; otherwise shows a note instead.
 */
using UnityEngine;

public class MenuAddGroupServer : MenuAddGroup
{
    public GUIText InfoText;
    public MenuEntry MenuEntry;

    private void Start()
    {
        MenuEntry.Active = MonoBehaviourExtended.HasAuthority;
        InfoText.enabled = false;
        if (!MonoBehaviourExtended.HasAuthority)
        {
            InfoText.enabled = true;
            InfoText.text = "Server setting";
        }
    }
}

/*
 * Makes the entry inactive in the web player and shows a note there instead.
 */
using UnityEngine;

public class MenuAddGroupCustomDict : MenuAddGroup
{
    public GUIText InfoText;
    public MenuEntry MenuEntry;

    private void Start()
    {
        MenuEntry.Active = !Application.isWebPlayer;
        InfoText.enabled = false;
        if (Application.isWebPlayer)
        {
            InfoText.enabled = true;
            InfoText.text = "Not available in the browser";
        }
    }
}

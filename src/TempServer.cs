using UnityEngine;

/// <summary>
/// One slot of the server list page: the server at that place on the current page, shown in the
/// GUIText on its object. The slot's join entry can only be typed while the slot holds a server.
/// </summary>
public class TempServer : MonoBehaviourExtended
{
    /// <summary>
    /// The place on the page, 0 to 5.
    /// </summary>
    public int Slot;

    /// <summary>
    /// The entry that joins this slot's server (MenuJoinTempServer).
    /// </summary>
    public MenuEntry MenuEntry;

    /// <summary>
    /// Optional, on one slot only: the state of the whole list.
    /// </summary>
    public GUIText StatusText;

    public ServerData CurrentServerData { get; private set; }

    void OnEnable()
    {
        ServerListManager.OnServerListUpdate += onServerListUpdate;
        ServerListManager.OnServerDataUpdate += onServerDataUpdate;
        onServerListUpdate(ServerListManager.Instance.Count);
    }

    void OnDisable()
    {
        ServerListManager.OnServerDataUpdate -= onServerDataUpdate;
        ServerListManager.OnServerListUpdate -= onServerListUpdate;
    }

    /// <summary>
    /// Sent on a refresh (count -1 while it runs) and on a page switch.
    /// </summary>
    private void onServerListUpdate(int count)
    {
        CurrentServerData = Slot < ServerListManager.Instance.CountOnPage ? ServerListManager.GetServer(Slot) : null;
        MenuEntry.Active = CurrentServerData != null;
        show();

        if (StatusText != null)
        {
            if (count < 0)
            {
                StatusText.text = "Searching for servers...";
            }
            else if (ServerListManager.Instance.Pages == 0)
            {
                StatusText.text = "No servers found.";
            }
            else
            {
                StatusText.text = count + " servers on " + ServerListManager.Instance.Pages + (ServerListManager.Instance.Pages == 1 ? " page" : " pages");
            }
        }
    }

    /// <summary>
    /// Sent with the list index of a server whose ping has arrived.
    /// </summary>
    private void onServerDataUpdate(int index)
    {
        if (CurrentServerData != null && CurrentServerData.Index == index)
        {
            show();
        }
    }

    private void show()
    {
        if (CurrentServerData == null)
        {
            GetComponent<GUIText>().text = string.Empty;
        }
        else
        {
            GetComponent<GUIText>().text = CurrentServerData.Name + " (" + CurrentServerData.CurrPlayers + "/" + CurrentServerData.MaxPlayers + ")"
                + (CurrentServerData.Ping >= 0 ? " " + CurrentServerData.Ping + " ms" : string.Empty);
        }
    }
}

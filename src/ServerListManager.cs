/*
 * Keeps a paged view of the lobby list fetched through StatisticsAPIManager and tells listeners
 * through static events whenever it changes. Refresh sets Count to -1 while the request is
 * pending, and the callback sets Count to the number of lobbies returned and goes back to the
 * first page. Pages hold six entries. GetServer maps a slot on the current page to an index into
 * StatisticsAPIManager.Lobbies, so Count and that array must stay in step. The static methods
 * forward to the scene instance.
 */
using UnityEngine;

// Client to obtain the server list
public class ServerListManager : Singleton<ServerListManager>
{
    private int pageLength = 6;
    private int page;
    /// <summary>
    /// Set while a lobby request is outstanding, so repeated Refresh calls start only one request.
    /// </summary>
    private bool refreshing;

    public delegate void OnServerDataUpdateAction(int index);

    public static event OnServerDataUpdateAction OnServerDataUpdate;

    public delegate void ServerListUpdateAction(int count);

    public static event ServerListUpdateAction OnServerListUpdate;

    public void PropagedServerListUpdate(int count)
    {
        if (OnServerListUpdate != null)
        {
            OnServerListUpdate(count);
        }
    }

    public void PropagedOnServerDataUpdate(int index)
    {
        if (OnServerDataUpdate != null)
        {
            OnServerDataUpdate(index);
        }
    }

    public int Count { get; private set; }

    public int CountOnPage
    {
        get
        {
            // With 7 servers, page 0 gives min(7, 6) = 6 and page 1 gives min(1, 6) = 1. While
            // loading, Count is -1, so this returns -1.
            return Mathf.Min(Count - page * pageLength, pageLength);
        }
    }

    public int Pages
    {
        get
        {
            // 7 servers give ceil(7 / 6) = 2 pages, and 0 servers give 0 pages.
            return Mathf.CeilToInt((float)Count / pageLength);
        }
    }

    private void refresh()
    {
        if (refreshing)
        {
            return;
        }

        refreshing = true;
        page = 0;
        // -1 tells listeners that a refresh is in progress, which they can tell apart from an
        // empty list.
        Count = -1;
        PropagedServerListUpdate(Count);
        StatisticsAPIManager.UpdateLobbies(onRefreshResult);
    }

    private void onRefreshResult(ServerData[] result)
    {
        refreshing = false;
        page = 0;
        Count = result.Length;
        PropagedServerListUpdate(Count);
    }

    private void onServerDataUpdated(int index)
    {
        PropagedOnServerDataUpdate(index);
    }

    public void switchPage()
    {
        page++;
        // Wraps to the first page after the last one. With 7 servers, page 2 would start at index
        // 12, which is at least 7, so page returns to 0.
        if (page * pageLength >= Count)
        {
            page = 0;
        }

        PropagedServerListUpdate(Count);
    }

    /// <summary>
    /// slot is a position on the current page; returns null when it lies past the end of the
    /// list, e.g. slot 1 on page 1 with 7 servers.
    /// </summary>
    private ServerData getServer(int slot)
    {
        int index = page * pageLength + slot;
        if (index < Count)
        {
            return StatisticsAPIManager.Lobbies[index];
        }
        else
        {
            return null;
        }
    }

    private void join(ServerData serverData)
    {
        StatisticsAPIManager.JoinLobby(serverData);
    }

    public static void Refresh()
    {
        Instance.refresh();
    }

    public static void SwitchPage()
    {
        Instance.switchPage();
    }

    public static ServerData GetServer(int slot)
    {
        return Instance.getServer(slot);
    }

    public static void OnServerDataUpdated(int index)
    {
        Instance.onServerDataUpdated(index);
    }

    public static void Join(ServerData serverData)
    {
        Instance.join(serverData);
    }
}

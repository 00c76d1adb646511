/*
 * Supplies default behavior for statistics, achievements and lobbies through virtual methods that
 * subclasses can override. Outside the editor it reports no achievement or matchmaking support and
 * does nothing on submission. In the editor it logs submissions and serves a delayed list of seven
 * test lobbies.
 */
using System;
using UnityEngine;

// Implementation interface
public class StatisticsImplementation : MonoBehaviourExtended
{
    /// <summary>
    /// Current lobby list, which starts as an empty array rather than null.
    /// </summary>
    public ServerData[] ServerData = new ServerData[0];

    public virtual void initializeStatistics(Action<bool> callback)
    {
        // Reports success at once, so StatisticsAPIManager becomes initialized immediately.
        callback(true);
    }

    public virtual bool IsPaid()
    {
        return false;
    }

    public virtual bool SupportsAutoUpdates()
    {
        return false;
    }

    public virtual bool supportsAchievements()
    {
        return Application.isEditor;
    }

    public virtual ulong GetUserId()
    {
        return 0;
    }

    public virtual string GetUserName()
    {
        return string.Empty;
    }

    public virtual int GetCurrentPlayers()
    {
        return -1;
    }

    public virtual bool[] GetRemoteAchievements()
    {
        // All entries are false and the array is sized to Achievement, so every locally saved
        // achievement is resubmitted after initialization.
        return new bool[Enum.GetNames(typeof(Achievement)).Length];
    }

    public virtual void submitAchievement(Achievement achievement)
    {
        if (Application.isEditor)
        {
            Debug.Log("Achievement unlocked: " + achievement);
        }
    }

    public virtual void submitStatistics(string key, int value)
    {
        if (Application.isEditor)
        {
            Debug.Log("Statistic called: " + key + " => " + value);
        }
    }

    public virtual void submitStatistics(string key, float value)
    {
        if (Application.isEditor)
        {
            Debug.Log("Statistic called: " + key + " => " + value);
        }
    }

    public virtual bool supportsMatchmaking()
    {
        return Application.isEditor;
    }

    public virtual void CreateLobby(bool isPrivate)
    {
    }

    public virtual void LeaveLobby()
    {
    }

    public virtual void UpdateLobbies(Action<ServerData[]> callback)
    {
        if (Application.isEditor)
        {
            // Seven lobbies fill one six-entry page in ServerListManager plus one entry on a
            // second page.
            int count = 7;
            ServerData[] lobbies = new ServerData[count];
            for (int i = 0; i < count; i++)
            {
                lobbies[i] = new ServerData(i, i, i, "Testserver #" + i, 0, 0, string.Empty, 0L, 1, 2);
            }
            // The array is stored and the callback fired only after a 10-second delay queued with
            // this object's gameObject.
            SchedulingManager.QueueAction(CategoryType.System, 10.0f, () =>
            {
                this.ServerData = lobbies;
                callback(this.ServerData);
            }, gameObject);
            return;
        }
        // Outside the editor, the callback gets the existing array at once.
        callback(ServerData);
    }

    public virtual void JoinLobby(ServerData serverData)
    {
    }

    public virtual bool ReJoinLobby()
    {
        return false;
    }

    public virtual bool ProcessPendingInvitation()
    {
        return false;
    }

    public virtual void AbortPendingInvitation()
    {
    }
}

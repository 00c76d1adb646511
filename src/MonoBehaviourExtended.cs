using UnityEngine;
using System.Collections;
using System.Threading;

/// <summary>
/// Base of the game's scripts: who holds authority in a network session, how player ids map to
/// this peer's view (the local player is always drawn at the bottom), and ways to run code
/// later, on a worker thread, or on both peers at once.
/// </summary>
public class MonoBehaviourExtended : MonoBehaviour
{
    /// <summary>
    /// A method of twenty arguments, for ExecuteSynchronzied (System.Action stops at sixteen).
    /// </summary>
    public delegate void SynchronizedAction<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20>(
        T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, T7 arg7, T8 arg8, T9 arg9, T10 arg10,
        T11 arg11, T12 arg12, T13 arg13, T14 arg14, T15 arg15, T16 arg16, T17 arg17, T18 arg18, T19 arg19, T20 arg20);

    #region Network Roles

    /// <summary>
    /// True while this peer is a server or a connected client.
    /// </summary>
    public static bool IsNetworkActive
    {
        get { return Network.isServer || Network.isClient; }
    }

    /// <summary>
    /// The authority decides the game: offline that is this peer, in a session the server.
    /// </summary>
    public static bool HasAuthority
    {
        get { return !IsNetworkActive || Network.isServer; }
    }

    /// <summary>
    /// The authority plays as player 0, the client as player 1.
    /// </summary>
    public static int LocalPlayerId
    {
        get { return HasAuthority ? 0 : 1; }
    }

    public static bool IsPlayerIdLocal(int playerId)
    {
        return playerId == LocalPlayerId;
    }

    /// <summary>
    /// The index of a player as seen on this peer: 0 for the local player, 1 for the other one.
    /// On the authority this is the id itself; on the client the two are swapped.
    /// </summary>
    public static int LocalizePlayerId(int playerId)
    {
        return IsPlayerIdLocal(playerId) ? 0 : 1;
    }

    /// <summary>
    /// The other player's id: 0 gives 1 and 1 gives 0.
    /// </summary>
    public static int InvertPlayerId(int playerId)
    {
        return 1 - playerId;
    }

    /// <summary>
    /// The screen direction towards a player's base on this peer: -1 (down) for the local player,
    /// whose base is at the bottom, +1 (up) for the other one.
    /// </summary>
    public static int LocalizeDirectionY(int playerId)
    {
        return IsPlayerIdLocal(playerId) ? -1 : 1;
    }

    /// <summary>
    /// A player's base in the authority's viewport coordinates: player 0 at the bottom centre,
    /// player 1 at the top centre. MirrorPositionY turns it into this peer's view.
    /// </summary>
    public static Vector3 GetPlayerBase(int playerId)
    {
        return new Vector3(0.5f, playerId == 0 ? 0f : 1f, 0f);
    }

    /// <summary>
    /// Turns a position in the authority's view into this peer's view: the client sees the board
    /// upside down, so y becomes 1 - y there; on the authority nothing changes.
    /// </summary>
    public static void MirrorPositionY(ref Vector3 position)
    {
        if (!HasAuthority)
            position.y = 1f - position.y;
    }

    #endregion

    #region Execution

    /// <summary>
    /// Runs the action on a worker thread. It must not touch the Unity API; an exception is logged
    /// rather than ending the program.
    /// </summary>
    public static void ExecuteAsync(System.Action action)
    {
        ThreadPool.QueueUserWorkItem(delegate
        {
            try
            {
                action();
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.ToString());
            }
        });
    }

    /// <summary>
    /// The ExecuteSynchronzied methods run the method here and, in a network session, call the
    /// [RPC] method of the same name with the same arguments on the other peer, through this
    /// object's NetworkView.
    /// </summary>
    public void ExecuteSynchronzied<T1>(System.Action<T1> method, T1 arg1)
    {
        method(arg1);
        if (IsNetworkActive)
            GetComponent<NetworkView>().RPC(method.Method.Name, RPCMode.Others, arg1);
    }

    public void ExecuteSynchronzied<T1, T2>(System.Action<T1, T2> method, T1 arg1, T2 arg2)
    {
        method(arg1, arg2);
        if (IsNetworkActive)
            GetComponent<NetworkView>().RPC(method.Method.Name, RPCMode.Others, arg1, arg2);
    }

    public void ExecuteSynchronzied<T1, T2, T3>(System.Action<T1, T2, T3> method, T1 arg1, T2 arg2, T3 arg3)
    {
        method(arg1, arg2, arg3);
        if (IsNetworkActive)
            GetComponent<NetworkView>().RPC(method.Method.Name, RPCMode.Others, arg1, arg2, arg3);
    }

    public void ExecuteSynchronzied<T1, T2, T3, T4>(System.Action<T1, T2, T3, T4> method, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
    {
        method(arg1, arg2, arg3, arg4);
        if (IsNetworkActive)
            GetComponent<NetworkView>().RPC(method.Method.Name, RPCMode.Others, arg1, arg2, arg3, arg4);
    }

    public void ExecuteSynchronzied<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20>(
        SynchronizedAction<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20> method,
        T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, T7 arg7, T8 arg8, T9 arg9, T10 arg10,
        T11 arg11, T12 arg12, T13 arg13, T14 arg14, T15 arg15, T16 arg16, T17 arg17, T18 arg18, T19 arg19, T20 arg20)
    {
        method(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10,
               arg11, arg12, arg13, arg14, arg15, arg16, arg17, arg18, arg19, arg20);
        if (IsNetworkActive)
            GetComponent<NetworkView>().RPC(method.Method.Name, RPCMode.Others,
                arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10,
                arg11, arg12, arg13, arg14, arg15, arg16, arg17, arg18, arg19, arg20);
    }

    /// <summary>
    /// Runs the action once delay seconds of the category's time have passed: scaled time that
    /// stands still while the category is paused (see SchedulingManager.DeltaTime). It is a
    /// coroutine of this object, so StopAllCoroutines cancels it, and it ends with the object.
    /// </summary>
    public void ExecuteWithScheduler(CategoryType category, float delay, System.Action action)
    {
        StartCoroutine(executeWithScheduler(category, delay, action));
    }

    private IEnumerator executeWithScheduler(CategoryType category, float delay, System.Action action)
    {
        // Like SchedulingManager's queue, the time is counted from the next frame on, so even a
        // zero delay runs one frame later and never inside the caller.
        float timeLeft = delay;
        do
        {
            yield return null;
            timeLeft -= SchedulingManager.DeltaTime(category);
        } while (timeLeft > 0f);

        action();
    }

    /// <summary>
    /// Runs the action after delay seconds of game time, whatever the categories do. A coroutine
    /// like ExecuteWithScheduler, so StopAllCoroutines cancels it.
    /// </summary>
    public void ExecuteDelayed(float delay, System.Action action)
    {
        StartCoroutine(executeDelayed(delay, action));
    }

    private IEnumerator executeDelayed(float delay, System.Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    #endregion

    #region Transform

    public Vector2 GetPosition2D()
    {
        return new Vector2(transform.position.x, transform.position.y);
    }

    public Vector3 GetPosition3D()
    {
        return transform.position;
    }

    public void SetPositionY(float y)
    {
        gameObject.SetPositionY(y);
    }

    #endregion

    #region Messages

    /// <summary>
    /// Sends a message to every object of the scene (each root object and all its children),
    /// objects kept across level loads included. Objects without a receiver are skipped. With a
    /// null value, receivers that take no argument are called.
    /// </summary>
    public void SendMessageToAllGameObjects(string methodName, object value)
    {
        foreach (GameObject root in FindObjectsOfType(typeof(GameObject)))
        {
            if (root.transform.parent == null)
            {
                if (value == null)
                    root.BroadcastMessage(methodName, SendMessageOptions.DontRequireReceiver);
                else
                    root.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    #endregion
}

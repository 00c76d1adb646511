using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Small helpers for colours, collections and scene objects. They are extension methods, but
/// several callers use them as plain static methods (Extensions.InstantiateObjectLocal(...)).
/// </summary>
public static class Extensions
{
    #region Color

    /// <summary>
    /// The same colour with another alpha, e.g. to keep a label's fade while its colour changes.
    /// </summary>
    public static Color WithAlpha(this Color color, float alpha)
    {
        color.a = alpha;
        return color;
    }

    #endregion

    #region Collections

    /// <summary>
    /// A random element, or the default (null for objects) when there is none.
    /// </summary>
    public static T GetRandomObject<T>(this IEnumerable<T> objects)
    {
        return objects.GetRandomObject(obj => true);
    }

    /// <summary>
    /// A random element among those the filter accepts, or the default (null for objects) when
    /// it accepts none.
    /// </summary>
    public static T GetRandomObject<T>(this IEnumerable<T> objects, System.Func<T, bool> filter)
    {
        List<T> candidates = new List<T>();
        foreach (T obj in objects)
        {
            if (filter(obj))
                candidates.Add(obj);
        }

        if (candidates.Count == 0)
            return default(T);

        // The int overload excludes the upper bound, so every index can be picked.
        return candidates[UnityEngine.Random.Range(0, candidates.Count)];
    }

    #endregion

    #region Instantiate and Destroy

    /// <summary>
    /// Creates a copy of the prefab on this peer only. A component prefab is copied with its
    /// whole GameObject; the result is always the new GameObject.
    /// </summary>
    public static Object InstantiateObjectLocal(this Object prefab, Vector3 position)
    {
        return Object.Instantiate(getGameObject(prefab), position, Quaternion.identity);
    }

    /// <summary>
    /// Creates a copy of the prefab; in a network session it is created on every peer
    /// (Network.Instantiate), otherwise only here. A component prefab is copied with its whole
    /// GameObject.
    /// </summary>
    public static Object InstantiateObject(this Object prefab, Vector3 position, Quaternion rotation)
    {
        if (MonoBehaviourExtended.IsNetworkActive)
            return Network.Instantiate(getGameObject(prefab), position, rotation, 0);
        return Object.Instantiate(getGameObject(prefab), position, rotation);
    }

    /// <summary>
    /// Destroys the object on this peer only; for a component that is its whole GameObject.
    /// onDestroyed, when given, runs once the destruction is ordered (Unity removes the object at
    /// the end of the frame).
    /// </summary>
    public static void DestroyObjectLocal(this Object obj, System.Action onDestroyed = null)
    {
        Object.Destroy(getGameObject(obj));
        if (onDestroyed != null)
            onDestroyed();
    }

    private static Object getGameObject(Object obj)
    {
        Component component = obj as Component;
        return component != null ? component.gameObject : obj;
    }

    #endregion

    #region Transform

    public static Vector3 GetPosition3D(this GameObject gameObject)
    {
        return gameObject.transform.position;
    }

    public static void SetPositionY(this GameObject gameObject, float y)
    {
        Vector3 position = gameObject.transform.position;
        position.y = y;
        gameObject.transform.position = position;
    }

    public static Quaternion GetRotation(this GameObject gameObject)
    {
        return gameObject.transform.rotation;
    }

    /// <summary>
    /// Puts child under parent in the hierarchy; child keeps its place on screen.
    /// </summary>
    public static void SetParent(this GameObject child, GameObject parent)
    {
        child.transform.parent = parent.transform;
    }

    #endregion
}

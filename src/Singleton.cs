/*
 * Gives a type static access to one scene object of type T. The object is found lazily with
 * FindObjectOfType on first use and cached in _instance.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviourExtended where T : MonoBehaviourExtended
{
    protected static T _instance;

    public static T Instance
    {
        get
        {
            // When no such object exists, this logs an error and returns null, and the search runs
            // again on every access until one is found.
            CheckInstance();
            if (_instance == null)
            {
                Debug.LogError("An instance of " + typeof(T) + " is needed in the scene, but there is none.");
            }
            return _instance;
        }
    }

    static void CheckInstance()
    {
        if (_instance == null)
        {
            _instance = (T)FindObjectOfType(typeof(T));
        }
    }

    /// <summary>
    /// Checks for an instance without logging, for callers that can run when none exists.
    /// </summary>
    public static bool InstanceIsValid
    {
        get
        {
            CheckInstance();
            return _instance != null;
        }
    }

    /// <summary>
    /// These statics forward to the found instance, so they also need one in the scene.
    /// </summary>
    public static Vector2 GetPosition2D()
    {
        return Instance.GetPosition2D();
    }

    public static Vector3 GetPosition3D()
    {
        return Instance.GetPosition3D();
    }

    public static void SetPositionY(float y)
    {
        Instance.SetPositionY(y);
    }

    public static void Translate(Vector3 movement)
    {
        Instance.transform.Translate(movement);
    }
}

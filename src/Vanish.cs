/*
 * Destroys its own game object vanishAfterSecs seconds after Start runs.
 */
using UnityEngine;

public class Vanish : MonoBehaviour
{
    public float vanishAfterSecs;

    private void Start()
    {
        Destroy(gameObject, vanishAfterSecs);
    }
}

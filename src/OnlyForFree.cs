/*
 * Hides the target text when the statistics manager reports a paid copy.
 */
using UnityEngine;

public class OnlyForFree : MonoBehaviour
{
    public GUIText Target;

    void Start()
    {
        Target.enabled = !StatisticsAPIManager.IsPaid();
    }
}

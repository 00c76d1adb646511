/*
 * Calls NetworkManager.Synch once, when this object starts.
 */
using UnityEngine;

public class TriggerNetworkSynch : MonoBehaviourExtended
{
    private void Start()
    {
        NetworkManager.Synch();
    }
}

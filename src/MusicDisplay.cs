/*
 * Component whose OnGUI callback draws nothing.
 */
using UnityEngine;

public class MusicDisplay : MonoBehaviourExtended
{
    void OnGUI()
    {
    }
}

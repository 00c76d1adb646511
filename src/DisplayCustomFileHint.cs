/*
 * Shows a hint naming the custom-file folder, FileSystemManager.DataPathName.
 */
using UnityEngine;

public class DisplayCustomFileHint : MonoBehaviourExtended
{
    void OnGUI()
    {
        GetComponent<GUIText>().text = "Hint: Put custom files into " + FileSystemManager.DataPathName + ".";
    }
}

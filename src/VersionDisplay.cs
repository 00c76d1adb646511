/*
 * Shows the game version followed by the result of an update check. Start runs as a coroutine and
 * checks only for certain version values, and only when the platform lacks automatic updates. It
 * downloads a version text and sets a suffix reporting a failure, that the game is up to date, or
 * that an update is available. OnGUI rewrites the label on each pass, so the suffix appears once
 * the download completes.
 */
using UnityEngine;
using System.Collections;

public class VersionDisplay : MonoBehaviourExtended
{
    string updateCheck = string.Empty;

    IEnumerator Start()
    {
        if (Singleton<Globals>.Instance.Version != string.Empty && Singleton<Globals>.Instance.Version != "Review Version" && !StatisticsAPIManager.SupportsAutoUpdates())
        {
            WWW www = new WWW("http://www.game-updates.example/version.txt");
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                updateCheck = " (update check failed)";
            }
            else if (www.text == Singleton<Globals>.Instance.Version)
            {
                updateCheck = " (up to date)";
            }
            else
            {
                updateCheck = " (update available: game-updates.example)";
            }
        }
        else
        {
            updateCheck = string.Empty;
        }
    }

    void OnGUI()
    {
        GetComponent<GUIText>().text = Singleton<Globals>.Instance.Version + updateCheck;
    }
}

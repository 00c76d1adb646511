/*
 * Reports whether the chosen dictionary can be used, and controls the start entry to match. OnGUI
 * picks one message per pass, checking processing, then validity, then achievement support. Update
 * enables or disables the single-player or multiplayer menu entry, choosing by IsNetworkActive,
 * and shows a waiting note while a custom dictionary is still missing in a network game.
 */
using UnityEngine;

public class DictionaryCheckStatus : MonoBehaviourExtended
{
    public MenuEntry MenuEntrySP;
    public MenuEntry MenuEntryMP;
    public ScaleText TransmissionInfoText;
    /// <summary>
    /// The blocked state applied at the last refresh, compared each frame to detect a change.
    /// </summary>
    bool isActive;

    void OnGUI()
    {
        if (Singleton<DictionaryManager>.Instance.TempListProcessing)
            GetComponent<GUIText>().text = "Checking...";
        else if (!Singleton<DictionaryManager>.Instance.TempListValid)
            GetComponent<GUIText>().text = "Does not contain enough words of this length!";
        else if (!StatisticsAPIManager.DictionaryValid() && StatisticsAPIManager.SupportsAchievements())
            GetComponent<GUIText>().text = "Not enough words of this length for Achievements!";
        else
            GetComponent<GUIText>().text = string.Empty;
    }

    void Update()
    {
        // Only in a network game with a custom dictionary does an uninitialised DictionaryManager
        // mean the list has yet to arrive.
        bool waitingForDictionary = IsNetworkActive && Singleton<OptionsManager>.Instance.UseCustomDictionary && !Singleton<DictionaryManager>.Instance.Initialized;

        bool currentIsActive = waitingForDictionary || Singleton<DictionaryManager>.Instance.TempListProcessing || !Singleton<DictionaryManager>.Instance.TempListValid;
        // Only the entry for the current mode is checked. It is refreshed when the blocked state
        // changed, when its focus disagrees with that state, or while blocked if its text color is
        // not the inactive color. Reset then runs only when something actually differs.
        if ( (!IsNetworkActive && (isActive != currentIsActive || MenuEntrySP.Focussed != !currentIsActive || (isActive && MenuEntrySP.PlayerText.color != OptionsManager.GetInactiveColor())) ) ||
                (IsNetworkActive && (isActive != currentIsActive || MenuEntryMP.Focussed != !currentIsActive || (isActive && MenuEntryMP.PlayerText.color != OptionsManager.GetInactiveColor())) ) )
        {
            if (IsNetworkActive)
            {
                MenuEntryMP.Focussed = !currentIsActive;
                MenuEntryMP.Reset();
            }
            else
            {
                MenuEntrySP.Focussed = !currentIsActive;
                MenuEntrySP.Reset();
            }
            isActive = currentIsActive;
        }

        TransmissionInfoText.text = waitingForDictionary ? "Waiting for dictionary transmission..." : string.Empty;
    }
}

/*
 * Disables a menu entry and shows a waiting message while a custom dictionary is selected but the
 * dictionary manager has not finished initializing.
 */
using UnityEngine;

public class TransmissionInfo : MonoBehaviour
{
    bool isActive;
    public ScaleText InfoText;
    public MenuEntry MenuEntry;

    void Start()
    {
        InfoText.text = string.Empty;
    }

    void Update()
    {
        bool waitingForDictionary = OptionsManager.Instance.UseCustomDictionary && !DictionaryManager.Instance.Initialized;
        // Detects the entry's player text losing the inactive color while waiting, which forces a
        // reset to restore it.
        bool colorChange = isActive && MenuEntry.PlayerText.color != OptionsManager.GetInactiveColor();

        // The entry is changed only when the waiting state flips, its focus disagrees with that
        // state, or the color has drifted, so Reset is not called every frame.
        if (isActive != waitingForDictionary || MenuEntry.Focussed != !waitingForDictionary || colorChange)
        {
            MenuEntry.Focussed = !waitingForDictionary;
            MenuEntry.Reset();
            InfoText.text = waitingForDictionary ? "Waiting for dictionary transmission..." : string.Empty;
            isActive = waitingForDictionary;
        }
    }
}

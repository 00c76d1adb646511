using UnityEngine;

/// <summary>
/// Blocks its menu entry while a custom dictionary has not arrived yet.
/// </summary>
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
        bool activation = OptionsManager.Instance.UseCustomDictionary && !DictionaryManager.Instance.Initialized;
        // Detects when the entry colour has drifted from the inactive colour while waiting, so it
        // can be reapplied.
        bool colorChange = isActive && MenuEntry.PlayerText.color != OptionsManager.GetInactiveColor();

        // Refreshes only on a change, not every frame.
        if (isActive != activation || MenuEntry.Focussed != !activation || colorChange)
        {
            MenuEntry.Focussed = !activation;
            MenuEntry.Reset();
            InfoText.text = activation ? "Waiting for dictionary transmission..." : string.Empty;
            isActive = activation;
        }
    }
}

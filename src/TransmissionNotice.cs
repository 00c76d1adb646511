/*
 * Singleton notice that shows dictionary send or receive progress with animated dots. Awake
 * applies the inactive color and follows later scheme changes. Enable records the direction and
 * fades the text in; Disable fades it out; both tweens ignore time scale. While displayed,
 * FixedUpdate redraws the text with the current percentage. A server disconnect hides it.
 */
using UnityEngine;

public class TransmissionNotice : Singleton<TransmissionNotice>
{
    bool isSending;
    bool isDisplayed;
    float dotCount;

    protected void Awake()
    {
        OptionsManager.OnColorSchemeChanged += SetColorScheme;
        SetColorScheme(OptionsManager.GetActiveColor(), OptionsManager.GetInactiveColor(), OptionsManager.GetShadowColor(), OptionsManager.GetBackgroundColor());
    }

    protected void OnDestroy()
    {
        OptionsManager.OnColorSchemeChanged -= SetColorScheme;
    }

    public void SetColorScheme(Color active, Color inactive, Color shadow, Color background)
    {
        GetComponent<GUIText>().color = inactive.WithAlpha(GetComponent<GUIText>().color.a);
    }

    public static void Enable(bool sending)
    {
        Instance.enable(sending);
    }

    void enable(bool sending)
    {
        // Calls made while the notice is already shown are ignored, so the direction cannot change
        // until Disable runs.
        if (!isDisplayed)
        {
            isSending = sending;
            isDisplayed = true;
            // Starting at 3 makes the first text show three dots.
            dotCount = 3;
            GetComponent<GUIText>().text = getText(isSending, Mathf.FloorToInt(dotCount));
            iTween.FadeTo(gameObject, iTween.Hash("amount", 1f, "time", 0.5f, "ignoretimescale", true));
        }
    }

    string getText(bool sending, int dots)
    {
        string prefix = string.Empty;

        if (sending)
        {
            // The fraction is turned into a rounded percentage, e.g. 0.456 becomes 46.
            prefix = "Sending dictionary (" + Mathf.Round(OptionsManager.Instance.GetDictLastTransmissionPercentage() * 100f) + "%)";
        }
        else
        {
            prefix = "Receiving dictionary (" + Mathf.Round(OptionsManager.Instance.GetDictLastTransmissionPercentage() * 100f) + "%)";
        }

        // Pads with dots up to the dot count, then with non-breaking spaces up to three extra
        // characters, so the width stays fixed. For example, one dot gives the prefix, ".", and
        // two spaces.
        return prefix.PadRight(prefix.Length + dots, '.').PadRight(prefix.Length + 3, '\u00A0');
    }

    public static void Disable()
    {
        Instance.disable();
    }

    void disable()
    {
        isDisplayed = false;
        iTween.FadeTo(gameObject, iTween.Hash("amount", 0f, "time", 0.5f, "ignoretimescale", true));
    }

    void FixedUpdate()
    {
        if (isDisplayed)
        {
            // Advances by the fixed timestep and wraps at 4, so floor gives 0 to 3 dots, one more
            // per second of fixed time.
            dotCount = (dotCount + Time.fixedDeltaTime) % 4;
            GetComponent<GUIText>().text = getText(isSending, Mathf.FloorToInt(dotCount));
        }
    }

    void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        Disable();
    }
}

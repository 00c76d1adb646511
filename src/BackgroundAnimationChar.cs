using UnityEngine;

/// <summary>
/// A letter of the animated background: it appears where EffectsManager puts it, drifts while it
/// fades in and out again in the shadow colour, and then destroys itself.
/// </summary>
[RequireComponent(typeof(GUIText))]
public class BackgroundAnimationChar : MonoBehaviourExtended
{
    /// <summary>
    /// Seconds from appearing to vanishing.
    /// </summary>
    public float Duration = 4.0f;

    /// <summary>
    /// Distance in viewport units covered over the whole Duration.
    /// </summary>
    public Vector3 Drift = new Vector3(0.0f, 0.05f, 0.0f);

    private float timeLeft;

    void Awake()
    {
        OptionsManager.OnColorSchemeChanged += SetColorScheme;

        GetComponent<GUIText>().text = ((char)('a' + UnityEngine.Random.Range(0, 26))).ToString();
        // Starts invisible; Update fades it in.
        GetComponent<GUIText>().color = OptionsManager.GetShadowColor().WithAlpha(0f);

        timeLeft = Duration;
    }

    void OnDestroy()
    {
        OptionsManager.OnColorSchemeChanged -= SetColorScheme;
    }

    public void SetColorScheme(Color active, Color inactive, Color shadow, Color background)
    {
        GetComponent<GUIText>().color = shadow.WithAlpha(GetComponent<GUIText>().color.a);
    }

    void Update()
    {
        timeLeft -= Time.deltaTime;

        transform.Translate(Drift * (Time.deltaTime / Duration));

        // The alpha follows half a sine wave: 0 at the start, the shadow colour's own alpha half
        // way, 0 again at the end.
        float progress = Mathf.Clamp01(1f - timeLeft / Duration);
        GetComponent<GUIText>().color = GetComponent<GUIText>().color.WithAlpha(OptionsManager.GetShadowColor().a * Mathf.Sin(progress * Mathf.PI));

        if (timeLeft <= 0f)
        {
            Destroy(gameObject);
        }
    }
}

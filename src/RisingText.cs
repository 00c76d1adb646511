/*
 * Floating text that rises by 0.04 in position and fades to transparent over one second, then
 * destroys itself. Init sets the text and owner, applies the player color and starts both tweens.
 * The move tween's completion calls OnFinished on the same object. Awake and OnDestroy pair the
 * subscription to player color scheme changes.
 */
using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class RisingText : MonoBehaviourExtended
{
    int playerId;

    protected void Awake()
    {
        OptionsManager.OnPlayerColorSchemeChanged += SetColorScheme;
    }

    protected void OnDestroy()
    {
        OptionsManager.OnPlayerColorSchemeChanged -= SetColorScheme;
    }

    public void SetColorScheme(Color local, Color remote)
    {
        Color color = IsPlayerIdLocal(playerId) ? local : remote;
        GetComponent<GUIText>().color = color.WithAlpha(GetComponent<GUIText>().color.a);
    }

    /// <summary>
    /// Registers the text with DynamicObjects as a GUI element.
    /// </summary>
    void Start()
    {
        DynamicObjects.AddGUI(gameObject);
    }

    public void Init(string text, int playerId)
    {
        this.GetComponent<GUIText>().text = text;
        this.playerId = playerId;
        SetColorScheme(OptionsManager.GetPlayerColor(0), OptionsManager.GetPlayerColor(1));
        iTween.MoveBy(gameObject, iTween.Hash("amount", new Vector3(0.0f, 0.04f, 0.0f), "time", 1.0f, "easetype", iTween.EaseType.linear, "oncomplete", "OnFinished", "oncompletetarget", gameObject));
        // Easing in cubically keeps the text mostly opaque early and fades it fastest near the end
        // of the rise.
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0f, "time", 1f, "easetype", iTween.EaseType.easeInCubic));
    }

    void OnFinished()
    {
        this.DestroyObjectLocal();
    }
}

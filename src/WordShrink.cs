/*
 * Word text that shrinks by 10 font points per second and destroys itself when its size reaches
 * zero. A playerId of -1 marks a neutral word in the inactive UI color that follows the general
 * color scheme. Any other id uses the player colors. Both color events are subscribed, and each
 * handler ignores words that belong to the other kind.
 */
using UnityEngine;

public class WordShrink : MonoBehaviourExtended
{
    /// <summary>
    /// Tracks the size as a float so that shrink steps smaller than one point accumulate instead of
    /// being lost to the integer font size.
    /// </summary>
    float size;
    int playerId;

    void Awake()
    {
        OptionsManager.OnPlayerColorSchemeChanged += SetPlayerColors;
        OptionsManager.OnColorSchemeChanged += SetColorScheme;
    }

    void OnDestroy()
    {
        OptionsManager.OnPlayerColorSchemeChanged -= SetPlayerColors;
        OptionsManager.OnColorSchemeChanged -= SetColorScheme;
    }

    public void SetPlayerColors(Color local, Color remote)
    {
        if (playerId != -1)
        {
            if (IsPlayerIdLocal(playerId))
            {
                GetComponent<GUIText>().color = local.WithAlpha(GetComponent<GUIText>().color.a);
            }
            else
            {
                GetComponent<GUIText>().color = remote.WithAlpha(GetComponent<GUIText>().color.a);
            }
        }
    }

    public void SetColorScheme(Color active, Color inactive, Color shadow, Color background)
    {
        if (playerId == -1)
        {
            GetComponent<GUIText>().color = inactive.WithAlpha(GetComponent<GUIText>().color.a);
        }
    }

    public void Init(string word, int playerId)
    {
        this.playerId = playerId;
        GetComponent<GUIText>().text = word;

        if (playerId == -1)
        {
            GetComponent<GUIText>().color = OptionsManager.GetInactiveColor();
        }
        else
        {
            // The initial color uses the localized id, while later scheme changes choose via
            // IsPlayerIdLocal.
            GetComponent<GUIText>().color = OptionsManager.GetPlayerColor(LocalizePlayerId(playerId));
        }

        size = GetComponent<GUIText>().fontSize;
    }

    void Update()
    {
        // For example, a 20-point word at 10 points per second has size 9.84 after 1.016 s and
        // displays at size 10 through rounding up, so it disappears only once size reaches 0.
        size -= Time.deltaTime * 10f;
        GetComponent<GUIText>().fontSize = Mathf.CeilToInt(size);

        if (GetComponent<GUIText>().fontSize <= 0)
        {
            Destroy(gameObject);
        }
    }
}

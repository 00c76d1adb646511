/*
 * Word text that flies between a player's base and a target over 1.5 seconds, colored by its
 * owner. InitFromPlayer starts at the given player's base and colors by that player. InitToPlayer
 * ends at the target player's base and colors by the opposite player. Both mirror the base
 * position's Y and pass a localized color id to init. The object subscribes to player color scheme
 * changes and is destroyed when it becomes invisible.
 */
using UnityEngine;

public class WordProjectile : MonoBehaviourExtended
{
    /// <summary>
    /// Holds a localized color id: 0 means the local color and 1 the remote color.
    /// </summary>
    int playerColorId;

    protected void Awake()
    {
        OptionsManager.OnPlayerColorSchemeChanged += SetPlayerColorScheme;
    }

    protected void OnDestroy()
    {
        OptionsManager.OnPlayerColorSchemeChanged -= SetPlayerColorScheme;
    }

    public void SetPlayerColorScheme(Color local, Color remote)
    {
        // Ids other than 0 and 1 leave the color unchanged on a scheme change.
        if (playerColorId == 0)
        {
            GetComponent<GUIText>().color = local.WithAlpha(GetComponent<GUIText>().color.a);
        }
        else if (playerColorId == 1)
        {
            GetComponent<GUIText>().color = remote.WithAlpha(GetComponent<GUIText>().color.a);
        }
    }

    void Start()
    {
        // Registers the word with DynamicObjects among the other elements.
        DynamicObjects.AddOtherElements(gameObject);
    }

    public void InitFromPlayer(string word, int playerId, Vector3 targetPosition)
    {
        Vector3 position = GetPlayerBase(playerId);
        MirrorPositionY(ref position);
        init(word, LocalizePlayerId(playerId), position, targetPosition);
    }

    public void InitToPlayer(string word, Vector3 position, int targetPlayerId)
    {
        Vector3 targetPosition = GetPlayerBase(targetPlayerId);
        MirrorPositionY(ref targetPosition);
        // Inverting the target id gives the sender's color, since a word flying to a player comes
        // from the other side.
        init(word, LocalizePlayerId(InvertPlayerId(targetPlayerId)), position, targetPosition);
    }

    void init(string word, int colorId, Vector3 position, Vector3 targetPosition)
    {
        this.playerColorId = colorId;
        GetComponent<GUIText>().text = word;
        // The initial color comes straight from the player color, without keeping an existing
        // alpha.
        GetComponent<GUIText>().color = OptionsManager.GetPlayerColor(colorId);
        transform.position = position;
        iTween.MoveTo(gameObject, targetPosition, 1.5f);
    }

    void OnBecameInvisible()
    {
        Destroy(gameObject);
    }
}

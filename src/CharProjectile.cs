/*
 * Flies a GUIText word or character from a player's base toward a target, then spawns a particle
 * effect there and removes itself. Init places the text, starts a countdown and schedules
 * doDestroy after Duration seconds. Each LateUpdate asks the subclass for the current target, and
 * iTween covers the remaining distance in the time left. CharProjectileToPosition aims at a fixed
 * point. CharProjectileToWord recomputes one character's screen position of a word target every
 * frame; once that target is gone it blanks its text and clears effect, so no particles appear.
 */
using System;
using UnityEngine;

public abstract class CharProjectile : MonoBehaviourExtended
{
    public ParticleEffect ParticleEffect;

    public float Duration = 0.5f;
    /// <summary>
    /// Set by Init. doDestroy spawns particles only while this is true, and CharProjectileToWord
    /// clears it when its word target can no longer be reached.
    /// </summary>
    protected bool effect = false;
    protected int playerId = 0;
    /// <summary>
    /// Seconds of flight remaining. It is handed to iTween each frame, so the move is timed to end
    /// around when the queued doDestroy runs. It keeps falling below zero if frames continue after
    /// that.
    /// </summary>
    private float timeLeft = 0f;
    void Awake()
    {
        // Paired with the unsubscribe in OnDestroy, so a destroyed projectile receives no further
        // color-scheme callbacks.
        OptionsManager.OnPlayerColorSchemeChanged += SetPlayerColors;
        DynamicObjects.AddOtherElements(gameObject);
    }
    void OnDestroy() { OptionsManager.OnPlayerColorSchemeChanged -= SetPlayerColors; }

    public void SetPlayerColors(Color local, Color remote)
    {
        // Only the hue comes from the scheme; the text's current alpha is carried over, so a fade
        // already in progress is kept.
        if (IsPlayerIdLocal(LocalizePlayerId(playerId)))
            GetComponent<GUIText>().color = local.WithAlpha(GetComponent<GUIText>().color.a);
        else
            GetComponent<GUIText>().color = remote.WithAlpha(GetComponent<GUIText>().color.a);
    }

    public void Init(string word, int playerId)
    {
        this.playerId = playerId;
        GetComponent<GUIText>().text = word;
        GetComponent<GUIText>().color = OptionsManager.GetPlayerColor(LocalizePlayerId(playerId));
        
        effect = true;

        // The projectile starts at the owning player's base, with y mirrored by MirrorPositionY.
        // Only x and y come from the base, and the object's own z is kept.
        Vector3 playerBase = GetPlayerBase(playerId);
        MirrorPositionY(ref playerBase);
        playerBase.z = transform.position.z;
        transform.position = playerBase;
        timeLeft = Duration;
        // The destroy is queued under the Effects category and tied to this gameObject, giving
        // every projectile a lifetime of exactly Duration.
        SchedulingManager.QueueAction(CategoryType.Effects, Duration, () => { doDestroy(); }, gameObject);
    }

    protected abstract bool IsTargetValid();
    protected abstract Vector3 GetTargetPosition();

    protected virtual void LateUpdate()
    {
        // The target is re-read and MoveUpdate is called every frame with the shrinking time, so a
        // target that moves is followed rather than fixed at Init.
        iTween.MoveUpdate(gameObject, iTween.Hash("position", GetTargetPosition(), "time", timeLeft));
        timeLeft -= Time.deltaTime;
    }

    public void doDestroy()
    {
        if (effect)
        {
            // GUIText positions are in viewport units, so the point is converted to world space
            // before the particles are placed at depth 40 and tagged with the same playerId.
            Vector3 worldPos = Camera.main.ViewportToWorldPoint(transform.position);
            worldPos.z = 40f;
            (Extensions.InstantiateObjectLocal(ParticleEffect.gameObject, worldPos) as GameObject).GetComponent<ParticleEffect>().Init(playerId);
        }
        Extensions.DestroyObjectLocal(gameObject, null);
    }
}

public class CharProjectileToPosition : CharProjectile
{
    Vector3 targetPos;

    public void Init(string word, int playerId, Vector3 wordPos)
    {
        // Stored before calling the base Init, so the target is already set when the first
        // LateUpdate asks for it.
        targetPos = wordPos;
        Init(word, playerId);
    }

    protected override bool IsTargetValid() { return true; }
    protected override Vector3 GetTargetPosition() { return targetPos; }
}

public class CharProjectileToWord : CharProjectile
{
    Vector3 positionOffset;
    WordTarget wordTarget;
    int charId;

    #region Initialisation
    public void Init(string c, int charId, int playerId, int wordId)
    {
        positionOffset = Vector3.zero;
        // An unknown wordId leaves wordTarget null, which makes the projectile fly to Vector3.zero
        // without particles. An ArgumentOutOfRangeException is swallowed, keeping whichever fields
        // were already assigned. The base Init below sets playerId in every case.
        try
        {
            wordTarget = GameController.GetWordTarget(wordId);
            GetComponent<GUIText>().fontSize = wordTarget.GetFontSize();

            this.charId = charId;
            this.playerId = playerId;
        }
        catch (InvalidWordIdException)
        {
            wordTarget = null;
        }
        catch (ArgumentOutOfRangeException)
        {
        }

        Init(c, playerId);
    }
    #endregion

    protected override bool IsTargetValid() { return wordTarget != null; }

    protected override void LateUpdate()
    {
        // The base call runs GetTargetPosition first, so a lost target is already handled there;
        // this step only keeps the font size matching the word.
        base.LateUpdate();
        try
        {
            GetComponent<GUIText>().fontSize = wordTarget.GetFontSize();
        }
        catch (NullReferenceException)
        {
            GetComponent<GUIText>().text = string.Empty;
            effect = false;
        }
    }

    protected override Vector3 GetTargetPosition()
    {
        try
        {
            Rect wordRect = wordTarget.PlayerTexts[LocalizePlayerId(playerId)].GetScreenRect();
            // Each rect measures a run of '-' characters of the given length in the player's text
            // style. For charId 2 with a 10 px dash, charRect is 20 px wide and nextCharRect is 30
            // px.
            Rect charRect = wordTarget.PlayerTexts[LocalizePlayerId(playerId)].GetScreenRect(string.Empty.PadRight(charId, '-'));
            Rect nextCharRect = wordTarget.PlayerTexts[LocalizePlayerId(playerId)].GetScreenRect(string.Empty.PadRight(charId + 1, '-'));

            // Averaging the two widths puts xMax in the middle of character charId. In the example
            // it is 25 px past the word's left edge, inside the third character.
            wordRect.width = (charRect.width + nextCharRect.width) / 2;
            // x and y are divided by the screen size to get viewport units, and z is taken from
            // the player's text. The offset from GetPosition3D, added back below, gives that same
            // point.
            positionOffset = new Vector3((wordRect.xMax) / Screen.width, wordRect.center.y / Screen.height, wordTarget.PlayerTexts[LocalizePlayerId(playerId)].transform.position.z) - wordTarget.GetPosition3D();
            return wordTarget.GetPosition3D() + positionOffset;
        }
        catch (NullReferenceException)
        {
            GetComponent<GUIText>().text = string.Empty;
            effect = false;
            return Vector3.zero;
        }
        catch (MissingReferenceException)
        {
            GetComponent<GUIText>().text = string.Empty;
            effect = false;
            return Vector3.zero;
        }
    }
}

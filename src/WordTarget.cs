using UnityEngine;

/// <summary>
/// One word on screen that up to two players type at the same time. Each player has their own
/// position in the word and their own progress row: PlayerTexts[0] (below the word) shows the
/// local player, PlayerTexts[1] (above it) the other one. The first player to type the last
/// character finishes the word.
/// </summary>
public abstract class WordTarget : MonoBehaviourExtended
{
    /// <summary>
    /// Seconds a word shakes after a hit; Shaking is true for that long.
    /// </summary>
    private const float shakeDuration = 0.1f;

    public ScaleText TargetText;

    /// <summary>
    /// Progress rows by localized player id: 0 is the local player, 1 the other one.
    /// </summary>
    public ScaleText[] PlayerTexts = new ScaleText[2];

    protected int id;

    protected string targetWord = string.Empty;

    /// <summary>
    /// Characters typed so far, per player id.
    /// </summary>
    protected int[] playerPositions = new int[2];

    /// <summary>
    /// Time of each player's first correct character, 0 while the player has not started.
    /// </summary>
    protected float[] startingTimes = new float[2];

    /// <summary>
    /// Per player id: no wrong character has been typed into this word.
    /// </summary>
    private bool[] perfect = new bool[] { true, true };

    private int[] playerIds = new int[0];

    /// <summary>
    /// Set once a player has typed the last character or the word was deactivated; after that it
    /// takes no more characters.
    /// </summary>
    private bool finished;

    private bool highlighted;

    private bool shownHighlighted;

    private float shakeTimeLeft;

    // overridable

    /// <summary>
    /// True while this peer's text input has the focus; a word then does not show as highlighted.
    /// </summary>
    protected abstract bool FocusOverridden { get; }

    /// <summary>
    /// Synchronised words send the characters of the authority's own player to the other peer,
    /// which cannot see that input. The other player's input already reaches both peers.
    /// </summary>
    protected virtual bool Synchronize
    {
        get { return true; }
    }

    protected abstract void Register(int[] playerIds);

    protected abstract void OnHit(int playerId);

    protected abstract void OnMiss(int playerId);

    protected abstract void OnFinished(int playerId, bool perfect);

    /// <summary>
    /// Called when a player's run of typing on this word ends without the word being finished:
    /// on abort and on deactivation.
    /// </summary>
    protected virtual void ReportCharsTyped(int playerId)
    {
        // Only game words keep typing metrics (WordTargetGame); others have nothing to report.
    }

    // lifecycle

    protected void Awake()
    {
        OptionsManager.OnColorSchemeChanged += SetColorScheme;
        OptionsManager.OnPlayerColorSchemeChanged += SetPlayerColors;

        SetColorScheme(OptionsManager.GetActiveColor(), OptionsManager.GetInactiveColor(), OptionsManager.GetShadowColor(), OptionsManager.GetBackgroundColor());
        SetPlayerColors(OptionsManager.GetPlayerColor(0), OptionsManager.GetPlayerColor(1));
    }

    protected void OnDestroy()
    {
        OptionsManager.OnColorSchemeChanged -= SetColorScheme;
        OptionsManager.OnPlayerColorSchemeChanged -= SetPlayerColors;
    }

    protected virtual void Update()
    {
        if (shakeTimeLeft > 0f)
        {
            shakeTimeLeft -= Time.deltaTime;
        }

        // The highlight is applied here rather than when it is set, because the focus can move to
        // a text input at any time.
        if (Highlighted != shownHighlighted)
        {
            shownHighlighted = Highlighted;

            TargetText.SetHighlighted(shownHighlighted);
            PlayerTexts[0].SetHighlighted(shownHighlighted);
        }
    }

    // colours

    /// <summary>
    /// The word takes the active colour while the local player may type it, the inactive colour
    /// otherwise (words aimed at the other player, display-only and deactivated words).
    /// </summary>
    public void SetColorScheme(Color active, Color inactive, Color shadow, Color background)
    {
        Color color = (!finished && IsTargetForPlayer(LocalPlayerId)) ? active : inactive;
        TargetText.color = color.WithAlpha(TargetText.color.a);
    }

    public void SetPlayerColors(Color local, Color remote)
    {
        PlayerTexts[0].color = local.WithAlpha(PlayerTexts[0].color.a);
        PlayerTexts[1].color = remote.WithAlpha(PlayerTexts[1].color.a);
    }

    // public

    /// <summary>
    /// Shows the word for the given players (an empty array shows it for nobody to type) and
    /// announces it through Register.
    /// </summary>
    public void Init(int id, string word, int[] playerIds)
    {
        this.id = id;
        targetWord = word;

        Reactivate(playerIds);

        Register(playerIds);
    }

    /// <summary>
    /// Starts the word over for the given players: all progress is cleared.
    /// </summary>
    public virtual void Reactivate(int[] playerIds)
    {
        this.playerIds = playerIds;

        playerPositions = new int[2];
        startingTimes = new float[2];
        perfect = new bool[] { true, true };
        finished = false;
        highlighted = false;
        shakeTimeLeft = 0f;

        TargetText.text = targetWord;
        UpdatePlayerText(0);
        UpdatePlayerText(1);

        // The rows sit one line below (local player) and one line above (other player) the word,
        // in viewport units so this holds at any resolution.
        float height = TargetText.GetScreenRect().height / Screen.height;
        Vector3 targetPosition = TargetText.transform.localPosition;
        PlayerTexts[0].transform.localPosition = new Vector3(targetPosition.x, targetPosition.y - height, PlayerTexts[0].transform.localPosition.z);
        PlayerTexts[1].transform.localPosition = new Vector3(targetPosition.x, targetPosition.y + height, PlayerTexts[1].transform.localPosition.z);

        SetColorScheme(OptionsManager.GetActiveColor(), OptionsManager.GetInactiveColor(), OptionsManager.GetShadowColor(), OptionsManager.GetBackgroundColor());
    }

    /// <summary>
    /// Ends the word unfinished: it takes no more characters and loses its highlight.
    /// </summary>
    public void Deactivate()
    {
        finished = true;
        highlighted = false;

        ReportCharsTyped(0);
        ReportCharsTyped(1);

        SetColorScheme(OptionsManager.GetActiveColor(), OptionsManager.GetInactiveColor(), OptionsManager.GetShadowColor(), OptionsManager.GetBackgroundColor());
    }

    /// <summary>
    /// A matching character advances the player's position; a wrong one counts as a miss and
    /// spoils the perfect word. Characters for a finished word, or from a player the word is not
    /// meant for, are ignored.
    /// </summary>
    public void AddChar(char c, int playerId)
    {
        // The authority's own characters are sent on; the other player's characters are applied
        // on both peers already (GameController forwards them to the authority). The character
        // is sent before it is applied here, because finishing the word makes the game mode send
        // its own calls about the word (fly out, remove), which must arrive after it.
        if (IsSentOn(playerId))
        {
            GetComponent<NetworkView>().RPC("addChar", RPCMode.Others, (int)c, playerId);
        }

        addChar(c, playerId);
    }

    [RPC]
    private void addChar(int charCode, int playerId)
    {
        if (IsFinished(playerId) || !IsTargetForPlayer(playerId))
        {
            return;
        }

        char c = (char)charCode;
        int charId = playerPositions[playerId];

        if (DictionaryManager.DoCharsMatch(targetWord[charId], c))
        {
            playerPositions[playerId]++;

            if (startingTimes[playerId] <= 0f)
            {
                startingTimes[playerId] = Time.realtimeSinceStartup;
            }

            UpdatePlayerText(playerId);

            if (Singleton<OptionsManager>.Instance.ShakeEffects)
            {
                iTween.PunchPosition(gameObject, new Vector3(0.01f, 0.01f, 0), shakeDuration);
                shakeTimeLeft = shakeDuration;
            }

            OnHit(playerId);

            CreateCharProjectile(c, charId, playerId);

            if (playerPositions[playerId] >= targetWord.Length)
            {
                finished = true;
                highlighted = false;

                SetColorScheme(OptionsManager.GetActiveColor(), OptionsManager.GetInactiveColor(), OptionsManager.GetShadowColor(), OptionsManager.GetBackgroundColor());

                OnFinished(playerId, perfect[playerId]);
            }
        }
        else
        {
            perfect[playerId] = false;

            OnMiss(playerId);
        }
    }

    /// <summary>
    /// Clears one player's progress, so that player can start the word again. Sent on like
    /// AddChar.
    /// </summary>
    public void ResetPlayer(int playerId)
    {
        if (IsSentOn(playerId))
        {
            GetComponent<NetworkView>().RPC("resetPlayer", RPCMode.Others, playerId);
        }

        resetPlayer(playerId);
    }

    [RPC]
    private void resetPlayer(int playerId)
    {
        if (finished)
        {
            return;
        }

        ReportCharsTyped(playerId);

        playerPositions[playerId] = 0;
        startingTimes[playerId] = 0f;

        UpdatePlayerText(playerId);
    }

    /// <summary>
    /// The character the player has to type next. It only looks; typing it goes through AddChar.
    /// </summary>
    public char GetNextChar(int playerId)
    {
        return targetWord[playerPositions[playerId]];
    }

    public bool WillBeLastChar(int playerId)
    {
        return playerPositions[playerId] == targetWord.Length - 1;
    }

    /// <summary>
    /// True once the word is over (finished by either player or deactivated) or this player has
    /// typed all of it.
    /// </summary>
    public bool IsFinished(int playerId)
    {
        return finished || playerPositions[playerId] >= targetWord.Length;
    }

    /// <summary>
    /// The number of characters the player has typed into this word.
    /// </summary>
    public int GetPosition(int playerId)
    {
        return playerPositions[playerId];
    }

    public bool IsTargetForPlayer(int playerId)
    {
        foreach (int targetPlayerId in playerIds)
        {
            if (targetPlayerId == playerId)
            {
                return true;
            }
        }

        return false;
    }

    public int[] GetTargetPlayers()
    {
        return playerIds;
    }

    public int GetId()
    {
        return id;
    }

    public string GetWord()
    {
        return targetWord;
    }

    /// <summary>
    /// True while the local player is typing this word, unless a text input has the focus.
    /// </summary>
    public bool Highlighted
    {
        get { return highlighted && !FocusOverridden; }
    }

    /// <summary>
    /// Set by whoever tracks the local player's target (WordTargetManager for game words).
    /// </summary>
    public void SetHighlighted(bool highlighted)
    {
        this.highlighted = highlighted && !finished;
    }

    /// <summary>
    /// True for a short time after each hit, while the word is punched.
    /// </summary>
    public bool Shaking
    {
        get { return shakeTimeLeft > 0f; }
    }

    public int GetFontSize()
    {
        return TargetText.GUIText.fontSize;
    }

    /// <summary>
    /// The pixel rect around the word and both progress rows.
    /// </summary>
    public Rect GetBoundingBox()
    {
        return GUIManager.GetScreenBounds(new GUIElement[] { TargetText.GUIText, PlayerTexts[0].GUIText, PlayerTexts[1].GUIText });
    }

    /// <summary>
    /// The pixel rect around the word and the local player's row, as the local player sees it.
    /// </summary>
    public Rect GetScreenRect()
    {
        return GUIManager.GetScreenBounds(new Rect[] { TargetText.GetScreenRect(), PlayerTexts[0].GetScreenRect() });
    }

    /// <summary>
    /// True while any part of the word is on the screen.
    /// </summary>
    public bool IsVisible()
    {
        return GetBoundingBox().Overlaps(new Rect(0, 0, Screen.width, Screen.height));
    }

    /// <summary>
    /// Removes the word. It is the oncomplete message of the tween that flies a finished word out
    /// (GameMode.flyWordOut), so it goes through WordTargetManager, which tells the game mode.
    /// </summary>
    public void Destroy()
    {
        WordTargetManager.DestroyWordLocal(this);
    }

    // private

    /// <summary>
    /// Only the authority's own player's input is unknown to the other peer.
    /// </summary>
    private bool IsSentOn(int playerId)
    {
        return Synchronize && IsNetworkActive && HasAuthority && IsPlayerIdLocal(playerId);
    }

    /// <summary>
    /// The typed part is padded with non-breaking spaces to the word's length, so the row has the
    /// width of the word and each typed character sits under its counterpart.
    /// </summary>
    private void UpdatePlayerText(int playerId)
    {
        PlayerTexts[LocalizePlayerId(playerId)].text = targetWord.Substring(0, playerPositions[playerId]).PadRight(targetWord.Length, '\u00A0');
    }

    /// <summary>
    /// The typed character flies from the player's base to its slot in the player's row. Each
    /// peer applies every character once, so each makes its own projectile. Words that are not
    /// synchronised (menus) are not known to the game mode, so theirs flies to a fixed point.
    /// </summary>
    private void CreateCharProjectile(char c, int charId, int playerId)
    {
        if (Synchronize)
        {
            EffectsManager.CreateCharProjectileToWordLocal(c.ToString(), charId, playerId, id);
        }
        else
        {
            ScaleText playerText = PlayerTexts[LocalizePlayerId(playerId)];

            // Aims between the end of the typed prefix and that prefix plus one more character.
            Rect playerRect = playerText.GetScreenRect();
            Rect xRect = playerText.GetScreenRect(targetWord.Substring(0, charId));
            Rect xhRect = playerText.GetScreenRect(targetWord.Substring(0, charId) + "-");
            playerRect.width = (xRect.width + xhRect.width) / 2;
            EffectsManager.CreateCharProjectileToPosition(playerId, c.ToString(), new Vector3(playerRect.xMax / Screen.width, playerRect.center.y / Screen.height, playerText.transform.position.z), false);
        }
    }
}

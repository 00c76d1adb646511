using UnityEngine;

/// <summary>
/// Shows one game field as a fading GUI texture whose color tells who owns it: a negative playerId
/// means unowned and uses the inactive color, otherwise the localized player color. Public methods
/// pass through ExecuteSynchronzied to RPC counterparts, which store the id or playerId and start
/// fades from the current color. Scheme-change handlers touch the color only for the matching
/// state, stopping any fade first and keeping alpha. Update keeps trying to register with
/// GameController and mirrors the highlight of the WordTarget with the same id into ScaleTexture.
/// </summary>
public class FieldIndicator : GuiTextureFader
{
  
  public ScaleTexture ScaleTexture;
  private bool registered = false;
  /// <summary>
  /// Stays -1 until the init RPC arrives.
  /// </summary>
  private int id = -1;
  private int playerId = -1;

  private void Awake()
  {
    OptionsManager.OnPlayerColorSchemeChanged += SetPlayerColors;
    OptionsManager.OnColorSchemeChanged += SetColorScheme;
    SetColorScheme(OptionsManager.GetActiveColor(), OptionsManager.GetInactiveColor(),
                   OptionsManager.GetShadowColor(), OptionsManager.GetBackgroundColor());
  }

  private void OnDestroy()
  {
    OptionsManager.OnPlayerColorSchemeChanged -= SetPlayerColors;
    OptionsManager.OnColorSchemeChanged -= SetColorScheme;
  }

  public void SetPlayerColors(Color local, Color remote)
  {
    if (playerId >= 0) {
      // The fade is aborted first, so a running fade cannot overwrite the new color on its next
      // step.
      AbortFade();
      if (IsPlayerIdLocal(playerId)) {
        Color = local.WithAlpha(Color.a);
      } else {
        Color = remote.WithAlpha(Color.a);
      }
    }
  }

  public void SetColorScheme(Color active, Color inactive, Color shadow, Color background)
  {
    if (playerId < 0) {
      AbortFade();
      Color = inactive.WithAlpha(Color.a);
    }
  }

  private void Start()
  {
    DynamicObjects.AddOtherElements(gameObject);
    // With authority this counts as registered already, so Update only attempts registration when
    // HasAuthority is false.
    registered = HasAuthority;
  }

  protected override void Update()
  {
    base.Update();
    if (!registered) {
      // Repeated every frame until GameController reports success.
      registered = GameController.RegisterFieldIndicator(id,this);
    }

    WordTarget wordTarget = GameController.GetWordTarget(id);
    bool highlighted = false;
    // A missing word target leaves the field unhighlighted.
    if (wordTarget != null) {
      highlighted = wordTarget.Highlighted;
    }
    ScaleTexture.SetHighlighted(highlighted);
  }

  public void Init(int id)
  {
    ExecuteSynchronzied<int>(init, id);
  }
  
  [RPC]
  private void init(int id)
  {
    this.id = id;
  }

  public static int GetMaxCountForWordLength(int wordLength)
  {
    // Measures a string of wordLength 'a' characters; a 150-pixel width on an 800-wide screen
    // gives floor(5.33) = 5, and on a 600-wide screen it gives 4, capped at 5.
    float wordWidth = GUIManager.GetWordTargetBoundingBox(string.Empty.PadRight(wordLength, 'a')).width;
    return Mathf.Min(5, Mathf.FloorToInt(Screen.width / wordWidth));
  }

  public void FadeAlpha(float alphaTarget, float duration)
  {
    ExecuteSynchronzied<float, float>(fadeAlpha, alphaTarget, duration);
  }

  [RPC]
  private void fadeAlpha(float alphaTarget, float duration)
  {
    // Starts from the current alpha, so consecutive fades chain smoothly.
    Fade(Color.a, alphaTarget, duration);
  }

  public void FadeColor(int playerId, float duration)
  {
    ExecuteSynchronzied<Vector3, int, float>(fadeColor, gameObject.GetPosition3D(), playerId, duration);
  }

  [RPC]
  private void fadeColor(Vector3 pos, int playerId, float duration)
  {
    this.playerId = playerId;
    if (playerId < 0) {
      base.Fade(Color, OptionsManager.GetInactiveColor(), duration);
    } else {
      // The id goes through LocalizePlayerId before the color lookup.
      base.Fade(Color, OptionsManager.GetPlayerColor(LocalizePlayerId(playerId)), duration);
    }
  }

  public void FadeColorAndAlpha(int playerId, float alphaTarget, float duration)
  {
    ExecuteSynchronzied<int, float, float>(fadeColorAndAlpha, playerId, alphaTarget, duration);
  }

  [RPC]
  private void fadeColorAndAlpha(int playerId, float alphaTarget, float duration)
  {
    this.playerId = playerId;
    if (playerId < 0) {
      base.Fade(Color, OptionsManager.GetInactiveColor().WithAlpha(alphaTarget), duration);
    } else {
      base.Fade(Color, OptionsManager.GetPlayerColor(LocalizePlayerId(playerId)).WithAlpha(alphaTarget), duration);
    }
  }
}

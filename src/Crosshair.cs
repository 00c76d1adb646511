/*
 * Frames the current word target or, while an input-field override is active, the input field, by
 * moving this object and scaling a GUI texture over that target's screen rect. SetTarget checks
 * the new id with IsTargetValid before storing it, then fades in (reset) or hides (abort) and
 * restarts the timeLeft countdown. LateUpdate tweens toward the rect while timeLeft is
 * non-negative and snaps to it afterwards. The texture takes the scheme's inactive color, and
 * subclasses override validity, rect lookup and reset.
 */
using UnityEngine;

public class Crosshair : MonoBehaviourExtended {

  public GameObject GuiTextureObject;
  public float Duration = 0.5f;
  public float Opacity = 0.5F * 0.235294118F;
  /// <summary>
  /// -1 means no target; IsTargetValid rejects negative ids unless the input override is active.
  /// </summary>
  protected int targetId = -1;
  protected int lastWordId = -1;
  protected bool lastOverride = false;
  /// <summary>
  /// Set to Duration on every target change and decreased each frame while the target is valid; the
  /// remaining time is passed as the tween time, so movement converges as it nears zero.
  /// </summary>
  protected float timeLeft;

  protected void Awake()
  {
    OptionsManager.OnColorSchemeChanged += SetColorScheme;
    SetColorScheme(OptionsManager.GetActiveColor(), OptionsManager.GetInactiveColor(),
                   OptionsManager.GetShadowColor(), OptionsManager.GetBackgroundColor());
  }

  protected void OnDestroy()
  {
    OptionsManager.OnColorSchemeChanged -= SetColorScheme;
  }

  public void SetColorScheme(Color active, Color inactive, Color shadow, Color background)
  {
    // Only the color channels change; the current alpha is kept, so a hidden crosshair stays
    // hidden.
    GuiTextureObject.GetComponent<GUITexture>().color = inactive.WithAlpha(GuiTextureObject.GetComponent<GUITexture>().color.a);
  }

  public virtual void SetTarget(int wordId)
  {
    // Validity is judged for the incoming id before targetId is overwritten.
    OnTargetChange(IsTargetValid(wordId));
    targetId = wordId;
  }

  public virtual void OnTargetChange(bool valid)
  {
    if (valid) {
      reset();
    } else {
      abort();
    }
    timeLeft = Duration;
  }

  protected virtual bool IsTargetValid(int wordId)
  {
    return wordId >= 0 || InputFieldOverrideActive();
  }

  public void OnLevelLoading()
  {
    targetId = -1;
    lastWordId = -1;
    GuiTextureObject.GetComponent<GUITexture>().color = GuiTextureObject.GetComponent<GUITexture>().color.WithAlpha(0F);
  }

  private void LateUpdate()
  {
    // lastOverride records the previous override state, so OnTargetChange fires only when the
    // override switches on or off, not on every frame.
    if (lastOverride != InputFieldOverrideActive()) {
      lastOverride = InputFieldOverrideActive();
      OnTargetChange(IsTargetValid(targetId));
    }

    if (IsTargetValid(targetId)) {
      try {
        Rect targetRect = GetWordTargetScreenRect(targetId);

        Vector2 center = targetRect.center;
        // Screen pixels are divided by the screen size to give 0..1 viewport coordinates for the
        // position.
        Vector3 screenPos = new Vector3(center.x / Screen.width,
                                        center.y / Screen.height,
                                        transform.position.z);
        if (timeLeft >= 0F) {
          // GetDefaultRect is twice the screen, so the scale reduces to (width+10)/Screen.width; a
          // 190-pixel word on an 800-wide screen gives 2*200/1600 = 0.25, with 10 pixels of
          // horizontal padding.
          iTween.ScaleUpdate(GuiTextureObject, iTween.Hash("x", 2 * (targetRect.width+10) / GetDefaultRect().width,
                                                            "y", 2 * targetRect.height / GetDefaultRect().height,
                                                            "time", timeLeft));
          iTween.MoveUpdate(gameObject, iTween.Hash("position", screenPos,
                                                    "time", timeLeft));
        } else {
          GuiTextureObject.transform.localScale = new Vector3(2 * (targetRect.width+10) / GetDefaultRect().width,
                                                        2 * targetRect.height / GetDefaultRect().height,
                                                        1F);
          transform.position = screenPos;
        }

      } catch (InvalidWordIdException) {

        // A vanished word drops the target, except under the override, where the id is not used
        // for the lookup; the crosshair fades out either way.
        if (!InputFieldOverrideActive()) {
          targetId = -1;
        }
        iTween.FadeTo(gameObject, 0F, 0.5F);
      }
      timeLeft -= Time.deltaTime;
    }
  }

  protected virtual Rect GetDefaultRect()
  {
    // A rect spanning -W..W and -H..H, twice the screen in each direction, used as the unit size
    // for scaling.
    return new Rect(-Screen.width, -Screen.height, 2 * Screen.width, 2 * Screen.height);
  }

  protected virtual void reset()
  {
    iTween.FadeTo(gameObject, Opacity, 0.1F);
  }

  protected virtual void abort()
  {
    // Running tweens are stopped first, so a pending fade-in cannot raise the alpha again after it
    // is set to zero.
    iTween.Stop(gameObject);
    iTween.Stop(GuiTextureObject);
    GuiTextureObject.GetComponent<GUITexture>().color = GuiTextureObject.GetComponent<GUITexture>().color.WithAlpha(0F);
  }

  protected virtual Rect GetWordTargetScreenRect(int targetId)
  {
    if (InputFieldOverrideActive()) {
      return GameController.GetInputTargetScreenRect();
    } else {
      return GameController.GetWordTarget(targetId).GetScreenRect();
    }
  }

  protected virtual bool InputFieldOverrideActive()
  {
    return Singleton<GameController>.InstanceIsValid && GameController.LocalInputActive;
  }

}

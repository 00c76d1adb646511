using UnityEngine;

/// <summary>
/// A singleton horizontal line that moves vertically, speeding up over time, and drags the y
/// position of one WordTarget with it. Direction (0 stopped, -1 down, +1 up) and the target id are
/// set through synchronized RPCs. On the authority side the direction is negated, and the line
/// position received over the network is mirrored as 1 - y. Color follows the direction: the
/// inactive color when stopped, otherwise the local or remote player color, with a shadow strip on
/// one side tinted toward that color.
/// </summary>
public class HorizontalLine : Singleton<HorizontalLine>
{

    public UnityEngine.GUITexture lineTexture;
    public UnityEngine.GUITexture shadowTexture;

    public float ColorStrength = 0.2F;
    public float StartSpeed = 0.05F;
    //encode directions
    //0: start,stop
    //-1: down, player 0 wins
    //+1 up, player 1 wins
    private int direction = 0;
    private int wordTargetID = 0;
    private float speed = 0.0F;

    /// <summary>
    /// Shadow strip thickness in pixels; its sign follows the direction.
    /// </summary>
    private static int pixelOffsetValue = 5;

    
    private void Awake()
    {
      OnResolutionChanged(new int[] {Screen.width,Screen.height});
      OptionsManager.OnPlayerColorSchemeChanged += SetPlayerColors;
      SetPlayerColors(OptionsManager.GetPlayerColor(0), OptionsManager.GetPlayerColor(1));
      OptionsManager.OnColorSchemeChanged += SetColorScheme;
      SetColorScheme(OptionsManager.GetActiveColor(), OptionsManager.GetInactiveColor(),
                     OptionsManager.GetShadowColor(), OptionsManager.GetBackgroundColor());
    }

    public void OnResolutionChanged(int[] res)
    {
      // A one-pixel strip, one screen wide and centred horizontally on the object.
      lineTexture.pixelInset = new Rect(-Screen.width / 2, 0F,
                                        Screen.width, 1F);
      shadowTexture.pixelInset = new Rect(-Screen.width / 2, 0F,
                                        Screen.width, 1F);
    }

    private void OnDestroy()
    {
      OptionsManager.OnPlayerColorSchemeChanged -= SetPlayerColors;
      OptionsManager.OnColorSchemeChanged -= SetColorScheme;
    }

    public void SetPlayerColors(Color local, Color remote)
    {
      // Only the moving states are handled here; direction 0 is handled by SetColorScheme, so
      // calling both covers every case.
      if (direction == 1) {
        lineTexture.color = local.WithAlpha(lineTexture.color.a);
        // The shadow lies ColorStrength of the way from the background toward the player color:
        // 0.2 means 20% of the way.
        shadowTexture.color = Color.Lerp(OptionsManager.GetBackgroundColor(), local, ColorStrength);
      } else if (direction == -1) {
        lineTexture.color = remote.WithAlpha(lineTexture.color.a);
        shadowTexture.color = Color.Lerp(OptionsManager.GetBackgroundColor(), remote, ColorStrength);
      }
    }

    public void SetColorScheme(Color active, Color inactive, Color shadow, Color background)
    {
      if (direction == 0) {
        lineTexture.color = inactive.WithAlpha(lineTexture.color.a);
        shadowTexture.color = Color.Lerp(OptionsManager.GetBackgroundColor(), inactive, ColorStrength);
      }
    }

    void Start()
    {
      DynamicObjects.AddOtherElements(gameObject);
    }

    void Update()
    {
      // Speed grows each frame by a thousandth of the gameplay delta, even while stopped, so a
      // moving line keeps accelerating until resetSpeed restores StartSpeed.
      speed += SchedulingManager.DeltaTime(CategoryType.Gameplay) / 1000F;

      // Displacement is direction times speed times delta; direction 0 gives no movement.
      Vector3 deltaTranslate = new Vector3(0, direction * speed * SchedulingManager.DeltaTime(CategoryType.Gameplay), 0);

      Singleton<HorizontalLine>.Translate(deltaTranslate);

      WordTarget target = WordTargetManager.GetWordTarget(wordTargetID);

      //only move the target when it is not destroying!
      if (target != null) {
        // The target's y follows the line every frame for as long as the target lookup returns it.
        target.SetPositionY(transform.position.y);
	  }
    }

    //sychnronized
    public static void SetWordTarget(int id)
    {
      Instance.ExecuteSynchronzied<int>(Instance.setWordTarget, id);
      
    }

    //sychnronized
    [RPC]
    private void setWordTarget(int id)
    {
      wordTargetID = id;
    }

    //sychnronized
    public static void SetDirection(int dir, bool resetSpeed)
    {
      Instance.ExecuteSynchronzied<int, bool>(Instance.setDirection, dir, resetSpeed);
      
    }

    //sychnronized
    [RPC]
    private void setDirection(int dir, bool resetSpeed)
    {
      // The authority side negates the direction, so one call moves the line oppositely on the two
      // peers, consistent with the 1 - y mirroring on receive.
      direction = dir * (HasAuthority ? -1 : 1);

        if (resetSpeed)
        {
          speed = StartSpeed;
         }

      UnityEngine.Rect inset = shadowTexture.pixelInset;
      // With direction 1 the inset is y -5, height 5; with -1 it is y 5, height -5; with 0 the
      // height collapses to 0.
      inset.y = -direction * pixelOffsetValue;
      inset.height = direction * pixelOffsetValue;
      shadowTexture.pixelInset = inset;

      // Both handlers are re-run because the direction may have crossed between stopped and
      // moving; each acts only on its own states.
      SetPlayerColors(OptionsManager.GetPlayerColor(0), OptionsManager.GetPlayerColor(1));
      SetColorScheme(OptionsManager.GetActiveColor(), OptionsManager.GetInactiveColor(),
                     OptionsManager.GetShadowColor(), OptionsManager.GetBackgroundColor());
    }

    public static int GetWordTarget()
    {
      return Instance.wordTargetID;
    }

    void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
    {
        float positionY = 0;
        float lineSpeed = 0;
        if (stream.isWriting)
        {
            positionY = transform.position.y;
            stream.Serialize(ref positionY);
            lineSpeed = speed;
            stream.Serialize(ref lineSpeed);
        }
        else
        {
            stream.Serialize(ref positionY);
            // The received y is mirrored: a sender at 0.3 puts the receiver's line at 0.7.
            gameObject.SetPositionY(1F - positionY);

            //correct speed
            stream.Serialize(ref lineSpeed);
            // The sender's speed replaces the local speed, so acceleration stays in step.
            speed = lineSpeed;
        }
    }
}

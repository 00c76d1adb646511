using UnityEngine;

/// <summary>
/// Draws a link between two FieldIndicators using two GUI textures stretched over the box between
/// them. Each texture is tinted with one indicator's color, with alpha capped at 0.5. The ids
/// arrive by RPC, Update keeps looking them up through GameController until each is found, and
/// OnGUI draws only once both exist. The texture is chosen from the projected pixel offset:
/// horizontal, vertical or diagonal.
/// </summary>
public class LineIndicator : MonoBehaviourExtended {
  
  public Texture TextureHoriz;
  public Texture TextureVert;
  public Texture TextureDiag;
  public GUITexture Direction1;
  public GUITexture Direction2;

  private FieldIndicator FieldIndicator1 = null;
  private FieldIndicator FieldIndicator2 = null;
  private int fieldIndicatorId1 = -1;
  private int fieldIndicatorId2 = -1;

  void Start()
  {
    DynamicObjects.AddOtherElements(gameObject);
  }

  public void Init(int fieldIndicatorId1, int fieldIndicatorId2)
  {
    ExecuteSynchronzied<int,int>(init, fieldIndicatorId1, fieldIndicatorId2);
    
  }

  [RPC]
  private void init(int fieldIndicatorId1, int fieldIndicatorId2)
  {
    this.fieldIndicatorId1 = fieldIndicatorId1;
    this.fieldIndicatorId2 = fieldIndicatorId2;
  }

  void Update()
  {
    if (fieldIndicatorId1 >= 0 
      && FieldIndicator1 == null) {

      FieldIndicator1 = GameController.GetFieldIndicator(fieldIndicatorId1);
    }
    
    if (fieldIndicatorId2 >= 0
      && FieldIndicator2 == null) {

      FieldIndicator2 = GameController.GetFieldIndicator(fieldIndicatorId2);
    }
  }

  void OnGUI()
  {
    if (FieldIndicator1 != null && FieldIndicator2 != null)
    {
      DrawLineWithTexture(FieldIndicator1.GetPosition3D(), FieldIndicator1.GetComponent<GUITexture>().color,
                          FieldIndicator2.GetPosition3D(), FieldIndicator2.GetComponent<GUITexture>().color);
    }

  }

  void DrawLineWithTexture(Vector3 pos1, Color color1, Vector3 pos2, Color color2)
  {
    // The object is centred between the two points, so the pixel insets below are offsets from the
    // midpoint.
    transform.position = (pos1 + pos2) / 2F;

    // Positions are in viewport space and are converted to pixels, so w and h are pixel distances.
    Vector3 projPos1 = Camera.main.ViewportToScreenPoint(pos1);
    Vector3 projPos2 = Camera.main.ViewportToScreenPoint(pos2);
    
    float w = projPos2.x - projPos1.x;
    float h = projPos2.y - projPos1.y;
    float m;
    // A near-zero height is treated as horizontal; the box height is w*m with m = 0.5*(1+H/W), so
    // on 800x600 m is 0.875 and a width of 200 gives a height of 175.
    if (Mathf.Abs(h) <= 0.01F) {
      m = 0.5F * (1F + Screen.height / (float)Screen.width);
      Direction1.color = color1.WithAlpha(Mathf.Min(color1.a, 0.5F));
      Direction1.texture = TextureHoriz;
      Direction1.pixelInset = new Rect(-w / 2F, -w*m / 2F,
                                      w, w*m);
      
      Direction2.color = color2.WithAlpha(Mathf.Min(color2.a, 0.5F));
      Direction2.texture = TextureHoriz;
      // The negative width and height span the same box from the opposite corner, so the second
      // texture mirrors the first.
      Direction2.pixelInset = new Rect(w / 2F, w*m / 2F,
                                        -w, -w*m);


    } else if (Mathf.Abs(w) <= 0.01F) {
      // For the vertical case m is also scaled by W/H and the box width is h*m; on 800x600 that
      // gives 1.1667, so a height of 120 gives a width of 140.
      m = 0.5F * (1F + Screen.height / (float)Screen.width) * Screen.width / (float)Screen.height;
      Direction1.color = color1.WithAlpha(Mathf.Min(color1.a, 0.5F));
      Direction1.texture = TextureVert;
      Direction1.pixelInset = new Rect(-h*m / 2F, -h / 2F,
                                      h*m, h);

        Direction2.color = color2.WithAlpha(Mathf.Min(color2.a, 0.5F));
        Direction2.texture = TextureVert;
      Direction2.pixelInset = new Rect(h*m / 2F, h / 2F,
                                        -h*m, -h);
    } else {
      // For the diagonal case the box spans exactly between the two projected points.
      Direction1.color = color1.WithAlpha(Mathf.Min(color1.a, 0.5F));
      Direction1.texture = TextureDiag;
      Direction1.pixelInset = new Rect(-w / 2F, -h / 2F,
                                      w, h);
      
      Direction2.color = color2.WithAlpha(Mathf.Min(color2.a, 0.5F));
      Direction2.texture = TextureDiag;
      Direction2.pixelInset = new Rect(w / 2F, h / 2F,
                                        -w, -h);
    }

  }
}

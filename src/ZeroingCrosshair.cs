using UnityEngine;

/// <summary>
/// A crosshair whose fade-in first resets the texture scale to one.
/// </summary>
public class ZeroingCrosshair : Crosshair
{
  protected override void reset()
  {
    GuiTextureObject.transform.localScale = new Vector3(1, 1, 1);
    base.reset();
  }
}

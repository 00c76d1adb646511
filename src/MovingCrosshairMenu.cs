/*
 * A moving crosshair that takes target rects and the input override from Menu instead of
 * GameController.
 */
using UnityEngine;

public class MovingCrosshairMenu : MovingCrosshair
{
  protected override Rect GetWordTargetScreenRect(int targetId)
  {
    if (InputFieldOverrideActive()) {
      return Menu.GetInputTargetScreenRect();
    } else {
      return Menu.GetWordTargetScreenRect(targetId);
    }
  }

  protected override bool InputFieldOverrideActive()
  {
    return Singleton<Menu>.InstanceIsValid && Menu.IsInputTargetActive();
  }
}

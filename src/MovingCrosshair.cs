/*
 * A crosshair that counts as valid only after a target has been set and for under three seconds
 * since the last SetTarget.
 */
using UnityEngine;

public class MovingCrosshair : Crosshair
{
  private float sinceLastAction = -1F;

  public override void SetTarget(int wordId)
  {
    base.SetTarget(wordId);
    sinceLastAction = 0F;
    lastWordId = wordId;
  }

  protected override bool IsTargetValid(int wordId)
  {
    return lastWordId != -1 && sinceLastAction < 3F && base.IsTargetValid(wordId);
  }

  private void Update()
  {
    sinceLastAction += Time.deltaTime;
  }
}

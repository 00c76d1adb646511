/*
 * Draws a motion trail behind a word target using a stack of shadow groups. Each LateUpdate it
 * measures how far the word moved on screen and adds that to per-axis trail values, clamped to
 * plus or minus the number of groups. The trail decays by one unit per frame while the word is
 * still or shaking. Each group then receives an offset that grows with its index.
 */
using UnityEngine;

public class WordTargetShadow : MonoBehaviourExtended
{
    public WordTargetShadowGroup[] ShadowGroups;

    public WordTarget WordTarget;

    Vector3 lastPos;

    /// <summary>
    /// Holds the previous frame's shaking state, so positions stay frozen for one extra frame after
    /// a shake ends.
    /// </summary>
    bool shaking = false;

    private static float epsilon = 0.00001f;

    float trailX = 0;

    float trailY = 0;

    void Start()
    {
        lastPos = Camera.main.ViewportToScreenPoint(WordTarget.transform.position);
    }

    void LateUpdate()
    {
        Vector3 currentPos = Camera.main.ViewportToScreenPoint(WordTarget.transform.position);
        // Previous minus current, so the trail points back the way the word came.
        Vector3 diffPos = lastPos - currentPos;

        lastPos = currentPos;

        float absX = 0;
        float signX = 0;
        float absY = 0;
        float signY = 0;

        // Movement is ignored during any shake; for example, with three groups, a 5-pixel move
        // from 0 caps trailX at 3.
        if (diffPos.x > epsilon && !WordTarget.Shaking && !EffectsManager.IsScreenShaking && !shaking)
            trailX = Mathf.Min(trailX + diffPos.x, ShadowGroups.Length);
        else if (diffPos.x < -epsilon && !WordTarget.Shaking && !EffectsManager.IsScreenShaking && !shaking)
            trailX = Mathf.Max(trailX + diffPos.x, -ShadowGroups.Length);
        else
        {
            absX = Mathf.Abs(trailX);
            signX = (absX == 0) ? 0 : trailX / absX;
            // With no movement the trail shrinks by one unit per frame toward zero, e.g. 3 gives
            // 2, then 1, then 0, and 0.5 gives 0.
            trailX -= signX * Mathf.Min(absX, 1);
        }

        if (diffPos.y > epsilon && !WordTarget.Shaking && !EffectsManager.IsScreenShaking && !shaking)
            trailY = Mathf.Min(trailY + diffPos.y, ShadowGroups.Length);
        else if (diffPos.y < -epsilon && !WordTarget.Shaking && !EffectsManager.IsScreenShaking && !shaking)
            trailY = Mathf.Max(trailY + diffPos.y, -ShadowGroups.Length);
        else
        {
            absY = Mathf.Abs(trailY);
            signY = (absY == 0) ? 0 : trailY / absY;
            trailY -= signY * Mathf.Min(absY, 1);
        }

        absX = Mathf.Abs(trailX);
        signX = (absX == 0) ? 0 : trailX / absX;
        absY = Mathf.Abs(trailY);
        signY = (absY == 0) ? 0 : trailY / absY;

        Vector2 pixelOffset = Vector2.zero;
        for (int i = 0; i < ShadowGroups.Length; ++i)
        {
            // Group i gets offset i+1 only while the accumulated magnitude exceeds i, so with
            // three groups and trailX = 2.5 the x offsets are 1, 2 and 3 times the sign.
            pixelOffset = new Vector2(absX > i ? signX * (i + 1) : 0, absY > i ? signY * (i + 1) : 0);

            // While shaking, the groups keep their previous offsets instead of taking this one.
            ShadowGroups[i].ShadowWordTarget(WordTarget, pixelOffset, WordTarget.Shaking || EffectsManager.IsScreenShaking || shaking);
        }

        shaking = WordTarget.Shaking || EffectsManager.IsScreenShaking;
    }
}

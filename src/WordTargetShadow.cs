using UnityEngine;

public class WordTargetShadow : MonoBehaviourExtended
{
    public WordTargetShadowGroup[] ShadowGroups;

    public WordTarget WordTarget;

    Vector3 lastPos;

    bool shaking = false;

    private static float epsilon = 0.00001f;

    float iX = 0;

    float iY = 0;

    void Start()
    {
        lastPos = Camera.main.ViewportToScreenPoint(WordTarget.transform.position);
    }

    void LateUpdate()
    {
        Vector3 currentPos = Camera.main.ViewportToScreenPoint(WordTarget.transform.position);
        Vector3 diffPos = lastPos - currentPos;

        lastPos = currentPos;

        float iAbsX = 0;
        float iSignX = 0;
        float iAbsY = 0;
        float iSignY = 0;

        // Movement is accumulated per axis and clamped to plus or minus the number of shadow
        // groups; while anything shakes, it decays instead.
        if (diffPos.x > epsilon && !WordTarget.Shaking && !EffectsManager.IsScreenShaking && !shaking)
            iX = Mathf.Min(iX + diffPos.x, ShadowGroups.Length);
        else if (diffPos.x < -epsilon && !WordTarget.Shaking && !EffectsManager.IsScreenShaking && !shaking)
            iX = Mathf.Max(iX + diffPos.x, -ShadowGroups.Length);
        else
        {
            iAbsX = Mathf.Abs(iX);
            iSignX = (iAbsX == 0) ? 0 : iX / iAbsX;
            // With no movement the trail shrinks by one unit per frame toward zero, e.g. 3 gives
            // 2, then 1, then 0, and 0.5 gives 0.
            iX -= iSignX * Mathf.Min(iAbsX, 1);
        }

        if (diffPos.y > epsilon && !WordTarget.Shaking && !EffectsManager.IsScreenShaking && !shaking)
            iY = Mathf.Min(iY + diffPos.y, ShadowGroups.Length);
        else if (diffPos.y < -epsilon && !WordTarget.Shaking && !EffectsManager.IsScreenShaking && !shaking)
            iY = Mathf.Max(iY + diffPos.y, -ShadowGroups.Length);
        else
        {
            iAbsY = Mathf.Abs(iY);
            iSignY = (iAbsY == 0) ? 0 : iY / iAbsY;
            iY -= iSignY * Mathf.Min(iAbsY, 1);
        }

        iAbsX = Mathf.Abs(iX);
        iSignX = (iAbsX == 0) ? 0 : iX / iAbsX;
        iAbsY = Mathf.Abs(iY);
        iSignY = (iAbsY == 0) ? 0 : iY / iAbsY;

        Vector2 pixelOffset = Vector2.zero;
        for (int i = 0; i < ShadowGroups.Length; ++i)
        {
            // Group i gets offset i+1 only while the accumulated magnitude exceeds i, so with
            // three groups and iX = 2.5 the x offsets are 1, 2 and 3 times the sign.
            pixelOffset = new Vector2(iAbsX > i ? iSignX * (i + 1) : 0, iAbsY > i ? iSignY * (i + 1) : 0);

            ShadowGroups[i].ShadowWordTarget(WordTarget, pixelOffset, WordTarget.Shaking || EffectsManager.IsScreenShaking || shaking);
        }

        // Shaking is remembered for one extra frame so the frame right after a shake still keeps
        // its offsets.
        shaking = WordTarget.Shaking || EffectsManager.IsScreenShaking;
    }
}

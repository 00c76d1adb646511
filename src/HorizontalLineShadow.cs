/*
 * Draws a one-pixel-high, screen-wide strip that trails a HorizontalLine by a few pixels, opposite
 * to its vertical movement.
 */
using UnityEngine;

public class HorizontalLineShadow : MonoBehaviourExtended
{
    public HorizontalLine Line;

    private Vector3 lastPos;

    private void Start()
    {
        GetComponent<GUITexture>().pixelInset = new Rect(-Screen.width / 2, 0.0f, Screen.width, 1.0f);
        // Seeding lastPos here means the first LateUpdate sees no movement.
        lastPos = Camera.main.ViewportToScreenPoint(Line.gameObject.GetPosition3D());
    }

    private void LateUpdate()
    {
        Vector3 currentPos = Camera.main.ViewportToScreenPoint(Line.gameObject.GetPosition3D());
        Rect newRect = GetComponent<GUITexture>().pixelInset;
        // The vertical part of the unit direction opposite to motion, times 5: a line moving
        // straight up gives -5, and a still line gives 0.
        newRect.y = ((lastPos - currentPos).normalized * 5.0f).y;
        GetComponent<GUITexture>().pixelInset = newRect;
        lastPos = currentPos;
    }
}

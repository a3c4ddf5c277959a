/*
 * Rotates a transform about Z so its local +X axis points at a 2D target, or returns that rotation
 * instead; the Transform overloads use the target's position.
 */
using UnityEngine;

public static class TransformExtend
{
    public static void LookAt2D(this Transform tr,Vector2 forward) {
        // The small epsilon avoids dividing by zero when tr sits on the target; then cos is 0, _y
        // is 0 and the result is 270 degrees.
        float distance = Vector2.Distance(tr.position, forward) + 0.000001f;
        float _x = tr.position.x - forward.x;
        float _y = tr.position.y - forward.y;
        float cos = _x / distance;
        float radian = Mathf.Acos(cos);
        // Acos yields only 0 to π, so the sign of _y picks the half-plane; the result is the angle
        // of target minus position, e.g. a target directly right gives π+π, so 360 degrees.
        if (_y >= 0)
        {
            radian = radian + Mathf.PI;
        }
        else
        {
            radian = Mathf.PI - radian;
        }
        //角度值
        float degree = radian / Mathf.PI * 180;
        tr.rotation = Quaternion.Euler(0, 0, degree);
    }
    public static void LookAt2D(this Transform tr, Transform aim)
    {
        LookAt2D(tr,aim.position);
    }
    public static Quaternion GetLookAt2D(this Transform tr, Vector2 forward)
    {
        float distance = Vector2.Distance(tr.position, forward) + 0.000001f;
        float _x = tr.position.x - forward.x;
        float _y = tr.position.y - forward.y;
        float cos = _x / distance;
        float radian = Mathf.Acos(cos);
        if (_y >= 0)
        {
            radian = radian + Mathf.PI;
        }
        else
        {
            radian = Mathf.PI - radian;
        }
        //角度值
        float degree = radian / Mathf.PI * 180;
       return Quaternion.Euler(0, 0, degree);
    }
    public static Quaternion GetLookAt2D(this Transform tr, Transform aim)
    {
        return GetLookAt2D(tr, aim.position);
    }
}

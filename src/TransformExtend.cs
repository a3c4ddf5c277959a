using UnityEngine;

public static class TransformExtend
{
    public static void LookAt2D(this Transform tr,Vector2 forward) {
        // The tiny addend avoids division by zero when the target is at tr's position, which then
        // gives 270 degrees.
        float by = Vector2.Distance(tr.position, forward) + 0.000001f;
        float _x = tr.position.x - forward.x;
        float _y = tr.position.y - forward.y;
        float bx = _x / by;
        // The angle turns local +x toward the target: a target directly above gives 90 degrees,
        // and one directly right gives 360, the same as 0.
        float ba = Mathf.Acos(bx);
        if (_y >= 0)
        {
            ba = ba + Mathf.PI;
        }
        else
        {
            ba = Mathf.PI - ba;
        }
        //角度值
        float bb = ba / Mathf.PI * 180;
        tr.rotation = Quaternion.Euler(0, 0, bb);
    }
    public static void LookAt2D(this Transform tr, Transform aim)
    {
        LookAt2D(tr,aim.position);
    }
    public static Quaternion GetLookAt2D(this Transform tr, Vector2 forward)
    {
        float by = Vector2.Distance(tr.position, forward) + 0.000001f;
        float _x = tr.position.x - forward.x;
        float _y = tr.position.y - forward.y;
        float bx = _x / by;
        float ba = Mathf.Acos(bx);
        if (_y >= 0)
        {
            ba = ba + Mathf.PI;
        }
        else
        {
            ba = Mathf.PI - ba;
        }
        //角度值
        float bb = ba / Mathf.PI * 180;
       return Quaternion.Euler(0, 0, bb);
    }
    public static Quaternion GetLookAt2D(this Transform tr, Transform aim)
    {
        return GetLookAt2D(tr, aim.position);
    }
}

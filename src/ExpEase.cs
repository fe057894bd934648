using UnityEngine;

// Decelerating ease between two values.
public class ExpEase
{
    /// <summary>
    /// Goes from start to end as t goes from 0 to 1, fast first and slowing down to end, so a
    /// caller that snaps to end once t passes 1 does not jump. The smaller the factor the sharper the
    /// deceleration: 1 is linear, 0.5 the quadratic ease-out 1-(1-t)^2.
    /// </summary>
    public static float getDecelerateInterpolation(float start, float end, float t, float factor)
    {
        return start + (end - start) * (1 - Mathf.Pow(1 - t, 1 / factor));
    }
}

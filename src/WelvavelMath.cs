/*
 * Rotates a 2D vector by an angle given in degrees, converting to radians and applying the
 * standard sine–cosine rotation formula.
 */
using UnityEngine;

public static class WelvavelMath
{
    public static Vector2 Rotate(Vector2 v, float angle)
    {
        Vector2 ret = new Vector2();
        angle = angle * (Mathf.PI / 180.0f); // Convert to radians
        float sine = Mathf.Sin(angle);
        float cosine = Mathf.Cos(angle);
        float tx = v.x;
        float ty = v.y;
        ret.x = (cosine * tx) - (sine * ty);
        ret.y = (cosine * ty) + (sine * tx);
        return ret;
    }
}

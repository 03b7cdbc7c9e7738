/*
 * Smootherstep easing, 6t^5 - 15t^4 + 10t^3: 0 maps to 0, 0.5 to 0.5, 1 to 1, with zero slope at
 * both ends.
 */
using UnityEngine;

public class MathUtils : MonoBehaviour
{
    public static float SmoothAlpha(float alpha)
    {
        return alpha * alpha * alpha * (alpha * (6f * alpha - 15f) + 10f);
    }
}

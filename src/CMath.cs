/*
 * Angle and percentage helpers for floats and vectors.
 */
using UnityEngine;

public class CMath
{
    public static float GetAngle(Vector3 from, Vector3 to)
    {
        float degrees = Vector3.Angle(from, to);
        // Vector3.Angle is unsigned (0–180), so the sign comes from the cross product's y. For
        // (1,0,0) to (0,0,1) the cross is (0,-1,0), giving -90.
        if (Vector3.Cross(from, to).y < 0)
        {
            degrees = -degrees;
        }
        return degrees;
    }

    public static float GetPercentage(float number)
    {
        // Gives the share of one part out of number equal parts: 4 gives 25. Zero gives infinity.
        return 100f/ number;
    }

    public static float GetPercentage (float value, float totalPercentageValue)
    {
        return (value / totalPercentageValue) * 100f;
    }
}

/*
 * Builds Unity colors from 0–255 channel values by dividing each value by 255, e.g. RGB(255, 128,
 * 0) gives about (1, 0.502, 0, 1).
 */
using UnityEngine;

public class Colors : MonoBehaviour
{
	public static Color RGBA(float r, float g, float b, float a){
		return  new Color(r / 255, g / 255, b / 255, a / 255);
	}

	public static Color RGB(float r, float g, float b)
    {
		return  new Color(r / 255, g / 255, b / 255, 1f);
	}

    public static Color Alpha(Color color, float a)
    {
        // Only the alpha is on the 0–255 scale here. The existing r, g and b are already 0–1 and
        // are kept as is.
        return new Color(color.r, color.g, color.b, a/255);
    }
}

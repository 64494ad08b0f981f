/*
 * Sets the application's target frame rate once, in Awake, so later changes to fps have no effect.
 */
using UnityEngine;

public class FPSHandler : MonoBehaviour
{
    public int fps = 60;

    private void Awake()
    {
        Application.targetFrameRate = fps;
    }
}

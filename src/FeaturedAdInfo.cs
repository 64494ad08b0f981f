/*
 * A featured ad's loaded texture and whether it is broken.
 */
using UnityEngine;

public struct FeaturedAdInfo
{
    public Texture2D texture;
    public bool isBroken;
}

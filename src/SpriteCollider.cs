using UnityEngine;

/// <summary>
/// This class consists of different types of Collider helpers which can b used according to need.
/// </summary>
/// 
public class SpriteCollider {

    /// <summary>
   /// Determines if sprite renderers are colliding with each other.
   /// </summary>
   /// <returns><c>true</c> if sprite renderers are colliding with each other; otherwise, <c>false</c>.</returns>
   /// <param name="sr1">Sprite rendere r 1.</param>
   /// <param name="sr2">Sprite rendere r 2.</param>
    public static bool IsCollided(SpriteRenderer sr1, SpriteRenderer sr2)
    {
        return sr1.bounds.Intersects(sr2.bounds);
    }

  /// <summary>
  /// Determines if bound of sprite renderer1 contains center of sprite renderer2.
  /// </summary>
  /// <returns><c>true</c> if this instance is contains the specified sr1 sr2; otherwise, <c>false</c>.</returns>
  /// <param name="sr1">Sprite rendere r 1.</param>
  /// <param name="sr2">Sprite rendere r 2.</param>
    public static bool IsContains(SpriteRenderer sr1, SpriteRenderer sr2)
    {
        Bounds bound = sr1.bounds;
        return bound.Contains(sr2.bounds.center);
    }

    #region CIRCLE COLLIDER HELPERS

    /// <summary>
    /// Determines whether this circle overlaps another circle.
    /// </summary> 
    public static bool IsCircleOverlappedFully(SpriteRenderer spriteRenderer1, SpriteRenderer spriteRenderer2)
    {
        return Mathf.Abs(spriteRenderer1.bounds.size.x - spriteRenderer2.bounds.size.x) / 2 >= Mathf.Sqrt(Mathf.Pow(spriteRenderer1.bounds.center.x - spriteRenderer2.bounds.center.x, 2) + Mathf.Pow(spriteRenderer1.bounds.center.y - spriteRenderer2.bounds.center.y, 2));
    }

    /// <summary>
    /// Determines whether two circles are colliding.
    /// </summary> 
    public static bool IsCircleInCollision(SpriteRenderer spriteRenderer1, SpriteRenderer spriteRenderer2)
    {
        return Mathf.Abs(spriteRenderer1.bounds.size.x + spriteRenderer2.bounds.size.x) / 2 > Mathf.Sqrt(Mathf.Pow(spriteRenderer2.bounds.center.x - spriteRenderer1.bounds.center.x, 2) + Mathf.Pow(spriteRenderer2.bounds.center.y - spriteRenderer1.bounds.center.y, 2));
    }

    #endregion

    #region BOX COLLIDER HELPERS

    /// <summary>
    /// Determines whether two boxes are colliding.
    /// </summary>
    public static bool IsBoxInCollision(SpriteRenderer spriteRenderer1, SpriteRenderer spriteRenderer2)
    {
        return Mathf.Abs(spriteRenderer1.bounds.center.x - spriteRenderer2.bounds.center.x) * 2 < (spriteRenderer2.bounds.size.x + spriteRenderer1.bounds.size.x) && Mathf.Abs(spriteRenderer1.bounds.center.y - spriteRenderer2.bounds.center.y) * 2 < (spriteRenderer2.bounds.size.y + spriteRenderer1.bounds.size.y);
    }    
    #endregion
}

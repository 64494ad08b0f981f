/*
 * Holds one wheel segment's prize value, normal color and flashing sprite.
 */
using UnityEngine;

public class IncentiveWheelPart : MonoBehaviour {
  public float value;
  public Color color;
  public SpriteRenderer sprite;
}

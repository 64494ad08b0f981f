/*
 * Shared static vectors and cached WaitForSeconds delays, so callers such as ContextMenu and
 * FallingObstacle reuse one instance instead of constructing a new one each time.
 */
using UnityEngine;

public class PV : MonoBehaviour {
  public static Vector3 V_0_0_0 = new Vector3 (0f, 0f, 0f);
  public static Vector3 V_0_1_1 = new Vector3 (0f, 1f, 1f);
  public static Vector3 V_1_1_1 = new Vector3 (1f, 1f, 1f);
  public static Vector3 V_2_2_2 = new Vector3 (2f, 2f, 2f);
  public static Vector3 V_3_3_3 = new Vector3 (3f, 3f, 3f);
  public static Vector3 V_0_1_0 = new Vector3 (0f, 1f, 0f);
  public static Vector3 V_0_600_0 = new Vector3 (-181.7f, 600f, 0f);
  public static Vector3 V_1P3_1P3_1P3 = new Vector3 (1.3f, 1.3f, 1.3f);
  /// <summary>
  /// Several coroutines can yield the same WaitForSeconds object. P5 is the 0.5-second wait that
  /// HidingMenu uses.
  /// </summary>
  public static WaitForSeconds P1 = new WaitForSeconds ( 0.1f );
  public static WaitForSeconds P2 = new WaitForSeconds ( 0.2f );
  public static WaitForSeconds P3 = new WaitForSeconds ( 0.3f );
  public static WaitForSeconds P4 = new WaitForSeconds ( 0.4f );
  public static WaitForSeconds P5 = new WaitForSeconds ( 0.5f );
  public static WaitForSeconds S1 = new WaitForSeconds ( 1 );
}

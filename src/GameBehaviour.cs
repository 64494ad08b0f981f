/*
 * Static helpers for scene queries, non-repeating random picks, 2D facing, material transparency,
 * and UI hit tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameBehaviour
{
    /// <summary>
    ///   <para>Returns the direct children of the GameObject that have the given tag.</para>
    /// </summary>
    public static GameObject[] FindGameObjectsWithTagInChild(GameObject parentGameObject, string tag)
    {
        // Enumerating a Transform yields only its direct children, and the tag is compared by
        // string equality.
        return (from c in parentGameObject.transform.Cast<Transform>()
                where c.gameObject.tag == tag
                select c.gameObject).ToArray();
    }

    /// <summary>
    /// Returns unique number.
    /// Such as choosing one of the random dialogue in NPC, maximum dialogue is 3. Since 0 is included, max number to be returned is 2.
    /// You dont want to random the same dialogue, use this method instead of Random.Range.
    /// </summary>
    public static int UniqueRandomNumber(int maxNum, List<int> list)
    {
        // The int overload of Random.Range excludes maxNum. The list must hold fewer than maxNum
        // distinct values from 0 to maxNum-1, or this retry loop never ends.
        int r = Random.Range(0, maxNum);

        while (list.Contains(r))
        {
            r = Random.Range(0, maxNum);
        }
        // The pick is recorded in the caller's list, so the caller clears the list to allow
        // repeats again.
        list.Add(r);
        return r;
    }
    // Similar with above, but the returned number is doubled.
    // This is for doors in Unit07Lv03.
    // Each door is NOT independent, so certain part of not entirely random order is needed.
    public static int UniqueRandomNumber(int maxNum, int offset, List<int> list)
    {
        int r = Random.Range(0, maxNum);
        // Results are even numbers from 0 to 2(maxNum-1): maxNum 3 yields 0, 2 or 4. The same fill
        // precondition applies.
        r *= 2;
        while (list.Contains(r))
        {
            r = Random.Range(0, maxNum);
            r *= 2;
        }
        list.Add(r);
        return r;
    }

    public static Quaternion LookAt(Vector3 current, Vector3 target)
    {
        // Atan2(dx, dy) measures from +y toward +x, and rotating about -forward turns local up
        // toward the target in the XY plane. A target directly to the right gives 90 degrees,
        // which maps +y onto +x.
        return Quaternion.AngleAxis((Mathf.Atan2(target.x - current.x, target.y - current.y)) * Mathf.Rad2Deg, -Vector3.forward);
    }

    public static void SetAlphaRendererMode(Material material)
    {
        // These are the Standard shader's fade-mode settings. The _Mode value alone changes
        // nothing at runtime; the blend states, the keywords and the render queue do the work.
        material.SetFloat("_Mode", 2);
        material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
        material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
        // Depth writes are turned off so blended surfaces do not hide what lies behind them. Queue
        // 3000 draws them after opaque geometry.
        material.SetInt("_ZWrite", 0);
        material.DisableKeyword("_ALPHATEST_ON");
        material.EnableKeyword("_ALPHABLEND_ON");
        material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
        material.renderQueue = 3000;
    }

    public static bool IsPointerOverUIObject(Canvas canvas, Vector2 screenPosition)
    {
        //Create the PointerEventData for the current EventSystem
        PointerEventData eventPositionData = new PointerEventData(EventSystem.current);
        //Set required parameters, in this case, screen position
        eventPositionData.position = screenPosition;
        // The canvas must carry a GraphicRaycaster, or gr is null and the Raycast call throws.
        GraphicRaycaster gr = canvas.gameObject.GetComponent<GraphicRaycaster>();
        //Create list to receive all results
        List<RaycastResult> hitlist = new List<RaycastResult>();
        gr.Raycast(eventPositionData, hitlist);
        // Only graphics on this canvas that are raycast targets count.
        return hitlist.Count > 0;

    }
}

/*
 * Builds and drives a horizontal snapping carousel of UI items. Create assembles the hierarchy
 * canvas → masked ItemHolder with a horizontal ScrollRect → ScrollPanel content → item clones, and
 * returns the ScrollRectSnap it attaches. Start spaces the items by padding and measures the step
 * between the first two. Each Update grows the item lying within one world unit of the holder and
 * shrinks the rest, raises OnSelect and OnDeselect, and eases the panel so the selected item sits
 * at the centre unless BeginDrag has set the drag flag; CheckFocus runs first to handle clicks.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Update, and with it all scaling and snapping, also runs in the editor outside play mode.
/// </summary>
[ExecuteInEditMode()]
public class ScrollRectSnap : MonoBehaviour
{
    public delegate void Initialize();
    public event Initialize OnInitialized;

    public delegate void PanelSelect();
    public event PanelSelect OnPanelSelect;

    public delegate void Select(GameObject item);
    public event Select OnSelect;

    public delegate void Deselect(GameObject item);
    public event Deselect OnDeselect;

    public RectTransform itemHolderRectTransform;
    public RectTransform scrollPanel;
    public Vector2 padding = new Vector2(200, 0);// padding of each item    

    public GameObject[] items;
    public float[] distance;
    public float selectedItemZposition = 300;
    public float selectedSize = 2;
    public float deselectedSize = 0.5f;
    public float rotateSpeed = 20;
    bool isDragging = false;
    int itemDistance;
    public bool alwaysInFocus = true;
    public bool isFocus = true;
    /// <summary>
    /// Index of the last item found within one unit of the holder; it keeps its old value on frames
    /// where none is, so the panel snaps back to the previous selection.
    /// </summary>
    int minItemNum;
    Camera cam;

    public GameObject lastSelectedItem;
    GameObject lastDeselectedItem;

    /// <summary>
    /// Create sanp scroller 
    /// </summary>
    /// <param name="items"></param>
    /// <param name="canvas">your canvas</param>
    public static ScrollRectSnap Create(List<GameObject> items, Canvas canvas, Vector3 itemHolderSize)
    {
        Vector3 itemHolderLocalScale = new Vector3(1, 1, 1);

        GameObject itemHolder = new GameObject();//item holder just for mask
        itemHolder.name = "ItemHolder";
        itemHolder.transform.parent = canvas.transform;
        itemHolder.transform.localPosition = Vector3.zero;
        itemHolder.transform.localScale = itemHolderSize;

        GameObject scrollPanel = new GameObject();//scroll panel
        scrollPanel.name = "ScrollPanel";
        scrollPanel.transform.parent = canvas.transform;
        scrollPanel.transform.localScale = itemHolderLocalScale;
        scrollPanel.transform.parent = itemHolder.transform;
        scrollPanel.transform.localPosition = Vector3.zero;

        GameObject[] itemsInstances = new GameObject[items.Count];//items instance

        for (int i = 0; i < items.Count; i++)
        {
            GameObject item = Instantiate(items[i]);
            item.name = items[i].name;
            item.transform.parent = scrollPanel.transform;
            item.transform.localScale = itemHolderLocalScale;
            item.transform.localPosition = Vector3.zero;
            itemsInstances[i] = item;

          
        }

        // Anchors 0..1 with zero sizeDelta stretch the holder over its parent, and itemHolderSize
        // then scales it through localScale.
        RectTransform itemHolderRect = itemHolder.AddComponent<RectTransform>();
        itemHolderRect.anchorMax = itemHolderLocalScale;
        itemHolderRect.anchorMin = new Vector2(0f, 0f);
        itemHolderRect.sizeDelta = new Vector2(0, 0);

        RectTransform scrollPanelRect = scrollPanel.AddComponent<RectTransform>();
        scrollPanelRect.anchorMax = new Vector2(0.5f, 0.5f);
        scrollPanelRect.anchorMin = new Vector2(0.5f, 0.5f);
        scrollPanelRect.sizeDelta = new Vector2(100, 100);
             
      
        var scrollRect = itemHolder.AddComponent<ScrollRect>();
        scrollRect.content = scrollPanelRect;
        // Unrestricted stops the ScrollRect from clamping the content, since this component
        // positions it itself; vertical is off, so drags move only along x.
        scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
        scrollRect.vertical = false;

        Image image = itemHolder.AddComponent<Image>();
        // The Mask clips the items using the Image as its graphic; showMaskGraphic false keeps the
        // Image itself invisible.
        Mask mask = itemHolder.AddComponent<Mask>();
        mask.showMaskGraphic = false;

        // Awake runs inside AddComponent, but Start, which reads items, runs later, after these
        // fields are filled.
        ScrollRectSnap snap = itemHolder.AddComponent<ScrollRectSnap>();
        snap.scrollPanel = scrollPanelRect;
        snap.items = itemsInstances;
        snap.itemHolderRectTransform = itemHolderRect;
        return snap;
    }

    private void Awake()
    {
        cam = Camera.main;
    }
    private void Start()
    {
        SetPadding();
        distance = new float[items.Length];
        // Step between snap positions, truncated to int; needs at least two items. With padding
        // (200,0), and anchoredPosition following localPosition, items 0 and 1 sit at x 0 and 200,
        // giving 200.
        itemDistance = (int)Mathf.Abs((items[1].GetComponent<RectTransform>().anchoredPosition.x - items[0].GetComponent<RectTransform>().anchoredPosition.x));
    }
    void SetPadding()
    {
        /*set padding of eahc item*/
        Vector2 padding = this.padding;
  
        // Item 0 keeps its place; item i gets x = i·padding.x and its y shifted by i·padding.y, so
        // with the default padding item 2 lands at x 400.
        for (int i = 1; i < items.Length; i++)
        {
            items[i].transform.localPosition = new Vector2(padding.x, items[i].transform.localPosition.y + padding.y);
            padding += this.padding;
        }
        if (OnInitialized != null)
            OnInitialized();
    }

    // Update is called once per frame
    void Update()
    {
        CheckFocus();
        for (int i = 0; i < items.Length; i++)
        {
            distance[i] = Mathf.Abs(transform.position.x - items[i].transform.position.x);//get distance of each item from center
        }
        float minDis = 1;//get min dis
        float dis = 1;

        for (int i = 0; i < items.Length; i++)
        {
            // An item within one world unit of the holder counts as selected; if several are,
            // minItemNum ends at the highest index, and while isFocus is false no item qualifies.
            if (dis >= distance[i] && isFocus)
            {
                minItemNum = i;
                items[i].transform.localScale = Vector3.Lerp(items[i].transform.localScale, new Vector3(selectedSize, selectedSize, selectedSize), 10 * Time.deltaTime); //scale item

                // lastSelectedItem makes OnSelect fire once per change of selection rather than
                // every frame; it only updates while a handler is attached.
                if (OnSelect != null)
                    if (lastSelectedItem != items[i].gameObject)
                    {
                        lastSelectedItem = items[i].gameObject;
                        OnSelect(items[i]);
                    }
            }
            else
            {
                // Unlike OnSelect, OnDeselect fires on every frame for every unselected item.
                items[i].transform.localScale = Vector3.Lerp(items[i].transform.localScale, new Vector3(deselectedSize, deselectedSize, deselectedSize), 10 * Time.deltaTime);
                if (OnDeselect != null)
                    OnDeselect(items[i]);
            }
        }

        // The target is minItemNum steps left of zero: item 3 with a step of 200 gives -600, which
        // lines item 3 up with the holder.
        if (!isDragging)
            LerpToItem(minItemNum * -itemDistance);
    }
    void CheckFocus()
    {
        // Needs an EventSystem. A click whose raycast hits the holder itself raises OnPanelSelect,
        // clears the last selection so the next OnSelect fires again, and skips the focus check.
        if (Input.GetMouseButtonDown(0))
        {
            PointerEventData ped = new PointerEventData(EventSystem.current);
            ped.position = Input.mousePosition;
            List<RaycastResult> rrList = new List<RaycastResult>();
            EventSystem.current.RaycastAll(ped, rrList);
            if (rrList.Count > 0)
            {
                for (int i = 0; i < rrList.Count; i++)
                {
                    if (rrList[i].gameObject == this.gameObject)
                    {
                        if (OnPanelSelect != null)
                        {
                            lastDeselectedItem = null;
                            lastSelectedItem = null;
                            OnPanelSelect();
                        }

                        return;
                    }
                }
            }
        }

        if (alwaysInFocus)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            PointerEventData ped = new PointerEventData(EventSystem.current);
            ped.position = Input.mousePosition;
            List<RaycastResult> rrList = new List<RaycastResult>();
            EventSystem.current.RaycastAll(ped, rrList);
            if (rrList.Count > 0)
            {
                // A hit on any UI object, not only this carousel, restores focus; a click on empty
                // space removes it and deselects every item.
                isFocus = true;
                return;
            }
            isFocus = false;
        }
    }
    void Rotate(GameObject g)
    {
        g.transform.Rotate(transform.up, rotateSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Lerp ScrollPanel
    /// </summary>
    /// <param name="position"></param>
    void LerpToItem(int position)
    {
        // Closes 10·deltaTime of the remaining gap each frame, about one sixth at 60 fps; above
        // 0.1 s per frame it lands on the target at once because Mathf.Lerp clamps t.
        float x = Mathf.Lerp(scrollPanel.anchoredPosition.x, position, Time.deltaTime * 10);
        Vector2 newPosition = new Vector2(x, scrollPanel.anchoredPosition.y);
        scrollPanel.anchoredPosition = newPosition;
    }
    /// <summary>
    /// Pair with EndDrag from drag handlers; while the flag is set, Update still scales items but
    /// stops pulling the panel.
    /// </summary>
    public void BeginDrag()
    {
        isDragging = true;
    }
    public void EndDrag()
    {
        isDragging = false;
    }
}

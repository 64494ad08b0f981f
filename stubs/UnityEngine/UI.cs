// Stand-in for the Unity engine: UnityEngine.UI (no layout or drawing: components keep what is set).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    /// <summary>
    /// This Button never invokes onClick on its own; in Unity a pointer click or submit on an
    /// interactable button does.
    /// </summary>
    public class Button : UIBehaviour
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        public RectTransform content { get; set; }
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public bool vertical { get; set; } = true;
    }

    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic { get; set; } = true;
    }

    // No layout: a raycast finds nothing.
    public class GraphicRaycaster : UIBehaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }
}

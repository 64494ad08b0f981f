// Stand-in for the Unity engine: UnityEngine.EventSystems. There is no layout, so raycasts find nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        // The enabled EventSystem on an active object.
        public static EventSystem current => EngineHost.FindAll<EventSystem>().FirstOrDefault(e => e.enabled);

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
    }

    public class PointerEventData
    {
        public Vector2 position { get; set; }

        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

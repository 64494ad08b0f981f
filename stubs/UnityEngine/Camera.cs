// Stand-in for the Unity engine: Camera (orthographic projection only) and Canvas.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;

        // The enabled camera on an active object tagged MainCamera.
        public static Camera main => EngineHost.FindAll<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        // Screen pixels to world: offset from the screen centre in half-heights times orthographicSize
        // along the camera's right and up; z is the distance along its forward axis.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = Screen.height / 2f;
            float x = (position.x - Screen.width / 2f) / halfHeight * orthographicSize;
            float y = (position.y - halfHeight) / halfHeight * orthographicSize;
            return transform.position + transform.right * x + transform.up * y + transform.forward * position.z;
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }
}

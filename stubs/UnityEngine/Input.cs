// Stand-in for the Unity engine: Input, set by EngineHost.SetMouse/SetKeyUp for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None, Escape }

	public static class Input
	{
		static Vector3 position, nextPosition;
		static bool down, up, nextDown, nextUp;
		static HashSet<KeyCode> keysUp = new HashSet<KeyCode>(), nextKeysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition => position;
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

		internal static void SetMouse(Vector3 p, bool d, bool u)
		{
			nextPosition = p; nextDown = d; nextUp = u;
		}

		internal static void SetKeyUp(KeyCode key) => nextKeysUp.Add(key);

		// Called at the start of each frame: the pending input becomes the frame's input.
		internal static void NextFrame()
		{
			position = nextPosition; down = nextDown; up = nextUp;
			nextDown = nextUp = false;
			(keysUp, nextKeysUp) = (nextKeysUp, keysUp);
			nextKeysUp.Clear();
		}
	}
}

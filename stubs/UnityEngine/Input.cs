// Stand-in for the Unity engine: Input, set by EngineHost.SetMouse/SetKey for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None, Escape }

	public static class Input
	{
		static Vector3 position, nextPosition;
		static bool down, held, up, nextDown, nextHeld, nextUp;
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>(),
			nextKeysDown = new HashSet<KeyCode>(), nextKeysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition => position;
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		public static bool GetMouseButton(int button) => button == 0 && (held || down);
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

		internal static void SetMouse(Vector3 p, bool d, bool h, bool u)
		{
			nextPosition = p; nextDown = d; nextHeld = h; nextUp = u;
		}

		internal static void SetKey(KeyCode key, bool d, bool u)
		{
			if (d) nextKeysDown.Add(key);
			if (u) nextKeysUp.Add(key);
		}

		// Called at the start of each frame: the pending input becomes the frame's input.
		internal static void NextFrame()
		{
			position = nextPosition; down = nextDown; held = nextHeld; up = nextUp;
			nextDown = nextHeld = nextUp = false;
			(keysDown, nextKeysDown) = (nextKeysDown, keysDown);
			(keysUp, nextKeysUp) = (nextKeysUp, keysUp);
			nextKeysDown.Clear(); nextKeysUp.Clear();
		}
	}
}

// Stand-in for the engine's Input: whoever plays the host (the example, a test) presses and
// releases the mouse, touches and keys through the Set* calls; the game reads them as on a device.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None, Escape = 27, Space = 32, A = 97, S = 115, X = 120, Z = 122 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
		public int tapCount;
	}

	public static class Input
	{
		static List<Touch> current = new List<Touch>();
		static HashSet<int> buttons = new HashSet<int>();
		static HashSet<string> keys = new HashSet<string>();
		static HashSet<string> keysDown = new HashSet<string>();

		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount { get { return current.Count; } }
		public static Touch GetTouch(int index) { return current[index]; }
		public static Touch[] touches { get { return current.ToArray(); } }

		public static bool GetMouseButton(int button) { return buttons.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return buttons.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static bool GetKey(string name) { return keys.Contains(name); }
		public static bool GetKey(KeyCode key) { return GetKey(key.ToString().ToLowerInvariant()); }
		public static bool GetKeyDown(string name) { return keysDown.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString().ToLowerInvariant()); }

		// ---- the host's calls ----

		/// <summary>Presses (true) or releases (false) a mouse button at a screen position.</summary>
		public static void SetMouseButton(int button, bool down, Vector2 position = default(Vector2))
		{
			mousePosition = position;
			if (down) buttons.Add(button); else buttons.Remove(button);
		}
		/// <summary>The fingers on the screen now; none lifts them all.</summary>
		public static void SetTouches(params Touch[] now) { current = now.ToList(); }
		/// <summary>Holds a key down (true) or lets it go; GetKeyDown is true in the first frame after the press.</summary>
		public static void SetKey(string name, bool down)
		{
			if (down) { if (keys.Add(name)) keysDown.Add(name); } else { keys.Remove(name); keysDown.Remove(name); }
		}

		internal static void FrameEnded() { keysDown.Clear(); }
	}
}

// Stand-in for the Unity 5.x engine (UnityEngine.dll): Input (mouse buttons, one touch, keys), fed by UnityHost
// between frames; a press is seen as GetMouseButtonDown / a Began touch in the next frame.
namespace UnityEngine
{
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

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
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3], down_pending = new bool[3], up_pending = new bool[3];
		static readonly System.Collections.Generic.HashSet<KeyCode> keys = new System.Collections.Generic.HashSet<KeyCode>(), keys_pending = new System.Collections.Generic.HashSet<KeyCode>();
		public static Vector3 mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		public static bool multiTouchEnabled;

		internal static void set_button(int b, bool pressed)
		{
			if (pressed && !held[b]) down_pending[b] = true;
			if (!pressed && (held[b] || down_pending[b])) up_pending[b] = true;
			held[b] = pressed;
		}
		internal static void press(KeyCode key) { keys_pending.Add(key); }
		internal static void begin_frame()
		{
			for (int b = 0; b < 3; b++) { down[b] = down_pending[b]; up[b] = up_pending[b]; down_pending[b] = up_pending[b] = false; }
			keys.Clear(); keys.UnionWith(keys_pending); keys_pending.Clear();
		}
		internal static void end_frame()
		{
			for (int b = 0; b < 3; b++) down[b] = up[b] = false;
			keys.Clear();
		}

		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }
		public static bool GetMouseButton(int button) { return held[button] || down[button]; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool anyKeyDown { get { return keys.Count > 0 || down[0] || down[1] || down[2]; } }

		public static int touchCount { get { return held[0] || down[0] || up[0] ? 1 : 0; } }
		public static Touch GetTouch(int index)
		{
			var phase = down[0] ? TouchPhase.Began : up[0] ? TouchPhase.Ended : TouchPhase.Stationary;
			return new Touch { fingerId = 0, position = mousePosition, phase = phase, tapCount = 1 };
		}
	}
}

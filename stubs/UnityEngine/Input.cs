// Stand-in for the Unity 5.x engine (UnityEngine.dll): Input (mouse buttons, keys), fed by UnityHost
// between frames; a press is seen as GetMouseButtonDown in the next frame.
namespace UnityEngine
{
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

	public static class Input
	{
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3], down_pending = new bool[3], up_pending = new bool[3];
		static readonly System.Collections.Generic.HashSet<KeyCode> keys = new System.Collections.Generic.HashSet<KeyCode>(), keys_pending = new System.Collections.Generic.HashSet<KeyCode>();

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
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
	}
}

// Stand-in for Unity's Input: mouse, keys and typed text fed by the start through the Set/Press/Type methods.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		public static bool multiTouchEnabled;
		static Vector3 mouse;
		static bool[] wanted = new bool[3];
		static bool[] held = new bool[3];
		static bool[] down = new bool[3];
		static bool[] up = new bool[3];
		static List<KeyCode> queuedKeys = new List<KeyCode>();
		static List<KeyCode> keysHeld = new List<KeyCode>();
		static List<KeyCode> keysDown = new List<KeyCode>();
		static List<KeyCode> keysUp = new List<KeyCode>();
		static string queuedText = string.Empty;
		static string typed = string.Empty;

		public static Vector3 mousePosition { get { return mouse; } }
		public static string inputString { get { return typed; } }

		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }

		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		// Feeding, for the start and the tests. Screen pixels, y up.
		public static void SetMousePosition(Vector3 position) { mouse = position; }

		// Held from the next frame on; GetMouseButtonDown/Up report the change for exactly that frame.
		public static void SetMouseButton(int button, bool isHeld) { wanted[button] = isHeld; }

		// Down and held the next frame, up the frame after.
		public static void PressKey(KeyCode key) { queuedKeys.Add(key); }

		// The characters of inputString for the next frame ('\b' backspace, '\n' return).
		public static void Type(string text) { queuedText += text; }

		// Engine.Step calls this at the start of each frame.
		internal static void NextFrame()
		{
			for (int i = 0; i < held.Length; i++)
			{
				down[i] = wanted[i] && !held[i];
				up[i] = !wanted[i] && held[i];
				held[i] = wanted[i];
			}
			keysUp = keysHeld;
			keysDown = queuedKeys;
			keysHeld = new List<KeyCode>(queuedKeys);
			queuedKeys = new List<KeyCode>();
			typed = queuedText;
			queuedText = string.Empty;
		}

		internal static void Clear()
		{
			mouse = Vector3.zero;
			wanted = new bool[3];
			held = new bool[3];
			down = new bool[3];
			up = new bool[3];
			queuedKeys.Clear();
			keysHeld.Clear();
			keysDown.Clear();
			keysUp.Clear();
			queuedText = string.Empty;
			typed = string.Empty;
		}
	}
}

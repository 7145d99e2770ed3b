// Stand-in for UnityEngine's Input (engine not available here): keys fed by EngineLoop.KeyDown, no touches, mouse at rest.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
		internal static void Reset() { s_Pressed.Clear(); s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); mousePosition = Vector3.zero; }
		internal static void BeginFrame()
		{
			s_Up.Clear(); s_Down.Clear();
			foreach (KeyCode k in s_Held) if (!s_Pressed.Contains(k)) s_Up.Add(k);
			s_Held.Clear();
			foreach (KeyCode k in s_Pressed) { s_Held.Add(k); s_Down.Add(k); }
			s_Pressed.Clear();
		}
		static KeyCode Parse(string name) { KeyCode k; return Enum.TryParse(name.Replace(" ", ""), true, out k) ? k : KeyCode.None; }
		public static bool GetKey(KeyCode k) { return s_Held.Contains(k); }
		public static bool GetKey(string name) { return GetKey(Parse(name)); }
		public static bool GetKeyDown(KeyCode k) { return s_Down.Contains(k); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
		public static bool GetKeyUp(KeyCode k) { return s_Up.Contains(k); }
		public static bool GetKeyUp(string name) { return GetKeyUp(Parse(name)); }
		public static bool GetButton(string name) { return GetKey(name); }
		public static bool GetButtonDown(string name) { return GetKeyDown(name); }
		public static bool GetButtonUp(string name) { return GetKeyUp(name); }
		public static float GetAxis(string name) { return 0f; }
		public static float GetAxisRaw(string name) { return 0f; }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static bool anyKey { get { return s_Held.Count > 0; } }
		public static bool anyKeyDown { get { return s_Down.Count > 0; } }
		public static Vector3 mousePosition { get; internal set; }
		public static bool mousePresent { get { return false; } }
		public static string inputString { get { return ""; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3
	}
}

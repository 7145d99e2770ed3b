// Stand-in for UnityEngine's Input (engine not available here): keys fed by EngineLoop.KeyDown, no touches, mouse at rest.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// BeginFrame holds each key queued in s_Pressed for exactly one frame, and GetMouseButton n is
	/// read as key Mouse0 plus n.
	/// </summary>
	public enum TouchPhase { Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public Vector2 position { get; set; }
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
		public static bool GetButton(string name) { return GetKey(name); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static Vector3 mousePosition { get; internal set; }
		public static Touch[] touches { get { return new Touch[0]; } }
	}

	public enum KeyCode
	{
		None = 0, Escape = 27,
		Menu = 319,
		Mouse0 = 323
	}
}

// Stand-in for UnityEngine's immediate-mode GUI (engine not available here): GUI/GUILayout keep state and draw nothing; no control is ever clicked.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// GUI calls only record the texts and texture names they are given into GUI.s_Drawn. Heights
	/// come from the text model in GUIStyle.CalcHeight rather than from real font metrics.
	/// </summary>
	public enum EventType { MouseDown = 0, MouseUp = 1, Repaint = 7, Layout = 8 }
	public enum FocusType { Native = 0, Passive = 2 }
	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

	public sealed class Event
	{
		public static Event current { get; set; }
		public EventType type { get; set; } = EventType.Layout;
		public Vector2 mousePosition { get; set; }
		public EventType GetTypeForControl(int controlID) { return type; }
	}

	public static class GUIUtility
	{
		static int s_NextID;
		/// <summary>
		/// Both overloads ignore hint and focus and keep counting up across all passes, never
		/// starting again. Unity hands out IDs in order within each OnGUI event.
		/// </summary>
		public static int GetControlID(FocusType focus) { return ++s_NextID; }
		public static int GetControlID(int hint, FocusType focus) { return ++s_NextID; }
	}

	public class GUIContent
	{
		public string text { get; set; } = "";
		public GUIContent(string text) { this.text = text; }
	}

	[Serializable]
	public sealed class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; } = Color.black;
	}

	[Serializable]
	public sealed class GUIStyle
	{
		public string name { get; set; } = "";
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }
		public float lineHeight { get { return fontSize > 0 ? fontSize * 1.2f : 16f; } }
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name; fontSize = other.fontSize; alignment = other.alignment; wordWrap = other.wordWrap;
			fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
			normal = Copy(other.normal);
		}
		static GUIStyleState Copy(GUIStyleState s) { return new GUIStyleState { background = s.background, textColor = s.textColor }; }
		// A plain text model: about half the font size per character, lines wrapped at the width when wordWrap is on.
		public float CalcHeight(GUIContent content, float width)
		{
			if (fixedHeight > 0f) return fixedHeight;
			string t = content != null ? content.text ?? "" : "";
			int lines = 0;
			float cw = Math.Max(1f, lineHeight * 0.5f);
			foreach (string l in t.Split('\n')) lines += wordWrap && width > 0f ? Math.Max(1, (int)Math.Ceiling(l.Length * cw / width)) : 1;
			return lines * lineHeight;
		}
	}

	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
		public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
		public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
		public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield" };
		public GUIStyle toggle { get; set; } = new GUIStyle { name = "toggle" };
		public GUIStyle window { get; set; } = new GUIStyle { name = "window" };
		public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle { name = "horizontalscrollbar" };
		public GUIStyle verticalScrollbar { get; set; } = new GUIStyle { name = "verticalscrollbar" };
		public GUIStyle scrollView { get; set; } = new GUIStyle { name = "scrollview" };
		internal override Object CloneObject()
		{
			GUISkin s = (GUISkin)base.CloneObject();
			s.box = new GUIStyle(box); s.button = new GUIStyle(button); s.label = new GUIStyle(label); s.textField = new GUIStyle(textField);
			s.toggle = new GUIStyle(toggle); s.window = new GUIStyle(window); s.horizontalScrollbar = new GUIStyle(horizontalScrollbar); s.verticalScrollbar = new GUIStyle(verticalScrollbar);
			s.scrollView = new GUIStyle(scrollView);
			return s;
		}
	}

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		// What the last OnGUI pass drew (texts and texture names), for the host's show.
		public static readonly List<string> s_Drawn = new List<string>();
		static void Drawn(string text) { if (!string.IsNullOrEmpty(text)) s_Drawn.Add(text); }
		static void Drawn(Texture t) { if (t != null) Drawn("<" + t.name + ">"); }
		public static void Label(Rect r, string text) { Drawn(text); }
		public static void Label(Rect r, string text, GUIStyle style) { Drawn(text); }
		public static void Box(Rect r, string text) { Drawn(text); }
		public static void Box(Rect r, string text, GUIStyle style) { Drawn(text); }
		public static void DrawTexture(Rect r, Texture image) { Drawn(image); }
		public static void DrawTexture(Rect r, Texture image, ScaleMode scaleMode) { Drawn(image); }
		public static void DrawTexture(Rect r, Texture image, ScaleMode scaleMode, bool alphaBlend) { Drawn(image); }
		public static bool Button(Rect r, string text) { Drawn(text); return false; }
		public static bool Button(Rect r, string text, GUIStyle style) { Drawn(text); return false; }
		public static bool Toggle(Rect r, bool value, string text) { return value; }
		public static bool Toggle(Rect r, bool value, string text, GUIStyle style) { return value; }
		public static string TextArea(Rect r, string text) { return text; }
		public static string TextArea(Rect r, string text, GUIStyle style) { return text; }
		public static float HorizontalScrollbar(Rect r, float value, float size, float left, float right) { return value; }
		public static float HorizontalScrollbar(Rect r, float value, float size, float left, float right, GUIStyle style) { return value; }
		public static float VerticalScrollbar(Rect r, float value, float size, float top, float bottom) { return value; }
		public static float VerticalScrollbar(Rect r, float value, float size, float top, float bottom, GUIStyle style) { return value; }
		public static int SelectionGrid(Rect r, int selected, GUIContent[] content, int xCount) { return selected; }
		public static int SelectionGrid(Rect r, int selected, GUIContent[] content, int xCount, GUIStyle style) { return selected; }
		public static void BeginGroup(Rect r, string text) { }
		public static void EndGroup() { }
		/// <summary>
		/// The window function is never called, so nothing inside a window runs or gets recorded.
		/// Unity calls it with the id to draw the window's contents.
		/// </summary>
		public static Rect Window(int id, Rect r, WindowFunction func, string text) { return r; }
		public static Rect Window(int id, Rect r, WindowFunction func, string text, GUIStyle style) { return r; }
	}

	public static class GUILayout
	{
		/// <summary>
		/// GUILayout calls add nothing to s_Drawn, so text laid out with them does not appear among
		/// what was drawn.
		/// </summary>
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static void BeginArea(Rect r) { }
		public static void EndArea() { }
	}

	public class GUIElement : Behaviour
	{
	}

	public sealed class GUIText : GUIElement
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public Material material { get; set; }
		public int fontSize { get; set; }
		public TextAnchor anchor { get; set; }
		public Vector2 pixelOffset { get; set; }
	}

	public sealed class GUITexture : GUIElement
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
	}
}

// Stand-in for UnityEngine's immediate-mode GUI (engine not available here): GUI/GUILayout keep state and draw nothing; no control is ever clicked.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12, ValidateCommand = 13, ExecuteCommand = 14, DragExited = 15, ContextClick = 16 }
	public enum FocusType { Native = 0, Keyboard = 1, Passive = 2 }
	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }
	public enum ImagePosition { ImageLeft = 0, ImageAbove = 1, ImageOnly = 2, TextOnly = 3 }

	public sealed class Event
	{
		public static Event current { get; set; }
		public EventType type { get; set; } = EventType.Layout;
		public Vector2 mousePosition { get; set; }
		public Vector2 delta { get; set; }
		public int button { get; set; }
		public int clickCount { get; set; }
		public KeyCode keyCode { get; set; }
		public char character { get; set; }
		public bool shift { get; set; }
		public bool control { get; set; }
		public bool alt { get; set; }
		public bool isMouse { get { return type <= EventType.MouseDrag; } }
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
		public EventType GetTypeForControl(int controlID) { return type; }
		public void Use() { type = EventType.Used; }
	}

	public static class GUIUtility
	{
		static int s_NextID;
		public static int hotControl { get; set; }
		public static int keyboardControl { get; set; }
		public static int GetControlID(FocusType focus) { return ++s_NextID; }
		public static int GetControlID(int hint, FocusType focus) { return ++s_NextID; }
		public static int GetControlID(GUIContent content, FocusType focus) { return ++s_NextID; }
		public static Vector2 GUIToScreenPoint(Vector2 p) { return p; }
		public static Vector2 ScreenToGUIPoint(Vector2 p) { return p; }
	}

	public class GUIContent
	{
		public string text { get; set; } = "";
		public Texture image { get; set; }
		public string tooltip { get; set; } = "";
		public static GUIContent none { get { return new GUIContent(); } }
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }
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
		public GUIStyleState hover { get; set; } = new GUIStyleState();
		public GUIStyleState active { get; set; } = new GUIStyleState();
		public GUIStyleState focused { get; set; } = new GUIStyleState();
		public GUIStyleState onNormal { get; set; } = new GUIStyleState();
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public bool richText { get; set; } = true;
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }
		public bool stretchWidth { get; set; } = true;
		public bool stretchHeight { get; set; }
		public ImagePosition imagePosition { get; set; }
		public float lineHeight { get { return fontSize > 0 ? fontSize * 1.2f : 16f; } }
		public static GUIStyle none { get { return new GUIStyle(); } }
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap;
			richText = other.richText; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight; stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight; imagePosition = other.imagePosition;
			normal = Copy(other.normal); hover = Copy(other.hover); active = Copy(other.active); focused = Copy(other.focused); onNormal = Copy(other.onNormal);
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
		public Vector2 CalcSize(GUIContent content)
		{
			string t = content != null ? content.text ?? "" : "";
			int longest = 0, lines = 0;
			foreach (string l in t.Split('\n')) { longest = Math.Max(longest, l.Length); lines++; }
			return new Vector2(fixedWidth > 0f ? fixedWidth : longest * lineHeight * 0.5f, fixedHeight > 0f ? fixedHeight : lines * lineHeight);
		}
	}

	public sealed class GUISkin : ScriptableObject
	{
		public Font font { get; set; }
		public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
		public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
		public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
		public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield" };
		public GUIStyle textArea { get; set; } = new GUIStyle { name = "textarea" };
		public GUIStyle toggle { get; set; } = new GUIStyle { name = "toggle" };
		public GUIStyle window { get; set; } = new GUIStyle { name = "window" };
		public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle { name = "horizontalscrollbar" };
		public GUIStyle verticalScrollbar { get; set; } = new GUIStyle { name = "verticalscrollbar" };
		public GUIStyle horizontalSlider { get; set; } = new GUIStyle { name = "horizontalslider" };
		public GUIStyle verticalSlider { get; set; } = new GUIStyle { name = "verticalslider" };
		public GUIStyle scrollView { get; set; } = new GUIStyle { name = "scrollview" };
		internal override Object CloneObject()
		{
			GUISkin s = (GUISkin)base.CloneObject();
			s.box = new GUIStyle(box); s.button = new GUIStyle(button); s.label = new GUIStyle(label); s.textField = new GUIStyle(textField); s.textArea = new GUIStyle(textArea);
			s.toggle = new GUIStyle(toggle); s.window = new GUIStyle(window); s.horizontalScrollbar = new GUIStyle(horizontalScrollbar); s.verticalScrollbar = new GUIStyle(verticalScrollbar);
			s.horizontalSlider = new GUIStyle(horizontalSlider); s.verticalSlider = new GUIStyle(verticalSlider); s.scrollView = new GUIStyle(scrollView);
			return s;
		}
	}

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		static GUISkin s_Skin;
		public static GUISkin skin { get { return s_Skin ?? (s_Skin = ScriptableObject.CreateInstance<GUISkin>()); } set { s_Skin = value; } }
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static bool changed { get; set; }
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static string tooltip { get; set; } = "";
		// What the last OnGUI pass drew (texts and texture names), for the host's show.
		public static readonly List<string> s_Drawn = new List<string>();
		static void Drawn(string text) { if (!string.IsNullOrEmpty(text)) s_Drawn.Add(text); }
		static void Drawn(GUIContent c) { if (c != null) Drawn(c.text); }
		static void Drawn(Texture t) { if (t != null) Drawn("<" + t.name + ">"); }
		public static void Label(Rect r, string text) { Drawn(text); }
		public static void Label(Rect r, string text, GUIStyle style) { Drawn(text); }
		public static void Label(Rect r, GUIContent content) { Drawn(content); }
		public static void Label(Rect r, GUIContent content, GUIStyle style) { Drawn(content); }
		public static void Label(Rect r, Texture image) { Drawn(image); }
		public static void Box(Rect r, string text) { Drawn(text); }
		public static void Box(Rect r, string text, GUIStyle style) { Drawn(text); }
		public static void Box(Rect r, GUIContent content) { Drawn(content); }
		public static void DrawTexture(Rect r, Texture image) { Drawn(image); }
		public static void DrawTexture(Rect r, Texture image, ScaleMode scaleMode) { Drawn(image); }
		public static void DrawTexture(Rect r, Texture image, ScaleMode scaleMode, bool alphaBlend) { Drawn(image); }
		public static void DrawTexture(Rect r, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { Drawn(image); }
		public static bool Button(Rect r, string text) { Drawn(text); return false; }
		public static bool Button(Rect r, string text, GUIStyle style) { Drawn(text); return false; }
		public static bool Button(Rect r, GUIContent content) { Drawn(content); return false; }
		public static bool Button(Rect r, GUIContent content, GUIStyle style) { Drawn(content); return false; }
		public static bool Button(Rect r, Texture image) { Drawn(image); return false; }
		public static bool Button(Rect r, Texture image, GUIStyle style) { Drawn(image); return false; }
		public static bool Toggle(Rect r, bool value, string text) { return value; }
		public static bool Toggle(Rect r, bool value, string text, GUIStyle style) { return value; }
		public static bool Toggle(Rect r, bool value, GUIContent content) { return value; }
		public static bool Toggle(Rect r, bool value, GUIContent content, GUIStyle style) { return value; }
		public static string TextArea(Rect r, string text) { return text; }
		public static string TextArea(Rect r, string text, GUIStyle style) { return text; }
		public static float HorizontalScrollbar(Rect r, float value, float size, float left, float right) { return value; }
		public static float HorizontalScrollbar(Rect r, float value, float size, float left, float right, GUIStyle style) { return value; }
		public static float VerticalScrollbar(Rect r, float value, float size, float top, float bottom) { return value; }
		public static float VerticalScrollbar(Rect r, float value, float size, float top, float bottom, GUIStyle style) { return value; }
		public static int SelectionGrid(Rect r, int selected, string[] texts, int xCount) { return selected; }
		public static int SelectionGrid(Rect r, int selected, string[] texts, int xCount, GUIStyle style) { return selected; }
		public static int SelectionGrid(Rect r, int selected, GUIContent[] content, int xCount) { return selected; }
		public static int SelectionGrid(Rect r, int selected, GUIContent[] content, int xCount, GUIStyle style) { return selected; }
		public static void BeginGroup(Rect r) { }
		public static void BeginGroup(Rect r, string text) { }
		public static void BeginGroup(Rect r, string text, GUIStyle style) { }
		public static void BeginGroup(Rect r, GUIContent content) { }
		public static void BeginGroup(Rect r, GUIStyle style) { }
		public static void EndGroup() { }
		public static Rect Window(int id, Rect r, WindowFunction func, string text) { return r; }
		public static Rect Window(int id, Rect r, WindowFunction func, string text, GUIStyle style) { return r; }
		public static Rect Window(int id, Rect r, WindowFunction func, GUIContent content) { return r; }
		public static Rect Window(int id, Rect r, WindowFunction func, GUIContent content, GUIStyle style) { return r; }
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Label(Texture image, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
		public static void BeginArea(Rect r) { }
		public static void BeginArea(Rect r, string text) { }
		public static void BeginArea(Rect r, GUIStyle style) { }
		public static void EndArea() { }
	}

	public class GUIElement : Behaviour
	{
		public bool HitTest(Vector3 screenPosition) { return false; }
		public bool HitTest(Vector3 screenPosition, Camera camera) { return false; }
		public Rect GetScreenRect() { return new Rect(); }
	}

	public sealed class GUIText : GUIElement
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public Material material { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public Vector2 pixelOffset { get; set; }
		public float lineSpacing { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
		public bool richText { get; set; } = true;
	}

	public sealed class GUITexture : GUIElement
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
		public int border { get; set; }
	}
}

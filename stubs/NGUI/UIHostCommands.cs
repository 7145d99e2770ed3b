// The host's UI commands on the NGUI stand-in (no NGUI counterpart): tap, type, drag and print the active screen as text.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class UIHostCommands
{
	// A tap as UICamera sends it: OnPress(true), OnPress(false), OnClick. False (nothing sent) when its button, toggle or listener is disabled.
	public static bool Click(string name)
	{
		GameObject go = Find(name);
		if (IsDisabled(go)) return false;
		Begin(go);
		try
		{
			Send(go, "OnPress", true);
			Send(go, "OnPress", false);
			Send(go, "OnClick", null);
		}
		finally { End(); }
		return true;
	}

	// Sets the input's value, then submits it.
	public static void Type(string name, string text)
	{
		GameObject go = Find(name);
		UIInput input = go.GetComponent<UIInput>();
		if (input == null) throw new InvalidOperationException("'" + name + "' has no UIInput");
		input.value = text;
		input.Submit();
	}

	// Press, `steps` equal OnDrag moves (one frame each when `frame` is given), release. False when its button, toggle or listener is disabled.
	public static bool Drag(string name, float dx, float dy, Action frame = null, int steps = 2)
	{
		GameObject go = Find(name);
		if (IsDisabled(go)) return false;
		UICamera.MouseOrTouch touch = Begin(go);
		try
		{
			Send(go, "OnPress", true);
			if (frame != null) frame();
			Vector2 delta = new Vector2(dx / steps, dy / steps);
			for (int i = 0; i < steps && go != null; ++i)
			{
				UICamera.currentTouch = touch;
				touch.pos += delta;
				touch.totalDelta += delta;
				Send(go, "OnDrag", delta);
				if (frame != null) frame();
			}
			UICamera.currentTouch = touch;
			if (go != null) Send(go, "OnPress", false);
		}
		finally { End(); }
		return true;
	}

	// One line per panel, label, button, toggle, input, slider and tap target, in hierarchy order,
	// indented under the shown objects above it. A button's, toggle's or input's labels go on its line.
	public static void Show(TextWriter w)
	{
		foreach (Transform root in Roots()) ShowTree(w, root, 0);
		foreach (string drawn in GUI.s_Drawn) w.WriteLine("[gui] " + drawn.Replace("\n", "\\n"));
		foreach (UniWebView web in UnityEngine.Object.FindObjectsOfType(typeof(UniWebView)))
			if (web.isShown) w.WriteLine("[web] " + web.url + " " + System.Text.RegularExpressions.Regex.Replace(web.pageText ?? "", "<[^>]*>|\\s+", " ").Trim());
	}

	static void ShowTree(TextWriter w, Transform t, int indent)
	{
		if (!t.gameObject.activeSelf) return;
		bool folded;
		string line = Describe(t.gameObject, out folded);
		if (line != null) w.WriteLine(new string(' ', indent * 2) + line);
		if (folded) return;
		for (int i = 0; i < t.childCount; ++i) ShowTree(w, t.GetChild(i), line != null ? indent + 1 : indent);
	}

	// folded: the object's children are summed up on its line (button, toggle, input, slider).
	static string Describe(GameObject go, out bool folded)
	{
		folded = true;
		UIToggle toggle = go.GetComponent<UIToggle>();
		if (toggle != null) return go.name + " [toggle " + (toggle.value ? "on" : "off") + (IsDisabled(go) ? ", disabled" : "") + "]" + Texts(go);
		UIButton button = go.GetComponent<UIButton>();
		if (button != null) return go.name + " [button" + (button.isEnabled ? "" : ", disabled") + "]" + Texts(go);
		UIInput input = go.GetComponent<UIInput>();
		if (input != null) return go.name + " [input] \"" + OneLine(input.value) + "\"";
		UISlider slider = go.GetComponent<UISlider>();
		if (slider != null) return go.name + " [slider " + slider.value.ToString("0.00") + "]";
		folded = false;
		string tags = "";
		UIPanel panel = go.GetComponent<UIPanel>();
		if (panel != null) tags += ", panel " + panel.depth + (panel.alpha < 1f ? " alpha " + panel.alpha.ToString("0.00") : "");
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener != null && (listener.onClick != null || listener.onPress != null || listener.onDrag != null))
			tags += listener.enabled ? ", tap" : ", tap disabled";
		UILabel label = go.GetComponent<UILabel>();
		string text = label != null && label.enabled && !string.IsNullOrEmpty(label.text) ? "\"" + OneLine(label.text) + "\"" : null;
		if (tags.Length == 0) return text != null ? go.name + " " + text : null;
		return go.name + " [" + tags.Substring(2) + "]" + (text != null ? " " + text : "");
	}

	// The texts of the active labels under a button or toggle.
	static string Texts(GameObject go)
	{
		string s = "";
		foreach (UILabel l in go.GetComponentsInChildren<UILabel>())
			if (l.enabled && !string.IsNullOrEmpty(l.text)) s += " \"" + OneLine(l.text) + "\"";
		return s;
	}

	static string OneLine(string s) { return s.Replace("\r", "").Replace("\n", "\\n"); }

	// Active roots, in the order the engine holds them.
	static List<Transform> Roots()
	{
		List<Transform> roots = new List<Transform>();
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
		{
			Transform t = o as Transform;
			if (t != null && t.parent == null) roots.Add(t);
		}
		return roots;
	}

	// The active object of that name (or path, see Named). Several: one not disabled (see IsDisabled), then the highest depth
	// of its nearest UIPanel, then the last in hierarchy order (the one added last).
	static GameObject Find(string name)
	{
		GameObject best = null;
		bool bestOn = false, inactive = false;
		int bestDepth = 0;
		List<Transform> all = new List<Transform>();
		foreach (Transform root in Roots()) Collect(root, all);
		foreach (Transform t in all)
		{
			if (!Named(t, name)) continue;
			if (!t.gameObject.activeInHierarchy) { inactive = true; continue; }
			bool on = !IsDisabled(t.gameObject);
			int depth = PanelDepth(t);
			if (best == null || (on && !bestOn) || (on == bestOn && depth >= bestDepth)) { best = t.gameObject; bestOn = on; bestDepth = depth; }
		}
		if (best == null) throw new InvalidOperationException(inactive ? "'" + name + "' is not active" : "no object named '" + name + "'");
		return best;
	}

	// "Name", or "Parent/Name" where the object's ancestors up the path bear the names before it. A name may add
	// ` "Text"`: that object shows Text on its label or a label under it (rows that share names, as show prints them).
	static bool Named(Transform t, string path)
	{
		string[] names = path.Split('/');
		for (int i = names.Length - 1; i >= 0; --i, t = t.parent)
		{
			string n = names[i], text = null;
			int q = n.IndexOf(" \"");
			if (q >= 0 && n.EndsWith("\"")) { text = n.Substring(q + 2, n.Length - q - 3); n = n.Substring(0, q); }
			if (t == null || t.name != n || (text != null && !Shows(t.gameObject, text))) return false;
		}
		return true;
	}

	static bool Shows(GameObject go, string text)
	{
		foreach (UILabel l in go.GetComponentsInChildren<UILabel>())
			if (l.enabled && l.text == text) return true;
		return false;
	}

	static void Collect(Transform t, List<Transform> list)
	{
		list.Add(t);
		for (int i = 0; i < t.childCount; ++i) Collect(t.GetChild(i), list);
	}

	static int PanelDepth(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null) return p.depth;
		}
		return 0;
	}

	// A button, toggle or event listener that ignores taps (switched off by the code or by a modal window).
	static bool IsDisabled(GameObject go)
	{
		UIButton b = go.GetComponent<UIButton>();
		UIToggle t = go.GetComponent<UIToggle>();
		UIEventListener l = go.GetComponent<UIEventListener>();
		return (b != null && !b.isEnabled) || (t != null && !t.enabled) || (l != null && !l.enabled);
	}

	// The UICamera nearest in the hierarchy (on an ancestor or one of its children) sees the object.
	static UICamera FindCamera(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			UICamera c = t.GetComponent<UICamera>();
			if (c == null)
				for (int i = 0; i < t.childCount && c == null; ++i)
					if (t.GetChild(i).gameObject.activeInHierarchy) c = t.GetChild(i).GetComponent<UICamera>();
			if (c != null) return c;
		}
		UnityEngine.Object[] all = UnityEngine.Object.FindObjectsOfType(typeof(UICamera));
		return all.Length > 0 ? (UICamera)all[0] : null;
	}

	static UICamera.MouseOrTouch Begin(GameObject go)
	{
		UICamera cam = FindCamera(go.transform);
		Camera c = cam != null ? cam.GetComponent<Camera>() : null;
		UICamera.MouseOrTouch touch = new UICamera.MouseOrTouch();
		touch.pos = c != null ? (Vector2)c.WorldToScreenPoint(go.transform.position) : new Vector2(Screen.width / 2f, Screen.height / 2f);
		UICamera.currentTouch = touch;
		return touch;
	}

	static void End()
	{
		UICamera.currentTouch = null;
	}

	static void Send(GameObject go, string message, object arg)
	{
		if (arg == null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}
}

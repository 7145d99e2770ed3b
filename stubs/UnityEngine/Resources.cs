// Stand-in for UnityEngine's Resources, Application and scene loading (engine not available here): views (Assets/Resources/<path>.txt) as prefabs and scenes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>A component taking view args its own way: keys that are no public field/property of it come here.</summary>
	public interface IViewArgs { void SetViewArg(string key, string value); }
	/// <summary>A component taking a view line's `-> Target.Method` wiring.</summary>
	public interface IViewEvent { void WireViewEvent(string target, string method); }

	public class TextAsset : Object
	{
		internal byte[] m_Bytes = new byte[0];
		public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes); } }
		public override string ToString() { return text; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal float m_Progress;
		internal string m_Level;
		internal int m_FramesLeft;
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Progress; } }
		internal AsyncOperation Finish() { m_Done = true; m_Progress = 1f; return this; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		/// <summary>
		/// Only Assets/Resources/&lt;path&gt;.txt is looked up. A TextAsset gets that file's bytes.
		/// Object, GameObject and component types get the first root of the file parsed as a view,
		/// kept out of the scene as a prefab, and a component type gets that root's component of
		/// the type. Unity returns null for a missing asset, but here a GameObject request with no
		/// file gives an empty object. Other types, such as Texture or Material, give a new empty
		/// instance whether or not a file exists, and both are cached.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			string file = FindFile(path);
			bool exists = file != null;
			if (type == typeof(TextAsset)) return exists ? new TextAsset { m_Bytes = File.ReadAllBytes(file), m_Name = Path.GetFileName(path) } : null;
			bool wantsObject = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			if (wantsObject && !exists && type != typeof(GameObject)) return null;
			string key = (wantsObject ? path : path + "|" + type.FullName).ToLowerInvariant();
			Object o;
			if (!s_Cache.TryGetValue(key, out o) || o == null)
			{
				if (exists && wantsObject)
				{
					List<GameObject> roots = Views.Parse(File.ReadAllText(file), path);
					if (roots.Count != 1) Debug.LogWarning("View " + path + " has " + roots.Count + " root objects; the first is the prefab.");
					o = roots.Count > 0 ? roots[0] : new GameObject(Path.GetFileName(path), false);
				}
				else if (type == typeof(GameObject)) o = new GameObject(Path.GetFileName(path), false);
				else
				{
					o = (Object)Activator.CreateInstance(type.IsAbstract || type == typeof(Texture) ? typeof(Texture2D) : type, true);
					o.m_Name = Path.GetFileName(path);
				}
				s_Cache[key] = o;
			}
			GameObject go = o as GameObject;
			return (object)go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : o;
		}
		// Unity's resource paths ignore case: Assets/Resources/<path>.txt matched folder by folder.
		internal static string FindFile(string path)
		{
			string cur = Path.Combine(Application.dataPath, "Resources");
			string[] parts = (path + ".txt").Split('/', '\\');
			foreach (string part in parts)
			{
				string next = Path.Combine(cur, part);
				if (!File.Exists(next) && !Directory.Exists(next))
				{
					next = null;
					if (Directory.Exists(cur)) foreach (string e in Directory.GetFileSystemEntries(cur)) if (string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase)) { next = e; break; }
					if (next == null) return null;
				}
				cur = next;
			}
			return File.Exists(cur) ? cur : null;
		}
		/// <summary>
		/// Completes at once and frees nothing, whereas Unity unloads the assets no longer
		/// referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation().Finish(); }
	}

	public static class Application
	{
		static string s_LoadedLevelName = "";
		static int s_LoadedLevel;
		static AsyncOperation s_Pending;
		public static bool runInBackground { get; set; }
		/// <summary>
		/// Points at Assets under the first folder upward from the program that holds Game.slnx, or
		/// else under the working directory, not at Unity's platform-specific data folder.
		/// </summary>
		public static string dataPath { get { return Path.Combine(Root, "Assets"); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		public static string persistentDataPath { get { return Path.Combine(UserFolder, "files"); } }
		public static string temporaryCachePath { get { return Path.Combine(UserFolder, "cache"); } }
		/// <summary>
		/// Always reports Android whatever machine runs the code, unlike Unity, which reports the
		/// actual platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isLoadingLevel { get { return s_Pending != null; } }
		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		/// <summary>Language code setting GAME_LANGUAGE (e.g. en, ko, ar, zh, vi; default en).</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (LanguageCode.Split('_', '-')[0].ToLowerInvariant())
				{
					case "ar": return SystemLanguage.Arabic; case "zh": return SystemLanguage.Chinese; case "ko": return SystemLanguage.Korean;
					case "vi": return SystemLanguage.Vietnamese; case "ja": return SystemLanguage.Japanese; case "de": return SystemLanguage.German;
					case "fr": return SystemLanguage.French; case "es": return SystemLanguage.Spanish; case "ru": return SystemLanguage.Russian;
					case "pt": return SystemLanguage.Portuguese; case "it": return SystemLanguage.Italian; case "th": return SystemLanguage.Thai;
					case "tr": return SystemLanguage.Turkish; case "id": return SystemLanguage.Indonesian; default: return SystemLanguage.English;
				}
			}
		}
		internal static string LanguageCode { get { string s = Environment.GetEnvironmentVariable("GAME_LANGUAGE"); return string.IsNullOrEmpty(s) ? "en" : s; } }
		internal static string Root { get { if (EngineLoop.s_RepoRoot == null) EngineLoop.s_RepoRoot = FindRoot(); return EngineLoop.s_RepoRoot; } }
		static string UserFolder { get { return EngineLoop.s_UserFolder ?? Path.Combine(Root, "Assets", "UserData", "default"); } }
		static string FindRoot()
		{
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent) if (File.Exists(Path.Combine(d.FullName, "Game.slnx"))) return d.FullName;
			return Directory.GetCurrentDirectory();
		}

		/// <summary>
		/// Prints the address and records it in EngineLoop.OpenedURLs without opening anything,
		/// whereas Unity opens it in the browser or a matching app.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); EngineLoop.OpenedURLs.Add(url); }
		/// <summary>
		/// Only sets EngineLoop.QuitRequested, whereas Unity closes the running player.
		/// </summary>
		public static void Quit() { EngineLoop.QuitRequested = true; }
		public static void LoadLevel(string name) { Load(name, 0); }
		public static AsyncOperation LoadLevelAsync(string name) { return Load(name, 1); }
		static AsyncOperation Load(string name, int frames)
		{
			if (s_Pending != null) Debug.LogWarning("Level " + s_Pending.m_Level + " still loading; " + name + " replaces it.");
			return s_Pending = new AsyncOperation { m_Level = name, m_FramesLeft = frames };
		}
		static List<string> SceneNames()
		{
			string dir = Path.Combine(dataPath, "Resources", "SCENE");
			List<string> l = new List<string>();
			if (Directory.Exists(dir)) foreach (string f in Directory.GetFiles(dir, "*.txt")) l.Add(Path.GetFileNameWithoutExtension(f));
			l.Sort(StringComparer.Ordinal);
			return l;
		}
		internal static void Reset() { s_LoadedLevelName = ""; s_LoadedLevel = 0; s_Pending = null; runInBackground = false; }
		// Runs at the start of a frame: a sync load happens on the next frame, an async one a frame later (progress 0.5 in between).
		internal static void ProcessPendingLoad()
		{
			AsyncOperation op = s_Pending;
			if (op == null) return;
			if (op.m_FramesLeft-- > 0) { op.m_Progress = 0.5f; return; }
			s_Pending = null;
			string file = Resources.FindFile("SCENE/" + op.m_Level);
			if (file == null)
			{
				Debug.LogError("Level '" + op.m_Level + "' couldn't be loaded because it has no view SCENE/" + op.m_Level + ".txt");
				op.Finish();
				return;
			}
			List<GameObject> roots = Views.Parse(File.ReadAllText(file), "SCENE/" + op.m_Level);
			foreach (GameObject go in Engine.LiveObjects()) if ((object)go.m_Transform.m_Parent == null && !go.m_DontDestroy) Engine.DestroyNow(go);
			s_LoadedLevelName = Path.GetFileNameWithoutExtension(file);
			// The level index is the scene file's place among the name-sorted files of
			// Resources/SCENE plus one, or 0 if the file is not among them. It is not a
			// build-settings index as in Unity, and it is the value OnLevelWasLoaded receives.
			s_LoadedLevel = SceneNames().IndexOf(s_LoadedLevelName) + 1;
			foreach (GameObject r in roots) Engine.MakeLive(r);
			op.Finish();
			Engine.SendToAll("OnLevelWasLoaded", s_LoadedLevel);
		}
	}

	/// <summary>Reads views and resolves their symbolic event wiring.</summary>
	public static class Views
	{
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		/// <summary>Calls `method` (0 args, or 1 getting `arg`) on the first MonoBehaviour of the object named `target` having it,
		/// searched in the context's view instance, then its root, then all live objects (a copy's root "X(Clone)" answers to X). Logs and returns false if none.</summary>
		public static bool Call(Component context, string target, string method, object arg = null) { return Call((object)context == null ? null : context.m_GameObject, target, method, arg); }
		public static bool Call(GameObject context, string target, string method, object arg = null)
		{
			MonoBehaviour mb = FindTarget(context, target, method, arg);
			if ((object)mb == null) { Debug.LogError("View event " + target + "." + method + ": no such receiver"); return false; }
			Engine.Invoke(mb, Engine.FindMethod(mb.GetType(), method, arg), arg);
			return true;
		}
		public static MonoBehaviour FindTarget(GameObject context, string target, string method, object arg = null)
		{
			List<GameObject> cands = new List<GameObject>();
			if ((object)context != null)
			{
				if ((object)context.m_ViewRoot != null && !context.m_ViewRoot.m_Destroyed) Engine.AllInTree(context.m_ViewRoot, cands);
				Engine.AllInTree(context.m_Transform.root.m_GameObject, cands);
			}
			foreach (GameObject go in Engine.LiveObjects()) if (go.activeInHierarchy) cands.Add(go);
			cands.AddRange(Engine.LiveObjects());
			foreach (GameObject go in cands)
			{
				if ((go.m_Name != target && go.m_Name != target + "(Clone)") || go.m_Destroyed) continue;
				foreach (Component c in go.m_Components)
					if (c is MonoBehaviour && !c.m_Destroyed && Engine.FindMethod(c.GetType(), method, arg) != null) return (MonoBehaviour)c;
			}
			return null;
		}

		/// <summary>Converts a view arg: string, numbers, bool, enum names, Color (r,g,b[,a] or #RRGGBB[AA]), Vector2/3/4, Rect, Quaternion (euler).</summary>
		public static object ParseValue(string s, Type t)
		{
			s = s.Trim();
			if (t == typeof(string)) return s;
			if (t == typeof(bool)) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
			if (t.IsEnum) return Enum.Parse(t, s.Replace('|', ','), true);
			if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
			if (t == typeof(Color) && s.StartsWith("#"))
			{
				uint v = uint.Parse(s.Substring(1), NumberStyles.HexNumber);
				if (s.Length == 7) v = (v << 8) | 0xFF;
				return new Color((v >> 24) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
			}
			string[] p = s.Split(',');
			float[] f = new float[4];
			for (int i = 0; i < p.Length && i < 4; i++) f[i] = float.Parse(p[i], CultureInfo.InvariantCulture);
			if (t == typeof(Color)) return new Color(f[0], f[1], f[2], p.Length > 3 ? f[3] : 1f);
			if (t == typeof(Vector2)) return new Vector2(f[0], f[1]);
			if (t == typeof(Vector3)) return new Vector3(f[0], f[1], f[2]);
			if (t == typeof(Vector4)) return new Vector4(f[0], f[1], f[2], f[3]);
			if (t == typeof(Rect)) return new Rect(f[0], f[1], f[2], f[3]);
			if (t == typeof(Quaternion)) return Quaternion.Euler(f[0], f[1], f[2]);
			throw new NotSupportedException("view arg of type " + t.Name);
		}

		internal static Type FindType(string name)
		{
			Type found;
			if (s_Types.TryGetValue(name, out found)) return found;
			try { Assembly.Load("Game"); } catch (Exception) { }
			Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
			Array.Sort(asms, (a, b) => (a.GetName().Name == "Game" ? 0 : 1).CompareTo(b.GetName().Name == "Game" ? 0 : 1));
			foreach (Assembly a in asms)
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) { found = t; break; }
				if (found != null) break;
			}
			if (found != null) s_Types[name] = found;
			return found;
		}

		// Builds the view's objects (not live). Returns the root objects.
		internal static List<GameObject> Parse(string text, string path)
		{
			List<GameObject> roots = new List<GameObject>(), stack = new List<GameObject>();
			List<KeyValuePair<KeyValuePair<Component, MemberInfo>, string>> refs = new List<KeyValuePair<KeyValuePair<Component, MemberInfo>, string>>();
			string[] lines = text.Replace("\r", "").Split('\n');
			for (int n = 0; n < lines.Length; n++)
			{
				string raw = lines[n].TrimEnd(), s = raw.Trim();
				if (s.Length == 0 || s.StartsWith("#")) continue;
				string where = path + ":" + (n + 1) + ": ";
				int level = (raw.Length - raw.TrimStart(' ').Length) / 2;
				int end = s.Length;
				foreach (string tok in new[] { " [", " :", " ->" }) { int i = s.IndexOf(tok, StringComparison.Ordinal); if (i >= 0 && i < end) end = i; }
				GameObject go = new GameObject(s.Substring(0, end).Trim(), false);
				string rest = s.Substring(end).Trim();
				if (level == 0) roots.Add(go);
				else if (level - 1 < stack.Count) go.m_Transform.AttachRaw(stack[level - 1].m_Transform);
				else { Debug.LogError(where + "indent deeper than its parent"); continue; }
				if (stack.Count > level) stack.RemoveRange(level, stack.Count - level);
				stack.Add(go);
				go.m_ViewRoot = roots[roots.Count - 1];
				if (rest.StartsWith("["))
				{
					int close = rest.IndexOf(']');
					foreach (string flag in rest.Substring(1, close - 1).Split(','))
					{
						string[] kv = flag.Split(new[] { '=' }, 2);
						string k = kv[0].Trim();
						if (k == "off") go.m_ActiveSelf = false;
						else if (k == "tag") go.m_Tag = kv[1].Trim();
						else if (k == "layer") go.layer = int.Parse(kv[1].Trim());
						else Debug.LogError(where + "unknown flag " + k);
					}
					rest = rest.Substring(close + 1).Trim();
				}
				string evt = null;
				int arrow = rest.LastIndexOf("->", StringComparison.Ordinal);
				if (arrow >= 0 && rest.IndexOf(')', arrow) < 0) { evt = rest.Substring(arrow + 2).Trim(); rest = rest.Substring(0, arrow).Trim(); }
				List<Component> comps = new List<Component>();
				if (rest.StartsWith(":"))
					foreach (string spec in SplitTop(rest.Substring(1), ','))
					{
						string cs = spec.Trim();
						int paren = cs.IndexOf('(');
						string tname = (paren >= 0 ? cs.Substring(0, paren) : cs).Trim();
						if (tname.Length == 0) continue;
						Type t = FindType(tname);
						if (t == null) { Debug.LogError(where + "unknown component " + tname); continue; }
						Component c = null;
						foreach (Component x in go.m_Components) if (x.GetType() == t) c = x;
						if ((object)c == null) c = go.AddComponent(t);
						comps.Add(c);
						if (paren >= 0)
							foreach (string arg in SplitTop(cs.Substring(paren + 1, Math.Max(0, cs.LastIndexOf(')') - paren - 1)), ';'))
							{
								string[] kv = arg.Split(new[] { '=' }, 2);
								if (kv[0].Trim().Length > 0) SetArg(c, kv[0].Trim(), kv.Length > 1 ? kv[1].Trim() : "", where, refs);
							}
					}
				if (evt != null)
				{
					int dot = evt.LastIndexOf('.');
					IViewEvent ve = (IViewEvent)comps.Find(c => c is IViewEvent);
					if (dot < 0 || ve == null) Debug.LogError(where + "event " + evt + " needs Target.Method and a component taking events");
					else ve.WireViewEvent(evt.Substring(0, dot).Trim(), evt.Substring(dot + 1).Trim());
				}
			}
			foreach (KeyValuePair<KeyValuePair<Component, MemberInfo>, string> r in refs)
			{
				MemberInfo m = r.Key.Value;
				Type mt = m is FieldInfo ? ((FieldInfo)m).FieldType : ((PropertyInfo)m).PropertyType;
				object val = null;
				foreach (GameObject root in roots)
					foreach (GameObject go in Engine.AllInTree(root))
						if (val == null && go.m_Name == r.Value) val = mt == typeof(GameObject) ? go : (object)go.GetComponent(mt);
				if (val == null) { Debug.LogError(path + ": no object " + r.Value + " with " + mt.Name + " for " + m.Name); continue; }
				if (m is FieldInfo) ((FieldInfo)m).SetValue(r.Key.Key, val); else ((PropertyInfo)m).SetValue(r.Key.Key, val);
			}
			return roots;
		}
		static void SetArg(Component c, string key, string value, string where, List<KeyValuePair<KeyValuePair<Component, MemberInfo>, string>> refs)
		{
			const BindingFlags bf = BindingFlags.Instance | BindingFlags.Public;
			MemberInfo m = (MemberInfo)c.GetType().GetField(key, bf) ?? c.GetType().GetProperty(key, bf)
				?? (MemberInfo)c.GetType().GetField(key, bf | BindingFlags.IgnoreCase) ?? c.GetType().GetProperty(key, bf | BindingFlags.IgnoreCase);
			try
			{
				if (m == null)
				{
					if (c is IViewArgs) ((IViewArgs)c).SetViewArg(key, value);
					else Debug.LogError(where + c.GetType().Name + " has no " + key);
					return;
				}
				Type mt = m is FieldInfo ? ((FieldInfo)m).FieldType : ((PropertyInfo)m).PropertyType;
				if (typeof(Object).IsAssignableFrom(mt)) { refs.Add(new KeyValuePair<KeyValuePair<Component, MemberInfo>, string>(new KeyValuePair<Component, MemberInfo>(c, m), value)); return; }
				object v = ParseValue(value, mt);
				if (m is FieldInfo) ((FieldInfo)m).SetValue(c, v); else ((PropertyInfo)m).SetValue(c, v);
			}
			catch (Exception e) { Debug.LogError(where + c.GetType().Name + "." + key + "=" + value + ": " + (e.InnerException ?? e).Message); }
		}
		static List<string> SplitTop(string s, char sep)
		{
			List<string> l = new List<string>();
			int depth = 0, start = 0;
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '(') depth++;
				else if (s[i] == ')') depth--;
				else if (s[i] == sep && depth == 0) { l.Add(s.Substring(start, i - start)); start = i + 1; }
			}
			l.Add(s.Substring(start));
			return l;
		}
	}
}

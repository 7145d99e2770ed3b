// Stand-in for UnityEngine's player loop, Time and Random (engine not available here): fixed 1/30 s frames, MonoBehaviour life, coroutines, Instantiate/Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
#pragma warning disable SYSLIB0050 // [Serializable]/[NonSerialized] are what Unity's serializer looks at

namespace UnityEngine
{
	/// <summary>The frame loop the host drives. One frame is 1/30 s of game time.</summary>
	public static class EngineLoop
	{
		/// <summary>
		/// RunFrame drives one frame in Unity's order: Start for new behaviours, then FixedUpdate
		/// steps until fixed time catches up, then Update, coroutines, animation Tick, LateUpdate,
		/// OnRenderObject, OnGUI, end-of-frame waits and finally due destroys. Engine holds the
		/// shared lists of objects, coroutines, animated components and pending destroys. Setup
		/// clears these lists together with the static state of Time, Input, Application, Camera
		/// and the Resources cache, and Shutdown empties them.
		/// </summary>
		public static bool QuitRequested;
		public static readonly List<string> OpenedURLs = new List<string>();
		internal static string s_RepoRoot, s_UserFolder;
		static bool s_QuitSent;

		/// <summary>Resets the engine state; data folders under repoRoot/Assets, user data under userFolder.</summary>
		public static void Setup(string repoRoot, string userFolder)
		{
			s_RepoRoot = Path.GetFullPath(repoRoot);
			s_UserFolder = Path.GetFullPath(userFolder ?? Path.Combine(s_RepoRoot, "Assets", "UserData", "default"));
			Directory.CreateDirectory(Application.persistentDataPath);
			Directory.CreateDirectory(Application.temporaryCachePath);
			Engine.s_Objects.Clear(); Engine.s_Coroutines.Clear(); Engine.s_PendingDestroy.Clear(); Engine.s_Animated.Clear();
			Resources.s_Cache.Clear(); Camera.Reset();
			Application.Reset();
			Time.Reset();
			Input.Reset();
			QuitRequested = s_QuitSent = false;
			OpenedURLs.Clear();
		}

		public static void RunFrame()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			WWW.WaitPending();
			Application.ProcessPendingLoad();
			Engine.StartPass();
			while (Time.s_FixedTime <= Time.s_Time + 1E-06)
			{
				Time.s_InFixed = true;
				Engine.CallAll("FixedUpdate");
				Engine.ResumeWaiting(typeof(WaitForFixedUpdate));
				Time.s_InFixed = false;
				Time.s_FixedTime += Time.fixedDeltaTime;
			}
			Engine.CallAll("Update");
			Engine.CoroutinePass();
			Engine.Animate();
			Engine.CallAll("LateUpdate");
			Engine.CallAll("OnRenderObject");
			// Unity calls OnGUI several times per frame: a Layout event, then Repaint, then any
			// input events. Here each behaviour gets one call per frame, with a Repaint event.
			Event.current = new Event { type = EventType.Repaint, mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y) };
			GUI.s_Drawn.Clear();
			Engine.CallAll("OnGUI");
			Event.current = null;
			Engine.ResumeWaiting(typeof(WaitForEndOfFrame));
			Engine.DestroySweep();
		}

		public static void RunSeconds(float s)
		{
			int n = Math.Max(1, (int)Math.Round(s * 30.0));
			for (int i = 0; i < n && !QuitRequested; i++) RunFrame();
		}

		/// <summary>The key is held during the next frame (GetKey/GetKeyDown true), released the frame after (GetKeyUp true).</summary>
		public static void KeyDown(KeyCode k) { Input.s_Pressed.Add(k); }

		public static void Pause(bool paused) { Engine.SendToAll("OnApplicationPause", paused); }

		/// <summary>OnApplicationQuit to every behaviour, then every object is destroyed (OnDisable, OnDestroy).</summary>
		public static void Shutdown()
		{
			if (!s_QuitSent) { s_QuitSent = true; Engine.SendToAll("OnApplicationQuit", null); }
			foreach (GameObject go in Engine.LiveObjects()) if ((object)go.m_Transform.m_Parent == null) Engine.DestroyNow(go);
			Engine.s_Objects.Clear(); Engine.s_Coroutines.Clear(); Engine.s_PendingDestroy.Clear();
		}
	}

	public static class Time
	{
		internal const float c_Frame = 1f / 30f;
		internal static double s_Time, s_FixedTime;
		internal static bool s_InFixed;
		static float s_FixedDelta = 0.02f;
		static int s_FrameCount;
		public static float timeScale = 1f;
		public static float time { get { return (float)s_Time; } }
		public static float deltaTime { get { return s_InFixed ? s_FixedDelta : c_Frame * timeScale; } }
		public static float fixedDeltaTime { get { return s_FixedDelta; } set { s_FixedDelta = Math.Max(0.0001f, value); } }
		public static int frameCount { get { return s_FrameCount; } }
		internal static void Reset() { s_Time = s_FixedTime = 0; s_FrameCount = 0; s_FixedDelta = 0.02f; timeScale = 1f; }
		internal static void BeginFrame()
		{
			if (++s_FrameCount > 1) s_Time += c_Frame * timeScale;
		}
	}

	public static class Random
	{
		/// <summary>
		/// This uses a single 32-bit xorshift state, whereas Unity's generator keeps a 128-bit
		/// xorshift state, so the same seed gives other numbers here. Setup does not reset it.
		/// </summary>
		static uint s_State = 0x9E3779B9u;
		static int s_Seed;
		public static int seed { get { return s_Seed; } set { s_Seed = value; s_State = (uint)value * 2654435761u ^ 0x9E3779B9u; if (s_State == 0) s_State = 1; } }
		static uint Next() { uint x = s_State; x ^= x << 13; x ^= x >> 17; x ^= x << 5; return s_State = x; }
		public static float value { get { return (Next() & 0xFFFFFF) / (float)0xFFFFFF; } }
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			return max > min ? min + (int)(Next() % (uint)(max - min)) : min - (int)(Next() % (uint)(min - max));
		}
	}

	// Engine internals: registry of live objects, life calls, messages, coroutines, copies and destruction.
	internal static class Engine
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Component> s_Animated = new List<Component>();
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly object s_Skip = new object();

		internal static IEnumerable<GameObject> LiveObjects() { foreach (GameObject go in s_Objects.ToArray()) if (!go.m_Destroyed) yield return go; }

		// ---- methods by name (private or public, 0 or 1 parameter), cached per type
		internal static MethodInfo FindMethod(Type t, string name, object value)
		{
			MethodInfo[] cands;
			if (!s_Methods.TryGetValue((t, name), out cands))
			{
				List<MethodInfo> l = new List<MethodInfo>();
				for (Type b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
					foreach (MethodInfo m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) l.Add(m);
				s_Methods[(t, name)] = cands = l.ToArray();
			}
			MethodInfo zero = null, one = null;
			foreach (MethodInfo m in cands)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (zero == null) zero = m; }
				else if (one == null && (value == null || ps[0].ParameterType.IsInstanceOfType(value))) one = m;
			}
			return value != null ? one ?? zero : zero ?? one;
		}
		internal static void Invoke(MonoBehaviour mb, MethodInfo mi, object value)
		{
			try
			{
				IEnumerator e = CallMethod(mi, mb, value) as IEnumerator;
				if (e != null && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) StartCoroutine(mb, e);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
			catch (Exception ex) { Debug.LogException(ex); }
		}
		// Calls through a delegate, not MethodInfo.Invoke, so the game's code sees no reflection frames on its stack (as under
		// the engine, whose own frames are native).
		static readonly Dictionary<MethodInfo, Func<object, object, object>> s_Invokers = new Dictionary<MethodInfo, Func<object, object, object>>();
		internal static object CallMethod(MethodInfo mi, object target, object arg)
		{
			Func<object, object, object> f;
			if (!s_Invokers.TryGetValue(mi, out f))
			{
				List<Type> ts = new List<Type> { mi.DeclaringType };
				foreach (ParameterInfo p in mi.GetParameters()) ts.Add(p.ParameterType);
				string kind = (mi.ReturnType == typeof(void) ? "Act" : "Fun") + (ts.Count - 1);
				if (mi.ReturnType != typeof(void)) ts.Add(mi.ReturnType);
				MethodInfo make = typeof(Engine).GetMethod(kind, BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(ts.ToArray());
				s_Invokers[mi] = f = (Func<object, object, object>)make.Invoke(null, new object[] { mi });
			}
			return f(target, arg);
		}
		static A Arg<A>(object a) { return a == null ? default(A) : (A)a; }
		static Func<object, object, object> Act0<T>(MethodInfo mi) { Action<T> d = mi.CreateDelegate<Action<T>>(); return (o, a) => { d((T)o); return null; }; }
		static Func<object, object, object> Act1<T, A>(MethodInfo mi) { Action<T, A> d = mi.CreateDelegate<Action<T, A>>(); return (o, a) => { d((T)o, Arg<A>(a)); return null; }; }
		static Func<object, object, object> Fun0<T, R>(MethodInfo mi) { Func<T, R> d = mi.CreateDelegate<Func<T, R>>(); return (o, a) => d((T)o); }
		static Func<object, object, object> Fun1<T, A, R>(MethodInfo mi) { Func<T, A, R> d = mi.CreateDelegate<Func<T, A, R>>(); return (o, a) => d((T)o, Arg<A>(a)); }
		internal static bool Call(MonoBehaviour mb, string name, object value = null)
		{
			MethodInfo mi = FindMethod(mb.GetType(), name, value);
			if (mi == null) return false;
			Invoke(mb, mi, value);
			return true;
		}
		internal static bool Send(GameObject go, string method, object value)
		{
			if (go.m_Destroyed || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && !mb.m_Destroyed) any |= Call(mb, method, value);
			}
			return any;
		}
		internal static void SendToAll(string method, object value) { foreach (GameObject go in LiveObjects()) Send(go, method, value); }

		// ---- life
		internal static void ComponentActivated(Component c)
		{
			if (c.m_Destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (!c.m_Awoken) { c.m_Awoken = true; if ((object)mb != null) Call(mb, "Awake"); }
			Behaviour b = c as Behaviour;
			if (!c.m_Destroyed && ((object)b == null || b.enabled) && c.m_GameObject.activeInHierarchy) SetEnabled(c, true);
		}
		internal static void SetEnabled(Component c, bool on)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null) Call(mb, on ? "OnEnable" : "OnDisable");
			c.EngineEnable(on);
		}
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray()) { if (!go.activeInHierarchy || go.m_Destroyed) return; ComponentActivated(c); }
			foreach (Transform ch in go.m_Transform.m_Children.ToArray()) if (ch.m_GameObject.m_ActiveSelf && go.activeInHierarchy) Activate(ch.m_GameObject);
		}
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (c.m_Awoken && !c.m_Destroyed && ((object)b == null || b.enabled)) SetEnabled(c, false);
				if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
			}
			foreach (Transform ch in go.m_Transform.m_Children.ToArray()) if (ch.m_GameObject.m_ActiveSelf) Deactivate(ch.m_GameObject);
		}
		internal static void MakeLive(GameObject root)
		{
			foreach (GameObject go in AllInTree(root)) { go.m_Live = true; s_Objects.Add(go); }
			if (root.activeInHierarchy) Activate(root);
		}
		internal static List<GameObject> AllInTree(GameObject root, List<GameObject> into = null)
		{
			into = into ?? new List<GameObject>();
			into.Add(root);
			foreach (Transform c in root.m_Transform.m_Children) AllInTree(c.m_GameObject, into);
			return into;
		}

		// ---- frame passes
		internal static void StartPass()
		{
			foreach (GameObject go in LiveObjects())
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb == null || mb.m_Started || !mb.m_Awoken || mb.m_Destroyed || !mb.enabled || !go.activeInHierarchy) continue;
					mb.m_Started = true;
					Call(mb, "Start");
				}
		}
		internal static void CallAll(string method)
		{
			foreach (GameObject go in LiveObjects())
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && mb.m_Started && !mb.m_Destroyed && mb.enabled && go.activeInHierarchy) Call(mb, method);
				}
		}
		internal static void Track(Component c, bool on) { s_Animated.Remove(c); if (on) s_Animated.Add(c); }
		internal static void Animate()
		{
			foreach (Component c in s_Animated.ToArray()) if (!c.m_Destroyed && c.m_GameObject.m_Live && c.m_GameObject.activeInHierarchy) ((IAnimated)c).Tick(Time.deltaTime);
		}
		internal static void DestroySweep()
		{
			foreach (KeyValuePair<Object, float> p in s_PendingDestroy.ToArray())
				if (p.Value <= Time.time) { s_PendingDestroy.Remove(p); DestroyNow(p.Key); }
			s_Objects.RemoveAll(go => go.m_Destroyed);
		}

		// ---- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine };
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}
		static void Step(Coroutine c)
		{
			c.m_Frame = Time.frameCount;
			bool more;
			try { more = c.m_Routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); Kill(c); return; }
			if (c.m_Dead) return;
			if (!more)
			{
				c.m_Done = true;
				s_Coroutines.Remove(c);
				foreach (Coroutine w in s_Coroutines.ToArray()) if (w.m_Wait == c && !w.m_Dead) Step(w);
				return;
			}
			c.m_Wait = c.m_Routine.Current;
			WaitForSeconds ws = c.m_Wait as WaitForSeconds;
			if (ws != null) c.m_Until = Time.time + ws.m_Seconds;
		}
		static void Kill(Coroutine c)
		{
			if (c.m_Dead || c.m_Done) return;
			c.m_Dead = true;
			s_Coroutines.Remove(c);
			foreach (Coroutine w in s_Coroutines.ToArray()) if (w.m_Wait == c) Kill(w);
		}
		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_Coroutines.ToArray()) if (c.m_Owner == (object)owner) Kill(c);
		}
		internal static void CoroutinePass()
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Dead || c.m_Done || c.m_Frame >= Time.frameCount) continue;
				object w = c.m_Wait;
				bool ready;
				if (w is WaitForSeconds) ready = Time.time >= c.m_Until;
				else if (w is WWW) ready = ((WWW)w).isDone;
				else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
				else if (w is Coroutine) ready = ((Coroutine)w).m_Done;
				else ready = !(w is WaitForEndOfFrame || w is WaitForFixedUpdate);
				if (ready) Step(c);
			}
		}
		internal static void ResumeWaiting(Type kind)
		{
			foreach (Coroutine c in s_Coroutines.ToArray()) if (!c.m_Dead && !c.m_Done && c.m_Wait != null && c.m_Wait.GetType() == kind) Step(c);
		}

		// ---- Instantiate: deep copy of the tree; references into the copied tree are remapped
		internal static Object Instantiate(Object original, KeyValuePair<Vector3, Quaternion>? place)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).m_GameObject : null);
			if ((object)src == null) { Object o = original.CloneObject(); o.m_Name = original.m_Name + "(Clone)"; return o; }
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(src, null, map, pairs);
			root.m_Name = src.m_Name + "(Clone)";
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			foreach (GameObject go in AllInTree(root))
			{
				object vr;
				if ((object)go.m_ViewRoot != null && map.TryGetValue(go.m_ViewRoot, out vr)) go.m_ViewRoot = (GameObject)vr;
			}
			if (place.HasValue) { root.m_Transform.localPosition = place.Value.Key; root.m_Transform.localRotation = place.Value.Value; }
			MakeLive(root);
			return original is GameObject ? root : (Object)map[original];
		}
		static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.m_Name, false) { m_Tag = src.m_Tag, layer = src.layer, m_ActiveSelf = src.m_ActiveSelf, m_ViewRoot = src.m_ViewRoot, hideFlags = src.hideFlags };
			map[src] = go;
			map[src.m_Transform] = go.m_Transform;
			go.m_Transform.CopyLocal(src.m_Transform);
			if ((object)parent != null) go.m_Transform.AttachRaw(parent.m_Transform);
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.m_GameObject = go;
				go.m_Components.Add(cc);
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (Transform ch in src.m_Transform.m_Children) CloneTree(ch.m_GameObject, go, map, pairs);
			return go;
		}
		// Copies what Unity would serialize: value types, strings, Object references (remapped), arrays/Lists of those and
		// [Serializable] plain classes (deep copies). Other references (dictionaries, delegates, ...) keep the constructor's value.
		internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					object v = CopyValue(f.GetValue(src), map);
					if (v != s_Skip) f.SetValue(dst, v);
				}
		}
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object r;
			if (v is Object) return map.TryGetValue(v, out r) ? r : v;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (map.TryGetValue(v, out r)) return r;
			if (t.IsArray)
			{
				Array a = (Array)v;
				Type et = t.GetElementType();
				if (a.Rank != 1) return s_Skip;
				if (et.IsPrimitive || et.IsEnum || et == typeof(string)) return a.Clone();
				Array n = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), map); if (e == s_Skip) return s_Skip; n.SetValue(e, i); }
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)v) { object e = CopyValue(o, map); if (e == s_Skip) return s_Skip; n.Add(e); }
				return n;
			}
			if ((t.Attributes & TypeAttributes.Serializable) != 0 && !(t.Namespace ?? "").StartsWith("System"))
			{
				object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				CopyFields(v, n, map);
				return n;
			}
			return s_Skip;
		}

		// ---- destruction
		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.m_Destroyed) return;
			GameObject go = o as GameObject;
			Component c = o as Component;
			if ((object)go != null)
			{
				if (go.m_Live && go.activeInHierarchy) Deactivate(go);
				foreach (GameObject g in AllInTree(go))
					foreach (Component x in g.m_Components.ToArray()) DestroyComponentCalls(x);
				if ((object)go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
				foreach (GameObject g in AllInTree(go)) { g.m_Destroyed = true; foreach (Component x in g.m_Components) x.m_Destroyed = true; }
			}
			else if ((object)c != null)
			{
				if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
				Behaviour b = c as Behaviour;
				if (c.m_Awoken && c.m_GameObject.m_Live && c.m_GameObject.activeInHierarchy && ((object)b == null || b.enabled)) SetEnabled(c, false);
				DestroyComponentCalls(c);
				c.m_GameObject.m_Components.Remove(c);
				c.m_Destroyed = true;
			}
			else o.m_Destroyed = true;
		}
		static void DestroyComponentCalls(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb == null) return;
			StopCoroutines(mb);
			if (mb.m_Awoken) Call(mb, "OnDestroy");
		}
	}

	internal interface IAnimated { void Tick(float dt); }
}

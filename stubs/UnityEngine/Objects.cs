// Stand-in for UnityEngine's Object, GameObject, Component, Transform, Behaviour, MonoBehaviour (engine not available here): object tree, components, lookups, messages.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	[Flags] public enum HideFlags { HideAndDontSave = 13 }

	public class Object
	{
		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] internal string m_Name = "";
		public HideFlags hideFlags;

		public string name
		{
			get { Component c = this as Component; return c != null && (object)c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
			set { Component c = this as Component; if (c != null && (object)c.m_GameObject != null) c.m_GameObject.m_Name = value; else m_Name = value; }
		}
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		internal virtual Object CloneObject() { Object o = (Object)MemberwiseClone(); o.m_Destroyed = false; return o; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, new KeyValuePair<Vector3, Quaternion>(position, rotation)); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null); }
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).m_GameObject : null);
			if (!IsNull(go)) go.transform.root.gameObject.m_DontDestroy = true;
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				else foreach (Component c in go.m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) found.Add(c);
			}
			Array a = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Object[])a;
		}
	}

	public class ScriptableObject : Object
	{
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true, m_Live, m_DontDestroy;
		internal GameObject m_ViewRoot;
		internal string m_Tag = "Untagged";
		public int layer;

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool live)
		{
			m_Name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (live) { m_Live = true; Engine.s_Objects.Add(this); }
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return m_ActiveSelf && ((object)m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool parentActive = (object)m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy;
			m_ActiveSelf = value;
			if (m_Live && parentActive && !m_Destroyed) { if (value) Engine.Activate(this); else Engine.Deactivate(this); }
		}

		public Component AddComponent(Type t)
		{
			if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract) throw new ArgumentException("AddComponent asking for invalid type " + t);
			if (typeof(Transform).IsAssignableFrom(t)) return m_Transform;
			foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			Component c = (Component)Activator.CreateInstance(t, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (m_Live && activeInHierarchy) Engine.ComponentActivated(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type t) { foreach (Component c in m_Components) if (t.IsInstanceOfType(c) && !c.m_Destroyed) return c; return null; }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { List<T> l = new List<T>(); Collect(typeof(T), false, true, l); return l.ToArray(); }
		public Component GetComponentInChildren(Type t)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(t);
			if (c != null) return c;
			foreach (Transform ch in m_Transform.m_Children) { c = ch.m_GameObject.GetComponentInChildren(t); if (c != null) return c; }
			return null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> l = new List<T>(); Collect(typeof(T), true, includeInactive, l); return l.ToArray(); }
		void Collect<T>(Type t, bool children, bool includeInactive, List<T> into)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_Components) if (t.IsInstanceOfType(c) && !c.m_Destroyed) into.Add((T)(object)c);
			if (children) foreach (Transform ch in m_Transform.m_Children) ch.m_GameObject.Collect(t, true, includeInactive, into);
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, method, value) && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (go.m_Name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
				Transform t = go.m_Transform;
				int i = parts.Length - 2;
				for (; i >= 0; i--) { t = t.m_Parent; if ((object)t == null || t.m_GameObject.m_Name != parts[i]) break; }
				if (i < 0 && (name[0] != '/' || (object)t.m_Parent == null)) return go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { GameObject[] a = FindGameObjectsWithTag(tag); return a.Length > 0 ? a[0] : null; }
		/// <summary>
		/// Any tag string is accepted here: one that no live, active object carries gives an empty
		/// array, and then null from FindGameObjectWithTag and FindWithTag. Unity instead throws
		/// when the tag is not defined in the tag manager.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects()) if (go.m_Tag == tag && go.activeInHierarchy) l.Add(go);
			return l.ToArray();
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;
		[NonSerialized] internal bool m_Awoken;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.m_Transform; } }
		// Engine hook for built-in components: called when the component starts or stops taking part (active object and enabled).
		internal virtual void EngineEnable(bool on) { }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

		public Animation animation { get { return m_GameObject.animation; } }
		public Camera camera { get { return m_GameObject.camera; } }
		public GUIText guiText { get { return m_GameObject.guiText; } }
		public Renderer renderer { get { return m_GameObject.renderer; } }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if ((object)m_GameObject != null && m_GameObject.m_Live && m_Awoken && !m_Destroyed && m_GameObject.activeInHierarchy) Engine.SetEnabled(this, value);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Started;
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition, m_LocalScale = Vector3.one;
		Quaternion m_LocalRotation = Quaternion.identity;

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Matrix4x4 localToWorldMatrix
		{
			get { Matrix4x4 m = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale); return (object)m_Parent == null ? m : m_Parent.localToWorldMatrix * m; }
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}
		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p == m_Parent) return;
			for (Transform t = p; (object)t != null; t = t.m_Parent) if (t == (object)this) { Debug.LogError("Cannot parent a transform to itself or its child"); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool was = m_GameObject.activeInHierarchy;
			if ((object)m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if ((object)p != null) p.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				Vector3 ps = (object)p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(ps.x != 0f ? ws.x / ps.x : 0f, ps.y != 0f ? ws.y / ps.y : 0f, ps.z != 0f ? ws.z / ps.z : 0f);
			}
			bool now = m_GameObject.activeInHierarchy;
			if (m_GameObject.m_Live && was != now) { if (now) Engine.Activate(m_GameObject); else Engine.Deactivate(m_GameObject); }
		}
		internal void AttachRaw(Transform p) { m_Parent = p; p.m_Children.Add(this); }
		internal void CopyLocal(Transform src) { m_LocalPosition = src.m_LocalPosition; m_LocalRotation = src.m_LocalRotation; m_LocalScale = src.m_LocalScale; }
		public Transform root { get { Transform t = this; while ((object)t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int i) { return m_Children[i]; }
		public void DetachChildren() { foreach (Transform c in m_Children.ToArray()) c.parent = null; }
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.m_Children) if (c.m_GameObject.m_Name == part) { next = c; break; }
				if ((object)next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator m_Routine;
		internal MonoBehaviour m_Owner;
		internal object m_Wait;
		internal float m_Until;
		internal int m_Frame;
		internal bool m_Done, m_Dead;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type0, m_Type1, m_Type2;
		/// <summary>
		/// Only the one-type constructor exists, so m_Type1 and m_Type2 always stay null and
		/// AddComponent adds at most one required type per attribute. Unity's RequireComponent also
		/// has constructors taking two or three types.
		/// </summary>
		public RequireComponent(Type t) { m_Type0 = t; }
	}
	/// <summary>
	/// The menu name is dropped, whereas Unity's attribute keeps it as the component's path in the
	/// editor menu.
	/// </summary>
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class RPC : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}

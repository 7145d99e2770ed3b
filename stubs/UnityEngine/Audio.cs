// Stand-in for UnityEngine's sound and animation types (engine not available here): they keep state and play for the clip's length in game time, silently.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Playback advances in Tick, which the frame loop calls for components registered with
	/// Engine.Track. Animator picks its current state from the rules of a text controller rather
	/// than from a state machine asset.
	/// </summary>
	public enum AudioRolloffMode { Linear = 1 }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0 }
	public enum AnimatorCullingMode { AlwaysAnimate = 0 }
	public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }

	public sealed class AudioClip : Object
	{
		public float length { get; set; }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public sealed class AudioSource : Behaviour, IAnimated
	{
		[NonSerialized] bool m_Playing;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float pan { get; set; }
		public float panLevel { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		/// <summary>
		/// Only Linear is defined here, so the default value 0 has no name. In Unity, 0 is
		/// Logarithmic, which is also the default rolloff.
		/// </summary>
		public AudioRolloffMode rolloffMode { get; set; }
		public float time { get; set; }
		public bool isPlaying { get { return m_Playing; } }
		public void Play() { m_Playing = clip != null; time = 0f; Engine.Track(this, true); }
		public void Pause() { m_Playing = false; }
		public void Stop() { m_Playing = false; time = 0f; }
		void IAnimated.Tick(float dt)
		{
			if (!m_Playing || !enabled) return;
			time += dt * pitch;
			float len = clip != null ? clip.length : 0f;
			if (time >= len) { if (loop && len > 0f) time %= len; else Stop(); }
		}
		internal override void EngineEnable(bool on) { Engine.Track(this, on); if (on && playOnAwake && clip != null) Play(); if (!on) m_Playing = false; }
	}

	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	[Serializable]
	public sealed class AnimationState
	{
		internal string m_Name;
		internal AnimationClip m_Clip;
		public string name { get { return m_Name; } set { m_Name = value; } }
		public float length { get { return m_Clip != null ? m_Clip.length : 0f; } }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	/// <summary>View args: `Animation(Login=2.5)` adds a clip "Login" 2.5 s long (the first clip is the default one).</summary>
	public sealed class Animation : Behaviour, IEnumerable, IViewArgs, IAnimated
	{
		List<AnimationState> m_States = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public AnimationState this[string name] { get { return m_States.Find(s => s.m_Name == name); } }
		public void AddClip(AnimationClip c, string newName)
		{
			RemoveClip(newName);
			m_States.Add(new AnimationState { m_Name = newName, m_Clip = c, wrapMode = c.wrapMode });
			if (clip == null) clip = c;
		}
		public void RemoveClip(string name) { m_States.RemoveAll(s => s.m_Name == name); }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.m_Clip : null; }
		public bool isPlaying { get { return m_States.Exists(s => s.enabled); } }
		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { AnimationState s = m_States.Find(x => x.m_Clip == clip && clip != null); return s != null && Play(s.m_Name, mode); }
		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		public bool Play(string name, PlayMode mode)
		{
			AnimationState s = this[name];
			if (s == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState o in m_States) if (o != s) { o.enabled = false; o.time = 0f; }
			s.enabled = true;
			Engine.Track(this, true);
			return true;
		}
		public void Stop() { foreach (AnimationState s in m_States) { s.enabled = false; s.time = 0f; } }
		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }
		public void SetViewArg(string key, string value) { AddClip(new AnimationClip { m_Name = key, length = float.Parse(value, CultureInfo.InvariantCulture) }, key); }
		void IAnimated.Tick(float dt)
		{
			if (!enabled) return;
			foreach (AnimationState s in m_States)
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				if (s.time < s.length) continue;
				WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (w == WrapMode.Loop || w == WrapMode.PingPong) { if (s.length > 0f) s.time %= s.length; }
				else if (w == WrapMode.ClampForever) s.time = s.length;
				else { s.enabled = false; s.time = 0f; }
			}
		}
		internal override void EngineEnable(bool on) { Engine.Track(this, on); if (on && playAutomatically && clip != null) Play(); }
	}

	public struct AnimatorStateInfo
	{
		internal int m_NameHash;
		public int nameHash { get { return m_NameHash; } }
	}

	/// <summary>Keeps parameters and IK settings. Its controller (view arg controller=TEXTASSET, lines "state: condition") picks the
	/// current state each frame after Update: the first state whose condition holds, else the first without one. A condition is
	/// terms joined by &amp;: "param" (true/non-zero), "!param", "param=N", "param&gt;N", "param&lt;N".</summary>
	public sealed class Animator : Behaviour, IViewArgs, IAnimated
	{
		Dictionary<int, object> m_Params = new Dictionary<int, object>();
		string[] m_States = new string[0];
		int m_StateHash;
		public void SetViewArg(string key, string value) { if (key == "controller") m_States = Resources.Load<TextAsset>(value).text.Split('\n'); }
		internal override void EngineEnable(bool on) { Engine.Track(this, on); }
		void IAnimated.Tick(float dt)
		{
			if (!enabled) return;
			string entry = null;
			foreach (string line in m_States)
			{
				string[] w = line.Split(':');
				string name = w[0].Trim();
				if (name.Length == 0 || name.StartsWith("#")) continue;
				if (w.Length < 2 || w[1].Trim().Length == 0) { if (entry == null) entry = name; continue; }
				if (Array.TrueForAll(w[1].Split('&'), Holds)) { entry = name; break; }
			}
			m_StateHash = entry == null ? 0 : StringToHash("Base Layer." + entry);
		}
		bool Holds(string term)
		{
			term = term.Trim();
			int op = term.IndexOfAny(new[] { '=', '>', '<' });
			if (op < 0) return term.StartsWith("!") ? Value(term.Substring(1)) == 0f : Value(term) != 0f;
			float v = Value(term.Substring(0, op).Trim()), n = float.Parse(term.Substring(op + 1), CultureInfo.InvariantCulture);
			return term[op] == '=' ? v == n : term[op] == '>' ? v > n : v < n;
		}
		float Value(string name)
		{
			object v;
			if (!m_Params.TryGetValue(StringToHash(name), out v)) return 0f;
			return v is bool ? ((bool)v ? 1f : 0f) : Convert.ToSingle(v);
		}
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (char ch in name ?? "") { crc ^= (byte)ch; for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1)); }
			return (int)~crc;
		}
		public void SetBool(string name, bool v) { m_Params[StringToHash(name)] = v; }
		public void SetBool(int id, bool v) { m_Params[id] = v; }
		public void SetFloat(int id, float v) { m_Params[id] = v; }
		public void SetInteger(int id, int v) { m_Params[id] = v; }
		/// <summary>
		/// The layer argument is ignored, so every layer reports the one state picked in Tick. In
		/// Unity, each layer has its own current state.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { m_NameHash = m_StateHash }; }
		/// <summary>
		/// These IK and look-at setters ignore their arguments, so nothing is stored or applied. In
		/// Unity they set goals that the IK pass uses, normally from OnAnimatorIK.
		/// </summary>
		public void SetIKPosition(AvatarIKGoal goal, Vector3 v) { }
		public void SetIKPositionWeight(AvatarIKGoal goal, float w) { }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion q) { }
		public void SetIKRotationWeight(AvatarIKGoal goal, float w) { }
		public void SetLookAtPosition(Vector3 v) { }
		public void SetLookAtWeight(float w) { }
	}
}

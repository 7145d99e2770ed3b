// Stand-in for UnityEngine's rendering types (engine not available here): cameras with projection math, renderers, materials, textures, meshes, particles, GL, Screen; they keep state and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Depth = 3 }
	public enum TextureWrapMode { Clamp = 1 }
	public enum TextureFormat { ARGB32 = 5 }
	public enum TextAnchor { MiddleCenter = 4 }

	public static class Screen
	{
		/// <summary>
		/// The screen is fixed at 800 by 480 pixels and never changes, unlike Unity, which reports
		/// the current display or window size. Camera.pixelRect, pixelWidth, pixelHeight and the
		/// default aspect all follow these numbers.
		/// </summary>
		static int s_Width = 800, s_Height = 480;
		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class QualitySettings
	{
		/// <summary>
		/// Does nothing, whereas Unity switches to the given quality level.
		/// </summary>
		public static void SetQualityLevel(int index) { }
	}

	public class Texture : Object
	{
		internal int m_Width, m_Height;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public TextureWrapMode wrapMode { get; set; }
		public float mipMapBias { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		byte[] m_Bytes = new byte[0];
		public TextureFormat format { get; private set; }
		Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { m_Width = width; m_Height = height; this.format = format; }
		/// <summary>Keeps the bytes; reads the size of a PNG or JPEG.</summary>
		public bool LoadImage(byte[] data)
		{
			m_Bytes = data ?? new byte[0];
			byte[] b = m_Bytes;
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
			{
				m_Width = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
				m_Height = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
				return true;
			}
			if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
			{
				for (int i = 2; i + 9 < b.Length && b[i] == 0xFF;)
				{
					int marker = b[i + 1], len = (b[i + 2] << 8) | b[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						m_Height = (b[i + 5] << 8) | b[i + 6];
						m_Width = (b[i + 7] << 8) | b[i + 8];
						return true;
					}
					i += 2 + len;
				}
				return true;
			}
			m_Width = m_Height = 8;
			return false;
		}
		/// <summary>
		/// Gives back a copy of whatever bytes LoadImage kept, so JPEG data stays JPEG and a
		/// texture that never loaded anything gives an empty array. Unity instead encodes the
		/// texture's pixels as PNG.
		/// </summary>
		public byte[] EncodeToPNG() { return (byte[])m_Bytes.Clone(); }
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		Shader() { }
		/// <summary>
		/// Every shader reports queue 2000, whereas Unity gives the queue declared in the shader.
		/// </summary>
		public int renderQueue { get { return 2000; } }
		public static Shader Find(string name)
		{
			Shader s;
			// Any name, even an unknown one or null, yields a shader, made once and then cached
			// per name. Unity returns null when no shader has that name.
			if (!s_Shaders.TryGetValue(name ?? "", out s) || s == null) s_Shaders[name ?? ""] = s = new Shader { m_Name = name };
			return s;
		}
	}

	public class Material : Object
	{
		Dictionary<string, object> m_Props = new Dictionary<string, object>();
		int m_RenderQueue = -1;
		Material() : this(Shader.Find("Diffuse")) { }
		public Material(Shader shader) { this.shader = shader; m_Name = ""; }
		public Material(Material source) { CopyPropertiesFromMaterial(source); shader = source.shader; m_RenderQueue = source.m_RenderQueue; m_Name = source.m_Name; }
		public Material(string contents) : this(Shader.Find(contents)) { }
		public Shader shader { get; set; }
		public int renderQueue { get { return m_RenderQueue >= 0 ? m_RenderQueue : (shader != null ? shader.renderQueue : 2000); } set { m_RenderQueue = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		T Get<T>(string key, T def) { object o; return m_Props.TryGetValue(key, out o) ? (T)o : def; }
		public void SetColor(string name, Color c) { m_Props[name] = c; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetTexture(string name, Texture t) { m_Props[name] = t; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTextureOffset(string name, Vector2 v) { m_Props[name + "_ST_o"] = v; }
		public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_o", Vector2.zero); }
		public void SetTextureScale(string name, Vector2 v) { m_Props[name + "_ST_s"] = v; }
		public Vector2 GetTextureScale(string name) { return Get(name + "_ST_s", Vector2.one); }
		/// <summary>
		/// Always reports success and sets up nothing, whereas Unity activates that pass for the GL
		/// drawing that follows.
		/// </summary>
		public bool SetPass(int pass) { return true; }
		public void CopyPropertiesFromMaterial(Material m) { m_Props = new Dictionary<string, object>(m.m_Props); }
		internal override Object CloneObject() { Material m = (Material)base.CloneObject(); m.m_Props = new Dictionary<string, object>(m_Props); return m; }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public int[] triangles { get; set; } = new int[0];
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;
		public Mesh mesh { get { if ((object)m_Mesh == null) m_Mesh = new Mesh(); return m_Mesh; } set { m_Mesh = value; } }
	}

	public class Renderer : Component
	{
		[SerializeField] Material[] m_Materials = new Material[0];
		[NonSerialized] bool m_Instanced;
		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		void Instance()
		{
			if (m_Instanced) return;
			m_Instanced = true;
			if (m_Materials.Length == 0) m_Materials = new[] { new Material(Shader.Find("Diffuse")) };
			for (int i = 0; i < m_Materials.Length; i++) if ((object)m_Materials[i] != null) { Material m = new Material(m_Materials[i]); m.m_Name = m_Materials[i].m_Name + " (Instance)"; m_Materials[i] = m; }
		}
		public Material material { get { Instance(); return m_Materials[0]; } set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Instanced = true; } }
		public Material[] materials { get { Instance(); return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); m_Instanced = true; } }
	}
	public sealed class MeshRenderer : Renderer { }
	public sealed class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}
	public sealed class ParticleRenderer : Renderer { public float maxParticleSize { get; set; } = 0.25f; }

	public sealed class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
		public float minSize { get; set; } = 0.1f;
		public float maxSize { get; set; } = 0.1f;
		public Vector3 worldVelocity { get; set; }
		public Vector3 localVelocity { get; set; }
		public Vector3 rndVelocity { get; set; }
	}

	public sealed class ParticleSystem : Component
	{
	}

	public sealed class Light : Behaviour
	{
	}

	public sealed class Camera : Behaviour
	{
		static readonly List<Camera> s_All = new List<Camera>();
		Matrix4x4? m_Projection, m_WorldToCamera;
		float m_Aspect = -1f;
		public float fieldOfView { get; set; } = 60f;
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public float aspect { get { return m_Aspect > 0f ? m_Aspect : (pixelHeight > 0f ? pixelWidth / pixelHeight : 1f); } set { m_Aspect = value; } }
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_Projection.HasValue) return m_Projection.Value;
				float s = orthographicSize, a = aspect;
				return orthographic ? Matrix4x4.Ortho(-s * a, s * a, -s, s, nearClipPlane, farClipPlane) : Matrix4x4.Perspective(fieldOfView, a, nearClipPlane, farClipPlane);
			}
			set { m_Projection = value; }
		}
		public Matrix4x4 worldToCameraMatrix
		{
			get { return m_WorldToCamera ?? Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1f, 1f, -1f)).inverse; }
			set { m_WorldToCamera = value; }
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 v = worldToCameraMatrix.MultiplyPoint(p);
			Vector4 c = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
			float w = c.w != 0f ? c.w : 1f;
			return new Vector3(c.x / w * 0.5f + 0.5f, c.y / w * 0.5f + 0.5f, -v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Matrix4x4 proj = projectionMatrix;
			Vector4 c = proj * new Vector4(0f, 0f, -p.z, 1f);
			float ndcZ = c.w != 0f ? c.z / c.w : c.z;
			return (proj * worldToCameraMatrix).inverse.MultiplyPoint(new Vector3(p.x * 2f - 1f, p.y * 2f - 1f, ndcZ));
		}
		public Vector3 ViewportToScreenPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }

		internal override void EngineEnable(bool on)
		{
			s_All.Remove(this);
			if (!on) return;
			int i = 0;
			while (i < s_All.Count && s_All[i].depth <= depth) i++;
			s_All.Insert(i, this);
		}
		internal static void Reset() { s_All.Clear(); }
	}

	public class Collider : Component
	{
	}
	public sealed class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
	}
	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public sealed class Font : Object
	{
		public Material material { get; set; }
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	public static class GL
	{
		public const int LINES = 1, TRIANGLES = 4, QUADS = 7;
		/// <summary>
		/// Every GL call here does nothing and draws nothing, unlike Unity's immediate-mode
		/// drawing.
		/// </summary>
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Color(UnityEngine.Color c) { }
	}
}

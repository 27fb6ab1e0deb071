// Stand-in for the Unity engine (not the engine itself): renderers, meshes, materials, textures, particles, scene render settings and Resources.
using System;

namespace UnityEngine {
	public class Renderer : Component {
		Material[] m_Materials = new Material[0];
		public bool enabled = true;
		// The array is copied both ways, as in the engine.
		public Material[] sharedMaterials {
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}
		public Material sharedMaterial {
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set {
				if(m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }
	public class LineRenderer : Renderer {
		// Host-facing: the line's points.
		public Vector3[] positions = new Vector3[0];
		public void SetVertexCount(int count) { Array.Resize(ref positions, Math.Max(0, count)); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class MeshFilter : Component {
		Mesh m_Mesh;
		bool m_Own;
		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Own = false; } }
		// Reading mesh gives this filter its own copy of a shared mesh (a new empty one when there is none).
		public Mesh mesh {
			get {
				if(!m_Own) { m_Mesh = m_Mesh == null ? new Mesh() : m_Mesh.Copy(); m_Own = true; }
				return m_Mesh;
			}
		}
		internal override void OnCloned(Component original) { m_Own = false; }
	}

	// Geometry buffers; the getters return copies, as in the engine.
	public class Mesh : Object {
		Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		int[] m_Triangles = new int[0];
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Dup(value); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = Dup(value); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = Dup(value); } }
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = Dup(value); } }
		public void Clear() {
			m_Vertices = new Vector3[0]; m_Normals = new Vector3[0];
			m_Uv = new Vector2[0]; m_Triangles = new int[0];
		}
		static T[] Dup<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
		internal Mesh Copy() {
			return new Mesh { name = name + " Instance", m_Vertices = m_Vertices, m_Normals = m_Normals, m_Uv = m_Uv, m_Triangles = m_Triangles };
		}
	}

	public class Shader : Object {
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object {
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Material(Shader shader) { this.shader = shader; }
	}

	// The host sets the size.
	public class Texture : Object {
		public int width { get; set; }
		public int height { get; set; }
	}
	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class TextAsset : Object {
		public string text { get; }
		public TextAsset(string text = "") { this.text = text; }
	}

	// Timing and counters only: no particles are simulated.
	public class ParticleSystem : Component {
		public float duration = 1f;
		public bool loop = true;
		// Host-facing: particles emitted through Emit.
		public int emitted;
		bool m_Playing;
		float m_Time, m_SinceEmit = float.PositiveInfinity;

		public bool isPlaying { get { return m_Playing; } }
		// Play and Stop reach the systems below too, as in the engine.
		public void Play() {
			foreach(ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
				if(!p.m_Playing) { p.m_Playing = true; p.m_Time = 0f; }
		}
		public void Stop() { foreach(ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.m_Playing = false; }
		public void Emit(int count) {
			emitted += count;
			m_SinceEmit = 0f;
		}
		// Alive while playing, or for duration after an Emit.
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren) {
			if(!withChildren) return m_Playing || m_SinceEmit < duration;
			foreach(ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if(p.IsAlive(false)) return true;
			return false;
		}
		internal override void EngineTick(float dt) {
			m_SinceEmit += dt;
			if(!m_Playing) return;
			m_Time += dt;
			if(!loop && m_Time >= duration) m_Playing = false;
		}
	}

	public class LightmapData {
		public Texture2D lightmapFar, lightmapNear;
	}
	public static class LightmapSettings {
		public static LightmapData[] lightmaps = new LightmapData[0];
		internal static void ResetState() { lightmaps = new LightmapData[0]; }
	}

	public enum FogMode { ExponentialSquared }
	public static class RenderSettings {
		public static bool fog;
		public static FogMode fogMode;
		public static Color fogColor, ambientLight;
		public static float fogDensity, fogStartDistance, fogEndDistance, haloStrength, flareStrength;
		public static Material skybox;
		static RenderSettings() { ResetState(); }
		internal static void ResetState() {
			fog = false; fogMode = FogMode.ExponentialSquared;
			fogColor = Color.gray; ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			fogDensity = 0.01f; fogStartDistance = 0f; fogEndDistance = 300f;
			haloStrength = 0.5f; flareStrength = 1f; skybox = null;
		}
	}

	// There is no art: every load gives a blank 64x64 texture named after the last part of the path.
	public static class Resources {
		public static Object Load(string path) {
			string name = path.Substring(path.LastIndexOf('/') + 1);
			return new Texture2D(64, 64) { name = name };
		}
		public static void UnloadAsset(Object assetToUnload) { }
	}
}

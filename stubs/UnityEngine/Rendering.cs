// Stand-in for the Unity 4 engine, not Unity: rendering objects keep what is set on them and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureWrapMode { Clamp = 1 }
	public enum TextureFormat { ARGB32 = 5 }

	public partial class Shader : Object
	{
		static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();
		/// Any shader name is known here (nothing is drawn); the same name gives the same shader.
		public static Shader Find(string name)
		{
			Shader s;
			lock (_shaders)
			{
				// Unity's Shader.Find gives null for a shader it does not know; here an unknown
				// name makes a new shader and keeps it.
				if (!_shaders.TryGetValue(name, out s)) { s = new Shader(); s.name = name; _shaders[name] = s; }
			}
			return s;
		}
	}

	public partial class Material : Object
	{
		Dictionary<string, object> _properties = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; name = ""; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			_properties = new Dictionary<string, object>(source._properties);
		}
		internal override Object CloneAsset()
		{
			Material m = (Material)base.CloneAsset();
			m._properties = new Dictionary<string, object>(_properties);
			return m;
		}

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return Get<Vector2>("_MainTex_Offset", Vector2.zero); } set { _properties["_MainTex_Offset"] = value; } }
		public void SetColor(string propertyName, Color color) { _properties[propertyName] = color; }
		public Color GetColor(string propertyName) { return Get<Color>(propertyName, Color.white); }
		public void SetVector(string propertyName, Vector4 vector) { _properties[propertyName] = (Color)vector; }
		public Vector4 GetVector(string propertyName) { return Get<Color>(propertyName, Color.clear); }
		public void SetTexture(string propertyName, Texture texture) { _properties[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		/// The common properties every shader here has, and any property set on the material.
		public bool HasProperty(string propertyName)
		{
			return propertyName == "_Color" || propertyName == "_MainTex" || _properties.ContainsKey(propertyName);
		}
		T Get<T>(string propertyName, T fallback)
		{
			object v;
			return _properties.TryGetValue(propertyName, out v) && v is T ? (T)v : fallback;
		}
	}

	public partial class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public sealed partial class Texture2D : Texture
	{
		Color[] _pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		/// <summary>
		/// The mipmap flag is ignored here and no mip levels exist; in Unity, true gives the
		/// texture a mip chain.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			name = "";
		}
		internal override Object CloneAsset()
		{
			Texture2D t = (Texture2D)base.CloneAsset();
			if (_pixels != null) t._pixels = (Color[])_pixels.Clone();
			return t;
		}
		public TextureFormat format { get; private set; }
		Color[] Pixels { get { return _pixels ?? (_pixels = new Color[Math.Max(0, width * height)]); } }
		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color;
		}
		/// <summary>
		/// Both Apply calls do nothing here; Unity uploads the pixels set since the last Apply to
		/// the graphics card.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		/// Reads the active render target; nothing is drawn, so the pixels read are clear.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.clear);
			}
		}
	}

	public sealed partial class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			name = "";
		}
		public int depth { get; set; }
		/// <summary>
		/// Setting active here only stores the texture; in Unity it changes the render target that
		/// ReadPixels reads from.
		/// </summary>
		public static RenderTexture active { get; set; }
	}

	public sealed partial class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
		Vector2[] _uv = new Vector2[0], _uv2 = new Vector2[0];
		Color[] _colors = new Color[0];
		int[] _triangles = new int[0];

		public Mesh() { name = ""; }

		public Vector3[] vertices { get { return Copy(_vertices); } set { _vertices = Copy(value); } }
		public Vector3[] normals { get { return Copy(_normals); } set { _normals = Copy(value); } }
		public Vector2[] uv { get { return Copy(_uv); } set { _uv = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(_uv2); } set { _uv2 = Copy(value); } }
		public Color[] colors { get { return Copy(_colors); } set { _colors = Copy(value); } }
		/// <summary>
		/// No check is made that each index is below vertexCount or that the count is a multiple of
		/// three; Unity rejects such a triangle list with an error.
		/// </summary>
		public int[] triangles { get { return Copy(_triangles); } set { _triangles = Copy(value); } }
		public int vertexCount { get { return _vertices.Length; } }
		public Bounds bounds { get; set; }
		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public void Clear()
		{
			_vertices = new Vector3[0];
			_normals = new Vector3[0];
			_uv = new Vector2[0];
			_uv2 = new Vector2[0];
			_colors = new Color[0];
			_triangles = new int[0];
			bounds = new Bounds();
		}
		public void RecalculateBounds()
		{
			if (_vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(_vertices[0], Vector3.zero);
			foreach (Vector3 v in _vertices) b.Encapsulate(v);
			bounds = b;
		}
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[_vertices.Length];
			for (int i = 0; i + 2 < _triangles.Length; i += 3)
			{
				int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
				Vector3 face = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
				n[a] += face;
				n[b] += face;
				n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			_normals = n;
		}
		/// Joins the meshes into this one, each carried through its matrix.
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> v = new List<Vector3>();
			List<Vector2> uv = new List<Vector2>(), uv2 = new List<Vector2>();
			List<Color> col = new List<Color>();
			List<int> tri = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				Mesh m = ci.mesh;
				int start = v.Count;
				foreach (Vector3 p in m._vertices) v.Add(ci.transform.MultiplyPoint3x4(p));
				uv.AddRange(Fill(m._uv, m._vertices.Length));
				uv2.AddRange(Fill(m._uv2, m._vertices.Length));
				col.AddRange(m._colors.Length == m._vertices.Length ? m._colors : Fill(new Color[0], m._vertices.Length, Color.white));
				foreach (int t in m._triangles) tri.Add(start + t);
			}
			// Normals are not combined: Clear empties them and they stay empty, where Unity's
			// CombineMeshes carries each mesh's normals through its matrix too, so call
			// RecalculateNormals afterward if they are needed.
			Clear();
			_vertices = v.ToArray();
			_uv = uv.ToArray();
			_uv2 = uv2.ToArray();
			_colors = col.ToArray();
			_triangles = tri.ToArray();
			RecalculateBounds();
		}
		static T[] Fill<T>(T[] a, int n, T fill = default(T))
		{
			if (a.Length == n) return a;
			T[] r = new T[n];
			for (int i = 0; i < n; i++) r[i] = i < a.Length ? a[i] : fill;
			return r;
		}
	}

	public partial struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public sealed partial class MeshFilter : Component
	{
		Mesh _mesh;
		bool _instanced;
		/// The filter's own copy of the shared mesh, made on first use (as Unity does).
		public Mesh mesh
		{
			get
			{
				if (_mesh != null && !_instanced)
				{
					Mesh copy = (Mesh)_mesh.CloneAsset();
					copy.name = _mesh.name + " Instance";
					_mesh = copy;
					_instanced = true;
				}
				else if (_mesh == null)
				{
					_mesh = new Mesh();
					_instanced = true;
				}
				return _mesh;
			}
			set { _mesh = value; _instanced = true; }
		}
		public Mesh sharedMesh { get { return _mesh; } set { _mesh = value; _instanced = false; } }
	}

	public partial class Renderer : Component
	{
		Material[] _materials = new Material[0];
		bool _instanced;
		bool _enabled = true;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public Material sharedMaterial
		{
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set { _materials = value == null ? new Material[0] : new[] { value }; _instanced = false; }
		}
		public Material[] sharedMaterials { get { return (Material[])_materials.Clone(); } set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); _instanced = false; } }
		/// The renderer's own copies of its materials, made on first use (as Unity does).
		public Material[] materials
		{
			get
			{
				if (!_instanced)
				{
					for (int i = 0; i < _materials.Length; i++)
					{
						if (_materials[i] == null) continue;
						Material m = new Material(_materials[i]);
						m.name = _materials[i].name + " (Instance)";
						_materials[i] = m;
					}
					_instanced = true;
				}
				return (Material[])_materials.Clone();
			}
			set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); _instanced = true; }
		}
		public Material material
		{
			get
			{
				Material[] m = materials;
				return m.Length > 0 ? m[0] : null;
			}
			set { materials = new[] { value }; }
		}
		/// The mesh's box carried into the world, or the unit box of the transform.
		public Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				SkinnedMeshRenderer s = this as SkinnedMeshRenderer;
				Mesh m = s != null ? s.sharedMesh : f != null ? f.sharedMesh : null;
				return transform.WorldBox(m != null ? m.bounds : new Bounds(Vector3.zero, Vector3.one));
			}
		}
	}

	public partial class MeshRenderer : Renderer { }

	public partial class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		/// The current pose is the mesh as it stands.
		public void BakeMesh(Mesh mesh)
		{
			// No bones are applied here, and the baked mesh is a plain copy of sharedMesh; Unity's
			// BakeMesh skins the vertices by the bones' current pose.
			mesh.Clear();
			if (sharedMesh == null) return;
			mesh.vertices = sharedMesh.vertices;
			mesh.normals = sharedMesh.normals;
			mesh.uv = sharedMesh.uv;
			mesh.uv2 = sharedMesh.uv2;
			mesh.colors = sharedMesh.colors;
			mesh.triangles = sharedMesh.triangles;
			mesh.bounds = sharedMesh.bounds;
		}
	}

	public sealed partial class ParticleSystem : Component
	{
		bool _enableEmission = true;
		public bool enableEmission { get { return _enableEmission; } set { _enableEmission = value; } }
	}

	public sealed partial class LightmapData
	{
		public Texture2D lightmapFar { get; set; }
	}

	public sealed partial class LightmapSettings
	{
		public static LightmapData[] lightmaps { get; set; }
	}

	public sealed partial class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public partial class GUI
	{
		static Color _color = Color.white;
		public static Color color { get { return _color; } set { _color = value; } }
		public static int depth { get; set; }
		public static void Label(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }
		/// Nothing is drawn or clicked: the button is never pressed.
		public static bool Button(Rect position, string text) { return false; }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
		internal static void Reset() { _color = Color.white; depth = 0; }
	}
}

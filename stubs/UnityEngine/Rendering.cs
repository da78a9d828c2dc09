// Stands in for the Unity engine: renderers, meshes, materials, shaders and textures as plain data (no drawing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool _enabled = true;
		Material[] _materials = new Material[0];
		[NonSerialized]
		bool _instanced;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }

		public Material sharedMaterial
		{
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set { _materials = value == null ? new Material[0] : new[] { value }; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])_materials.Clone(); }
		}

		// As in Unity, reading material gives this renderer its own copies of its materials.
		public Material material
		{
			get
			{
				Instance();
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				_instanced = true;
			}
		}

		void Instance()
		{
			if (_instanced)
				return;
			_instanced = true;
			for (int i = 0; i < _materials.Length; i++)
				if (_materials[i] != null)
				{
					_materials[i] = new Material(_materials[i]);
					_materials[i].name += " (Instance)";
				}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
		Mesh _mesh;

		public Mesh sharedMesh { get { return _mesh; } }
		public Mesh mesh { set { _mesh = value; } }
	}

	// One submesh.
	public sealed class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		int[] _triangles = new int[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])_vertices.Clone(); }
			set { _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Bounds bounds { get; set; }

		public int subMeshCount { get { return 1; } }

		public int[] triangles
		{
			set
			{
				_triangles = value == null ? new int[0] : (int[])value.Clone();
				RecalculateBounds();
			}
		}

		public int[] GetTriangles(int submesh)
		{
			return (int[])_triangles.Clone();
		}

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(_vertices[0], Vector3.zero);
			foreach (Vector3 v in _vertices)
				b.Encapsulate(v);
			bounds = b;
		}
	}

	public class Material : Object
	{
		public Material(Shader shader)
		{
			name = shader == null ? "" : shader.name;
		}

		public Material(Material source)
		{
			name = source.name;
			renderQueue = source.renderQueue;
			color = source.color;
			mainTexture = source.mainTexture;
		}

		public int renderQueue { get; set; } = 2000;
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			Shader s;
			if (!_shaders.TryGetValue(name, out s))
			{
				s = new Shader();
				s.name = name;
				_shaders[name] = s;
			}
			return s;
		}
	}

	public class Texture : Object
	{
		internal int _width;
		internal int _height;

		public int width { get { return _width; } }
		public int height { get { return _height; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		Color[] _pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			_width = width;
			_height = height;
		}

		internal override void AfterClone()
		{
			if (_pixels != null)
				_pixels = (Color[])_pixels.Clone();
		}

		Color[] Pixels
		{
			get { return _pixels ?? (_pixels = new Color[_width * _height]); }
		}

		public void SetPixel(int x, int y, Color color)
		{
			// A pixel outside the texture is dropped here; Unity clamps or repeats its coordinates
			// according to the wrap mode.
			if (x >= 0 && y >= 0 && x < _width && y < _height)
				Pixels[y * _width + x] = color;
		}

		public void SetPixels32(Color32[] colors)
		{
			Color[] pixels = Pixels;
			for (int i = 0; i < pixels.Length && i < colors.Length; i++)
				pixels[i] = colors[i];
		}

		/// <summary>
		/// This does nothing, because the pixels only live in memory; Unity uploads them to the
		/// GPU.
		/// </summary>
		public void Apply()
		{
		}

		public void Compress(bool highQuality)
		{
		}

		public bool Resize(int width, int height)
		{
			_width = width;
			_height = height;
			_pixels = null;
			return true;
		}

		// Reads the size from a PNG or JPEG header; the pixels stay blank (nothing is drawn).
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ImageSize(data, out w, out h))
			{
				Resize(8, 8);
				return false;
			}
			Resize(w, h);
			return true;
		}

		internal static bool ImageSize(byte[] d, out int width, out int height)
		{
			width = height = 0;
			if (d == null || d.Length < 24)
				return false;
			if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				width = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
				height = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
				return width > 0 && height > 0;
			}
			if (d[0] != 0xFF || d[1] != 0xD8)
				return false;
			int i = 2;
			while (i + 9 < d.Length)
			{
				if (d[i] != 0xFF)
				{
					i++;
					continue;
				}
				int marker = d[i + 1];
				int length = d[i + 2] << 8 | d[i + 3];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					height = d[i + 5] << 8 | d[i + 6];
					width = d[i + 7] << 8 | d[i + 8];
					return width > 0 && height > 0;
				}
				i += 2 + length;
			}
			return false;
		}
	}

	public enum TextureFormat
	{
		ARGB32 = 5,
		RGB565 = 7
	}

	public enum FilterMode
	{
		Bilinear = 1
	}

	public enum TextureWrapMode
	{
		Clamp = 1
	}
}

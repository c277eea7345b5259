// Stand-in for the Unity engine: renderers, Material, Shader, textures, Sprite (state only, nothing is drawn).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
	public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Shader : Object { }

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	/// <summary>Keeps the encoded image bytes; the size comes from the PNG (or JPEG) header.</summary>
	public class Texture2D : Texture
	{
		[NonSerialized] byte[] data;
		[NonSerialized] Color[] pixels;
		Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// This stub ignores format and mipChain and only stores the size, while Unity creates the
		/// texture in that format, with or without mipmaps.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }

		public bool LoadImage(byte[] bytes)
		{
			if (bytes == null || bytes.Length < 24) return false;
			if (bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
			{
				width = BE(bytes, 16, 4); height = BE(bytes, 20, 4);
			}
			else if (bytes[0] == 0xFF && bytes[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < bytes.Length && bytes[i] == 0xFF && !(bytes[i + 1] >= 0xC0 && bytes[i + 1] <= 0xC3)) i += 2 + BE(bytes, i + 2, 2);
				if (i + 9 >= bytes.Length || bytes[i] != 0xFF) return false;
				height = BE(bytes, i + 5, 2); width = BE(bytes, i + 7, 2);
			}
			else return false;
			data = (byte[])bytes.Clone();
			pixels = null;
			return true;
		}
		static int BE(byte[] b, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = v << 8 | b[at + i]; return v; }

		/// <summary>Pixels set by SetPixels; loaded images aren't decoded (their pixels read as clear).</summary>
		public Color[] GetPixels() => pixels != null ? (Color[])pixels.Clone() : new Color[width * height];
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); data = null; }
		public bool Resize(int width, int height) { this.width = width; this.height = height; data = null; pixels = null; return true; }
		public void Apply() { }

		/// <summary>The loaded PNG bytes, or a PNG of the set pixels (clear when none).</summary>
		public byte[] EncodeToPNG() => data != null && pixels == null && data[0] == 0x89 ? (byte[])data.Clone() : Png(width, height, pixels);
		/// <summary>The loaded bytes, or a PNG as above (nothing is re-encoded).</summary>
		public byte[] EncodeToJPG() => data != null ? (byte[])data.Clone() : Png(width, height, pixels);

		static byte[] Png(int w, int h, Color[] px)
		{
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				var row = new byte[1 + w * 4];
				for (int y = h - 1; y >= 0; y--)
				{
					for (int x = 0; px != null && x < w; x++) { Color32 c = px[y * w + x]; row[1 + x * 4] = c.r; row[2 + x * 4] = c.g; row[3 + x * 4] = c.b; row[4 + x * 4] = c.a; }
					z.Write(row, 0, row.Length);
				}
			}
			var o = new MemoryStream();
			o.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			Chunk(o, "IHDR", new byte[] { (byte)(w >> 24), (byte)(w >> 16), (byte)(w >> 8), (byte)w, (byte)(h >> 24), (byte)(h >> 16), (byte)(h >> 8), (byte)h, 8, 6, 0, 0, 0 });
			Chunk(o, "IDAT", raw.ToArray());
			Chunk(o, "IEND", new byte[0]);
			return o.ToArray();
		}
		static void Chunk(Stream o, string type, byte[] d)
		{
			var t = System.Text.Encoding.ASCII.GetBytes(type);
			uint crc = 0xFFFFFFFF;
			foreach (var b in Concat(t, d)) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			crc = ~crc;
			o.Write(new[] { (byte)(d.Length >> 24), (byte)(d.Length >> 16), (byte)(d.Length >> 8), (byte)d.Length });
			o.Write(t); o.Write(d);
			o.Write(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
		}
		static byte[] Concat(byte[] a, byte[] b) { var r = new byte[a.Length + b.Length]; a.CopyTo(r, 0); b.CopyTo(r, a.Length); return r; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		/// <summary>
		/// This stub ignores rect and pivot and keeps only the texture and a name, while Unity
		/// builds the sprite from that region of the texture around that pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture?.name ?? "" };
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		/// <summary>
		/// This stub keeps sharedMaterials apart from sharedMaterial, so setting one leaves the
		/// other unchanged, while in Unity sharedMaterial is the first element of sharedMaterials.
		/// </summary>
		public Material[] sharedMaterials = new Material[0];
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public bool receiveShadows = true;
		/// <summary>The renderer's own material (made on first use from the shared one).</summary>
		public Material material
		{
			get
			{
				if (!own && sharedMaterial != null) sharedMaterial = new Material { shader = sharedMaterial.shader, color = sharedMaterial.color, mainTexture = sharedMaterial.mainTexture, mainTextureOffset = sharedMaterial.mainTextureOffset, name = sharedMaterial.name + " (Instance)" };
				own = true;
				return sharedMaterial ??= new Material { name = "Default-Material (Instance)" };
			}
			set { sharedMaterial = value; own = false; }
		}
		[NonSerialized] bool own;
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public SkinQuality quality;
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
	public class TrailRenderer : Renderer { }
}

// Stand-in for UnityEngine's scene components and assets: Texture2D (PNG sizes, real PNG encoding), Material, Shader,
// Renderer, TextMesh, Camera (orthographic), Collider/BoxCollider, Physics.Raycast, LayerMask, AudioSource/AudioClip.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }
		byte[] png;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
		}
		internal override Object CloneAsset()
		{
			return new Texture2D(width, height, format, false) { png = png, name = name + "(Clone)" };
		}
		/// <summary>
		/// Only PNG data is recognised here, while Unity also loads JPG; the bytes are kept as they
		/// are and no pixels are decoded.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = BigEndian(data, 16); height = BigEndian(data, 20);
				png = data;
				return true;
			}
			width = height = 8; png = null;
			return false;
		}
		static int BigEndian(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }
		/// <summary>
		/// ReadPixels and Apply do nothing in this stub; in Unity ReadPixels copies pixels from the
		/// active render target and Apply uploads changes.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }

		/// <summary>
		/// Unless it holds loaded PNG bytes of its current size, this stub encodes all-zero pixels,
		/// where Unity encodes the texture's real pixels.
		/// </summary>
		public byte[] EncodeToPNG()
		{
			if (png != null && BigEndian(png, 16) == width && BigEndian(png, 20) == height) return (byte[])png.Clone();
			bool alpha = format == TextureFormat.RGBA32;
			return Png(width, height, new byte[(1 + width * (alpha ? 4 : 3)) * height], alpha);
		}
		// A PNG of w x h 8-bit RGB or RGBA pixels from its rows (each a filter byte and the row's bytes); also the game server's.
		internal static byte[] Png(int w, int h, byte[] rows, bool alpha)
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true)) z.Write(rows, 0, rows.Length);
			MemoryStream o = new MemoryStream();
			o.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			PutBigEndian(ihdr, 0, w); PutBigEndian(ihdr, 4, h);
			ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
			Chunk(o, "IHDR", ihdr);
			Chunk(o, "IDAT", raw.ToArray());
			Chunk(o, "IEND", new byte[0]);
			return o.ToArray();
		}
		static void PutBigEndian(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
		static void Chunk(Stream o, string type, byte[] data)
		{
			byte[] b = new byte[data.Length + 12];
			PutBigEndian(b, 0, data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < data.Length + 8; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			PutBigEndian(b, data.Length + 8, (int)~crc);
			o.Write(b, 0, b.Length);
		}
	}

	public class Shader : Object
	{
		static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name gives a shader here, made on first request and reused after; Unity returns null
		/// for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name;
			textures = new Dictionary<string, Texture>(source.textures);
		}
		internal override Object CloneAsset() { return new Material(this) { name = name + "(Clone)" }; }
		public Texture mainTexture { get { Texture t; return textures.TryGetValue("_MainTex", out t) ? t : null; } set { SetTexture("_MainTex", value); } }
		public void SetTexture(string prop, Texture t) { textures[prop] = t; }
	}

	public class Renderer : Component
	{
		[SerializeField] Material m_Material;
		[NonSerialized] bool m_Instanced;
		public Material material
		{
			get
			{
				if (m_Material == null) m_Material = new Material(Shader.Find("Diffuse"));
				else if (!m_Instanced) m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
				m_Instanced = true;
				return m_Material;
			}
			set { m_Material = value; m_Instanced = true; }
		}
	}
	public class MeshRenderer : Renderer { }


	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
	}

	public struct LayerMask
	{
		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask m) { return m.m_Mask; }
		public static implicit operator LayerMask(int v) { return new LayerMask { m_Mask = v }; }
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		/// <summary>
		/// Only enabled BoxColliders are tested in this stub, each box centred on its transform,
		/// and a hit gives only collider and distance; Unity tests every collider type.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			float best = distance;
			foreach (BoxCollider b in Object.FindObjectsOfType(typeof(BoxCollider)))
			{
				if (!b.enabled || (layerMask & (1 << b.gameObject.layer)) == 0) continue;
				Transform t = b.transform;
				// the ray in the box's local space (same parameter t as in world space)
				Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
				float tmin = 0, tmax = best;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float hi = Math.Abs(b.size[i]) / 2, lo = -hi;
					if (Math.Abs(d[i]) < 1e-9f) { miss = o[i] < lo || o[i] > hi; continue; }
					float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
					if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
					tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
					miss = tmin > tmax;
				}
				if (miss || tmin > best || (hit.collider != null && tmin >= hit.distance)) continue;
				hit = new RaycastHit { collider = b, distance = tmin };
				best = tmin;
			}
			return hit.collider != null;
		}
	}

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5;
		public float nearClipPlane = 0.3f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Vector3 local = new Vector3((p.x - 0.5f) * 2 * orthographicSize * aspect, (p.y - 0.5f) * 2 * orthographicSize, p.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		/// <summary>
		/// The ray always follows the orthographic projection here, whatever orthographic holds;
		/// Unity casts a perspective ray when it is false.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		[NonSerialized] bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = clip != null; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		// not in the engine: what the last one-shot was, for the host to see (nothing is heard)
		public AudioClip lastOneShot { get; private set; }
		public int oneShotCount { get; private set; }
		public void PlayOneShot(AudioClip c) { lastOneShot = c; oneShotCount++; }
	}
}

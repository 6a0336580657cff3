// Stand-in for the Unity engine: textures with real pixels, sprites, render textures, materials, webcam. Not Unity: plain code that lets the game's scripts run in a console host.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }
	public enum RenderTextureReadWrite { Default, Linear, sRGB }

	public class UnityException : Exception { public UnityException (string message) : base (message) {} }

	public class Texture : Object {
		internal int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
	}

	// Pixels are kept as the raw bytes of the format, rows bottom-up as in Unity (y = 0 is the bottom row).
	public class Texture2D : Texture {
		byte[] data;
		TextureFormat fmt;
		int bpp, ro, go, bo, ao; // bytes per pixel and channel offsets (ao < 0: no alpha)
		public TextureFormat format { get { return fmt; } }

		public Texture2D (int width, int height) : this (width, height, TextureFormat.RGBA32, true) {}
		/// <summary>
		/// mipChain is ignored and only one level of pixels is kept, unlike Unity, which allocates
		/// a mip chain when it is true.
		/// </summary>
		public Texture2D (int width, int height, TextureFormat format, bool mipChain) { Init (width, height, format); }

		void Init (int width, int height, TextureFormat format) {
			if (width < 0 || height < 0) throw new UnityException ("Texture has invalid size");
			w = width; h = height; fmt = format;
			if (format == TextureFormat.RGB24) { bpp = 3; ro = 0; go = 1; bo = 2; ao = -1; }
			else if (format == TextureFormat.ARGB32) { bpp = 4; ao = 0; ro = 1; go = 2; bo = 3; }
			else { bpp = 4; ro = 0; go = 1; bo = 2; ao = 3; }
			data = new byte[w * h * bpp];
		}

		static Texture2D black;
		public static Texture2D blackTexture { get { return black ?? (black = Filled (new Color32 (0, 0, 0, 0))); } }
		static Texture2D Filled (Color32 c) { var t = new Texture2D (4, 4); t.Fill (c); return t; }
		internal static void ResetBuiltins () { black = null; }
		internal void Fill (Color32 c) { for (int i = 0; i < w * h; i++) Set32 (i, c); }

		internal Color32 Get32 (int i) { i *= bpp; return new Color32 (data[i + ro], data[i + go], data[i + bo], ao < 0 ? (byte)255 : data[i + ao]); }
		internal void Set32 (int i, Color32 c) {
			i *= bpp; data[i + ro] = c.r; data[i + go] = c.g; data[i + bo] = c.b;
			if (ao >= 0) data[i + ao] = c.a;
		}
		int Wrap (int v, int n) { return wrapMode == TextureWrapMode.Clamp ? Mathf.Clamp (v, 0, n - 1) : ((v % n) + n) % n; }

		public Color GetPixel (int x, int y) { return w * h == 0 ? Color.clear : (Color)Get32 (Wrap (y, h) * w + Wrap (x, w)); }
		public void SetPixel (int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) Set32 (y * w + x, color); }
		public Color[] GetPixels (int miplevel = 0) { return GetPixels (0, 0, w, h, miplevel); }
		/// <summary>
		/// miplevel is ignored, so the full-size pixels are always read, where Unity reads the
		/// requested mip level.
		/// </summary>
		public Color[] GetPixels (int x, int y, int blockWidth, int blockHeight, int miplevel = 0) {
			Check (x, y, blockWidth, blockHeight);
			var r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = Get32 ((y + j) * w + x + i);
			return r;
		}
		public void SetPixels (Color[] colors, int miplevel = 0) { SetPixels (0, 0, w, h, colors, miplevel); }
		public void SetPixels (int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel = 0) {
			Check (x, y, blockWidth, blockHeight);
			if (colors == null || colors.Length < blockWidth * blockHeight) throw new UnityException ("SetPixels: array size mismatch");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) Set32 ((y + j) * w + x + i, colors[j * blockWidth + i]);
		}
		void Check (int x, int y, int bw, int bh) {
			if (x < 0 || y < 0 || bw < 0 || bh < 0 || x + bw > w || y + bh > h) throw new UnityException ("Texture rectangle is out of bounds");
		}
		public Color32[] GetPixels32 (int miplevel = 0) {
			var r = new Color32[w * h];
			for (int i = 0; i < r.Length; i++) r[i] = Get32 (i);
			return r;
		}
		public void SetPixels32 (Color32[] colors, int miplevel = 0) {
			if (colors == null || colors.Length < w * h) throw new UnityException ("SetPixels32: array size mismatch");
			for (int i = 0; i < w * h; i++) Set32 (i, colors[i]);
		}
		/// <summary>
		/// Empty here because pixels live only in data and writes take effect at once.
		/// makeNoLongerReadable is ignored too: reads keep working, where Unity would refuse them
		/// after such an Apply.
		/// </summary>
		public void Apply (bool updateMipmaps = true, bool makeNoLongerReadable = false) {}
		public void LoadRawTextureData (byte[] raw) {
			if (raw == null || raw.Length != data.Length) throw new UnityException ("LoadRawTextureData: wrong amount of data provided (" + (raw == null ? 0 : raw.Length) + " bytes, expected " + data.Length + ")");
			Buffer.BlockCopy (raw, 0, data, 0, data.Length);
		}
		public bool Resize (int width, int height) { Init (width, height, fmt); return true; }
		public bool Resize (int width, int height, TextureFormat format, bool hasMipMap) { Init (width, height, format); return true; }

		// Reads from RenderTexture.active, or else from the screen, which is blank (opaque black) here.
		public void ReadPixels (Rect source, int destX, int destY, bool recalculateMipMaps = true) {
			RenderTexture rt = RenderTexture.active;
			int sw = rt != null ? rt.w : Screen.width, sh = rt != null ? rt.h : Screen.height;
			int x0 = (int)source.x, y0 = (int)source.y, bw = (int)source.width, bh = (int)source.height;
			for (int j = 0; j < bh; j++)
				for (int i = 0; i < bw; i++) {
					int sx = x0 + i, sy = y0 + j, dx = destX + i, dy = destY + j;
					if (sx < 0 || sy < 0 || sx >= sw || sy >= sh || dx < 0 || dy < 0 || dx >= w || dy >= h) continue;
					Set32 (dy * w + dx, rt != null ? rt.pixels[sy * sw + sx] : new Color32 (0, 0, 0, 255));
				}
		}

		public byte[] EncodeToPNG () { return Png.Encode (GetPixels32 (), w, h, ao >= 0); }
		public bool LoadImage (byte[] bytes, bool markNonReadable = false) {
			int iw, ih;
			Color32[] px = Png.Decode (bytes, out iw, out ih);
			if (px == null) return false;
			Init (iw, ih, TextureFormat.RGBA32);
			SetPixels32 (px);
			return true;
		}

		internal override Object CloneAsset () {
			var t = new Texture2D (w, h, fmt, false) { name = name, filterMode = filterMode, wrapMode = wrapMode };
			Buffer.BlockCopy (data, 0, t.data, 0, data.Length);
			return t;
		}
	}

	public class RenderTexture : Texture {
		internal Color32[] pixels;
		public int depth;
		public static RenderTexture active;
		/// <summary>
		/// format and readWrite are ignored and pixels are always Color32; depth is only stored.
		/// </summary>
		public RenderTexture (int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default) {
			w = width; h = height; this.depth = depth; pixels = new Color32[w * h];
		}
		public bool Create () { return true; }
		public void DiscardContents () { Array.Clear (pixels); }
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }
		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) {
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2 (pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
		}
	}

	public class Shader : Object {
		/// <summary>
		/// Always returns a new Shader with the given name, even for an unknown name, where Unity
		/// returns null.
		/// </summary>
		public static Shader Find (string name) { return new Shader { name = name }; }
	}

	public class Material : Object {
		Dictionary<string, Texture> textures = new Dictionary<string, Texture> ();
		public Shader shader;
		public Color color = Color.white;
		public Material (Shader shader) { this.shader = shader; }
		public Material (Material source) {
			shader = source.shader; color = source.color; name = source.name;
			textures = new Dictionary<string, Texture> (source.textures);
		}
		public Texture mainTexture { get { return GetTexture ("_MainTex"); } set { SetTexture ("_MainTex", value); } }
		public void SetTexture (string name, Texture value) { textures[name] = value; }
		public Texture GetTexture (string name) { Texture t; return textures.TryGetValue (name, out t) ? t : null; }
	}

	public struct WebCamDevice {
		public string name { get; internal set; }
		public bool isFrontFacing { get; internal set; }
	}

	// One stand-in back camera; its frames are blank (opaque black).
	public class WebCamTexture : Texture {
		public static WebCamDevice[] devices { get { return new[] { new WebCamDevice { name = "Camera 0", isFrontFacing = false } }; } }
		public string deviceName;
		public bool isPlaying { get; private set; }
		public WebCamTexture () : this ("", 0, 0, 0) {}
		public WebCamTexture (string deviceName, int requestedWidth, int requestedHeight, int requestedFPS) {
			this.deviceName = string.IsNullOrEmpty (deviceName) ? devices[0].name : deviceName;
			w = requestedWidth > 0 ? requestedWidth : 640; h = requestedHeight > 0 ? requestedHeight : 480;
		}
		public void Play () { isPlaying = true; }
		public void Pause () { isPlaying = false; }
		public void Stop () { isPlaying = false; }
		public Color[] GetPixels () { var r = new Color[w * h]; Array.Fill (r, Color.black); return r; }
		public Color32[] GetPixels32 () { var r = new Color32[w * h]; Array.Fill (r, new Color32 (0, 0, 0, 255)); return r; }
	}
}

/*
 * Paints onto the nail's renderer by writing RGBA bytes and uploading them. Awake swaps the
 * material's main texture for a blank texture of the same size and allocates every buffer at that
 * size. Brush, pattern, mask and material textures are read into byte arrays by the Read...
 * methods, which must run before the brush, Pattern mode, lock area or material layer is used;
 * drawing with no brush read fails on the null brushAlpha. Each frame, Update turns the pointer's
 * hit on the MeshCollider into pixel stamps, hands each finished stroke to UndoController as one
 * Step, and uploads the buffers when they changed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ixbeZa
{
	public enum BrushProperties { Default, Pattern, Clear }
	public enum DrawMode { CustomBrush }
	public enum CustomBrushSizes { Default }

	/// <summary>
	/// Paints on the nail's quad. pixels and the other buffers hold four bytes per pixel (R, G, B, A),
	/// row by row from the bottom, as LoadRawTextureData reads them.
	/// </summary>
	public class MobilePaint : MonoBehaviour {

		public NailPaintController paintController;
		public UndoController undoController;

		public Texture2D tex;
		public byte[] pixels;
		public byte[] maskPixels;
		public byte[] lockMaskPixels;
		public byte[] paintMaterialPixels;
		public byte[] targetMaterialTexturePixels;
		public Texture2D materialTexture;

		public Texture2D maskTex;
		public Texture2D paintMaterial;
		public Texture2D[] customBrushes;
		public Texture2D[] customPatterns;

		public BrushProperties brushMode;
		public DrawMode drawMode;
		public CustomBrushSizes brushSizeModifier;
		public Color32 paintColor;
		/// <summary>
		/// Transparent black by default; ClearImage and the Clear brush write exactly this value.
		/// </summary>
		public Color32 clearColor = new Color32 (0, 0, 0, 0);
		public int selectedBrush;
		public int brushIndex;
		public int selectedPattern;
		public int colorIndex;
		/// <summary>
		/// -1 means no pattern; a stroke records this only when it was drawn in Pattern mode.
		/// </summary>
		public int patternIndex = -1;

		public bool drawEnabled;
		public bool useAdditiveColors = true;
		public bool useLockArea;
		public bool useMaskImage;
		public bool canDrawOnBlack;
		/// <summary>
		/// Set by every stamp and cleared after Update uploads, so each frame uploads at most once,
		/// however many stamps it made.
		/// </summary>
		public bool textureNeedsUpdate;
		/// <summary>
		/// Set by any Pattern stroke; nothing here sets it back to false.
		/// </summary>
		public bool usedTexture;

		// Mask pixels whose channels all lie within this of the start pixel are filled.
		const int lockThreshold = 128;

		/// <summary>
		/// Only the brush's alpha channel, at the brush texture's own size, row by row from the
		/// bottom like pixels.
		/// </summary>
		byte[] brushAlpha;
		int brushWidth, brushHeight;
		byte[] patternPixels;
		int patternWidth, patternHeight;
		List<Vector2> drawCoordinates;
		/// <summary>
		/// lastX of -1 means no line is in progress, so the next hit starts one without joining it
		/// to an older point.
		/// </summary>
		int lastX = -1, lastY;

		/// <summary>
		/// Only the size of the material's texture is used. Its pixels are replaced by the new
		/// blank texture, which is cleared to clearColor before the first frame.
		/// </summary>
		void Awake () {
			Renderer r = GetComponent<Renderer> ();
			Texture t = r.material.mainTexture;
			tex = new Texture2D (t.width, t.height, TextureFormat.RGBA32, false);
			materialTexture = new Texture2D (t.width, t.height, TextureFormat.RGBA32, false);
			// Four bytes per pixel, e.g. a 256 x 128 texture gives 131072 bytes for each buffer.
			int n = t.width * t.height * 4;
			pixels = new byte[n];
			maskPixels = new byte[n];
			lockMaskPixels = new byte[n];
			paintMaterialPixels = new byte[n];
			targetMaterialTexturePixels = new byte[n];
			r.material.mainTexture = tex;
			ClearImage ();
		}

		// The texture's bytes at w x h, nearest pixel when the sizes differ.
		static byte[] Read (Texture2D t, int w, int h) {
			Color[] c = t.GetPixels ();
			byte[] b = new byte[w * h * 4];
			for (int i = 0; i < w * h; i++) {
				// Output row i / w maps to source row (i / w) * t.height / h, and column i % w to
				// (i % w) * t.width / w, all in integer steps. With an 8-wide source read at width
				// 4, output column 3 reads source column 6.
				Color p = c[i / w * t.height / h * t.width + i % w * t.width / w];
				// The cast truncates, so 1.0 becomes 255 and 0.5 becomes 127.
				b[i * 4] = (byte)(p.r * 255);
				b[i * 4 + 1] = (byte)(p.g * 255);
				b[i * 4 + 2] = (byte)(p.b * 255);
				b[i * 4 + 3] = (byte)(p.a * 255);
			}
			return b;
		}

		public void ReadMaskImage () {
			// Resampled to the paint texture's size, so mask and paint indexes line up pixel for
			// pixel.
			maskPixels = Read (maskTex, tex.width, tex.height);
		}

		// The material's colour goes to the material layer; its alpha waits in paintMaterialPixels
		// until a pixel is painted.
		public void LoadMaterialTexture () {
			paintMaterialPixels = Read (paintMaterial, tex.width, tex.height);
			// Only R, G and B are copied here. The material layer's alpha is filled in Update,
			// from paintMaterialPixels, for painted pixels only.
			for (int i = 0; i < pixels.Length; i += 4)
				System.Array.Copy (paintMaterialPixels, i, targetMaterialTexturePixels, i, 3);
		}

		public void ReadCurrentCustomBrush () {
			Texture2D b = customBrushes[selectedBrush];
			brushWidth = b.width;
			brushHeight = b.height;
			// Read at the brush's own size, so nothing is resampled.
			byte[] p = Read (b, brushWidth, brushHeight);
			brushAlpha = new byte[brushWidth * brushHeight];
			for (int i = 0; i < brushAlpha.Length; i++)
				brushAlpha[i] = p[i * 4 + 3];
		}

		public void ReadCurrentCustomPattern () {
			Texture2D p = customPatterns[selectedPattern];
			patternWidth = p.width;
			patternHeight = p.height;
			patternPixels = Read (p, patternWidth, patternHeight);
		}

		// Reached pixels get 1 at their RGBA index, all others 0.
		public void LockAreaFillWithThresholdMaskOnly (int x, int y) {
			int w = tex.width, h = tex.height;
			// Each fill starts from an empty region; only the last fill's region is kept.
			System.Array.Clear (lockMaskPixels, 0, lockMaskPixels.Length);
			// (x, y) must lie inside the texture, or this index and the stack's first pop are out
			// of range.
			int s = (y * w + x) * 4;
			Stack<int> open = new Stack<int> ();
			open.Push (y * w + x);
			while (open.Count > 0) {
				int p = open.Pop (), i = p * 4;
				// A pixel can be pushed more than once; the mark set below makes any repeat pop a
				// no-op.
				if (lockMaskPixels[i] == 1) continue;
				bool alike = true;
				for (int k = 0; k < 4; k++)
					if (Mathf.Abs (maskPixels[i + k] - maskPixels[s + k]) > lockThreshold) alike = false;
				if (!alike) continue;
				lockMaskPixels[i] = 1;
				// The four pushes skip neighbours past the left, right, bottom and top edges, so
				// the fill never wraps to the next row.
				if (p % w > 0) open.Push (p - 1);
				if (p % w < w - 1) open.Push (p + 1);
				if (p >= w) open.Push (p - w);
				if (p < w * (h - 1)) open.Push (p + w);
			}
		}

		// Stamps the brush centred on (x, y) into pixels only.
		public void DrawCustomBrush2 (int x, int y) {
			// ox and oy are the brush's lower-left corner; a 32-wide brush at x = 5 gives ox =
			// -11.
			int w = tex.width, h = tex.height, ox = x - brushWidth / 2, oy = y - brushHeight / 2;
			int x1 = PaintTools.ClampBrushInt (ox + brushWidth, 0, w), y1 = PaintTools.ClampBrushInt (oy + brushHeight, 0, h);
			for (int py = PaintTools.ClampBrushInt (oy, 0, h); py < y1; py++)
				for (int px = PaintTools.ClampBrushInt (ox, 0, w); px < x1; px++) {
					// The brush index is relative to its corner, e.g. px = 0 with ox = -11 reads
					// brush column 11.
					int a = brushAlpha[(py - oy) * brushWidth + px - ox], i = (py * w + px) * 4;
					// With the lock area on and canDrawOnBlack off, only pixels marked 1 by the
					// last fill can be painted.
					if (a == 0 || (useLockArea && !canDrawOnBlack && lockMaskPixels[i] != 1)) continue;
					Color32 c = brushMode == BrushProperties.Clear ? clearColor : paintColor;
					if (brushMode == BrushProperties.Pattern) {
						// The pattern tiles from the texture's origin, so it stays fixed on the
						// nail however the brush moves.
						int j = (py % patternHeight * patternWidth + px % patternWidth) * 4;
						c = new Color32 (patternPixels[j], patternPixels[j + 1], patternPixels[j + 2], patternPixels[j + 3]);
					}
					// Erasing ignores the brush's alpha strength: every pixel under a non-zero
					// brush pixel becomes clearColor.
					if (brushMode == BrushProperties.Clear) {
						Put (i, c.r, c.g, c.b, c.a);
						continue;
					}
					// The brush alpha is scaled by the colour's alpha, e.g. 200 * 128 / 255 gives
					// 100.
					a = a * c.a / 255;
					if (useAdditiveColors) {
						// Source over what is there, weighted by the brush alpha.
						int d = pixels[i + 3] * (255 - a) / 255, o = a + d;
						if (o > 0)
							Put (i, (c.r * a + pixels[i] * d) / o, (c.g * a + pixels[i + 1] * d) / o, (c.b * a + pixels[i + 2] * d) / o, o);
					} else
						Put (i, c.r, c.g, c.b, Mathf.Max (a, pixels[i + 3]));
				}
		}

		void Put (int i, int r, int g, int b, int a) {
			pixels[i] = (byte)r;
			pixels[i + 1] = (byte)g;
			pixels[i + 2] = (byte)b;
			pixels[i + 3] = (byte)a;
		}

		public void ClearImage () {
			for (int i = 0; i < pixels.Length; i += 4)
				Put (i, clearColor.r, clearColor.g, clearColor.b, clearColor.a);
			// The material layer is left as it is; only the paint texture is uploaded.
			tex.LoadRawTextureData (pixels);
			tex.Apply (false);
		}

		void Stamp (int x, int y) {
			DrawCustomBrush2 (x, y);
			// Coordinates are kept so UndoController can replay the stroke.
			drawCoordinates.Add (new Vector2 (x, y));
			textureNeedsUpdate = true;
		}

		void Update () {
			MeshCollider mc = GetComponent<MeshCollider> ();
			RaycastHit hit;
			// Only a ray that hits this object's own MeshCollider paints; a hit on any other
			// collider ends the line as if nothing was touched.
			if (drawEnabled && Input.GetMouseButton (0) && mc.enabled && Physics.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit) && hit.collider == mc) {
				// UV coordinates 0 to 1 become pixel coordinates, e.g. u = 0.5 on a 256-wide
				// texture gives x = 128.
				int x = (int)(hit.textureCoord.x * tex.width), y = (int)(hit.textureCoord.y * tex.height);
				if (drawCoordinates == null)
					drawCoordinates = new List<Vector2> ();
				// A stroke's first pixel, or one after the pointer left the nail, starts a new line.
				if (lastX < 0) {
					lastX = x;
					lastY = y;
					Stamp (x, y);
				}
				// Stamps a quarter of the brush apart along the line from the last pixel.
				int n = Mathf.Max (Mathf.Abs (x - lastX), Mathf.Abs (y - lastY)) / Mathf.Max (1, brushWidth / 4);
				for (int i = 1; i <= n; i++)
					Stamp (lastX + (x - lastX) * i / n, lastY + (y - lastY) * i / n);
				if (n > 0) {
					lastX = x;
					lastY = y;
				}
				SoundManager.Instance.Play_Brush ();
				if (!paintController.isTutorial)
					paintController.thereWasChange = true;
				// Every drawing frame clears this flag, whatever the tutorial state.
				paintController.isDryLampUsed = false;
				if (brushMode == BrushProperties.Pattern)
					usedTexture = true;
			} else {
				// Leaving the nail while still pressing only breaks the line; the stroke, and so
				// the undo step, goes on until the button is released.
				lastX = -1;
				if (!Input.GetMouseButton (0) && drawCoordinates != null) {
					// The released stroke becomes one undo step, as UndoController replays it.
					Step s = new Step ();
					s.type = 0;
					s.brushIndex = selectedBrush;
					// -2 marks an erasing stroke.
					s.colorIndex = brushMode == BrushProperties.Clear ? -2 : colorIndex;
					s.patternIndex = brushMode == BrushProperties.Pattern ? patternIndex : -1;
					s.drawCoordinates = drawCoordinates;
					// Clearing the list ends the stroke, so this block runs once per release and
					// the next stroke starts a fresh list.
					drawCoordinates = null;
					undoController.AddStep (s);
					if (paintController.demonstratingPaint) {
						paintController.demonstratingPaint = false;
						paintController.sceneManager.hintHolder.SetActive (false);
					}
					if (paintController.isTutorial)
						paintController.TutorialControll ();
				}
			}
			if (textureNeedsUpdate) {
				// Painted pixels show the material, erased ones do not.
				for (int i = 3; i < pixels.Length; i += 4)
					targetMaterialTexturePixels[i] = pixels[i] == 0 ? (byte)0 : paintMaterialPixels[i];
				tex.LoadRawTextureData (pixels);
				tex.Apply (false);
				// materialTexture is only filled here; nothing in this class puts it on a
				// renderer.
				materialTexture.LoadRawTextureData (targetMaterialTexturePixels);
				materialTexture.Apply (false);
				textureNeedsUpdate = false;
			}
		}
	}
}

using UnityEngine;

/// <summary>
/// Resizes a texture in place. Each new pixel samples the old image at the same relative place,
/// blending the four nearest pixels by distance.
/// </summary>
public class TextureScale {

	public static void Bilinear (Texture2D tex, int newWidth, int newHeight) {
		Color[] src = tex.GetPixels ();
		int w = tex.width, h = tex.height;
		Color[] dst = new Color[newWidth * newHeight];
		float rx = newWidth > 1 ? (w - 1f) / (newWidth - 1) : 0;
		float ry = newHeight > 1 ? (h - 1f) / (newHeight - 1) : 0;
		for (int y = 0; y < newHeight; y++) {
			float fy = y * ry;
			int y0 = (int)fy, y1 = Mathf.Min (y0 + 1, h - 1);
			for (int x = 0; x < newWidth; x++) {
				float fx = x * rx;
				int x0 = (int)fx, x1 = Mathf.Min (x0 + 1, w - 1);
				Color top = Color.Lerp (src[y1 * w + x0], src[y1 * w + x1], fx - x0);
				Color bottom = Color.Lerp (src[y0 * w + x0], src[y0 * w + x1], fx - x0);
				dst[y * newWidth + x] = Color.Lerp (bottom, top, fy - y0);
			}
		}
		tex.Resize (newWidth, newHeight);
		tex.SetPixels (dst);
		tex.Apply ();
	}
}

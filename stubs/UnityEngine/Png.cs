// Stand-in for the Unity engine: PNG encode/decode behind Texture2D.EncodeToPNG/LoadImage. Not Unity: plain code that lets the game's scripts run in a console host.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {

	// 8-bit PNG (grey, RGB, grey+alpha, RGBA; not interlaced). Pixels are bottom-up as in Texture2D.
	internal static class Png {
		static readonly byte[] Sig = { 137, 80, 78, 71, 13, 10, 26, 10 };
		static uint[] crcTable;

		internal static byte[] Encode (Color32[] px, int w, int h, bool alpha) {
			int n = alpha ? 4 : 3;
			var raw = new MemoryStream ();
			using (var z = new ZLibStream (raw, CompressionLevel.Fastest, true)) {
				var row = new byte[1 + w * n];
				for (int y = h - 1; y >= 0; y--) {
					for (int x = 0; x < w; x++) {
						Color32 c = px[y * w + x]; int o = 1 + x * n;
						row[o] = c.r; row[o + 1] = c.g; row[o + 2] = c.b;
						if (alpha) row[o + 3] = c.a;
					}
					z.Write (row, 0, row.Length);
				}
			}
			var ms = new MemoryStream ();
			ms.Write (Sig, 0, 8);
			var hdr = new byte[13];
			Be (hdr, 0, w); Be (hdr, 4, h); hdr[8] = 8; hdr[9] = (byte)(alpha ? 6 : 2);
			Chunk (ms, "IHDR", hdr); Chunk (ms, "IDAT", raw.ToArray ()); Chunk (ms, "IEND", new byte[0]);
			return ms.ToArray ();
		}

		// Returns null when the bytes are not a PNG this decoder reads.
		internal static Color32[] Decode (byte[] b, out int w, out int h) {
			w = h = 0;
			try {
				for (int i = 0; i < 8; i++) if (b[i] != Sig[i]) return null;
				int p = 8, n = 0; var idat = new MemoryStream ();
				while (p + 8 <= b.Length) {
					int len = Rd (b, p); string type = System.Text.Encoding.ASCII.GetString (b, p + 4, 4);
					if (type == "IHDR") {
						w = Rd (b, p + 8); h = Rd (b, p + 12);
						int ct = b[p + 17];
						n = ct == 0 ? 1 : ct == 2 ? 3 : ct == 4 ? 2 : ct == 6 ? 4 : 0;
						// Only 8-bit, non-interlaced grey, RGB, grey+alpha or RGBA images pass.
						// Palette images, 16-bit depths and interlaced files give null here, so
						// LoadImage returns false for them. Unity's loader reads all of those PNG
						// kinds.
						if (b[p + 16] != 8 || b[p + 20] != 0 || n == 0) return null;
					} else if (type == "IDAT") idat.Write (b, p + 8, len);
					else if (type == "IEND") break;
					p += 12 + len;
				}
				if (n == 0) return null;
				int stride = w * n;
				var raw = new byte[(stride + 1) * h];
				idat.Position = 0;
				using (var z = new ZLibStream (idat, CompressionMode.Decompress)) z.ReadExactly (raw, 0, raw.Length);
				var cur = new byte[stride]; var prev = new byte[stride];
				var px = new Color32[w * h];
				for (int y = 0; y < h; y++) {
					int f = raw[y * (stride + 1)], o = y * (stride + 1) + 1;
					for (int i = 0; i < stride; i++) {
						int a = i >= n ? cur[i - n] : 0, up = prev[i], c = i >= n ? prev[i - n] : 0, v = raw[o + i];
						if (f == 1) v += a;
						else if (f == 2) v += up;
						else if (f == 3) v += (a + up) / 2;
						else if (f == 4) {
							int pp = a + up - c, pa = Math.Abs (pp - a), pb = Math.Abs (pp - up), pc = Math.Abs (pp - c);
							v += pa <= pb && pa <= pc ? a : pb <= pc ? up : c;
						} else if (f != 0) return null;
						cur[i] = (byte)v;
					}
					int row = (h - 1 - y) * w;
					for (int x = 0; x < w; x++) {
						int q = x * n;
						px[row + x] = n < 3 ? new Color32 (cur[q], cur[q], cur[q], n == 2 ? cur[q + 1] : (byte)255)
							: new Color32 (cur[q], cur[q + 1], cur[q + 2], n == 4 ? cur[q + 3] : (byte)255);
					}
					var t = prev; prev = cur; cur = t;
				}
				return px;
			} catch (Exception) { return null; }
		}

		static int Rd (byte[] b, int p) { return (b[p] << 24) | (b[p + 1] << 16) | (b[p + 2] << 8) | b[p + 3]; }
		static void Be (byte[] b, int p, int v) { b[p] = (byte)(v >> 24); b[p + 1] = (byte)(v >> 16); b[p + 2] = (byte)(v >> 8); b[p + 3] = (byte)v; }

		static void Chunk (Stream s, string type, byte[] d) {
			var buf = new byte[12 + d.Length];
			Be (buf, 0, d.Length);
			for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
			Buffer.BlockCopy (d, 0, buf, 8, d.Length);
			Be (buf, 8 + d.Length, (int)Crc (buf, 4, 4 + d.Length));
			s.Write (buf, 0, buf.Length);
		}

		static uint Crc (byte[] b, int off, int len) {
			if (crcTable == null) {
				var t = new uint[256];
				for (uint i = 0; i < 256; i++) {
					uint c = i;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					t[i] = c;
				}
				crcTable = t;
			}
			uint r = 0xFFFFFFFFu;
			for (int i = off; i < off + len; i++) r = crcTable[(r ^ b[i]) & 0xFF] ^ (r >> 8);
			return r ^ 0xFFFFFFFFu;
		}
	}
}

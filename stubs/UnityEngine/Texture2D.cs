// Stand-in for the Unity engine (UnityEngine): Texture2D, 8-bit RGBA pixels in memory with PNG decoding and encoding.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// Keeps pixels as RGBA bytes with row 0 at the bottom, reads PNG with its own decoder and
	/// writes it with EncodeToPNG; JPG data, which Unity's LoadImage also accepts, makes LoadImage
	/// return false here.
	/// </summary>
	public class Texture2D : Texture
	{
		static readonly byte[] s_signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		static uint[] s_crcTable;

		byte[] m_data;   // RGBA, row 0 at the bottom as in Unity
		TextureFormat m_format;

		public Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = Math.Max(1, width);
			m_height = Math.Max(1, height);
			m_format = format;
			mipmapCount = mipmap ? 1 + (int)Math.Floor(Math.Log(Math.Max(m_width, m_height), 2)) : 1;
			m_data = new byte[m_width * m_height * 4];
			if (!HasAlpha(format)) for (int i = 3; i < m_data.Length; i += 4) m_data[i] = 255;
		}

		public int mipmapCount { get; private set; }

		static bool HasAlpha(TextureFormat f) { return f != TextureFormat.RGB24 && f != TextureFormat.RGB565 && f != TextureFormat.DXT1; }

		static byte ToByte(float v) { return (byte)Math.Round(Mathf.Clamp01(v) * 255f); }

		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Repeat)
			{
				x %= m_width; if (x < 0) x += m_width;
				y %= m_height; if (y < 0) y += m_height;
			}
			else
			{
				x = Mathf.Clamp(x, 0, m_width - 1);
				y = Mathf.Clamp(y, 0, m_height - 1);
			}
			return (y * m_width + x) * 4;
		}

		public Color GetPixel(int x, int y)
		{
			int i = Index(x, y);
			return new Color(m_data[i] / 255f, m_data[i + 1] / 255f, m_data[i + 2] / 255f, m_data[i + 3] / 255f);
		}

		public void SetPixel(int x, int y, Color color)
		{
			int i = Index(x, y);
			m_data[i] = ToByte(color.r); m_data[i + 1] = ToByte(color.g); m_data[i + 2] = ToByte(color.b);
			m_data[i + 3] = HasAlpha(m_format) ? ToByte(color.a) : (byte)255;
		}

		// Bilinear sample at normalized coordinates, texel centres at (i + 0.5) / size, addressed by wrapMode.
		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * m_width - 0.5f, y = v * m_height - 0.5f;
			int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
			float fx = x - x0, fy = y - y0;
			Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
			Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
			return Color.Lerp(bottom, top, fy);
		}

		/// <summary>
		/// Does nothing in this stub; in Unity it uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }

		// Reads a PNG: the texture takes the image's size and pixels (a PNG it cannot decode, e.g. interlaced, keeps only the size).
		// Any other data returns false and leaves the texture as it was.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			byte[] rgba;
			bool alpha;
			if (!DecodePng(data, out w, out h, out rgba, out alpha)) return false;
			m_width = w; m_height = h; m_data = rgba;
			m_format = alpha ? TextureFormat.ARGB32 : TextureFormat.RGB24;
			return true;
		}

		public byte[] EncodeToPNG()
		{
			int ch = HasAlpha(m_format) ? 4 : 3;
			byte[] raw = new byte[m_height * (1 + m_width * ch)];
			int p = 0;
			for (int row = 0; row < m_height; row++)
			{
				raw[p++] = 0;
				int src = (m_height - 1 - row) * m_width * 4;
				for (int x = 0; x < m_width; x++, src += 4)
					for (int c = 0; c < ch; c++) raw[p++] = m_data[src + c];
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);

			MemoryStream png = new MemoryStream();
			png.Write(s_signature, 0, 8);
			byte[] ihdr = new byte[13];
			PutBE32(ihdr, 0, m_width); PutBE32(ihdr, 4, m_height);
			ihdr[8] = 8; ihdr[9] = (byte)(ch == 4 ? 6 : 2);
			WriteChunk(png, "IHDR", ihdr);
			WriteChunk(png, "IDAT", z.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void PutBE32(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
		static int BE32(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }

		static void WriteChunk(Stream s, string type, byte[] body)
		{
			byte[] head = new byte[8];
			PutBE32(head, 0, body.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(body, 0, body.Length);
			uint crc = Crc32(0xFFFFFFFFu, head, 4, 4);
			crc = Crc32(crc, body, 0, body.Length) ^ 0xFFFFFFFFu;
			byte[] tail = new byte[4];
			PutBE32(tail, 0, (int)crc);
			s.Write(tail, 0, 4);
		}

		static uint Crc32(uint crc, byte[] b, int start, int count)
		{
			if (s_crcTable == null)
			{
				uint[] t = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					t[n] = c;
				}
				s_crcTable = t;
			}
			for (int i = start; i < start + count; i++) crc = s_crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
			return crc;
		}

		static bool DecodePng(byte[] d, out int w, out int h, out byte[] rgba, out bool alpha)
		{
			w = h = 0; rgba = null; alpha = false;
			if (d == null || d.Length < 33) return false;
			for (int i = 0; i < 8; i++) if (d[i] != s_signature[i]) return false;
			int depth = 0, ct = 0, interlace = 0;
			byte[] pal = null, palAlpha = null;
			MemoryStream idat = new MemoryStream();
			for (int pos = 8; pos + 12 <= d.Length; )
			{
				int len = BE32(d, pos), body = pos + 8;
				string type = "" + (char)d[pos + 4] + (char)d[pos + 5] + (char)d[pos + 6] + (char)d[pos + 7];
				if (len < 0 || body + len > d.Length) break;
				if (type == "IHDR" && len >= 13) { w = BE32(d, body); h = BE32(d, body + 4); depth = d[body + 8]; ct = d[body + 9]; interlace = d[body + 12]; }
				else if (type == "PLTE") { pal = new byte[len]; Array.Copy(d, body, pal, 0, len); }
				else if (type == "tRNS" && ct == 3) { palAlpha = new byte[len]; Array.Copy(d, body, palAlpha, 0, len); }
				else if (type == "IDAT") idat.Write(d, body, len);
				else if (type == "IEND") break;
				pos = body + len + 4;
			}
			if (w <= 0 || h <= 0 || (long)w * h > 1 << 28) return false;
			alpha = ct == 4 || ct == 6 || (ct == 3 && palAlpha != null);
			rgba = new byte[w * h * 4];
			int spp = ct == 2 ? 3 : ct == 4 ? 2 : ct == 6 ? 4 : 1;
			bool supported = interlace == 0 && (ct == 0 || ct == 2 || ct == 3 || ct == 4 || ct == 6) && (depth == 8 || depth == 16 || (depth < 8 && spp == 1))
				&& (ct != 3 || pal != null);
			if (!supported) return true;

			byte[] raw;
			try
			{
				idat.Position = 0;
				MemoryStream outp = new MemoryStream();
				using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(outp);
				raw = outp.ToArray();
			}
			catch (InvalidDataException) { return true; }

			int bitsPerPixel = spp * depth, stride = (w * bitsPerPixel + 7) / 8, fb = Math.Max(1, bitsPerPixel / 8);
			int maxSample = (1 << Math.Min(depth, 8)) - 1;
			byte[] prev = new byte[stride], cur = new byte[stride];
			for (int y = 0, p = 0; y < h && p + 1 + stride <= raw.Length; y++, p += 1 + stride)
			{
				int filter = raw[p];
				Array.Copy(raw, p + 1, cur, 0, stride);
				for (int i = 0; i < stride; i++)
				{
					int a = i >= fb ? cur[i - fb] : 0, b = prev[i], c = i >= fb ? prev[i - fb] : 0;
					int add = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) >> 1 : filter == 4 ? Paeth(a, b, c) : 0;
					cur[i] = (byte)(cur[i] + add);
				}
				int o = (h - 1 - y) * w * 4;
				for (int x = 0; x < w; x++, o += 4)
				{
					int s = x * spp;
					if (ct == 3)
					{
						int idx = Sample(cur, s, depth);
						if (idx * 3 + 2 < pal.Length) { rgba[o] = pal[idx * 3]; rgba[o + 1] = pal[idx * 3 + 1]; rgba[o + 2] = pal[idx * 3 + 2]; }
						rgba[o + 3] = palAlpha != null && idx < palAlpha.Length ? palAlpha[idx] : (byte)255;
					}
					else if (ct == 0 || ct == 4)
					{
						byte g = (byte)(Sample(cur, s, depth) * 255 / maxSample);
						rgba[o] = rgba[o + 1] = rgba[o + 2] = g;
						rgba[o + 3] = ct == 4 ? (byte)Sample(cur, s + 1, depth) : (byte)255;
					}
					else
					{
						for (int c = 0; c < 3; c++) rgba[o + c] = (byte)Sample(cur, s + c, depth);
						rgba[o + 3] = ct == 6 ? (byte)Sample(cur, s + 3, depth) : (byte)255;
					}
				}
				byte[] t = prev; prev = cur; cur = t;
			}
			return true;
		}

		// The i-th sample of a row; 16-bit samples give their high byte.
		static int Sample(byte[] row, int i, int depth)
		{
			if (depth == 8) return row[i];
			if (depth == 16) return row[2 * i];
			int bit = i * depth;
			return (row[bit >> 3] >> (8 - depth - (bit & 7))) & ((1 << depth) - 1);
		}

		static int Paeth(int a, int b, int c)
		{
			int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
		}
	}
}

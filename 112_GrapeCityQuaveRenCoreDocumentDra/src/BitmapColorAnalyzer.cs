/*
 * Checks whether an in-memory bitmap file has exactly two palette colors, and whether those two
 * are pure black and pure white. IsMonochrome relies on Is2Colored, which reads the header and
 * then the first two palette entries.
 */
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
	internal static class BitmapColorAnalyzer
	{
		public static bool IsMonochrome(byte[] image)
		{
			if (Is2Colored(image, out var c1, out var c2))
			{
				// Either order of the two palette entries counts. Any other pair, such as black
				// and gray, returns false.
				if ((c1.R == 0 && c1.G == 0 && c1.B == 0 && c2.R == 255 && c2.G == 255 && c2.B == 255) ||
					(c2.R == 0 && c2.G == 0 && c2.B == 0 && c1.R == 255 && c1.G == 255 && c1.B == 255))
				{
					return true;
				}
			}
			return false;
		}
		public static bool Is2Colored(byte[] image, out Color c1, out Color c2)
		{
			var reader = new BinaryReader(new MemoryStream(image));

			// Skips the 14-byte file header. The 40 bytes read next are taken as the info header,
			// and the palette is read straight after them.
			reader.ReadBytes(14);
			var header = new BitmapInfoHeader
			{
				biSize = reader.ReadUInt32(),
				biWidth = reader.ReadInt32(),
				biHeight = reader.ReadInt32(),
				biPlanes = reader.ReadInt16(),
				biBitCount = reader.ReadInt16(),
				biCompression = reader.ReadUInt32(),
				biSizeImage = reader.ReadUInt32(),
				biXPelsPerMeter = reader.ReadInt32(),
				biYPelsPerMeter = reader.ReadInt32(),
				biClrUsed = reader.ReadUInt32(),
				biClrImportant = reader.ReadUInt32()
			};
			int colors = 0;
			// A nonzero biClrUsed overrides the bit depth, so an 8-bit image with biClrUsed 2
			// counts as two-colored. Unlisted depths leave colors at 0.
			if (header.biClrUsed == 0)
			{
				switch (header.biBitCount)
				{
					case 1:								 //двухцветное изображение
						colors = 2;
						break;
					case 4:
						colors = 16;
						break;
					case 8:
						colors = 256;
						break;
					case 16:
					case 24:
					case 32:
						colors = 0;
						break;
				}
			}
			else
				colors = (int)header.biClrUsed;
			if (colors != 2)
			{
				c1 = Color.Empty;
				c2 = Color.Empty;
				return false;
			}
			int rgb1 = reader.ReadInt32();
			int rgb2 = reader.ReadInt32();

			byte r1 = (byte)(rgb1 & 0xFF);
			byte g1 = (byte)((rgb1 >> 8) & 0xFF);
			byte b1 = (byte)((rgb1 >> 16) & 0xFF);
			// Palette entries hold blue in the lowest byte, so the value named r1 is passed as
			// blue and the third byte becomes red. The fourth byte is ignored.
			c1 = Color.FromArgb(b1, g1, r1);
			byte r2 = (byte)(rgb2 & 0xFF);
			byte g2 = (byte)((rgb2 >> 8) & 0xFF);
			byte b2 = (byte)((rgb2 >> 16) & 0xFF);
			c2 = Color.FromArgb(b2, g2, r2);
			return true;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private struct BitmapInfoHeader
		{
			public uint biSize;
			public int biWidth;
			public int biHeight;
			public short biPlanes;
			public short biBitCount;
			public uint biCompression;
			public uint biSizeImage;
			public int biXPelsPerMeter;
			public int biYPelsPerMeter;
			public uint biClrUsed;
			public uint biClrImportant;
		}
	}
}

/*
 * Turns a source image into one byte per pixel of palette indices, held in unmanaged memory, plus
 * a palette of uint colors. Full-color GcBitmap input is either reduced to a clamped number of
 * colors or dithered against a given palette. Indexed, grayscale and bilevel input is copied from
 * a sub-rectangle, and the indexed and grayscale paths then drop unused and duplicate palette
 * slots and rewrite the indices to match. TransparentIndex is -1 for none, a palette slot, or one
 * past the last entry. Dispose, or failing that the finalizer, frees the pixel buffer.
 */
using System;
using System.Runtime.InteropServices;
using GrapeCity.Documents.Imaging;

namespace GrapeCity.Documents.Dithering
{
	internal class QuantizedBitmap : IDisposable
	{
		/// <summary>
		/// Row-major, Width * Height bytes, one palette index each; the pointer is null after
		/// Dispose.
		/// </summary>
		internal unsafe byte* Pixels => this._pixels;

		/// <summary>
		/// In the dithering constructor this array is stored whole and may hold more entries than
		/// PaletteCount, which is capped at 256 there.
		/// </summary>
		public uint[] Palette => this._palette;

		public int PaletteCount => this._paletteCount;

		/// <summary>
		/// -1 when there is none; it may equal PaletteCount, naming an index just past the last
		/// palette entry.
		/// </summary>
		public int TransparentIndex => this._transparentIndex;

		public int Width => this._width;

		public int Height => this._height;

		private unsafe byte* _pixels;

		private readonly uint[] _palette;

		private readonly int _paletteCount;

		private readonly int _transparentIndex;

		private readonly int _width;

		private readonly int _height;

		/// <summary>
		/// Builds the palette and a tree from the pixels through amc.a, then uses the tree to map
		/// each pixel to a palette index.
		/// </summary>
		public unsafe QuantizedBitmap(GcBitmap bitmap, int maxColors, bool transparent)
		{
			this._width = bitmap.PixelWidth;
			this._height = bitmap.PixelHeight;
			// checked makes an oversized Width * Height throw OverflowException instead of
			// wrapping to a wrong buffer size.
			int pixelCount = checked(this._width * this._height);
			// Clamp maxColors to 8..256; for example, 3 becomes 8 and 300 becomes 256.
			if (maxColors < 8)
			{
				maxColors = 8;
			}
			else if (maxColors > 256)
			{
				maxColors = 256;
			}
			// With 256 colors every byte value is a palette slot, so no index is left over for
			// transparency.
			if (maxColors == 256)
			{
				transparent = false;
			}
			OctreeNode tree;
			// Transparency is requested only when the bitmap is not opaque; the returned palette
			// and tree are both needed by the mapping call below.
			this._palette = amc.a(bitmap.bb_, out tree, pixelCount, maxColors, transparent && !bitmap.Opaque);
			this._paletteCount = this._palette.Length;
			// The transparent index is one past the palette and follows the caller's flag even
			// when the bitmap is opaque.
			this._transparentIndex = (transparent ? this._paletteCount : -1);
			// One byte per pixel in unmanaged memory; Dispose or the finalizer releases it.
			this._pixels = (byte*)(void*)Marshal.AllocHGlobal(pixelCount);
			Dither.Map8BitPixels(bitmap.bb_, this._pixels, tree, pixelCount, this._transparentIndex);
		}

		/// <summary>
		/// Maps the pixels onto a caller-supplied palette with the chosen dithering method.
		/// </summary>
		public unsafe QuantizedBitmap(GcBitmap bitmap, uint[] palette, DitheringMethod ditheringMethod, bool transparent)
		{
			// A null palette, or one with fewer than two entries, is replaced by a two-entry
			// palette: the value with only the top byte set, and uint.MaxValue.
			if (palette == null || palette.Length < 2)
			{
				palette = new uint[]
				{
					4278190080u,
					uint.MaxValue
				};
			}
			this._width = bitmap.PixelWidth;
			this._height = bitmap.PixelHeight;
			this._pixels = (byte*)(void*)Marshal.AllocHGlobal(this._width * this._height);
			// Indices are bytes, so at most 256 entries are usable.
			int colorCount = Math.Min(palette.Length, 256);
			// Transparency takes slot colorCount, which fits in a byte only when colorCount is
			// below 256; 16 colors, for example, give index 16.
			if (transparent && colorCount < 256)
			{
				this._transparentIndex = colorCount;
			}
			else
			{
				this._transparentIndex = -1;
			}
			Dither.DitherPixels(bitmap.bb_, this._pixels, palette, colorCount, this._width, this._height, false, false, ditheringMethod, this._transparentIndex);
			this._paletteCount = colorCount;
			this._palette = palette;
		}

		/// <summary>
		/// Copies a sub-rectangle of 8-bit indices and then compacts the palette: unused indices
		/// are dropped, duplicate colors are merged, and pixels are rewritten through a lookup
		/// table.
		/// </summary>
		public unsafe QuantizedBitmap(Indexed8bppBitmap bitmap, bool transparent, int x, int y, int width, int height)
		{
			this._width = width;
			this._height = height;
			int count = checked(height * width);
			this._pixels = (byte*)(void*)Marshal.AllocHGlobal(count);
			int sourceWidth = bitmap.PixelWidth;
			// Full-width rows are contiguous, so one copy starting at row y covers them; this path
			// offsets by y * width and does not add x.
			if (width == sourceWidth)
			{
				Dither.fw(bitmap.o + y * width, this._pixels, count);
			}
			else
			{
				// Otherwise each row is copied separately, stepping the source by its own width
				// and the destination by the rectangle width.
				byte* src = bitmap.o + (y * sourceWidth + x);
				byte* dst = this._pixels;
				for (int row = 0; row < height; row++)
				{
					Dither.fw(src, dst, width);
					src += sourceWidth;
					dst += width;
				}
			}
			// newIndex maps an original index to its final slot, and oldIndex maps a slot back to
			// its original index; both start as the identity.
			byte* newIndex = stackalloc byte[256];
			byte* oldIndex = stackalloc byte[256];
			byte* newPtr = newIndex;
			byte* oldPtr = oldIndex;
			for (int i = 0; i < 256; i += 4)
			{
				*oldPtr = *newPtr = (byte)i;
				oldPtr[1] = newPtr[1] = (byte)(i + 1);
				oldPtr[2] = newPtr[2] = (byte)(i + 2);
				oldPtr[3] = newPtr[3] = (byte)(i + 3);
				newPtr += 4;
				oldPtr += 4;
			}
			int last = 255;
			int next = 0;
			bool[] used = new bool[256];
			bool remapped = false;
			fixed (bool* usedPtr = used)
			{
				byte* p = this._pixels;
				// Mark every index that occurs, eight pixels per pass and then the remainder.
				while (count >= 8)
				{
					usedPtr[*p] = true;
					usedPtr[p[1]] = true;
					usedPtr[p[2]] = true;
					usedPtr[p[3]] = true;
					usedPtr[p[4]] = true;
					usedPtr[p[5]] = true;
					usedPtr[p[6]] = true;
					usedPtr[p[7]] = true;
					p += 8;
					count -= 8;
				}
				for (; count != 0; count--)
				{
					usedPtr[*p] = true;
					p++;
				}
				// last becomes the highest used index, or -1 when no pixel was read.
				while (last >= 0 && !usedPtr[last])
				{
					last--;
				}
				// Each unused slot below last is filled by moving the highest used index into it,
				// which packs the used indices into 0..last. Example: used {0, 2, 5} sends 5 to
				// slot 1, last drops to 2, and the loop ends with three slots: 0, old 5, and 2.
				while (next < last)
				{
					if (!usedPtr[next])
					{
						remapped = true;
						newIndex[last] = (byte)next;
						oldIndex[next] = (byte)last;
						usedPtr[next] = true;
						last--;
						// This stops at the latest at next, which was just marked used.
						while (!usedPtr[last])
						{
							last--;
						}
					}
					next++;
				}
			}
			// Build the compacted palette from the color map through oldIndex; which reader is
			// used depends on Opaque and Premultiplied.
			PaletteEntry[] colorMap = bitmap.ColorMap;
			uint[] colors = new uint[last + 1];
			int transparentIndex = -1;
			if (bitmap.Opaque)
			{
				for (int k = 0; k <= last; k++)
				{
					colors[k] = colorMap[(int)oldIndex[k]].a();
				}
			}
			else if (!bitmap.Premultiplied)
			{
				for (int k = 0; k <= last; k++)
				{
					uint color = colorMap[(int)oldIndex[k]].b();
					// Entries with the top bit set are kept with the top byte forced to all ones;
					// the others become 0, and the first such slot is recorded.
					if (color >= 2147483648u)
					{
						colors[k] = (color | 4278190080u);
					}
					else
					{
						colors[k] = 0u;
						if (transparentIndex < 0)
						{
							transparentIndex = k;
						}
					}
				}
			}
			else
			{
				for (int k = 0; k <= last; k++)
				{
					uint color = colorMap[(int)oldIndex[k]].c();
					if (color >= 2147483648u)
					{
						colors[k] = (color | 4278190080u);
					}
					else
					{
						colors[k] = 0u;
						if (transparentIndex < 0)
						{
							transparentIndex = k;
						}
					}
				}
			}
			// Merge duplicate colors. A slot equal to an earlier one sends its pixels to the
			// earlier slot, and the last slot moves into the hole and is checked on the next pass
			// because next does not advance. Slots below next never change, so earlier redirects
			// stay valid.
			next = 1;
			while (next <= last)
			{
				int duplicate = -1;
				uint color = colors[next];
				for (int n = 0; n < next; n++)
				{
					if (colors[n] == color)
					{
						duplicate = n;
						break;
					}
				}
				if (duplicate >= 0)
				{
					remapped = true;
					newIndex[(int)oldIndex[next]] = (byte)duplicate;
					if (next < last)
					{
						colors[next] = colors[last];
						byte moved = oldIndex[last];
						oldIndex[next] = moved;
						newIndex[(int)moved] = (byte)next;
					}
					last--;
				}
				else
				{
					next++;
				}
			}
			// Rewrite pixels only when some index moved.
			if (remapped)
			{
				byte* p = this._pixels;
				count = height * width;
				while (count >= 8)
				{
					*p = newIndex[(int)(*p)];
					p[1] = newIndex[(int)p[1]];
					p[2] = newIndex[(int)p[2]];
					p[3] = newIndex[(int)p[3]];
					p[4] = newIndex[(int)p[4]];
					p[5] = newIndex[(int)p[5]];
					p[6] = newIndex[(int)p[6]];
					p[7] = newIndex[(int)p[7]];
					p += 8;
					count -= 8;
				}
				while (count != 0)
				{
					*p = newIndex[(int)(*p)];
					p++;
					count--;
				}
			}
			// Slots moved during merging, so the transparent slot is found again as the first 0
			// entry of the final palette.
			if (transparentIndex >= 0)
			{
				transparentIndex = Array.IndexOf<uint>(colors, 0u, 0, last + 1);
			}
			this._paletteCount = last + 1;
			// When the palette has no transparent color, a requested transparency gets the slot
			// past the end, provided fewer than 256 slots are in use.
			if (transparentIndex < 0 & transparent && last < 255)
			{
				transparentIndex = this._paletteCount;
			}
			this._transparentIndex = transparentIndex;
			this._palette = colors;
		}

		/// <summary>
		/// Does the same compaction as the 8-bit constructor, over at most 16 indices unpacked from
		/// 4-bit rows.
		/// </summary>
		public unsafe QuantizedBitmap(Indexed4bppBitmap bitmap, bool transparent, int x, int y, int width, int height)
		{
			this._width = width;
			this._height = height;
			int count = checked(height * width);
			this._pixels = (byte*)(void*)Marshal.AllocHGlobal(count);
			int stride = bitmap.ScanLineLength;
			// Reading starts at row y, and x is applied per column; LowerBitsFirst chooses which
			// nibble reader is used.
			byte* src = bitmap.q + stride * y;
			byte* dst = this._pixels;
			int endX = x + width;
			if (bitmap.LowerBitsFirst)
			{
				for (int row = 0; row < height; row++)
				{
					for (int col = x; col < endX; col++)
					{
						*dst = (byte)Indexed4bppBitmap.e(src, col);
						dst++;
					}
					src += stride;
				}
			}
			else
			{
				for (int row = 0; row < height; row++)
				{
					for (int col = x; col < endX; col++)
					{
						*dst = (byte)Indexed4bppBitmap.c(src, col);
						dst++;
					}
					src += stride;
				}
			}
			// These are the same lookup tables as in the 8-bit path, sized for 16 indices.
			byte* newIndex = stackalloc byte[16];
			byte* oldIndex = stackalloc byte[16];
			byte* newPtr = newIndex;
			byte* oldPtr = oldIndex;
			for (int i = 0; i < 16; i += 4)
			{
				*oldPtr = *newPtr = (byte)i;
				oldPtr[1] = newPtr[1] = (byte)(i + 1);
				oldPtr[2] = newPtr[2] = (byte)(i + 2);
				oldPtr[3] = newPtr[3] = (byte)(i + 3);
				newPtr += 4;
				oldPtr += 4;
			}
			int last = 15;
			int next = 0;
			bool[] used = new bool[16];
			bool remapped = false;
			fixed (bool* usedPtr = used)
			{
				byte* p = this._pixels;
				while (count >= 8)
				{
					usedPtr[*p] = true;
					usedPtr[p[1]] = true;
					usedPtr[p[2]] = true;
					usedPtr[p[3]] = true;
					usedPtr[p[4]] = true;
					usedPtr[p[5]] = true;
					usedPtr[p[6]] = true;
					usedPtr[p[7]] = true;
					p += 8;
					count -= 8;
				}
				for (; count != 0; count--)
				{
					usedPtr[*p] = true;
					p++;
				}
				while (last >= 0 && !usedPtr[last])
				{
					last--;
				}
				while (next < last)
				{
					if (!usedPtr[next])
					{
						remapped = true;
						newIndex[last] = (byte)next;
						oldIndex[next] = (byte)last;
						usedPtr[next] = true;
						last--;
						while (!usedPtr[last])
						{
							last--;
						}
					}
					next++;
				}
			}
			PaletteEntry[] colorMap = bitmap.ColorMap;
			uint[] colors = new uint[last + 1];
			int transparentIndex = -1;
			if (bitmap.Opaque)
			{
				for (int k = 0; k <= last; k++)
				{
					colors[k] = colorMap[(int)oldIndex[k]].a();
				}
			}
			else if (!bitmap.Premultiplied)
			{
				for (int k = 0; k <= last; k++)
				{
					uint color = colorMap[(int)oldIndex[k]].b();
					if (color >= 2147483648u)
					{
						colors[k] = (color | 4278190080u);
					}
					else
					{
						colors[k] = 0u;
						if (transparentIndex < 0)
						{
							transparentIndex = k;
						}
					}
				}
			}
			else
			{
				for (int k = 0; k <= last; k++)
				{
					uint color = colorMap[(int)oldIndex[k]].c();
					if (color >= 2147483648u)
					{
						colors[k] = (color | 4278190080u);
					}
					else
					{
						colors[k] = 0u;
						if (transparentIndex < 0)
						{
							transparentIndex = k;
						}
					}
				}
			}
			next = 1;
			while (next <= last)
			{
				int duplicate = -1;
				uint color = colors[next];
				for (int n = 0; n < next; n++)
				{
					if (colors[n] == color)
					{
						duplicate = n;
						break;
					}
				}
				if (duplicate >= 0)
				{
					remapped = true;
					newIndex[(int)oldIndex[next]] = (byte)duplicate;
					if (next < last)
					{
						colors[next] = colors[last];
						byte moved = oldIndex[last];
						oldIndex[next] = moved;
						newIndex[(int)moved] = (byte)next;
					}
					last--;
				}
				else
				{
					next++;
				}
			}
			if (remapped)
			{
				byte* p = this._pixels;
				count = height * width;
				while (count >= 8)
				{
					*p = newIndex[(int)(*p)];
					p[1] = newIndex[(int)p[1]];
					p[2] = newIndex[(int)p[2]];
					p[3] = newIndex[(int)p[3]];
					p[4] = newIndex[(int)p[4]];
					p[5] = newIndex[(int)p[5]];
					p[6] = newIndex[(int)p[6]];
					p[7] = newIndex[(int)p[7]];
					p += 8;
					count -= 8;
				}
				while (count != 0)
				{
					*p = newIndex[(int)(*p)];
					p++;
					count--;
				}
			}
			if (transparentIndex >= 0)
			{
				transparentIndex = Array.IndexOf<uint>(colors, 0u, 0, last + 1);
			}
			this._paletteCount = last + 1;
			// With at most 16 slots the extra index always fits in a byte, so no size check is
			// needed here.
			if (transparentIndex < 0 & transparent)
			{
				transparentIndex = this._paletteCount;
			}
			this._transparentIndex = transparentIndex;
			this._palette = colors;
		}

		/// <summary>
		/// Copies gray levels as indices, builds a palette of matching grays, and compacts it to
		/// the levels that occur.
		/// </summary>
		public unsafe QuantizedBitmap(GrayscaleBitmap bitmap, bool transparent, int x, int y, int width, int height)
		{
			this._width = width;
			this._height = height;
			int count = checked(height * width);
			this._pixels = (byte*)(void*)Marshal.AllocHGlobal(count);
			int sourceWidth = bitmap.PixelWidth;
			if (width == sourceWidth)
			{
				// As in the 8-bit path, the full-width copy offsets by y * width without x.
				Dither.fw(bitmap.PixelPointer + y * width, this._pixels, count);
			}
			else
			{
				byte* src = bitmap.PixelPointer + (y * sourceWidth + x);
				byte* dst = this._pixels;
				for (int row = 0; row < height; row++)
				{
					Dither.fw(src, dst, width);
					src += sourceWidth;
					dst += width;
				}
			}
			byte* newIndex = stackalloc byte[256];
			byte* oldIndex = stackalloc byte[256];
			byte* newPtr = newIndex;
			byte* oldPtr = oldIndex;
			for (int i = 0; i < 256; i += 4)
			{
				*oldPtr = *newPtr = (byte)i;
				oldPtr[1] = newPtr[1] = (byte)(i + 1);
				oldPtr[2] = newPtr[2] = (byte)(i + 2);
				oldPtr[3] = newPtr[3] = (byte)(i + 3);
				newPtr += 4;
				oldPtr += 4;
			}
			int last = 255;
			int next = 0;
			bool[] used = new bool[256];
			bool remapped = false;
			fixed (bool* usedPtr = used)
			{
				byte* p = this._pixels;
				while (count >= 8)
				{
					usedPtr[*p] = true;
					usedPtr[p[1]] = true;
					usedPtr[p[2]] = true;
					usedPtr[p[3]] = true;
					usedPtr[p[4]] = true;
					usedPtr[p[5]] = true;
					usedPtr[p[6]] = true;
					usedPtr[p[7]] = true;
					p += 8;
					count -= 8;
				}
				for (; count != 0; count--)
				{
					usedPtr[*p] = true;
					p++;
				}
				while (last >= 0 && !usedPtr[last])
				{
					last--;
				}
				while (next < last)
				{
					if (!usedPtr[next])
					{
						remapped = true;
						newIndex[last] = (byte)next;
						oldIndex[next] = (byte)last;
						usedPtr[next] = true;
						last--;
						while (!usedPtr[last])
						{
							last--;
						}
					}
					next++;
				}
			}
			uint[] colors = new uint[last + 1];
			// Each slot's level is its original byte, or 255 minus it when WhiteIsZero, copied
			// into the three low bytes with the top byte all ones. For example, level 64 gives 64
			// in each low byte, or 191 when inverted.
			if (!bitmap.WhiteIsZero)
			{
				for (int k = 0; k <= last; k++)
				{
					uint gray = oldIndex[k];
					colors[k] = (gray | gray << 8 | gray << 16 | 4278190080u);
				}
			}
			else
			{
				for (int k = 0; k <= last; k++)
				{
					uint gray = 255u - oldIndex[k];
					colors[k] = (gray | gray << 8 | gray << 16 | 4278190080u);
				}
			}
			next = 1;
			while (next <= last)
			{
				int duplicate = -1;
				uint color = colors[next];
				for (int n = 0; n < next; n++)
				{
					if (colors[n] == color)
					{
						duplicate = n;
						break;
					}
				}
				if (duplicate >= 0)
				{
					remapped = true;
					newIndex[(int)oldIndex[next]] = (byte)duplicate;
					if (next < last)
					{
						colors[next] = colors[last];
						byte moved = oldIndex[last];
						oldIndex[next] = moved;
						newIndex[(int)moved] = (byte)next;
					}
					last--;
				}
				else
				{
					next++;
				}
			}
			if (remapped)
			{
				byte* p = this._pixels;
				count = height * width;
				while (count >= 8)
				{
					*p = newIndex[(int)(*p)];
					p[1] = newIndex[(int)p[1]];
					p[2] = newIndex[(int)p[2]];
					p[3] = newIndex[(int)p[3]];
					p[4] = newIndex[(int)p[4]];
					p[5] = newIndex[(int)p[5]];
					p[6] = newIndex[(int)p[6]];
					p[7] = newIndex[(int)p[7]];
					p += 8;
					count -= 8;
				}
				while (count != 0)
				{
					*p = newIndex[(int)(*p)];
					p++;
					count--;
				}
			}
			this._paletteCount = last + 1;
			// Gray palettes hold no transparent entry, so transparency can only use the slot past
			// the end, and not when all 256 levels occur.
			if (last == 255 || !transparent)
			{
				this._transparentIndex = -1;
			}
			else
			{
				this._transparentIndex = this._paletteCount;
			}
			this._palette = colors;
		}

		/// <summary>
		/// Unpacks one bit per pixel into index 0 or 1 over a fixed two-entry palette, with no
		/// compaction.
		/// </summary>
		public unsafe QuantizedBitmap(BilevelBitmap bitmap, bool transparent, int x, int y, int width, int height)
		{
			this._width = width;
			this._height = height;
			int count = checked(height * width);
			this._pixels = (byte*)(void*)Marshal.AllocHGlobal(count);
			int stride = bitmap.ScanLineLength;
			byte* src = bitmap.t + stride * y;
			byte* dst = this._pixels;
			int endX = x + width;
			if (bitmap.LowerBitsFirst)
			{
				for (int row = 0; row < height; row++)
				{
					for (int col = x; col < endX; col++)
					{
						// Column col lives in byte col >> 3; its bit is col & 7 with
						// LowerBitsFirst and 7 - (col & 7) otherwise. For example, col 10 reads
						// byte 1, bit 2 or bit 5.
						uint bits = src[col >> 3];
						*dst = (byte)(bits >> (col & 7) & 1u);
						dst++;
					}
					src += stride;
				}
			}
			else
			{
				for (int row = 0; row < height; row++)
				{
					for (int col = x; col < endX; col++)
					{
						uint bits = src[col >> 3];
						*dst = (byte)(bits >> 7 - (col & 7) & 1u);
						dst++;
					}
					src += stride;
				}
			}
			// Index 2 is one past the two-entry palette.
			this._transparentIndex = (transparent ? 2 : -1);
			// WhiteIsZero swaps which of the two entries index 0 names.
			if (!bitmap.WhiteIsZero)
			{
				this._palette = new uint[]
				{
					4278190080u,
					uint.MaxValue
				};
			}
			else
			{
				this._palette = new uint[]
				{
					uint.MaxValue,
					4278190080u
				};
			}
			this._paletteCount = 2;
		}

		/// <summary>
		/// Frees the pixel buffer and suppresses the finalizer, since nothing remains for it to
		/// free.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Frees the buffer when Dispose was never called.
		/// </summary>
		~QuantizedBitmap()
		{
			this.Dispose(false);
		}

		protected virtual unsafe void Dispose(bool disposing)
		{
			// The null check and the reset to null make a second call do nothing.
			if (this._pixels != null)
			{
				IntPtr intPtr = new IntPtr((void*)this._pixels);
				Marshal.FreeHGlobal(intPtr);
				this._pixels = null;
			}
		}
	}
}

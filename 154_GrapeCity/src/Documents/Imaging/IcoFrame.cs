/*
 * Holds one image of an ICO collection and converts it between the entry encodings found in ICO
 * files and a GcBitmap of 32-bit ARGB pixels. Reading goes through the internal constructor, which
 * parses a 16-byte directory entry, and then ReadFrame, which checks the entry for a PNG signature
 * or a 40-byte bitmap header. 16-, 24- and 32-bit entries become a bitmap at once, while PNG bytes
 * and indexed rows, palette and mask are cached and only decoded when ToGcBitmap calls Decode.
 * WriteFrame reverses this: it rewrites cached data when present and otherwise encodes the bitmap,
 * building masks and, for indexed encodings, a palette. Masks and index rows are kept top-down in
 * memory and flipped to the file's bottom-up row order when read or written.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Imaging.Localization;

namespace GrapeCity.Documents.Imaging
{
	/// <summary>
	/// Reprezentuje klatkę kolekcji <see cref="GcIco"/>.
	/// </summary>
	internal class IcoFrame : IDisposable
	{
		/// <summary>
		/// The well-known 8-byte PNG file signature, compared against the first 8 bytes of an entry
		/// read big-endian; a match selects ReadPng, anything else ReadBmp.
		/// </summary>
		private const ulong PngSignature = 0x89504e470d0a1a0a;
		/// <summary>
		/// Indexed by a 5-bit channel value (0..31) in ReadRgb15 to give the 8-bit channel stored
		/// in the bitmap.
		/// </summary>
		static readonly uint[] Rgb5To8 = new uint[]
		{
			0, 8, 16, 25, 33, 41, 49, 58,
			66, 74, 82, 90, 99, 107, 115, 123,
			132, 140, 148, 156, 165, 173, 181, 189,
			197, 206, 214, 222, 230, 239, 247, 255
		};

		/// <summary>
		/// The PNG IHDR chunk type as a big-endian 32-bit value; ReadPng requires it as the first
		/// chunk so width and height can be taken from its first 8 data bytes.
		/// </summary>
		const uint IhdrChunkType = 0x49484452;
		const uint AlphaHalf = 0x80000000;

		/// <summary>
		/// Null for a frame read from a PNG or indexed entry until Decode runs; set at once for
		/// frames built from a bitmap or read from 16-, 24- or 32-bit entries. Width and Height use
		/// it when present.
		/// </summary>
		private GcBitmap frameBitmap;
		private readonly GcIco owner;
		/// <summary>
		/// Full PNG entry bytes for PNG frames, or top-down palette-index rows for indexed frames.
		/// While non-null, WriteFrame and WriteIndexed write this data instead of re-encoding the
		/// bitmap.
		/// </summary>
		private byte[] encodedData;
		/// <summary>
		/// Palette read from an indexed entry, each color with alpha forced to 0xff; paired with
		/// encodedData for indexed frames.
		/// </summary>
		private uint[] palette;
		/// <summary>
		/// AND mask rows, top-down, one bit per pixel with the first pixel in the high bit; a set
		/// bit marks a transparent pixel.
		/// </summary>
		private byte[] transparencyMask;
		private int entrySize;   // The number of bytes in the image file.
		private int entryOffset;   // The offset, in bytes, from the beginning of the file to the bitmap data.
		/// <summary>
		/// Chosen by the caller for bitmap-built frames, or set from the entry while reading;
		/// WriteFrame switches on it.
		/// </summary>
		private IcoFrameEncoding frameEncoding;
		/// <summary>
		/// Width and height parsed from the entry, or copied from the bitmap by WriteFrame. They
		/// are the fallback for Width and Height while no bitmap exists.
		/// </summary>
		private int frameWidth;
		private int frameHeight;
		private bool disposed;

		/// <summary>
		/// Tworzy nową klatkę z podanej bitmapy i kodeka.
		/// </summary>
		/// <param name="bitmap">Bitmapa z zawartością klatki.</param>
		/// <param name="encoding">Kodek obrazu w kolekcji ICO.</param>
		public IcoFrame(GcBitmap bitmap, IcoFrameEncoding encoding)
		{
			// Dimensions are not stored here; WriteFrame copies them from the bitmap when the
			// frame is saved.
			frameBitmap = bitmap ?? throw new ArgumentNullException(nameof(bitmap));
			this.frameEncoding = encoding;
		}

		/// <summary>
		/// Parses one 16-byte directory entry from the reader's current position. Only the image
		/// size (bytes 8..11) and the file offset (bytes 12..15) are used; the width, height and
		/// bit depth come later from the image data itself in ReadFrame.
		/// </summary>
		internal unsafe IcoFrame(GcIco gcIco, PinnedStreamReader buf)
		{
			this.owner = gcIco;
			byte* p = buf.TakePointer(16);
			entrySize = PinnedStreamReader.ReadLittleEndianInt32(p + 8);
			entryOffset = PinnedStreamReader.ReadLittleEndianInt32(p + 12);
			// Rejects entries too small to hold the 8-byte PNG signature, offsets that fall inside
			// the 6-byte file header plus the first 16-byte entry (22 bytes), and ranges past the
			// end of the stream; the long cast keeps offset plus size from overflowing int.
			if (entrySize < 8 || entryOffset < 22 || (long)entryOffset + entrySize > buf.Length)
				throw new Exception(Strings.BrokenDataInIcoFile);
		}

		/// <summary>
		/// Zwalnia bitmapy i zasoby.
		/// </summary>
		public void Dispose()
		{
			if (!disposed)
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Zwalnia bitmapy i zasoby.
		/// </summary>
		~IcoFrame()
		{
			Dispose(false);
		}

		/// <summary>
		/// Zwalnia bitmapy i zasoby.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			// Only the explicit Dispose path releases the bitmap and drops cached arrays; the
			// finalizer path just marks the frame disposed.
			if (disposing)
			{
				var bmp = this.frameBitmap;
				if (bmp != null)
				{
					if (!bmp.IsDisposed)
						bmp.Dispose();
					// Clearing the field makes ToGcBitmap report ObjectDisposedException instead
					// of decoding again.
					this.frameBitmap = null;
				}
				this.encodedData = null;
				this.palette = null;
				this.transparencyMask = null;
			}
			this.disposed = true;
		}

		/// <summary>
		/// Metoda zwraca <b>true</b>, jeśli klatka została zwolniona.
		/// </summary>
		public bool IsDisposed => this.disposed;

		/// <summary>
		/// Kodek tej klatki pliku <see cref="GcIco"/>.
		/// </summary>
		public IcoFrameEncoding Encoding
		{
			get { return frameEncoding; }
		}

		/// <summary>
		/// Szerokość klatki.
		/// </summary>
		public int Width
		{
			get
			{
				// Copied to a local so the null check and the reads that follow use the same
				// bitmap reference.
				var bmp = this.frameBitmap;
				if (bmp == null)
					return this.frameWidth;
				else if (bmp.HasImage)
					return bmp.PixelWidth;
				else
					throw new Exception(Strings.ImageRequired);
			}
		}

		/// <summary>
		/// Wysokość klatki.
		/// </summary>
		public int Height
		{
			get
			{
				var bmp = this.frameBitmap;
				if (bmp == null)
					return this.frameHeight;
				else if (bmp.HasImage)
					return bmp.PixelHeight;
				else
					throw new Exception(Strings.ImageRequired);
			}
		}

		internal int EncodedWidth => frameWidth;

		internal int EncodedHeight => frameHeight;

		internal int EntrySize => entrySize;

		internal int EntryOffset => entryOffset;

		/// <summary>
		/// Bit depth written into the BMP header; Png and Argb32 both fall to the default of 32.
		/// </summary>
		internal int BitsPerPixel
		{
			get
			{
				switch (frameEncoding)
				{
					case IcoFrameEncoding.Indexed1: return 1;
					case IcoFrameEncoding.Indexed4: return 4;
					case IcoFrameEncoding.Indexed8: return 8;
					case IcoFrameEncoding.Rgb15: return 16;
					case IcoFrameEncoding.Rgb24: return 24;
					default: return 32;
				}
			}
		}

		/// <summary>
		/// Zwraca zawartość klatki jako <see cref="GcBitmap"/>. Gdy parametr
		/// <paramref name="detachFromIco"/> przyjmuje wartość <b>false</b>, po zakończeniu
		/// metody <see cref="IcoFrame"/> i <see cref="GcBitmap"/> korzystają z tej samej bitmapy.
		/// </summary>
		public GcBitmap ToGcBitmap(bool detachFromIco = true)
		{
			// Frames read from PNG or indexed entries have no bitmap yet, so the first call
			// decodes the cached data.
			if (this.frameBitmap == null)
			{
				if (this.disposed)
					throw new ObjectDisposedException(GetType().ToString());
				else
					Decode();
			}
			// A detached result is a clone, so later changes to it do not reach this frame.
			if (detachFromIco)
				return this.frameBitmap.Clone(false, false);
			else
			{
				// Here the caller shares the frame's own bitmap and may change it, so the cached
				// encoded bytes, palette and mask are dropped; a later WriteFrame then encodes
				// from the bitmap instead of writing stale cached data.
				this.encodedData = null;
				this.palette = null;
				this.transparencyMask = null;
				return this.frameBitmap;
			}
		}

		/// <summary>
		/// Kopiuje zawartość klatki do podanej bitmapy.
		/// </summary>
		public void ToGcBitmap(GcBitmap bmp)
		{
			if (bmp == null)
				throw new ArgumentNullException(nameof(bmp));
			else if (frameBitmap == null)
			{
				if (disposed)
					throw new ObjectDisposedException(GetType().ToString());
				else
					Decode();
			}
			// Copies the pixels into the caller's bitmap; afterwards the cached encoded data is
			// dropped, so later saves encode from this frame's decoded bitmap.
			frameBitmap.Clone(bmp, false, false);
			this.encodedData = null;
			this.palette = null;
			this.transparencyMask = null;
		}

		/// <summary>
		/// Zwraca obraz w formacie ICO zawierający tę klatkę.
		/// </summary>
		public Image ToImage()
		{
			if (this.disposed)
				throw new ObjectDisposedException(GetType().ToString());
			// Image.CreateIco takes the encoded size, which the save below sets for a frame built
			// from a bitmap.
			Image img;
			using (MemoryStream stream = new MemoryStream())
			{
				// Saves a one-frame ICO into memory; Frames is cleared before the temporary
				// collection is disposed so this frame is detached from it.
				using (GcIco ico = new GcIco())
				{
					ico.Frames.Add(this);
					ico.Save(stream);
					ico.Frames.Clear();
				}
				img = Image.CreateIco(0, frameWidth, frameHeight);
				img.InMemoryData = stream.ToArray();
			}
			img.Binding = ImageBinding.InMemoryData;
			return img;
		}

		/// <summary>
		/// Must run after the constructor has set entryOffset and entrySize. The entry is loaded
		/// into the reader's buffer and the following TakePointer calls read it sequentially from
		/// its start.
		/// </summary>
		internal unsafe void ReadFrame(PinnedStreamReader buf)
		{
			buf.Seek(entryOffset);
			buf.ReadIntoBuffer(entrySize);
			var signature = PinnedStreamReader.ReadBigEndianUInt64(buf.BufferPointer);
			if (signature == PngSignature)
				ReadPng(buf);
			else
				ReadBmp(buf);
		}

		/// <summary>
		/// Keeps the whole entry for Decode and for verbatim rewriting by WritePng. Bytes 0..7 are
		/// the signature, 8..11 the first chunk's big-endian length and 12..15 its type; IHDR must
		/// come first with at least 13 data bytes, and its first 8 data bytes are width and height.
		/// </summary>
		private unsafe void ReadPng(PinnedStreamReader buf)
		{
			encodedData = buf.ToArray();
			byte* p = buf.TakePointer(16);
			var m = PinnedStreamReader.ReadBigEndianUInt32(p + 8);
			var n = PinnedStreamReader.ReadBigEndianUInt32(p + 12);
			if (n != IhdrChunkType || m < 13)
				throw new Exception(Strings.BrokenDataInIcoFile);
			p = buf.TakePointer(8);
			frameWidth = PinnedStreamReader.ReadBigEndianInt32(p);
			frameHeight = PinnedStreamReader.ReadBigEndianInt32(p + 4);
			frameEncoding = IcoFrameEncoding.Png;
		}

		/// <summary>
		/// Parses a 40-byte BITMAPINFOHEADER. biHeight counts the color rows plus the AND mask
		/// rows, so it is halved; a stored 64 gives a 32-pixel-high frame. Only uncompressed data
		/// (biCompression 0) is accepted.
		/// </summary>
		private unsafe void ReadBmp(PinnedStreamReader buf)
		{
			var p = buf.TakePointer(40);
			var size = PinnedStreamReader.ReadLittleEndianUInt32(p);
			if (size != 40)
				throw new Exception(Strings.BrokenDataInIcoFile);
			frameWidth = PinnedStreamReader.ReadLittleEndianInt32(p + 4);
			frameHeight = PinnedStreamReader.ReadLittleEndianInt32(p + 8) >> 1;
			int bitCount = PinnedStreamReader.ReadLittleEndianInt16(p + 14);
			if (PinnedStreamReader.ReadLittleEndianUInt32(p + 16) != 0)
				throw new Exception(Strings.UnsupportedDataInIcoFile);
			var clrUsed = PinnedStreamReader.ReadLittleEndianInt32(p + 32);
			// Each palette entry takes 4 bytes, so more colors than entrySize / 4 cannot fit in
			// the entry.
			if (clrUsed < 0 || clrUsed > (entrySize >> 2))
				throw new Exception(Strings.BrokenDataInIcoFile);
			// Bytes per row for the size check. For 16 bits and up it is width times bytes per
			// pixel; below that bit rows are rounded up to whole 4-byte units, so width 10 at 4
			// bits gives (40 + 31) >> 3 = 8 bytes. The mask row for width 10 is (41 >> 3) & ~3 = 4
			// bytes.
			long rowBytes = bitCount >= 16
				? (long)frameWidth * (bitCount >> 3)
				: (((long)frameWidth * bitCount + 31) >> 3) & ~3L;
			long maskRowBytes = (((long)frameWidth + 31) >> 3) & ~3L;
			// Rejects non-positive sizes and pixel-plus-mask data larger than the entry; long math
			// keeps large widths from wrapping.
			if (frameWidth <= 0 || frameHeight <= 0 || rowBytes < 0 || (rowBytes + maskRowBytes) * frameHeight > entrySize)
				throw new Exception(Strings.BrokenDataInIcoFile);
			switch (bitCount)
			{
				case 1:
					ReadIndexed(buf, bitCount, clrUsed);
					frameEncoding = IcoFrameEncoding.Indexed1;
					break;
				case 4:
					ReadIndexed(buf, bitCount, clrUsed);
					frameEncoding = IcoFrameEncoding.Indexed4;
					break;
				case 8:
					ReadIndexed(buf, bitCount, clrUsed);
					frameEncoding = IcoFrameEncoding.Indexed8;
					break;
				case 16:
					// Direct-color entries may still declare a color table; it is skipped so the
					// pixel data starts at the right place.
					if (clrUsed > 0)
						buf.TakePointer(clrUsed << 2);
					ReadRgb15(buf);
					break;
				case 24:
					if (clrUsed > 0)
						buf.TakePointer(clrUsed << 2);
					ReadRgb24(buf);
					break;
				case 32:
					if (clrUsed > 0)
						buf.TakePointer(clrUsed << 2);
					ReadArgb32(buf);
					break;
				default:
					throw new Exception(Strings.UnsupportedDataInIcoFile);
			}
		}

		/// <summary>
		/// The DIB rows run bottom-up, so the loop reads source rows from the last to the first
		/// while writing bitmap pixels top-down; the mask from ReadMask is already top-down and is
		/// walked forward in step.
		/// </summary>
		private unsafe void ReadArgb32(PinnedStreamReader buf)
		{
			var w = frameWidth;
			var h = frameHeight;
			GcBitmap bmp = new GcBitmap(w, h, false, 96f, 96f, false)
			{
				LicenseState = this.owner?.License
			};
			uint* wp = bmp.PixelPointer;
			int dw = w << 2;
			int sw = (w + 31) >> 3 & 0x7ffffffc;
			byte* pPixels = buf.TakePointer(dw * h);
			// pTransparency: bit maski = 0 <=> piksel nie jest przezroczysty
			var transparency = ReadMask(buf, sw, h); transparencyMask = transparency;
			fixed (byte* pTransparency_ = transparency)
			{
				var pTrns = pTransparency_;
				var hasAlpha = false;
				for (var y = h - 1; y >= 0; y--)
				{
					var pRow = pPixels + dw * y;
					var pTrnsRow = pTrns;
					pTrns += sw;
					int mask = 0x80;
					for (var x = 0; x < w; x++)
					{
						var c = PinnedStreamReader.ReadLittleEndianUInt32(pRow);
						// Masked pixels keep their RGB but get alpha 0. Any unmasked pixel with a
						// nonzero alpha byte shows that the entry uses its alpha channel.
						if ((*pTrnsRow & mask) > 0)  // pixel of pTransparency is 1
							c &= 0x00ffffff;
						else if ((c & 0xff000000) != 0)
							hasAlpha = true;
						mask >>= 1;
						if (mask == 0)
						{
							mask = 0x80;
							pTrnsRow++;
						}
						*wp = c;
						wp++;
						pRow += 4;
					}
				}
				// When no unmasked pixel had alpha, the alpha bytes were all zero and only the
				// mask describes transparency, so this second pass makes every unmasked pixel
				// opaque.
				if (!hasAlpha)
				{
					pTrns = pTransparency_;
					wp = bmp.PixelPointer;
					for (var y = 0; y < h; y++)
					{
						var pTrnsRow = pTrns;
						pTrns += sw;
						int mask = 0x80;
						for (var x = 0; x < w; x++)
						{
							if ((*pTrnsRow & mask) == 0)
								*wp |= 0xff000000;
							mask >>= 1;
							if (mask == 0)
							{
								mask = 0x80;
								pTrnsRow++;
							}
							wp++;
						}
					}
				}
			}
			this.frameEncoding = IcoFrameEncoding.Argb32;
			frameBitmap = bmp;
		}

		/// <summary>
		/// 16-bit pixels are little-endian 5-5-5 values: bits 10..14 red, 5..9 green, 0..4 blue,
		/// bit 15 unused. Each channel goes through Rgb5To8; unmasked pixels get alpha 0xff and
		/// masked ones stay at alpha 0.
		/// </summary>
		private unsafe void ReadRgb15(PinnedStreamReader buf)
		{
			int w = frameWidth;
			int h = frameHeight;
			GcBitmap bmp = new GcBitmap(w, h, false, 96f, 96f, false)
			{
				LicenseState = this.owner?.License
			};
			uint* wp = bmp.PixelPointer;
			int dw = w << 1;
			int sw = (w + 31) >> 3 & 0x7ffffffc;
			byte* pPixels = buf.TakePointer(dw * h);
			var transparency = ReadMask(buf, sw, h);
			transparencyMask = transparency;
			fixed (byte* pTransparency_ = transparency)
			{
				var pTrns = pTransparency_;
				for (int y = h - 1; y >= 0; y--)
				{
					byte* pRow = pPixels + dw * y;
					byte* pTrnsRow = pTrns;
					pTrns += sw;
					int mask = 0x80;
					for (int x = 0; x < w; x++)
					{
						int p = PinnedStreamReader.ReadLittleEndianInt16(pRow);
						var c = (Rgb5To8[p >> 10 & 0x1f] << 16) | (Rgb5To8[p >> 05 & 0x1f] << 8) | (Rgb5To8[p & 0x1f]);
						pRow += 2;
						if ((*pTrnsRow & mask) == 0)
							c |= 0xff000000;
						*wp = c;
						wp++;
						mask >>= 1;
						if (mask == 0)
						{
							mask = 0x80;
							pTrnsRow++;
						}
					}
				}
			}
			frameEncoding = IcoFrameEncoding.Rgb15;
			this.frameBitmap = bmp;
		}

		private unsafe void ReadRgb24(PinnedStreamReader buf)
		{
			int w = frameWidth;
			int h = frameHeight;
			GcBitmap bmp = new GcBitmap(w, h, false, 96f, 96f, false)
			{
				LicenseState = this.owner?.License
			};
			uint* wp = bmp.PixelPointer;
			int dw = w * 3;
			int sw = (w + 31) >> 3 & 0x7ffffffc;
			byte* pPixels = buf.TakePointer(dw * h);
			var transparency = ReadMask(buf, sw, h);
			transparencyMask = transparency;
			fixed (byte* pTransparency_ = transparency)
			{
				var pTrns = pTransparency_;
				for (int y = h - 1; y >= 0; y--)
				{
					byte* pRow = pPixels + dw * y;
					byte* pTrnsRow = pTrns;
					pTrns += sw;
					int mask = 0x80;
					for (int x = 0; x < w; x++)
					{
						// Source bytes are in blue, green, red order and are packed into
						// 0x00RRGGBB; alpha comes from the mask below.
						var c = ((uint)pRow[2] << 16) | ((uint)pRow[1] << 8) | (*pRow);
						pRow += 3;
						if ((*pTrnsRow & mask) == 0)
							c |= 0xff000000;
						*wp = c;
						wp++;
						mask >>= 1;
						if (mask == 0)
						{
							mask = 0x80;
							pTrnsRow++;
						}
					}
				}
			}
			frameEncoding = IcoFrameEncoding.Rgb24;
			this.frameBitmap = bmp;
		}

		/// <summary>
		/// Does not build a bitmap; it caches the palette, the top-down index rows and the mask for
		/// DecodeIndexed and for rewriting by WriteIndexed. A biClrUsed of 0 means a full palette,
		/// so an 8-bit entry reads 256 colors (1024 bytes).
		/// </summary>
		private unsafe void ReadIndexed(PinnedStreamReader buf, int bitCount, int clrUsed)
		{
			if (clrUsed == 0)
				clrUsed = 1 << bitCount;
			var ogColors = new uint[clrUsed];
			var p = buf.TakePointer(clrUsed << 2);
			for (var x = 0; x < clrUsed; x++)
			{
				// The fourth byte of each palette entry is replaced with 0xff so palette colors
				// are opaque; transparency comes only from the mask.
				ogColors[x] = PinnedStreamReader.ReadLittleEndianUInt32(p) | 0xff000000; p += 4;
			}
			palette = ogColors;
			// Index rows are rounded up to 4-byte units: width 10 at 4 bits gives 8 bytes.
			int sw = ((frameWidth * bitCount) + 31) >> 3 & 0x7ffffffc;
			var h = frameHeight;
			p = buf.TakePointer(sw * h);
			var indData = new byte[sw * h];
			fixed (byte* pIndData_ = indData)
			{
				byte* pInd = pIndData_;
				for (var y = h - 1; y >= 0; y--)
				{
					PixelOps.CopyBytes(p + sw * y, pInd, sw);
					pInd += sw;
				}
			}
			encodedData = indData;
			int dt = ((frameWidth + 31) >> 3) & 0x7ffffffc;
			transparencyMask = ReadMask(buf, dt, h);
		}

		/// <summary>
		/// Takes height rows of scanWidth bytes from the reader and stores them in reverse order,
		/// turning the file's bottom-up rows into top-down rows.
		/// </summary>
		private static unsafe byte[] ReadMask(PinnedStreamReader buf, int scanWidth, int height)
		{
			var dwSize = scanWidth * height;
			var p = buf.TakePointer(dwSize);
			var data = new byte[dwSize];
			fixed (byte* pTrns_ = data)
			{
				var pTrns = pTrns_;
				for (var y = height - 1; y >= 0; y--)
				{
					PixelOps.CopyBytes(p + scanWidth * y, pTrns, scanWidth);
					pTrns += scanWidth;
				}
			}
			return data;
		}

		/// <summary>
		/// Only PNG and indexed frames reach here without a bitmap, since 16-, 24- and 32-bit
		/// entries get theirs while being read. The PNG path decodes the cached bytes with the
		/// ImageSharp PNG decoder into a Bgra32 frame and loads it into the new bitmap.
		/// </summary>
		private void Decode()
		{
			var dst = new GcBitmap()
			{
				LicenseState = this.owner?.License
			};
			switch (frameEncoding)
			{
				case IcoFrameEncoding.Png:
					var decoder = new global::SixLabors.ImageSharp.Formats.Png.PngDecoder();
					using (var stream = new MemoryStream(this.encodedData))
					{
						using (var pngFrame = decoder.Decode<global::SixLabors.ImageSharp.PixelFormats.Bgra32>(global::SixLabors.ImageSharp.Configuration.Default, stream, default(CancellationToken)))
							dst.LoadDecodedFrame(pngFrame, false);
					}
					break;
				case IcoFrameEncoding.Indexed1:
					DecodeIndexed(dst, 1);
					break;
				case IcoFrameEncoding.Indexed4:
					DecodeIndexed(dst, 4);
					break;
				case IcoFrameEncoding.Indexed8:
					DecodeIndexed(dst, 8);
					break;
			}
			frameBitmap = dst;
		}

		/// <summary>
		/// Expands cached indices into ARGB pixels. Indices at or past the palette length become
		/// opaque black, and a set mask bit clears the pixel's alpha. Row starts use the padded
		/// strides, so padding bytes are never read as pixels.
		/// </summary>
		private unsafe void DecodeIndexed(GcBitmap dst, int bitCount)
		{
			var w = frameWidth;
			var h = frameHeight;
			dst.CreateImage(w, h, false, 96f, 96f);
			var clColors = this.palette;
			var clCount = clColors.Length;
			var maSw = ((frameWidth + 31) >> 3) & 0x7ffffffc;
			var clSw = ((frameWidth * bitCount) + 31) >> 3 & 0x7ffffffc;
			var dstP = dst.PixelPointer;
			fixed (byte* maData_ = transparencyMask)
			{
				fixed (byte* clData_ = encodedData)
				{
					var pMa = maData_;
					var pCy = clData_;
					for (var y = 0; y < h; y++)
					{
						var ma = pMa;
						pMa += maSw;
						var cy = pCy;
						pCy += clSw;
						var maMask = 0b10000000;
						if (bitCount == 8)
						{
							for (int x = 0; x < w; x++)
							{
								var clIndex = *cy;
								var c = (clIndex < clCount ? clColors[clIndex] : 0xff000000);
								cy++;
								if ((*ma & maMask) > 0)
									c &= 0x00ffffff;
								maMask >>= 1;
								if (maMask == 0)
								{
									maMask = 0x80;
									ma++;
								}
								*dstP = c;
								dstP++;
							}
						}
						else if (bitCount == 1)
						{
							// A 1-bit palette shorter than two entries falls back to white for
							// index 0 and black for index 1.
							var c0 = (clCount > 0 ? clColors[0] : 0xffffffff);
							var c1 = (clCount > 1 ? clColors[1] : 0xff000000);
							for (int x = 0; x < w; x++)
							{
								// Index and mask both use one bit per pixel from the high bit down
								// and both rows start at a byte boundary, so maMask selects the
								// bit in both, and cy moves on together with ma.
								uint c = ((*cy & maMask) == 0 ? c0 : c1);
								if ((*ma & maMask) > 0)
									c &= 0x00ffffff;
								maMask >>= 1;
								if (maMask == 0)
								{
									maMask = 0x80;
									ma++;
									cy++;
								}
								*dstP = c;
								dstP++;
							}
						}
						else
						{
							// For 4 bits the first pixel of a byte uses shift 4 and the second
							// shift 0: byte 0xA3 gives indices 10 then 3.
							var w2 = (1 << bitCount) - 1;
							var shift = 8 - bitCount;
							for (int x = 0; x < w; x++)
							{
								var g = ((*cy >> shift) & w2);
								var c = (g < clCount ? clColors[g] : 0xff000000);
								if (shift != 0)
									shift -= bitCount;
								else
								{
									shift = 8 - bitCount;
									cy++;
								}
								if ((*ma & maMask) > 0)
									c &= 0x00ffffff;
								maMask >>= 1;
								if (maMask == 0)
								{
									maMask = 0x80;
									ma++;
								}
								*dstP = c;
								dstP++;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Saving requires a bitmap unless cached encoded data exists. Opaque bitmaps get alpha 255
		/// forced so the masks built later mark no pixel transparent; premultiplied bitmaps are
		/// refused.
		/// </summary>
		internal void WriteFrame(UnmanagedByteWriter buf)
		{
			if (disposed)
				throw new ObjectDisposedException(GetType().ToString());
			else if (encodedData == null)
			{
				var bmp = frameBitmap;
				if (!bmp.HasImage)
					throw new Exception(Strings.ImageRequired);
				else if (bmp.Opaque)
					bmp.SetAlphaTo255();
				else if (bmp.Premultiplied)
					throw new Exception(Strings.PremultipliedNotSaved);  // The Ico format doesn't support premultiplied images.
				frameWidth = bmp.PixelWidth;
				frameHeight = bmp.PixelHeight;
			}
			// The entry's offset is the writer position before this frame's bytes; afterwards the
			// writer's Length is recorded as the entry size, and both are read back through
			// EntryOffset and EntrySize.
			this.entryOffset = buf.Offset;
			switch (frameEncoding)
			{
				case IcoFrameEncoding.Png:
					WritePng(buf);
					break;
				case IcoFrameEncoding.Indexed1:
					WriteIndexed(buf, 1);
					break;
				case IcoFrameEncoding.Indexed4:
					WriteIndexed(buf, 4);
					break;
				case IcoFrameEncoding.Indexed8:
					WriteIndexed(buf, 8);
					break;
				case IcoFrameEncoding.Rgb15:
					WriteRgb15(buf);
					break;
				case IcoFrameEncoding.Rgb24:
					WriteRgb24(buf);
					break;
				case IcoFrameEncoding.Argb32:
					WriteArgb32(buf);
					break;
			}
			entrySize = buf.Length;
			buf.Flush();
		}

		/// <summary>
		/// Cached PNG bytes from a read entry are rewritten unchanged; otherwise the bitmap is
		/// exported and PNG-encoded. GetBuffer can be longer than the data, so only stream.Length
		/// bytes are copied.
		/// </summary>
		private void WritePng(UnmanagedByteWriter buf)
		{
			if (encodedData != null)
				buf.WriteBytes(encodedData, encodedData.Length);
			else
			{
				using (var pngFrame = frameBitmap.ExportAsFrame())
				{
					using (MemoryStream stream = new MemoryStream())
					{
						pngFrame.Save(stream, new global::SixLabors.ImageSharp.Formats.Png.PngEncoder());
						buf.WriteBytes(stream.GetBuffer(), (int)stream.Length);
					}
				}
			}
		}

		/// <summary>
		/// biHeight is doubled to cover the color rows plus the AND mask rows, matching the halving
		/// in ReadBmp. biSizeImage at offset 20 is not set here; each writer fills it after
		/// computing the data size, through buf.BufferPointer + 20.
		/// </summary>
		private unsafe void WriteBitmapHeader(UnmanagedByteWriter buf, uint[] clColors)
		{
			var p = buf.ReserveBytes(40);
			var clCount = clColors != null ? clColors.Length : 0;
			UnmanagedByteWriter.WriteLittleEndianInt32(p, 40);        // biSize.
			UnmanagedByteWriter.WriteLittleEndianInt32(p + 4, frameWidth);    // biWidth.
			UnmanagedByteWriter.WriteLittleEndianInt32(p + 8, frameHeight << 1); // biHeight.
			UnmanagedByteWriter.WriteLittleEndianInt16(p + 12, 1);     // biPlanes.
			UnmanagedByteWriter.WriteLittleEndianInt16(p + 14, BitsPerPixel);   // bitCount.
			UnmanagedByteWriter.WriteLittleEndianInt32(p + 16, 0);     // biCompression.
			UnmanagedByteWriter.WriteLittleEndianInt32(p + 24, 0);     // biXPelsPerMeter.
			UnmanagedByteWriter.WriteLittleEndianInt32(p + 28, 0);     // biYPelsPerMeter.
			UnmanagedByteWriter.WriteLittleEndianInt32(p + 32, clCount); // biClrUsed.
			UnmanagedByteWriter.WriteLittleEndianInt32(p + 36, 0);     // biClrImportant.
			if (clCount != 0)
			{
				p = buf.ReserveBytes(clCount << 2);
				for (int x = 0; x < clCount; x++)
				{
					// Palette colors are written with the fourth byte set to 0.
					UnmanagedByteWriter.WriteLittleEndianUInt32(p, clColors[x] & 0x00ffffff);
					p += 4;
				}
			}
		}

		/// <summary>
		/// Writes the top-down mask rows in reverse, giving the bottom-up order used in the file,
		/// as ReadMask expects when reading.
		/// </summary>
		private static unsafe void WriteMask(UnmanagedByteWriter buf, byte[] data, int scanWidth, int height)
		{
			var dwSize = scanWidth * height;
			var p = buf.ReserveBytes(dwSize);
			fixed (byte* pData_ = data)
			{
				var pData = pData_;
				for (var y = height - 1; y >= 0; y--)
				{
					PixelOps.CopyBytes(pData + scanWidth * y, p, scanWidth);
					p += scanWidth;
				}
			}
		}

		/// <summary>
		/// srcP walks the bitmap top-down while p starts at the last file row, so the top row of
		/// the image ends up last in the file.
		/// </summary>
		private unsafe void WriteRgb15(UnmanagedByteWriter buf)
		{
			WriteBitmapHeader(buf, null);
			int w = frameWidth;
			int h = frameHeight;
			int sw = w << 1;
			int sx = sw * h;
			UnmanagedByteWriter.WriteLittleEndianInt32(buf.BufferPointer + 20, sx); // biSizeImage.
			var srcP = frameBitmap.PixelPointer;
			var p0 = buf.ReserveBytes(sx);
			var sw2 = (w + 31) >> 3 & 0x7ffffffc;
			// Pixels with alpha below 128 are marked transparent and written as zero color.
			var mask = BuildTransparencyMask(frameBitmap);
			fixed (byte* maData_ = mask)
			{
				var pMa = maData_;
				for (var y = h - 1; y >= 0; y--)
				{
					var p = p0 + sw * y;
					var ma = pMa;
					pMa += sw2;
					var maMask = 0b10000000;
					for (int x = 0; x < w; x++)
					{
						if ((*ma & maMask) > 0)
						{
							*p = 0; p[1] = 0x00;
						}
						else
						{
							var c = *srcP;
							// Adds 3 before dropping the low 3 bits, clamped at 255: 250 gives 253
							// >> 3 = 31, 4 gives 0 and 5 gives 1.
							var r = (Math.Min((((c >> 16) & 0xff) + (1 << 2) - 1), 0xff) >> 3);
							var g = (Math.Min((((c >> 08) & 0xff) + (1 << 2) - 1), 0xff) >> 3);
							var b = Math.Min((((c >> 00) & 0xff) + (1 << 2) - 1), 0xff) >> 3;
							var k = (r << 10) | (g << 5) | b;
							*p = (byte)k;
							p[1] = (byte)(k >> 8);
						}
						srcP++;
						p += 2;
						maMask >>= 1;
						if (maMask == 0)
						{
							maMask = 0x80;
							ma++;
						}
					}
				}
			}
			WriteMask(buf, mask, sw2, h);
		}

		private unsafe void WriteRgb24(UnmanagedByteWriter buf)
		{
			WriteBitmapHeader(buf, null);
			int w = frameWidth;
			int h = frameHeight;
			int sw = w * 3;
			int sx = sw * h;
			UnmanagedByteWriter.WriteLittleEndianInt32(buf.BufferPointer + 20, sx);
			var srcP = frameBitmap.PixelPointer;
			var p0 = buf.ReserveBytes(sx);
			var sw2 = ((w + 31) >> 3) & 0x7ffffffc;
			var mask = BuildTransparencyMask(frameBitmap);
			fixed (byte* maData_ = mask)
			{
				var pMa = maData_;
				for (var y = h - 1; y >= 0; y--)
				{
					var p = p0 + sw * y;
					var ma = pMa;
					pMa += sw2;
					var maMask = 0b10000000;
					for (int x = 0; x < w; x++)
					{
						// Masked pixels are written as black; otherwise the low three bytes go out
						// in blue, green, red order.
						var c = ((*ma & maMask) == 0 ? (uint)(*srcP) : 0);
						*p = (byte)c; p[1] = (byte)(c >> 8); p[2] = (byte)(c >> 16);
						srcP++;
						p += 3;
						maMask >>= 1;
						if (maMask == 0)
						{
							maMask = 0x80;
							ma++;
						}
					}
				}
			}
			WriteMask(buf, mask, sw2, h);
		}

		private unsafe void WriteArgb32(UnmanagedByteWriter buf)
		{
			WriteBitmapHeader(buf, null);
			int w = frameWidth;
			int h = frameHeight;
			int sw = w << 2;
			int sx = sw * h;
			UnmanagedByteWriter.WriteLittleEndianInt32(buf.BufferPointer + 20, sx);
			var srcP = frameBitmap.PixelPointer;
			var p0 = buf.ReserveBytes(sx);
			// If any pixel has partial alpha, the alpha byte is kept; otherwise it is stripped,
			// every written alpha is 0, and ReadArgb32's second pass restores 255 from the mask
			// when the file is read.
			var mask2 = (HasPartialAlpha(frameBitmap) ? 0xffffffff : 0x00ffffff);
			var sw2 = ((w + 31) >> 3) & 0x7ffffffc;
			// Only alpha-0 pixels are masked here, not alpha below 128, because the alpha channel
			// itself can be kept. When no pixel has partial alpha, every alpha is 0 or 255, so
			// this mask marks the same pixels the alpha channel would.
			var mask = BuildAlphaZeroMask(frameBitmap);
			fixed (byte* maData_ = mask)
			{
				var pMa = maData_;
				for (var y = h - 1; y >= 0; y--)
				{
					var p = p0 + sw * y;
					var ma = pMa;
					pMa += sw2;
					var maMask = 0b10000000;
					for (int x = 0; x < w; x++)
					{
						// Masked pixels are written as 0, so they stay fully transparent.
						UnmanagedByteWriter.WriteLittleEndianUInt32(p, (((*ma & maMask) == 0 ? *srcP : 0u)) & mask2);
						srcP++;
						p += 4;
						maMask >>= 1;
						if (maMask == 0)
						{
							maMask = 0x80;
							ma++;
						}
					}
				}
			}
			WriteMask(buf, mask, sw2, h);
		}

		/// <summary>
		/// Cached indices, palette and mask from a read entry are reused; a bitmap-built or changed
		/// frame builds them from the bitmap. Index rows are held top-down and are written in
		/// reverse for the file's bottom-up order.
		/// </summary>
		private unsafe void WriteIndexed(UnmanagedByteWriter buf, int bitCount)
		{
			var pix = this.encodedData;
			var pal = this.palette;
			var trans = this.transparencyMask;
			if (pix == null)
				BuildIndexedData(bitCount, out pix, out pal, out trans);
			WriteBitmapHeader(buf, pal);
			int width = frameWidth;
			int height = frameHeight;
			int scanWidth = (((width * bitCount) + 31) >> 3) & ~3;
			var newPanSize = scanWidth * height;
			UnmanagedByteWriter.WriteLittleEndianInt32(buf.BufferPointer + 20, newPanSize); // biSizeImage.
			var p = buf.ReserveBytes(newPanSize);
			fixed (byte* indData_ = pix)
			{
				var indData = indData_;
				for (var y = height - 1; y >= 0; y--)
				{
					PixelOps.CopyBytes(indData + scanWidth * y, p, scanWidth);
					p += scanWidth;
				}
			}
			int mScanWidth = (width + 31) >> 3 & 0x7ffffffc;
			WriteMask(buf, trans, mScanWidth, height);
		}

		/// <summary>
		/// Counts distinct colors on a clone: the pixels are sorted and duplicates are packed to
		/// the front. Because values compare as unsigned, all colors with alpha below 128 sort
		/// first and are skipped, since the mask covers them. The rest are run through
		/// FillAlphaRun, then sorted and deduplicated again, since colors that differed only in
		/// alpha may now be equal.
		/// </summary>
		private unsafe void BuildIndexedData(int bitCount, out byte[] pix, out uint[] pal, out byte[] trans)
		{
			var src = this.frameBitmap;
			int w = src.PixelWidth;
			int h = src.PixelHeight;
			trans = BuildTransparencyMask(src);
			int scanWidth = (((w * bitCount) + 31) >> 3) & 0x7ffffffc;
			var pixSize = scanWidth * h;
			pix = new byte[pixSize];
			int numPixels = w * h;
			pal = null;
			GcBitmap tmp = null;
			try
			{
				tmp = src.Clone(false, false);
				uint* p = tmp.PixelPointer;
				PixelOps.Sort(p, numPixels);
				var pPixel = *p;
				int numColors = 1;
				var t = p + 1;
				numPixels--;
				while (numPixels != 0)
				{
					if (*t != pPixel)
						p[numColors++] = pPixel = *t;
					numPixels--;
					t++;
				}
				int a = 0;
				while (a < numColors && p[a] < 0x80000000)
					a++;
				p += a;
				numPixels = numColors - a;
				if (numPixels > 0)
				{
					GcBitmap.FillAlphaRun(p, numPixels);
					PixelOps.Sort(p, numPixels);
					pPixel = *p;
					numColors = 1;
					t = p + 1;
					numPixels--;
					while (numPixels != 0)
					{
						if (*t != pPixel)
							p[numColors++] = pPixel = *t;      // only opaque colors.
						numPixels--;
						t++;
					}
					numPixels = numColors;
				}
				// An exact palette is used only when the distinct colors fit: 12 colors fit a
				// 4-bit frame, 20 do not.
				if (numPixels > 0 && numPixels <= 1 << bitCount)
				{
					pal = new uint[numPixels];
					fixed (uint* dst = pal)
						PixelOps.CopyPixels(p, dst, numPixels);
				}
			}
			finally
			{
				tmp?.Dispose();
			}
			// With no colors left every pixel is masked, so a one-entry palette is written and all
			// indices stay 0.
			if (numPixels == 0)
				pal = new uint[1]; // Transparent image.
			else if (pal != null)
				MapToPalette(src, bitCount, pix, pal, trans, scanWidth);
			else if (bitCount == 1)
			{
				using (var grey = src.Clone(false, false))
				{
					grey.ApplyEffect(GrayscaleEffect.Get(GrayscaleStandard.BT2100));
					grey.ApplyEffect(DitheringEffect.Get(DitheringMethod.NoDithering));
					pal = new uint[] { 0xff000000, 0xffffffff }; // BW palette.
					MapToPalette(grey, bitCount, pix, pal, trans, scanWidth);
				}
			}
			else
			{
				// Otherwise an octree quantizer builds a palette of at most 2^bitCount colors and
				// a tree used to look up each pixel's index.
				pal = OctreeQuantizer.Quantize(src.PixelPointer, out var root, w * h, 1 << bitCount, true);
				MapToOctree(src, root, bitCount, pix, trans, scanWidth);
			}
		}

		/// <summary>
		/// Maps unmasked pixels to palette indices through a color-to-index dictionary, looking
		/// each pixel up with alpha forced to 0xff. Masked pixels keep index 0. The pix array
		/// starts zeroed, so sub-byte indices are OR-ed in from the high bits down: for 4 bits,
		/// indices 10 then 3 give 0xA3.
		/// </summary>
		private static unsafe void MapToPalette(GcBitmap src, int bitCount, byte[] pix, uint[] pal, byte[] trans, int scanWidth)
		{
			int palSize = pal.Length;
			var dict = new Dictionary<uint, uint>(palSize); // color, index.
			for (int x = 0; x < palSize; x++)
				dict.Add(pal[x], (uint)x);
			var width = src.PixelWidth;
			var height = src.PixelHeight;
			var numMaskBytesInLine = ((width + 31) >> 3) & 0x7ffffffc;
			var srcP = src.PixelPointer;
			fixed (byte* maData_ = trans)
			{
				fixed (byte* pixData_ = pix)
				{
					var pMa = maData_;
					var pCy = pixData_;
					for (var y = 0; y < height; y++)
					{
						var ma = pMa;
						pMa += numMaskBytesInLine;
						var cy = pCy;
						pCy += scanWidth;
						int maMask = 0b10000000;
						if (bitCount == 8)
						{
							for (int x = 0; x < width; x++)
							{
								if ((*ma & maMask) == 0)  // mask bit 0 => not transparent.
									*cy = (byte)dict[(*srcP) | 0xff000000];
								maMask >>= 1;
								if (maMask == 0)
								{
									maMask = 0x80;
									ma++;
								}
								srcP++;
								cy++;
							}
						}
						else
						{
							var c = 8 - bitCount;
							for (int x = 0; x < width; x++)
							{
								if ((*ma & maMask) == 0)
								{
									var iC = dict[(*srcP) | 0xff000000] << c;
									*cy = (byte)(*cy | iC);
								}
								maMask >>= 1;
								if (maMask == 0)
								{
									maMask = 0x80;
									ma++;
								}
								if (c != 0)
									c -= bitCount;
								else
								{
									c = 8 - bitCount;
									cy++;
								}
								srcP++;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Same packing as MapToPalette, but each unmasked pixel's index comes from walking the
		/// octree built by the quantizer.
		/// </summary>
		private static unsafe void MapToOctree(GcBitmap src, OctreeNode pRoot, int bitCount, byte[] pix, byte[] trans, int scanWidth)
		{
			var width = src.PixelWidth;
			var height = src.PixelHeight;
			var numMaskBytesInLine = ((width + 31) >> 3) & 0x7ffffffc;
			var srcP = src.PixelPointer;
			fixed (byte* maData_ = trans)
			{
				fixed (byte* pixData_ = pix)
				{
					var pMa = maData_;
					var pCy = pixData_;
					for (var y = 0; y < height; y++)
					{
						var ma = pMa;
						pMa += numMaskBytesInLine;
						var cy = pCy;
						pCy += scanWidth;
						int maMask = 0b10000000;
						if (bitCount == 8)
						{
							for (int x = 0; x < width; x++)
							{
								if ((*ma & maMask) == 0)
									*cy = (byte)FindOctreeIndex(pRoot, *srcP);
								maMask >>= 1;
								if (maMask == 0)
								{
									maMask = 0x80;
									ma++;
								}
								srcP++;
								cy++;
							}
						}
						else
						{
							var c = 8 - bitCount;
							for (int x = 0; x < width; x++)
							{
								if ((*ma & maMask) == 0)
								{
									var iC = FindOctreeIndex(pRoot, *srcP) << c;
									*cy = (byte)(*cy | iC);
								}
								maMask >>= 1;
								if (maMask == 0)
								{
									maMask = 0x80;
									ma++;
								}
								if (c != 0)
									c -= bitCount;
								else
								{
									c = 8 - bitCount;
									cy++;
								}
								srcP++;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Descends at most eight levels. Level k picks the child from bit 7-k of red, green and
		/// blue combined as r*4 + g*2 + b, and the walk stops at a node without children, whose
		/// childCount is returned as the palette index.
		/// </summary>
		private static int FindOctreeIndex(OctreeNode p, uint c)
		{
			int rgb = (int)c & 0x00ffffff;
			int r = rgb >> 16;
			int g = (rgb >> 8) & 0xff;
			int b = rgb & 0xff;
			// Example for r=200, g=0, b=255 at the first level: (200 >> 5) & 4 = 4, g gives 0,
			// (255 >> 7) & 1 = 1, so child 5.
			OctreeNode node = p.children[((r >> 5) & 4) | ((g >> 6) & 2) | ((b >> 7) & 1)];
			if (node.children != null)
			{
				node = node.children[((r >> 4) & 4) | ((g >> 5) & 2) | ((b >> 6) & 1)];
				if (node.children != null)
				{
					node = node.children[((r >> 3) & 4) | ((g >> 4) & 2) | ((b >> 5) & 1)];
					if (node.children != null)
					{
						node = node.children[((r >> 2) & 4) | ((g >> 3) & 2) | ((b >> 4) & 1)];
						if (node.children != null)
						{
							node = node.children[((r >> 1) & 4) | ((g >> 2) & 2) | ((b >> 3) & 1)];
							if (node.children != null)
							{
								node = node.children[((r >> 0) & 4) | ((g >> 1) & 2) | ((b >> 2) & 1)];
								if (node.children != null)
								{
									node = node.children[((r << 1) & 4) | ((g << 0) & 2) | ((b >> 1) & 1)];
									if (node.children != null)
										node = node.children[((r << 2) & 4) | ((g << 1) & 2) | ((b >> 0) & 1)];
								}
							}
						}
					}
				}
			}
			return node.childCount;
		}

		/// <summary>
		/// True as soon as one pixel has an alpha other than 0 or 255; an image with only fully
		/// opaque and fully transparent pixels returns false.
		/// </summary>
		private static unsafe bool HasPartialAlpha(GcBitmap src)
		{
			uint* p = src.PixelPointer;
			var n = src.PixelWidth * src.PixelHeight;
			for (var x = 0; x < n; x++)
			{
				var alpha = (*p & 0xff000000);
				if (alpha != 0xff000000 && alpha != 0)
					return true;
				p++;
			}
			return false;
		}

		/// <summary>
		/// Builds a top-down mask with one bit per pixel, high bit first, setting the bit where
		/// alpha is exactly 0. Eight pixels fill each full byte, a last partial byte holds the
		/// remaining width &amp; 7 pixels, and the row's padding bytes stay 0; width 10 gives one
		/// full byte, one byte with 2 bits and 2 zero bytes.
		/// </summary>
		private static unsafe byte[] BuildAlphaZeroMask(GcBitmap src)
		{
			var p = src.PixelPointer;
			var width = src.PixelWidth;
			var height = src.PixelHeight;
			var scanWidth = ((width + 31) >> 3) & 0x7ffffffc;
			var data = new byte[scanWidth * height];
			fixed (byte* dataP_ = data)
			{
				var af = dataP_;
				for (int y = 0; y < height; y++)
				{
					byte* aa = af;
					af += scanWidth;
					int ab = width >> 3;
					for (int i = 0; i < ab; i++)
					{
						uint c = 0;
						if ((*p & 0xff000000) == 0)
							c |= 0b10000000;
						if ((p[1] & 0xff000000) == 0)
							c |= 0b01000000;
						if ((p[2] & 0xff000000) == 0)
							c |= 0b00100000;
						if ((p[3] & 0xff000000) == 0)
							c |= 0b00010000;
						if ((p[4] & 0xff000000) == 0)
							c |= 0b00001000;
						if ((p[5] & 0xff000000) == 0)
							c |= 0b00000100;
						if ((p[6] & 0xff000000) == 0)
							c |= 0b00000010;
						if ((p[7] & 0xff000000) == 0)
							c |= 0b00000001;
						p += 8;
						*aa = (byte)c; aa++;
					}
					var ac = width & 7;
					if (ac != 0)
					{
						uint c = 0;
						if ((*p & 0xff000000) == 0)
							c |= 0b10000000;
						if (ac >= 2)
						{
							if ((p[1] & 0xff000000) == 0)
								c |= 0b01000000;
							if (ac >= 3)
							{
								if ((p[2] & 0xff000000) == 0)
									c |= 0b00100000;
								if (ac >= 4)
								{
									if ((p[3] & 0xff000000) == 0)
										c |= 0b00010000;
									if (ac >= 5)
									{
										if ((p[4] & 0xff000000) == 0)
											c |= 0b00001000;
										if (ac >= 6)
										{
											if ((p[5] & 0xff000000) == 0)
												c |= 0b00000100;
											if (ac == 7 && (p[6] & 0xff000000) == 0)
												c |= 0b00000010;
										}
									}
								}
							}
						}
						*aa = (byte)c;
						p += ac;
					}
				}
			}
			return data;
		}

		/// <summary>
		/// Same layout as BuildAlphaZeroMask, but a pixel is masked when its alpha is below 128.
		/// Comparing the whole pixel with 0x80000000 tests alpha's top bit: 0x7FFFFFFF (alpha 127)
		/// is masked, 0x80000000 (alpha 128) is not.
		/// </summary>
		private static unsafe byte[] BuildTransparencyMask(GcBitmap src)
		{
			var p = src.PixelPointer;
			var width = src.PixelWidth;
			var height = src.PixelHeight;
			var scanWidth = (((width + 31) >> 3) & 0x7ffffffc);
			var data = new byte[scanWidth * height];
			fixed (byte* dataP_ = data)
			{
				var af = dataP_;
				for (int y = 0; y < height; y++)
				{
					var aa = af;
					af += scanWidth;
					int ab = width >> 3;
					for (int i = 0; i < ab; i++)
					{
						uint c = 0;
						if (*p < 0x80000000)
							c |= 0b10000000;
						if (p[1] < 0x80000000)
							c |= 0b01000000;
						if (p[2] < 0x80000000)
							c |= 0b00100000;
						if (p[3] < 0x80000000)
							c |= 0b00010000;
						if (p[4] < 0x80000000)
							c |= 0b00001000;
						if (p[5] < 0x80000000)
							c |= 0b00000100;
						if (p[6] < 0x80000000)
							c |= 0b00000010;
						if (p[7] < 0x80000000)
							c |= 0b00000001;
						p += 8;
						*aa = (byte)c; aa++;
					}
					var ac = width & 7;
					if (ac != 0)
					{
						uint c = 0;
						if (*p < 0x80000000)
							c |= 0b10000000;
						if (ac >= 2)
						{
							if (p[1] < 0x80000000)
								c |= 0b01000000;
							if (ac >= 3)
							{
								if (p[2] < 0x80000000)
									c |= 0b00100000;
								if (ac >= 4)
								{
									if (p[3] < 0x80000000)
										c |= 0b00010000;
									if (ac >= 5)
									{
										if (p[4] < 0x80000000)
											c |= 0b00001000;
										if (ac >= 6)
										{
											if (p[5] < 0x80000000)
												c |= 0b00000100;
											if (ac == 7 && p[6] < 0x80000000)
												c |= 0b00000010;
										}
									}
								}
							}
						}
						*aa = (byte)c;
						p += ac;
					}
				}
			}
			return data;
		}
	}
}

#nullable disable warnings
#nullable disable annotations

#pragma warning disable

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using GrapeCity.Documents.Imaging.Exif;
using GrapeCity.Documents.Drawing;

using GrapeCity.Documents.Imaging.Localization;
namespace GrapeCity.Documents.Imaging
{
	/// <summary>
	/// Represents a 4bpp image with up to 16 colors.
	/// </summary>
	/// <remarks>
	/// Images of this kind are usually associated with <see cref="PaletteEntry"/> arrays 
	/// (also referenced as color maps or palettes). 
	/// Palette entries are related to pixels via indexes. 
	/// For example, if pixel color is 0 then the relevant color descriptor is at index 0.
	/// <see cref="CompactPalette"/> method can be used to resort 
	/// and compact indexes/pallete.
	/// </remarks>
	public class Indexed4bppBitmap : IImage, IDisposable, OpenType.IJpegEncodable
	{
		#region GdObject

		static int idl;

		unsafe byte* pixelData;
		readonly PaletteEntry[] colorMap;
		ExifProfile profile;
		byte[] iccData;
		readonly int width;
		readonly int height;
		readonly int scanLineLength;
		float horzResolution;
		float vertResolution;
		readonly int innerId;
		bool lowerBitsFirst;
		bool opaque;
		bool premultiplied;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ApplyLicenseKey(string key)
		{
			bool e = OpenType.LicenseValidator2.IsGrapeCityAssembly(System.Reflection.Assembly.GetCallingAssembly(), false);
			OpenType.LicenseValidator2.ValidateLicense(e, key, true);
			License = OpenType.LicenseManager.d(key, e);
		}

		/// <summary>
		/// Internal usage only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public bool IsLicensed
		{
			get { return OpenType.LicenseManager.a(License); }
		}

		internal OpenType.LicenseInfo License { get; set; }

		#endregion // GdObject

		#region Constructors

		/// <summary>
		/// Initializes a new <see cref="Indexed4bppBitmap"/> instance.
		/// </summary>
		/// <param name="pixelWidth">Image width in pixels.</param>
		/// <param name="pixelHeight">Image height in pixels.</param>
		/// <param name="opaque">
		/// True if the image is opaque and has no alpha channel, otherwise false to
		/// indicate the presense of an alpha channel.
		/// </param>
		/// <param name="premultiplied">
		/// True to get or set a value indicating that the image has either a premultiplied alpha channel which affects its colors
		/// when the palette alpha value is less than 255, otherwise false.
		/// </param>
		/// <param name="lowerBitsFirst">
		/// True to indicate that bits from left to right are stored from lower to higher (first pixel of a byte has lower bits),
		/// otherwise false to indicate that bits are stored from higher to lower (first pixel of a byte has higher bits).
		/// </param>
		/// <param name="dpiX">Horizontal resolution in DPI.</param>
		/// <param name="dpiY">Vertical resolution in DPI.</param>
		public unsafe Indexed4bppBitmap(int pixelWidth, int pixelHeight, bool opaque, bool premultiplied = false, bool lowerBitsFirst = false, float dpiX = 96f, float dpiY = 96f)
		{
			if (pixelWidth <= 0 || pixelHeight <= 0)
			{
				throw new Exception(Strings.ZeroImageSize);
			}
			// Each byte packs two 4-bit pixels, so a row needs ceil(width/2) bytes; e.g. width 7
			// gives (7+1)>>1 = 4 bytes, the last byte holding one pixel plus an unused nibble.
			scanLineLength = (pixelWidth + 1) >> 1;
			// The product is checked in long so a large width times height cannot wrap before it
			// is compared with Int32.MaxValue, since the allocation size below is an int.
			if ((long)scanLineLength * pixelHeight > Int32.MaxValue)
			{
				throw new Exception(string.Format(Localization.Strings.TooManyPixels, (long)pixelWidth * pixelHeight, 0xFFFFFFFEL, "Indexed4bppBitmap"));
			}
			width = pixelWidth;
			height = pixelHeight;
			// AllocHGlobal does not zero memory, so pixels hold arbitrary indexes until Clear or a
			// copy writes them.
			pixelData = (byte*)Marshal.AllocHGlobal(scanLineLength * pixelHeight);
			colorMap = new PaletteEntry[16];
			this.lowerBitsFirst = lowerBitsFirst;
			Opaque = opaque;
			Premultiplied = premultiplied;
			horzResolution = dpiX;
			vertResolution = dpiY;
#pragma warning disable
			innerId = Interlocked.Increment(ref idl);
#pragma warning restore
		}

		/// <summary>
		/// Unlike the public constructor, this one does no size validation, adopts the caller's
		/// palette array by reference instead of allocating 16 entries, and never fills the pixel
		/// memory.
		/// </summary>
		internal unsafe Indexed4bppBitmap(PaletteEntry[] colors, int pixelWidth, int pixelHeight, bool opaque, bool premultiplied, bool lowerBitsFirst, float dpiX, float dpiY)
		{
			colorMap = colors;
			scanLineLength = (pixelWidth + 1) >> 1;
			width = pixelWidth;
			height = pixelHeight;
			pixelData = (byte*)Marshal.AllocHGlobal(scanLineLength * pixelHeight);
			this.lowerBitsFirst = lowerBitsFirst;
			Opaque = opaque;
			Premultiplied = premultiplied;
			horzResolution = dpiX;
			vertResolution = dpiY;
#pragma warning disable
			innerId = Interlocked.Increment(ref idl);
#pragma warning restore
		}
		#endregion // Constructors

		#region Dispose

		/// <summary>
		/// Reclaims any resources used by the object.
		/// </summary>
		public unsafe void Dispose()
		{
			// Dispose(true) runs and the finalizer is suppressed only while memory is still held,
			// so a second Dispose call does nothing.
			if (pixelData != null)
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}

		~Indexed4bppBitmap()
		{
			Dispose(false);
		}

		protected virtual unsafe void Dispose(bool disposing)
		{
			if (pixelData != null)
			{
				// The pointer is nulled after freeing so IsDisposed, ThrowIfDisposed and any later
				// Dispose see the freed state.
				Marshal.FreeHGlobal(new IntPtr(pixelData));
				pixelData = null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this object has been disposed.
		/// </summary>
		public unsafe bool IsDisposed
		{
			get { return pixelData == null; }
		}

		unsafe void ThrowIfDisposed()
		{
			if (pixelData == null)
			{
				throw new ObjectDisposedException("Indexed4bppBitmap");
			}
		}
		#endregion // Dispose

		#region IImage

		unsafe bool IImage.Disposed
		{
			get { return pixelData == null; }
		}

		int IImage.Width
		{
			get { return width; }
		}

		int IImage.Height
		{
			get { return height; }
		}

		float IImage.HorizontalResolution
		{
			get { return DpiX; }
		}

		float IImage.VerticalResolution
		{
			get { return DpiY; }
		}

		GcBitmap IImage.ToGcBitmap(out bool horizontalResolutionPreserved)
		{
			horizontalResolutionPreserved = true;
			GcBitmap bmp = new GcBitmap() { LicenseState = License };
			ToGcBitmap(bmp, false);
			return bmp;
		}

		GcBitmap IImage.ToGcBitmap(bool applyRotation, out bool horizontalResolutionPreserved)
		{
			horizontalResolutionPreserved = true;
			GcBitmap bmp = new GcBitmap() { LicenseState = License };
			ToGcBitmap(bmp, false);
			// The orientation is read from the EXIF profile even when applyRotation is false, but
			// only used if rotation is requested and not None.
			var rotation = ExifProfile.a(profile);

			if (rotation == FlipRotateAction.None || !applyRotation)
			{
				return bmp;
			}
			var result = bmp.FlipRotate(rotation, null);
			// FlipRotate returns a new bitmap, so the unrotated intermediate is disposed here and
			// the caller owns only the result.
			bmp.Dispose();
			return result;
		}

		void IImage.ToGcBitmap(GcBitmap bmp)
		{
			ToGcBitmap(bmp, false);
		}

		MemoryStream OpenType.IJpegEncodable.ToStream(int quality)
		{
			var outStream = new MemoryStream();
			using (var bmp = new GcBitmap())
			{
				ToGcBitmap(bmp, false);
				bmp.SaveAsJpeg(outStream, null, quality);
			}
			// The stream is rewound so the caller can read the JPEG from the start without
			// seeking.
			outStream.Position = 0;  // rewind
			return outStream;
		}
		#endregion // IImage

		#region Properties
		/// <summary>
		/// Gets the immutable unique ID of this image.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int InnerID
		{
			get { return innerId; }
		}
		/// <summary>
		/// Gets image width.
		/// </summary>
		public int PixelWidth
		{
			get { return width; }
		}
		/// <summary>
		/// Gets image height.
		/// </summary>
		public int PixelHeight
		{
			get { return height; }
		}
		/// <summary>
		/// Gets scan line width in bytes.
		/// </summary>
		public int ScanLineLength
		{
			get { return scanLineLength; }
		}
		/// <summary>
		/// Gets or sets a value indicating that bits from left to right are stored
		/// from lower to higher (first pixel of a byte has lower bits).
		/// Changing this property converts image pixels.
		/// </summary>
		public unsafe bool LowerBitsFirst
		{
			get { return lowerBitsFirst; }
			set
			{
				if (lowerBitsFirst != value)
				{
					lowerBitsFirst = value;
					// Swapping the nibble order of every stored byte keeps each pixel's index
					// unchanged under the new bit order.
					OpenType.PixelOps.ab(pixelData, scanLineLength * height);
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating that the image is opaque and has no alpha channel.
		/// </summary>
		public bool Opaque
		{
			get { return opaque; }
			set { opaque = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating that the image has a premultiplied alpha channel which 
		/// affects its colors when the palette alpha value is less than 255.
		/// </summary>
		public bool Premultiplied
		{
			get { return premultiplied; }
			set { premultiplied = value; }
		}
		/// <summary>
		/// Gets or sets an EXIF profile for this image. EXIF (Exchangeable image file format) 
		/// is the format used by digital cameras and scanners to save metadata about the camera used to take the picture, etc.
		/// </summary>
		public ExifProfile ExifProfile
		{
			get
			{
				return profile;
			}
			set
			{
				profile = value;
			}
		}
		/// <summary>
		/// Gets image orientation off the <see cref="ExifProfile"/>. Default value is <see cref="FlipRotateAction.None"/>.
		/// </summary>
		public FlipRotateAction Rotation
		{
			get { return GrapeCity.Documents.Imaging.Exif.ExifProfile.a(profile); }
		}
		/// <summary>
		/// Gets or sets the ICC color profile data.
		/// </summary>
		/// <remarks>
		/// A color profile describes device color behavior and also provides a device-independent
		/// description of colors referred to as profile connection space, or PCS.
		/// </remarks>
		public byte[] IccProfileData
		{
			get { return iccData; }
			set { iccData = value; }
		}
		/// <summary>
		/// Gets a mutable array of up to 16 <see cref="PaletteEntry"/> color descriptors. Preserves all values across <see cref="Clear"/> and <see cref="Clip"/> calls.
		/// </summary>
		/// <remarks>
		/// The image pixels contain indexes into this collection.
		/// </remarks>
		public PaletteEntry[] ColorMap
		{
			get
			{
				return colorMap;
			}
		}
		/// <summary>
		/// Gets or sets image pixel at the specified coordinates.
		/// </summary>
		/// <remarks>
		/// This operation is slow.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public unsafe int this[int x, int y]
		{
			get
			{
				// No bounds check is made on x or y; out-of-range coordinates read or write
				// outside the row or the buffer.
				byte* scanLine = GetRowPointer(y);
				if (lowerBitsFirst)
				{
					return ReadLowNibbleFirst(scanLine, x);
				}
				else
				{
					return ReadHighNibbleFirst(scanLine, x);
				}
			}
			set
			{
				byte* scanLine = GetRowPointer(y);
				if (lowerBitsFirst)
				{
					WriteLowNibbleFirst(scanLine, x, value);
				}
				else
				{
					WriteHighNibbleFirst(scanLine, x, value);
				}
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal unsafe byte* GetRowPointer(int y)
		{
			// Rows are tightly packed with no padding, so row y starts at y * scanLineLength
			// bytes.
			return pixelData + scanLineLength * y;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static unsafe int ReadHighNibbleFirst(byte* scanLine, int x)
		{
			// Pixel x lives in byte x/2; in high-nibble-first order an even x is the upper four
			// bits, an odd x the lower four.
			int pixel = scanLine[x >> 1];
			if (0 == (x & 1))
			{
				return pixel >> 4;
			}
			else
			{
				return pixel & 15;
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static unsafe void WriteHighNibbleFirst(byte* scanLine, int x, int value)
		{
			int pixel = scanLine[x >> 1];
			if (0 == (x & 1))
			{
				// Only the target nibble is replaced and the neighbouring pixel in the same byte
				// is kept; value is masked to its low 4 bits.
				pixel = ((value << 4) & 240) | (pixel & 15);
			}
			else
			{
				pixel = (pixel & 240) | (value & 15);
			}
			scanLine[x >> 1] = (byte)pixel;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static unsafe int ReadLowNibbleFirst(byte* scanLine, int x)
		{
			int pixel = scanLine[x >> 1];
			if (0 == (x & 1))
			{
				// In low-nibble-first order the roles flip: an even x is the lower four bits and
				// an odd x the upper four.
				return pixel & 15;
			}
			else
			{
				return pixel >> 4;
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static unsafe void WriteLowNibbleFirst(byte* scanLine, int x, int value)
		{
			int pixel = scanLine[x >> 1];
			if (0 == (x & 1))
			{
				pixel = (pixel & 240) | (value & 15);
			}
			else
			{
				pixel = ((value << 4) & 240) | (pixel & 15);
			}
			scanLine[x >> 1] = (byte)pixel;
		}
		/// <summary>
		/// Gets horizontal resolution in DPI.
		/// </summary>
		public float DpiX
		{
			get { return horzResolution; }
		}
		/// <summary>
		/// Gets vertical resolution in DPI.
		/// </summary>
		public float DpiY
		{
			get { return vertResolution; }
		}
		/// <summary>
		/// Gets the address of pixel raw data.
		/// </summary>
		public unsafe IntPtr RawData
		{
			get { return new IntPtr(pixelData); }
		}

		internal unsafe byte* PixelDataPointer
		{
			get { return pixelData; }
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// Creates a <see cref="GcBitmap"/> instance and copies image data into it.
		/// </summary>
		public GcBitmap ToGcBitmap()
		{
			GcBitmap bmp = new GcBitmap() { LicenseState = this.License };
			ToGcBitmap(bmp, true);
			return bmp;
		}
		/// <summary>
		/// Copies image data to the specified 32 bits per pixel <see cref="GcBitmap"/>.
		/// </summary>
		/// <param name="bmp">32 bits per pixel destination.</param>
		/// <param name="cloneExif">true to clone exif profile instead of using references to <see cref="ExifProfile"/>.</param>
		public unsafe void ToGcBitmap(GcBitmap bmp, bool cloneExif)
		{
			if (bmp == null) { throw new ArgumentNullException("bmp"); }
			ThrowIfDisposed();
			var width = this.width;
			var height = this.height;
			bmp.CreateImage(width, height, Opaque, DpiX, DpiY);
			bmp.ExifProfile = cloneExif ? profile?.Clone() : profile;
			bmp.IccProfileData = iccData;
			PaletteEntry[] colors = colorMap;
			// All 16 entries are converted once up front so each pixel becomes a single table
			// lookup; every nibble value 0..15 indexes a valid entry.
			uint* pal = stackalloc uint[16];
			// Opaque takes precedence over premultiplied: an opaque image ignores palette alpha
			// entirely.
			if (opaque)
			{
				// set proper alpha for opaque images
				for (int i = 0; i < 16; ++i) { pal[i] = colors[i].ToOpaqueArgb(); }
			}
			else if (premultiplied)
			{
				for (int i = 0; i < 16; ++i) { pal[i] = colors[i].ToStraightArgb(); }
			}
			else
			{
				for (int i = 0; i < 16; ++i) { pal[i] = colors[i].ToArgb(); }
			}

			var srcRow = pixelData;
			var dstRow = bmp.PixelPointer;
			if (!lowerBitsFirst)
			{
				for (int y = 0; y < height; ++y)
				{
					int x = width;
					// Eight pixels (four bytes) are unrolled per iteration; the loops below handle
					// the remaining pairs and a possible odd last pixel.
					for (; x >= 8; x -= 8)
					{
						var pixels = *srcRow;
						dstRow[0] = pal[pixels >> 4];
						dstRow[1] = pal[pixels & 0xF];
						pixels = srcRow[1];
						dstRow[2] = pal[pixels >> 4];
						dstRow[3] = pal[pixels & 0xF];
						pixels = srcRow[2];
						dstRow[4] = pal[pixels >> 4];
						dstRow[5] = pal[pixels & 0xF];
						pixels = srcRow[3];
						dstRow[6] = pal[pixels >> 4];
						dstRow[7] = pal[pixels & 0xF];
						srcRow += 4;
						dstRow += 8;
					}
					// remained MSB pixels
					for (; x > 1; x -= 2)
					{
						var pixels = *srcRow;
						dstRow[0] = pal[pixels >> 4];
						dstRow[1] = pal[pixels & 0xF];
						++srcRow;
						dstRow += 2;
					}
					// For an odd width the last byte of a row carries one pixel and the other
					// nibble is padding, so srcRow still advances a whole byte to reach the next
					// row.
					if (x != 0)
					{
						// last pixel is MSB
						*dstRow = pal[*srcRow >> 4];
						++srcRow;
						++dstRow;
					}
				}
			}
			else
			{
				for (int y = 0; y < height; ++y)
				{
					int x = width;
					for (; x >= 8; x -= 8)
					{
						var pixels = *srcRow;
						dstRow[0] = pal[pixels & 0xF];
						dstRow[1] = pal[pixels >> 4];
						pixels = srcRow[1];
						dstRow[2] = pal[pixels & 0xF];
						dstRow[3] = pal[pixels >> 4];
						pixels = srcRow[2];
						dstRow[4] = pal[pixels & 0xF];
						dstRow[5] = pal[pixels >> 4];
						pixels = srcRow[3];
						dstRow[6] = pal[pixels & 0xF];
						dstRow[7] = pal[pixels >> 4];
						srcRow += 4;
						dstRow += 8;
					}
					// remained LSB pixels
					for (; x > 1; x -= 2)
					{
						var pixels = *srcRow;
						dstRow[0] = pal[pixels & 0xF];
						dstRow[1] = pal[pixels >> 4];
						++srcRow;
						dstRow += 2;
					}
					if (x != 0)
					{
						// last pixel is LSB
						*dstRow = pal[*srcRow & 0xF];
						++srcRow;
						++dstRow;
					}
				}
			}
		}
		/// <summary>
		/// Tries to remove unused and duplicate colors from the color map and returns the remaining colors.
		/// </summary>
		/// <param name="allowSemitransparency">true to keep different alpha values.</param>
		public unsafe uint[] CompactPalette(bool allowSemitransparency = false)
		{
			ThrowIfDisposed();
			// Hijack two stack buffers for new and old indexes
			byte* oldIndexes = stackalloc byte[16];
			byte* newIndexes = stackalloc byte[16];
			// Start by assuming a 1:1 new:old index mapping.
			byte* oldIndex = oldIndexes;
			byte* newIndex = newIndexes;
			for (int i = 0; i < 16; ++i)
			{
				*newIndex++ = *oldIndex++ = (byte)i;
			}
			// With the default 1:1 mapping, we would have 15 new indexes, but they may shrink now
			// if an index will be duplicated after an entry replacement.
			int nextNewIndex = 15;

			bool[] present = new bool[16];
			int w = width;
			int h = height;
			bool mapChanged = false;
			// Find which indexes are actually present in the image data
			fixed (bool* pPresent = present)
			{
				byte* src = pixelData;
				for (int y = 0; y < h; ++y)
				{
					int x = w;
					// Both nibbles of a full byte are marked regardless of bit order, because a
					// full byte holds two real pixels either way.
					for (; x >= 8; x -= 8)
					{
						var pixels = *src;
						*(pPresent + (pixels >> 4)) = true;
						*(pPresent + (pixels & 0xF)) = true;
						pixels = src[1];
						*(pPresent + (pixels >> 4)) = true;
						*(pPresent + (pixels & 0xF)) = true;
						pixels = src[2];
						*(pPresent + (pixels >> 4)) = true;
						*(pPresent + (pixels & 0xF)) = true;
						pixels = src[3];
						*(pPresent + (pixels >> 4)) = true;
						*(pPresent + (pixels & 0xF)) = true;
						src += 4;
					}
					// remained pixels
					for (; x > 1; x -= 2)
					{
						var pixels = *src;
						*(pPresent + (pixels >> 4)) = true;
						*(pPresent + (pixels & 0xF)) = true;
						++src;
					}
					// Only the nibble holding the real last pixel of an odd-width row is marked,
					// so the padding nibble cannot make an unused color look present.
					if (x != 0)
					{
						if (!lowerBitsFirst)
						{
							pPresent[*src >> 4] = true;
						}
						else
						{
							pPresent[*src & 0xF] = true;
						}
						++src;
					}
				}

				// Now look for an unpresent index starting from the end
				while (nextNewIndex >= 0 && !present[nextNewIndex])
				{
					--nextNewIndex;
				}

				// First, scan low range to look for an unpresent index;
				// for each unpresent index use a present one from the high range:
				for (int i = 0; i < nextNewIndex; ++i)
				{
					if (!present[i])
					{
						mapChanged = true;
						newIndexes[nextNewIndex] = (byte)i;
						oldIndexes[i] = (byte)nextNewIndex;
						present[i] = true;
						--nextNewIndex;
						// This cannot run below index i, because present[i] was just set to true.
						while (!present[nextNewIndex])
						{
							--nextNewIndex;
						}
					}
				}
			}
			present = null;

			// Reorder color descriptors
			var colors = colorMap;
			var newColors = stackalloc uint[nextNewIndex + 1];
			if (opaque)
			{
				for (int i = 0; i <= nextNewIndex; ++i)
				{
					newColors[i] = colors[oldIndexes[i]].ToOpaqueArgb();
				}
			}
			else if (!allowSemitransparency)
			{
				if (premultiplied)
				{
					for (int i = 0; i <= nextNewIndex; ++i)
					{
						var c = colors[oldIndexes[i]].ToStraightArgb();
						// Without semitransparency, alpha is reduced to a threshold: alpha 128 or
						// more becomes fully opaque, anything less becomes the single value 0, so
						// all low-alpha colors merge into one transparent entry.
						newColors[i] = c >= 0x80000000 ? c | 0xFF000000 : 0;
					}
				}
				else
				{
					for (int i = 0; i <= nextNewIndex; ++i)
					{
						var c = colors[oldIndexes[i]].ToArgb();
						newColors[i] = c >= 0x80000000 ? c | 0xFF000000 : 0;
					}
				}
			}
			else if (premultiplied)
			{
				for (int i = 0; i <= nextNewIndex; ++i)
				{
					newColors[i] = colors[oldIndexes[i]].ToStraightArgb();
				}
			}
			else
			{
				for (int i = 0; i <= nextNewIndex; ++i)
				{
					newColors[i] = colors[oldIndexes[i]].ToArgb();
				}
			}

			// Merge any identical colors to avoid duplication
			for (int i = 1; i <= nextNewIndex; )
			{
				var color = newColors[i];
				int j = -1;
				for (int findIndex = 0; findIndex < i; ++findIndex)
				{
					if (newColors[findIndex] == color)
					{
						j = findIndex;
						break;
					}
				}
				if (j >= 0) // found a duplicate
				{
					mapChanged = true;
					// The original entry at slot i now maps to its earlier duplicate j.
					newIndexes[oldIndexes[i]] = (byte)j;
					if (i < nextNewIndex)
					{
						// Replace this entry using the last one
						newColors[i] = newColors[nextNewIndex];
						var lastIndex = oldIndexes[nextNewIndex];
						oldIndexes[i] = lastIndex;
						// The last entry is moved into the freed slot i so the used range stays
						// contiguous from 0 to nextNewIndex.
						newIndexes[lastIndex] = (byte)i;
					}
					--nextNewIndex;
				}
				else
				{
					++i;
				}
			}


			if (mapChanged)
			{
				// Propagate a new color map. Swap around the palette color
				// descriptors so they will be rearranged in the new order.
				int k;
				// Entries are copied in ascending k; this stays consistent because the compaction
				// only moves entries to lower or equal positions, so a source k is never
				// overwritten before it is read.
				for (k = 0; k < 16; ++k)
				{
					var target = newIndexes[k];
					if (target != k)
					{
						colors[target] = colors[k];
					}
				}

				// Finally, remap the image indexes using the new/old index translation table.
				var src = pixelData;
				for (int y = 0; y < h; ++y)
				{
					int x = w;
					for (; x >= 8; x -= 8)
					{
						var pixels = *src;
						*src = (byte)((newIndexes[pixels >> 4] << 4) | newIndexes[pixels & 0xF]);
						pixels = src[1];
						src[1] = (byte)((newIndexes[pixels >> 4] << 4) | newIndexes[pixels & 0xF]);
						pixels = src[2];
						src[2] = (byte)((newIndexes[pixels >> 4] << 4) | newIndexes[pixels & 0xF]);
						pixels = src[3];
						src[3] = (byte)((newIndexes[pixels >> 4] << 4) | newIndexes[pixels & 0xF]);
						src += 4;
					}
					// remained pixels
					for (; x > 1; x -= 2)
					{
						var pixels = *src;
						*src = (byte)((newIndexes[pixels >> 4] << 4) | newIndexes[pixels & 0xF]);
						++src;
					}
					// For an odd-width row only the real pixel's nibble is remapped and the
					// padding nibble is written as zero.
					if (x > 0)
					{
						if (!lowerBitsFirst)
						{
							// last pixel is MSB
							*src = (byte)(newIndexes[*src >> 4] << 4);
						}
						else
						{
							// last pixel is LSB
							*src = newIndexes[*src & 0xF];
						}
						++src;
					}
				}
				// leftover color table entries remain, but they can no longer be accessed
			}

			// The returned array holds the compacted colors as converted above, which may differ
			// from the raw ColorMap entries when alpha was thresholded or straightened.
			uint[] result = new uint[nextNewIndex + 1];
			fixed (uint* pResult = result)
			{
				OpenType.PixelOps.fx(newColors, pResult, nextNewIndex + 1);
			}
			return result;
		}
		/// <summary>
		/// Sets preferred DPI resolution for physical print size.
		/// </summary>
		/// <param name="dpi">
		/// Horizontal and vertical resolution in DPI.
		/// The physical length in pixels is calculated by dividing pixel count by DPI number.
		/// </param>
		public void SetDpi(float dpi)
		{
			SetDpi(dpi, dpi);
		}
		/// <summary>
		/// Sets preferred DPI resolution for physical print size.
		/// </summary>
		/// <param name="dpiX">Horizontal resolution in DPI.</param>
		/// <param name="dpiY">Vertical resolution in DPI.</param>
		public void SetDpi(float dpiX, float dpiY)
		{
			horzResolution = dpiX;
			vertResolution = dpiY;
		}
		/// <summary>
		/// Fills bitmap with a color.
		/// </summary>
		/// <param name="value">Color index in range from 0 to 15.</param>
		public unsafe void Clear(int value)
		{
			ThrowIfDisposed();
			// The index is masked to 0..15 and copied into both nibbles so one byte fill sets two
			// pixels, which works for either bit order.
			value &= 15;
			value |= value << 4;
			OpenType.PixelOps.fo(pixelData, scanLineLength * height, (byte)value);
		}
		/// <summary>
		/// Fills bitmap region with a color.
		/// </summary>
		/// <param name="value">Color index in range from 0 to 15.</param>
		public unsafe void Clear(int value, Rectangle rect)
		{
			ThrowIfDisposed();
			int x = rect.X;
			int y = rect.Y;
			int width = rect.Width;
			int height = rect.Height;
			int bmpWidth = this.width;
			// Negative origins shrink the rectangle by the overhang, then it is cut to the bitmap
			// edges; a fully outside rectangle ends with a non-positive size and nothing is
			// written.
			if (x < 0)
			{
				width += x;
				x = 0;
			}
			if (y < 0)
			{
				height += y;
				y = 0;
			}
			if (x + width > bmpWidth)
			{
				width = bmpWidth - x;
			}
			if (y + height > this.height)
			{
				height = this.height - y;
			}
			if (width > 0 && height > 0)
			{
				int scanWidth = scanLineLength;
				byte* p = pixelData + y * scanWidth;
				// A full-width region is contiguous in memory, so whole rows are filled at once,
				// including any padding nibble of odd-width rows.
				if (width == bmpWidth)
				{
					// fast bulk clear
					value &= 15;
					value |= value << 4;
					OpenType.PixelOps.fo(p, height * scanWidth, (byte)value);
				}
				else
				{
					// width becomes the exclusive right edge so the inner loop runs over absolute
					// x positions.
					width += x;
					int i, j;
					if (lowerBitsFirst)
					{
						for (i = 0; i < height; ++i)
						{
							for (j = x; j < width; ++j)
							{
								// Partial rows are written pixel by pixel because a region edge
								// can split a byte between two pixels.
								WriteLowNibbleFirst(p, j, value);
							}
							p += scanWidth;
						}
					}
					else
					{
						for (i = 0; i < height; ++i)
						{
							for (j = x; j < width; ++j)
							{
								WriteHighNibbleFirst(p, j, value);
							}
							p += scanWidth;
						}
					}
				}
			}
		}
		/// <summary>
		/// Creates a new bitmap with a copy of the specified region.
		/// </summary>
		public unsafe Indexed4bppBitmap Clip(Rectangle rect)
		{
			ThrowIfDisposed();
			int x = rect.X;
			int y = rect.Y;
			int width = rect.Width;
			int height = rect.Height;
			if (x < 0)
			{
				width += x;
				x = 0;
			}
			if (y < 0)
			{
				height += y;
				y = 0;
			}
			// Unlike Clear, there is no check for an empty result; a rectangle fully outside the
			// bitmap yields a non-positive size and the new-bitmap constructor throws.
			if (x + width > this.width)
			{
				width = this.width - x;
			}
			if (y + height > this.height)
			{
				height = this.height - y;
			}
			// The clip shares the ICC array by reference and does not take the EXIF profile.
			Indexed4bppBitmap area = new Indexed4bppBitmap(width, height, opaque, premultiplied, lowerBitsFirst, horzResolution, vertResolution)
			{
				License = License,
				iccData = iccData
			};
			// The palette is copied by value, so later edits to either bitmap's ColorMap do not
			// affect the other.
			Array.Copy(colorMap, area.colorMap, 16);
			int scanWidth = scanLineLength;
			int areaWidth = area.scanLineLength;
			byte* p = pixelData + y * scanWidth;
			byte* areaP = area.pixelData;
			int i, j;
			if (lowerBitsFirst)
			{
				for (i = 0; i < height; ++i)
				{
					for (j = 0; j < width; ++j)
					{
						// Pixels are copied one at a time because a source x offset that is odd
						// shifts every pixel to the other nibble of the destination byte.
						WriteLowNibbleFirst(areaP, j, ReadLowNibbleFirst(p, j + x));
					}
					p += scanWidth;
					areaP += areaWidth;
				}
			}
			else
			{
				for (i = 0; i < height; ++i)
				{
					for (j = 0; j < width; ++j)
					{
						WriteHighNibbleFirst(areaP, j, ReadHighNibbleFirst(p, j + x));
					}
					p += scanWidth;
					areaP += areaWidth;
				}
			}
			return area;
		}
		/// <summary>
		/// Creates an exact copy of this instance.
		/// </summary>
		/// <param name="cloneExif">true to clone <see cref="ExifProfile"/> instead of using its references.</param>
		public unsafe Indexed4bppBitmap Clone(bool cloneExif = false)
		{
			ThrowIfDisposed();
			var result = new Indexed4bppBitmap(width, height, opaque, premultiplied, lowerBitsFirst, horzResolution, vertResolution);
			// The whole buffer, including padding nibbles, is copied byte for byte since both
			// bitmaps share the same row length and bit order.
			OpenType.PixelOps.fy(pixelData, result.pixelData, scanLineLength * height);
			Array.Copy(colorMap, result.colorMap, 16);
			result.License = License;
			result.profile = cloneExif ? profile?.Clone() : profile;
			result.iccData = iccData;
			return result;
		}
		#endregion
	}
}

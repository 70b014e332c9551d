/*
 * Holds an 8-bit grayscale or mask image in one row-major buffer of width × height bytes with no
 * row padding. The buffer is either unmanaged memory the bitmap allocates, a pinned managed array,
 * or a caller's pointer. ToGcBitmap, ToShadowBitmap, FromChannel, WriteChannel and ReadChannel
 * move data between this byte buffer and 32-bit GcBitmap pixels, usually four or eight pixels per
 * iteration followed by a scalar tail. Clear, InvertColors, contrast, levels and dithering edit
 * the same buffer in place, and Clone and Clip copy it. Private static helpers grow 0/1 byte masks
 * by a disk of a given radius, using an explicit stride.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Threading;
using GrapeCity.Documents.Imaging.Exif;
using GrapeCity.Documents.Imaging.Localization;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using System.ComponentModel;
using System.Drawing;
using LicenseManager = GrapeCity.Documents.OpenType.LicenseManager;

namespace GrapeCity.Documents.Imaging
{
	/// <summary>
	/// Represents a grayscale bitmap.
	/// This type implements dispose pattern, remember to call Dispose method when finish using it.
	/// </summary>
	public unsafe partial class GrayscaleBitmap : IImage, IDisposable, IJpegEncodable
	{
		/// <summary>
		/// Start of the pixel buffer, one byte per pixel, with rows _width bytes apart.
		/// Dispose(bool) sets it to null, and null is the disposed state that IsDisposed and
		/// ThrowIfDisposed test.
		/// </summary>
		private unsafe byte* _data;
		/// <summary>
		/// Pin handle used only by the byte[] constructor. It stops the GC from moving the array
		/// while _data points into it, and Dispose(bool) releases it.
		/// </summary>
		private GCHandle _pinnedData;

		private readonly int _width;
		private readonly int _height;
		private float _dpiX;
		private float _dpiY;
		/// <summary>
		/// True for both the byte[] and the IntPtr constructors. It makes Dispose(bool) release
		/// only the pin handle instead of calling FreeHGlobal, so memory passed as an IntPtr is
		/// never freed here and stays owned by the caller.
		/// </summary>
		private readonly bool _fromGcHandle;
		private readonly int _id;
		/// <summary>
		/// Shared by all instances. Interlocked.Increment on it gives each new bitmap a distinct
		/// _id even when bitmaps are created on several threads.
		/// </summary>
		private static int _idTracker;//a global tracker for inner image ids

		/// <summary>
		/// Table mapping a gray byte to an opaque 32-bit ARGB pixel, used by ToGcBitmap for images
		/// that are not masks.
		/// </summary>
		private static readonly uint[] s_cachedPixels;

		static GrayscaleBitmap()
		{
			var pixels = new uint[256];
			s_cachedPixels = pixels;
			// Red, green and blue all get the same byte. Example: i = 0x80 gives 0x80 << 16 | 0x80
			// << 8 | 0x80 | 0xff000000 = 0xFF808080.
			for (uint i = 0; i < 256; i++)
				pixels[i] = i << 16 | i << 8 | i | 0xff000000u;
		}

		/// <summary>
		/// Passed on as LicenseState or License to every GcBitmap and GrayscaleBitmap this class
		/// creates.
		/// </summary>
		private LicenseInfo _license;
		/// <summary>
		/// Apply license key to this <see cref="GrayscaleBitmap"/> object. 
		/// </summary>
		/// <param name="key">user's license key.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ApplyLicenseKey(string key)
		{
			// The method is marked NoInlining because Assembly.GetCallingAssembly reports the
			// assembly of the caller's frame, and inlining this method into its caller would
			// change which frame that is.
			var isInternal = LicenseValidator2.IsGrapeCityAssembly(Assembly.GetCallingAssembly(), false);
			LicenseValidator2.ValidateLicense(isInternal, key, true);
			// The assignment replaces whatever _license held, so a later call overrides an earlier
			// key.
			_license = LicenseManager.d(key, isInternal);
		}

		[Browsable(false), DebuggerBrowsable(DebuggerBrowsableState.Never), EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsLicensed => LicenseManager.a(_license);

		internal LicenseInfo License
		{
			get => _license;
			set => _license = value;
		}

		/// <summary>Create a new instance of the <see cref="GrayscaleBitmap"/> class.</summary>
		/// <param name="pixelWidth">The width of the <see cref="GrayscaleBitmap"/> in pixels.</param>
		/// <param name="pixelHeight">The height of the <see cref="GrayscaleBitmap"/> in pixels.</param>
		/// <param name="transparencyMask">True if this image is a transparency mask.</param>
		/// <param name="whiteIsZero">True if this image uses PhotometricInterpretation=0.</param>
		/// <param name="dpiX">Horizontal image resolution, used by some save operations.</param>
		/// <param name="dpiY">Vertical image resolution, used by some save operations.</param>
		public GrayscaleBitmap(int pixelWidth, int pixelHeight, bool transparencyMask = false, bool whiteIsZero = false, float dpiX = 96, float dpiY = 96)
		{
			// Zero or negative sizes are rejected before any memory is allocated.
			if (pixelWidth <= 0 || pixelHeight <= 0)
				throw new Exception(Strings.ZeroImageSize);
			// The product is computed in long so it cannot wrap. For example, 50000 × 50000 =
			// 2,500,000,000 is larger than int.MaxValue (2,147,483,647) and is rejected here
			// instead of becoming a negative int size.
			long total = (long)pixelWidth * pixelHeight;
			if (total > int.MaxValue)
				throw new Exception(string.Format(Strings.TooManyPixels, total, int.MaxValue, nameof(GrayscaleBitmap)));
			this._width = pixelWidth;
			this._height = pixelHeight;
			// Marshal.AllocHGlobal does not clear the memory, so pixel values are undefined until
			// written. Dispose(bool) frees this block with FreeHGlobal because _fromGcHandle stays
			// false.
			this._data = (byte*)Marshal.AllocHGlobal(pixelWidth * pixelHeight);
			this.TransparencyMask = transparencyMask;
			this.WhiteIsZero = whiteIsZero;
			this._dpiX = dpiX;
			this._dpiY = dpiY;
			_id = Interlocked.Increment(ref _idTracker);
		}

		/// <summary>Create a new instance of the <see cref="GrayscaleBitmap"/> class based on an existing array of data.</summary>
		/// <param name="pixelData">
		/// An array containing bits of grayscale data.
		/// <para>Caution: pixelData array is not cloned by this constructor. The bitmap uses this exact array in its operations.</para>
		/// </param>
		/// <param name="pixelWidth">The width of the <see cref="GrayscaleBitmap"/> in pixels.</param>
		/// <param name="pixelHeight">The height of the <see cref="GrayscaleBitmap"/> in pixels.</param>
		/// <param name="transparencyMask">True if this image is a transparency mask.</param>
		/// <param name="whiteIsZero">True if this image uses PhotometricInterpretation=0.</param>
		/// <param name="dpiX">Horizontal image resolution, used by some save operations.</param>
		/// <param name="dpiY">Vertical image resolution, used by some save operations.</param>
		public GrayscaleBitmap(byte[] pixelData, int pixelWidth, int pixelHeight, bool transparencyMask = false, bool whiteIsZero = false, float dpiX = 96, float dpiY = 96)
		{
			if (pixelData == null)
				throw new ArgumentNullException(nameof(pixelData));
			if (pixelWidth <= 0 || pixelHeight <= 0)
				throw new Exception(Strings.ZeroImageSize);
			long total = (long)pixelWidth * pixelHeight;
			if (total > int.MaxValue)
				throw new Exception(string.Format(Strings.TooManyPixels, total, int.MaxValue, nameof(GrayscaleBitmap)));
			// The array may be longer than width × height, and the extra bytes are ignored. Only a
			// shorter array throws, naming whichever dimension is larger.
			if (pixelData.Length < pixelHeight * pixelWidth)
				throw new ArgumentOutOfRangeException(pixelWidth > pixelHeight ? nameof(pixelWidth) : nameof(pixelHeight));
			this._width = pixelWidth;
			this._height = pixelHeight;
			// Pinning keeps the array at a fixed address, which keeps the raw pointer in _data
			// valid until Dispose. The caller's array is shared, so writes through the bitmap
			// appear in it and the reverse.
			this._pinnedData = GCHandle.Alloc(pixelData, GCHandleType.Pinned);
			this._data = (byte*)_pinnedData.AddrOfPinnedObject();
			_fromGcHandle = true;
			this.TransparencyMask = transparencyMask;
			this.WhiteIsZero = whiteIsZero;
			this._dpiX = dpiX;
			this._dpiY = dpiY;
			_id = Interlocked.Increment(ref _idTracker);
		}

		/// <summary>Create a new instance of <see cref="GrayscaleBitmap"/> class based on existing memory area filled with grayscale data.</summary>
		/// <param name="pixelData">Pointer to an existing unmanaged block of memory that contains raw pixel data of grayscale image. Caution: pixelData memory is not cloned by this constructor. The bitmap uses the exact data bytes in its operations.</param>
		/// <param name="pixelWidth">The width of the <see cref="GrayscaleBitmap"/> in pixels.</param>
		/// <param name="pixelHeight">The height of the <see cref="GrayscaleBitmap"/> in pixels.</param>
		/// <param name="transparencyMask">True if this image is a transparency mask.</param>
		/// <param name="whiteIsZero">True if this image uses PhotometricInterpretation=0.</param>
		/// <param name="dpiX">Horizontal image resolution, used by some save operations.</param>
		/// <param name="dpiY">Vertical image resolution, used by some save operations.</param>
		public GrayscaleBitmap(IntPtr pixelData, int pixelWidth, int pixelHeight, bool transparencyMask = false, bool whiteIsZero = false, float dpiX = 96, float dpiY = 96)
		{
			// Only a zero pointer is rejected. The block's size cannot be checked here, so it must
			// hold at least width × height bytes.
			if (pixelData == IntPtr.Zero)
				throw new ArgumentNullException(nameof(pixelData));
			if (pixelWidth <= 0 || pixelHeight <= 0)
				throw new Exception(Strings.ZeroImageSize);
			long total = (long)pixelWidth * pixelHeight;
			if (total > int.MaxValue)
				throw new Exception(string.Format(Strings.TooManyPixels, total, int.MaxValue, nameof(GrayscaleBitmap)));
			this._width = pixelWidth;
			this._height = pixelHeight;
			this._data = (byte*)pixelData;
			// _fromGcHandle is true but _pinnedData is never allocated, so Dispose(bool) only
			// drops the pointer. The caller must keep the memory alive while the bitmap is in use
			// and free it afterwards.
			_fromGcHandle = true;
			this.TransparencyMask = transparencyMask;
			this.WhiteIsZero = whiteIsZero;
			this._dpiX = dpiX;
			this._dpiY = dpiY;
			_id = Interlocked.Increment(ref _idTracker);
		}

		/// <summary>Release all resources held by this instance.</summary>
		public void Dispose()
		{
			// A second call finds _data null and does nothing.
			if (_data != null)
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}

		/// <exclude/>
		~GrayscaleBitmap()
		{
			// The finalizer only runs when Dispose was never called, because Dispose suppresses
			// finalization after releasing the buffer.
			Dispose(false);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (_data != null)
			{
				if (_fromGcHandle)
				{
					// IsAllocated is false for the IntPtr constructor, which never creates a
					// handle, so in that case nothing is freed.
					if (_pinnedData.IsAllocated)
						_pinnedData.Free();
				}
				else
				{
					Marshal.FreeHGlobal(new IntPtr(_data));
				}
				// Setting the pointer to null makes later calls do nothing and makes IsDisposed
				// return true.
				_data = null;
			}
		}

		public bool IsDisposed => _data == null;

		private void ThrowIfDisposed()
		{
			if (_data == null)
				throw new ObjectDisposedException(nameof(GrayscaleBitmap));
		}

		//explicit

		bool IImage.Disposed => _data == null;

		/// <summary>
		/// These explicit IImage members return the raw fields and do not check for disposal.
		/// </summary>
		int IImage.Width => _width;

		int IImage.Height => _height;

		float IImage.HorizontalResolution => _dpiX;

		float IImage.VerticalResolution => _dpiY;

		/// <summary>
		/// Shares the Exif profile object instead of cloning it (cloneExif is false). The out
		/// parameter is set to true unconditionally.
		/// </summary>
		GcBitmap IImage.ToGcBitmap(out bool transparencyMask)
		{
			transparencyMask = true;
			var gcbmp = new GcBitmap() { LicenseState = _license };
			ToGcBitmap(gcbmp, false);
			return gcbmp;
		}

		/// <summary>
		/// Converts the same way as the overload above. When keepOriginSize is true and
		/// ExifProfile.a returns something other than FlipRotateAction.None, it returns the
		/// FlipRotate result and disposes the intermediate bitmap; otherwise it returns the
		/// unrotated bitmap.
		/// </summary>
		GcBitmap IImage.ToGcBitmap(bool keepOriginSize, out bool useTransparencyMask)
		{
			useTransparencyMask = true;
			var gcbmp = new GcBitmap() {LicenseState = _license};
			ToGcBitmap(gcbmp, false);
			var rotate = ExifProfile.a(ExifProfile);
			if (rotate == FlipRotateAction.None || !keepOriginSize)
				return gcbmp;
			var result = gcbmp.FlipRotate(rotate);
			gcbmp.Dispose();
			return result;
		}

		void IImage.ToGcBitmap(GcBitmap result) => ToGcBitmap(result, false);
		/// <summary>
		/// Encodes through a temporary GcBitmap that is disposed before returning. The stream is
		/// rewound to position 0 so the caller reads the JPEG bytes from the start, and the caller
		/// must dispose the stream.
		/// </summary>
		MemoryStream IJpegEncodable.ToStream(int quality)
		{
			var ms = new MemoryStream();
			using (var bmp = new GcBitmap())
			{
				ToGcBitmap(bmp, false);
				bmp.SaveAsJpeg(ms, null, quality);
			}

			ms.Position = 0;

			return ms;
		}

		/// <summary>
		/// Returns the value this instance took from the shared counter when it was constructed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int InnerID => _id;

		/// <summary>Get the width of the <see cref="GrayscaleBitmap"/> in pixels.</summary>
		public int PixelWidth => _width;

		/// <summary>Get the height of the <see cref="GrayscaleBitmap"/> in pixels.</summary>
		public int PixelHeight => _height;


		/// <summary>True if this image is a transparency mask.</summary>
		public bool TransparencyMask
		{
			// Plain auto-property. Changing it later changes how ToGcBitmap and FromChannel-built
			// results read the same bytes, but never rewrites the bytes.
			get;set;
		}

		/// <summary>True if this image uses PhotometricInterpretation=0.</summary>
		public bool WhiteIsZero
		{
			// Read by ToGcBitmap, WriteChannel and AdjustLevels. ReadChannel sets it to false.
			get;set;
		}

		/// <summary>G Exif metadata. Null if there is no Exif metadata in this instance.</summary>
		public ExifProfile ExifProfile
		{
			get;set;
		}

		/// <summary>The image rotation as defined by Exif, if specified. Otherwise, FlipRotateAction.None.</summary>
		public FlipRotateAction Rotation => ExifProfile.a(ExifProfile);

		/// <summary>The embedded ICC Profile Data.</summary>
		public byte[] IccProfileData
		{
			get;set;
		}


		/// <summary>
		/// Get or set a grayscale value of byte type at a specific pixel.
		/// <para></para>
		/// <para>In a grayscale value byte, a value of 0 represents a value of completely transparent or black, according to the TransparencyMask property.
		/// And a value of 255 represents a completely opaque or white, which is also determined by <see cref="TransparencyMask"/> property accordingly.
		/// A value greater than 0 and less than 255 represents a partially transparent or partially colored grayscale.
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public unsafe int this[int x, int y]
		{
			// There is no bounds or disposal check: x must be in [0, width) and y in [0, height)
			// on a live bitmap. Example: with width 100, (5, 2) reads byte 205. The setter keeps
			// only the low 8 bits, so 300 is stored as 44.
			get{ return _data[_width * y + x]; }
			set{ _data[_width * y + x] = (byte)value; }
		}

		/// <summary>
		/// Get a pointer to specific line.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal unsafe byte* GetRowPointer(int i)
		{
			// Row i starts i × _width bytes into the buffer because rows have no padding. i is not
			// checked.
			return _data + (_width * i);
		}

		/// <summary>Get the horizontal resolution of this image in dots per inch (dpi).</summary>
		public float DpiX => _dpiX;

		/// <summary>Get the vertical resolution of this image in dots per inch (dpi).</summary>
		public float DpiY => _dpiY;

		/// <summary>
		/// Get a pointer to the buffer address of this image.
		/// <para>For 8 bit pixel format image, the value is an IntPtr to byte.</para>
		/// </summary>
		public unsafe nint RawData
		{
			// Valid only until Dispose. After that the returned pointer is zero.
			get{ return (IntPtr)_data; }
		}

		internal unsafe byte* data
		{
			get { return _data; }
		}

		/// <summary>
		/// Create a new <see cref="GcBitmap"/> instance which is converted from this instance.
		/// </summary>
		public GcBitmap ToGcBitmap()
		{
			// This public conversion clones the Exif profile (cloneExif is true), unlike the
			// explicit IImage versions, which share it.
			var gcbmp = new GcBitmap() { LicenseState = _license };
			ToGcBitmap(gcbmp, true);
			return gcbmp;
		}

		/// <summary>
		/// Convert this instance into a <see cref="GcBitmap"/>.
		/// </summary>
		public unsafe void ToGcBitmap(GcBitmap bmp, bool cloneExif)
		{
			if (bmp == null)
				throw new ArgumentNullException(nameof(bmp));
			ThrowIfDisposed();

			// The target takes this bitmap's size and resolution, with !TransparencyMask as the
			// third argument. The ICC array is then shared by reference. The Exif profile is
			// shared unless cloneExif is true.
			bmp.CreateImage(_width, _height, !TransparencyMask, _dpiX, _dpiY);
			bmp.ExifProfile = cloneExif ? ExifProfile?.Clone() : ExifProfile;
			bmp.IccProfileData = IccProfileData;
			byte* src = _data;
			uint* dst = bmp.PixelPointer;

			// A single count covers the whole image because both buffers are contiguous with no
			// row padding.
			int count = _width * _height;
			// For a mask, the gray byte becomes the alpha channel over a constant color: white
			// (0x00ffffff) normally, or black (0) when WhiteIsZero is set. Example: source 0x80
			// gives 0x80FFFFFF, half-transparent white.
			if (TransparencyMask)
			{
				uint val = WhiteIsZero ? 0x00000000u : 0x00ffffffu;
				// Unrolled by four. The second loop handles the 0 to 3 pixels left when count is
				// not a multiple of four.
				while (count >= 4)
				{
					dst[0] = (uint)src[0] << 24 | val;
					dst[1] = (uint)src[1] << 24 | val;
					dst[2] = (uint)src[2] << 24 | val;
					dst[3] = (uint)src[3] << 24 | val;
					src += 4;
					dst += 4;
					count -= 4;
				}
				while (count > 0)
				{
					*dst = (uint)*src << 24 | val;
					src++;
					dst++;
					count--;
				}
			}
			else
			{
				var cachePixels = s_cachedPixels;
				// With WhiteIsZero, 0 means white, so the table is indexed with 255 - v. Byte 0x00
				// gives 0xFFFFFFFF and byte 0xFF gives 0xFF000000.
				if (WhiteIsZero)
				{
					while (count >= 4)
					{
						*dst = cachePixels[255 - *src];
						dst[1] = cachePixels[255 - src[1]];
						dst[2] = cachePixels[255 - src[2]];
						dst[3] = cachePixels[255 - src[3]];
						src += 4;
						dst += 4;
						count -= 4;
					}
					while (count > 0)
					{
						*dst = cachePixels[255 - *src];
						src++;
						dst++;
						count--;
					}
				}
				else
				{
					// Direct table lookup: byte 0x40 gives the opaque gray 0xFF404040.
					while (count >= 4)
					{
						*dst = cachePixels[*src];
						dst[1] = cachePixels[src[1]];
						dst[2] = cachePixels[src[2]];
						dst[3] = cachePixels[src[3]];
						src += 4;
						dst += 4;
						count -= 4;
					}
					while (count > 0)
					{
						*dst = cachePixels[*src];
						src++;
						dst++;
						count--;
					}
				}
			}
		}

		/// <summary>
		/// Create a new <see cref="GcBitmap"/> instance based on grayscale data of this instance. Useful when this instance is actually used as a mask.
		/// </summary>
		/// <param name="shadowColor">The drawing shadow color, only RGB property in this parameter is effective.</param>
		/// <param name="opacityFactor">The drawing shadow opacity factor, only A property in shadowColor is effective.</param>
		/// <param name="zeroIsOpaque">True if zero value is treated as a transparent point, which means the result has a larger shadow rect than this instance.</param>
		public GcBitmap ToShadowBitmap(System.Drawing.Color shadowColor, float opacityFactor = 1f, bool zeroIsOpaque = false)
		{
			// The new target carries this bitmap's license state, and the overload below fills its
			// pixels.
			var gcbmp = new GcBitmap() { LicenseState = _license };
			ToShadowBitmap(gcbmp, shadowColor, opacityFactor, zeroIsOpaque);
			return gcbmp;
		}

		/// <summary>
		/// Create a new <see cref="GcBitmap"/> instance based on grayscale data of this instance. Useful when this instance is actually used as a mask.
		/// </summary>
		/// <param name="bmp">Drawing shadow pixels to this bitmap.</param>
		/// <param name="shadowColor">The drawing shadow color, only RGB property in this parameter is effective.</param>
		/// <param name="opacityFactor">The drawing shadow opacity factor, only A property in shadowColor is effective.</param>
		/// <param name="zeroIsOpaque">True if zero value is treated as a transparent point, which means the result has a larger shadow rect than this instance.</param>
		public unsafe void ToShadowBitmap(GcBitmap bmp, System.Drawing.Color shadowColor, float opacityFactor = 1f, bool zeroIsOpaque = false)
		{
			if (bmp == null)
				throw new ArgumentNullException(nameof(bmp));
			ThrowIfDisposed();
			int width = _width;
			int height = _height;
			// Unlike ToGcBitmap, the target always gets false as the third CreateImage argument.
			bmp.CreateImage(width, height, false, _dpiX, _dpiY);
			uint* dst = bmp.PixelPointer;
			int count = width * height;
			// ToArgb packs the color as 0xAARRGGBB, so col >> 24 is the alpha byte used as the
			// index into PixelOps.iks. That entry times opacityFactor is the factor applied to
			// each mask byte below.
			uint col = (uint)shadowColor.ToArgb();
			float alpha = PixelOps.iks[col >> 24] * opacityFactor;
			// Below 0.00196 every product rounds to zero alpha, because 255 × 0.00196 + 0.5 =
			// 0.9998 truncates to 0. The whole target is therefore written in one call with
			// 0x00ffffff, and the mask is never read.
			if (alpha < 0.00196f)
			{
				PixelOps.fq(dst, count, 0x00ffffff);//opacity factor equals 0, this is a transparent shadow
				return;
			}
			byte* src = _data;
			// Only the RGB of the shadow color is kept. Each output pixel's alpha comes from the
			// mask.
			col &= 0x00ffffff;
			// At 0.99804 or above, scaling leaves each byte unchanged: 255 × 0.99804 + 0.5 =
			// 255.0002 truncates to 255, and smaller bytes keep their value too. So this branch
			// copies bytes straight into alpha and skips the float multiply.
			if (alpha >= 0.99804f)
			{
				// Without zeroIsOpaque, mask byte v gives alpha v. With it, the mask is read as
				// 255 - v, so a zero byte gives a fully opaque shadow pixel.
				if (!zeroIsOpaque)
				{
					while (count >= 4)
					{
						*dst = (uint)*src << 24 | col;
						dst[1] = (uint)src[1] << 24 | col;
						dst[2] = (uint)src[2] << 24 | col;
						dst[3] = (uint)src[3] << 24 | col;
						src += 4;
						dst += 4;
						count -= 4;
					}
					while (count > 0)
					{
						*dst = (uint)*src << 24 | col;
						src++;
						dst++;
						count--;
					}
				}
				else
				{
					while (count >= 4)
					{
						*dst = (uint)(255 - *src) << 24 | col;
						dst[1] = (uint)(255 - src[1]) << 24 | col;
						dst[2] = (uint)(255 - src[2]) << 24 | col;
						dst[3] = (uint)(255 - src[3]) << 24 | col;
						src += 4;
						dst += 4;
						count -= 4;
					}
					while (count > 0)
					{
						*dst = (uint)(255 - *src) << 24 | col;
						src++;
						dst++;
						count--;
					}
				}
			}
			else
			{
				// Scaled case: alpha 0.5 and mask byte 200 give (uint)(0.5 × 200 + 0.5) = 100 as
				// the output alpha, joined with the shadow RGB.
				if (!zeroIsOpaque)
				{
					while (count >= 4)
					{
						*dst = (uint)(alpha * *src + 0.5F) << 24 | col;
						dst[1] = (uint)(alpha * src[1] + 0.5F) << 24 | col;
						dst[2] = (uint)(alpha * src[2] + 0.5F) << 24 | col;
						dst[3] = (uint)(alpha * src[3] + 0.5F) << 24 | col;
						src += 4;
						dst += 4;
						count -= 4;
					}
					while (count > 0)
					{
						*dst = (uint)(alpha * *src + 0.5F) << 24 | col;
						src++;
						dst++;
						count--;
					}
				}
				else
				{
					while (count >= 4)
					{
						*dst = (uint)(alpha * (255 - *src) + 0.5F) << 24 | col;
						dst[1] = (uint)(alpha * (255 - src[1]) + 0.5F) << 24 | col;
						dst[2] = (uint)(alpha * (255 - src[2]) + 0.5F) << 24 | col;
						dst[3] = (uint)(alpha * (255 - src[3]) + 0.5F) << 24 | col;
						src += 4;
						dst += 4;
						count -= 4;
					}
					while (count > 0)
					{
						*dst = (uint)(alpha * (255 - *src) + 0.5F) << 24 | col;
						src++;
						dst++;
						count--;
					}
				}
			}
		}

		/// <summary>Set the horizontal and vertical image resolutions.</summary>
		/// <param name="dpi">The new resolution in dots per inch (dpi).</param>
		public void SetDpi(float dpi)
		{
			SetDpi(dpi, dpi);
		}

		/// <summary>Set the horizontal and vertical image resolutions.</summary>
		/// <param name="dpiX">The new horizontal resolution in dots per inch (dpi).</param>
		/// <param name="dpiY">The new vertical resolution in dots per inch (dpi).</param>
		public void SetDpi(float dpiX, float dpiY)
		{
			// Stored without validation and passed to the bitmaps that ToGcBitmap, ToShadowBitmap,
			// Clone and Clip create afterwards.
			_dpiX = dpiX;
			_dpiY = dpiY;
		}

		/// <summary>
		/// The value is cast to byte, so only its low 8 bits are passed, together with the full
		/// width × height count. For example, 256 becomes 0.
		/// </summary>
		public unsafe void Clear(int value)
		{
			ThrowIfDisposed();
			PixelOps.fo(_data, _width * _height, (byte)value);
		}

		public unsafe void Clear(int value, Rectangle rect)
		{
			ThrowIfDisposed();
			// The rectangle is clipped to the image first. Example on an 8 × 6 image: (-3, 2, 10,
			// 5) becomes x 0 with width 7, and y 2 with height 4, because 2 + 5 exceeds 6.
			int x = rect.X, y = rect.Y, width = rect.Width, height = rect.Height;
			int w = _width;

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
			if (x + width > w)
				width = w - x;
			if (y + height > _height)
				height = _height - y;
			// A rectangle wholly outside the image ends with a width or height of zero or less and
			// returns without writing anything.
			if (width <= 0 || height <= 0)
				return;

			// When the clipped span is a full row, the target rows are contiguous, so one call
			// covers height × w bytes starting at row y.
			if (width == w)
			{
				PixelOps.fo(_data + y * w, height * w, (byte)value);
				return;
			}

			// Otherwise each row is handled on its own: it starts at column x, and the pointer
			// steps w bytes to the next row.
			var a = _data + y * w + x;
			var y2 = (byte)value;
			for (int i = 0; i < height; ++i)
			{
				PixelOps.fo(a, width, y2);
				a += w;
			}
		}

		/// <summary>
		/// Create a new instance of exact the same content as this instance.
		/// </summary>
		public unsafe GrayscaleBitmap Clone(bool cloneExif = false, bool metadataOnly = false)
		{
			// The copy always owns a fresh unmanaged buffer, even when this bitmap wraps an array
			// or pointer, so it must be disposed separately.
			ThrowIfDisposed();
			var bmpResult = new GrayscaleBitmap(_width, _height, TransparencyMask, WhiteIsZero, _dpiX, _dpiY);
			// With metadataOnly the pixels are not copied. Because AllocHGlobal memory is not
			// cleared, the caller must write every pixel.
			if (!metadataOnly)
			{
				PixelOps.fy(_data, bmpResult._data, _width * _height);
			}
			bmpResult.License = _license;
			// Without cloneExif, both bitmaps refer to the same Exif object. The ICC byte array is
			// always shared.
			bmpResult.ExifProfile = cloneExif ? ExifProfile?.Clone() : ExifProfile;
			bmpResult.IccProfileData = IccProfileData;
			return bmpResult;
		}

		/// <summary>
		/// Builds a bitmap from one 8-bit lane of each 32-bit pixel, where blue is bits 0–7, green
		/// 8–15, red 16–23 and alpha 24–31. Example: pixel 0xFF336699 gives blue 0x99, green 0x66,
		/// red 0x33 and alpha 0xFF. An alpha result is marked as a transparency mask, and inverted
		/// sets WhiteIsZero on the result.
		/// </summary>
		internal static unsafe GrayscaleBitmap FromChannel(GcBitmap bitmap, ColorChannel channel, bool inverted)
		{
			var src = bitmap.PixelPointer;
			int width = bitmap.PixelWidth;
			int height = bitmap.PixelHeight;
			// Width, height and resolution come from the source, whose pixels must be width ×
			// height contiguous uints with no padding.
			var result = new GrayscaleBitmap(width, height, channel == ColorChannel.Alpha, inverted, bitmap.DpiX, bitmap.DpiY) {License = bitmap.LicenseState };
			byte* dst = result._data;

			int count = width * height;
			switch (channel)
			{
				case ColorChannel.Blue:
					if (!inverted)
					{
						// These loops copy eight pixels per iteration and the inverted loops copy
						// four; each is followed by a one-pixel tail loop.
						while (count >= 8)
						{
							*dst = (byte)*src;
							dst[1] = (byte)src[1];
							dst[2] = (byte)src[2];
							dst[3] = (byte)src[3];
							dst[4] = (byte)src[4];
							dst[5] = (byte)src[5];
							dst[6] = (byte)src[6];
							dst[7] = (byte)src[7];
							src += 8;
							dst += 8;
							count -= 8;
						}
						while (count > 0)
						{
							*dst = (byte)*src;
							src++;
							dst++;
							count--;
						}
					}
					else
					{
						// The inverted form stores 255 minus the lane, so 0x99 becomes 0x66.
						while (count >= 4)
						{
							*dst = (byte)(0xffu - (*src & 0xffu));
							dst[1] = (byte)(0xffu - (src[1] & 0xffu));
							dst[2] = (byte)(0xffu - (src[2] & 0xffu));
							dst[3] = (byte)(0xffu - (src[3] & 0xffu));
							src += 4;
							dst += 4;
							count -= 4;
						}
						while (count > 0)
						{
							*dst = (byte)(0xffu - (*src & 0xffu));
							src++;
							dst++;
							count--;
						}
					}
					break;
				case ColorChannel.Green:
					if (!inverted)
					{
						while (count >= 8)
						{
							*dst = (byte)(*src >> 8);
							dst[1] = (byte)(src[1] >> 8);
							dst[2] = (byte)(src[2] >> 8);
							dst[3] = (byte)(src[3] >> 8);
							dst[4] = (byte)(src[4] >> 8);
							dst[5] = (byte)(src[5] >> 8);
							dst[6] = (byte)(src[6] >> 8);
							dst[7] = (byte)(src[7] >> 8);
							src += 8;
							dst += 8;
							count -= 8;
						}
						while (count > 0)
						{
							*dst = (byte)(*src >> 8);
							src++;
							dst++;
							count--;
						}
					}
					else
					{
						while (count >= 4)
						{
							*dst = (byte)(0xffu - (*src >> 8 & 0xffu));
							dst[1] = (byte)(0xffu - (src[1] >> 8 & 0xffu));
							dst[2] = (byte)(0xffu - (src[2] >> 8 & 0xffu));
							dst[3] = (byte)(0xffu - (src[3] >> 8 & 0xffu));
							src += 4;
							dst += 4;
							count -= 4;
						}
						while (count > 0)
						{
							*dst = (byte)(0xffu - (*src >> 8 & 0xffu));
							src++;
							dst++;
							count--;
						}
					}
					break;
				case ColorChannel.Red:
					if (!inverted)
					{
						while (count >= 8)
						{
							*dst = (byte)(*src >> 16);
							dst[1] = (byte)(src[1] >> 16);
							dst[2] = (byte)(src[2] >> 16);
							dst[3] = (byte)(src[3] >> 16);
							dst[4] = (byte)(src[4] >> 16);
							dst[5] = (byte)(src[5] >> 16);
							dst[6] = (byte)(src[6] >> 16);
							dst[7] = (byte)(src[7] >> 16);
							src += 8;
							dst += 8;
							count -= 8;
						}
						while (count > 0)
						{
							*dst = (byte)(*src >> 16);
							src++;
							dst++;
							count--;
						}
					}
					else
					{
						while (count >= 4)
						{
							*dst = (byte)(0xffu - (*src >> 16 & 0xffu));
							dst[1] = (byte)(0xffu - (src[1] >> 16 & 0xffu));
							dst[2] = (byte)(0xffu - (src[2] >> 16 & 0xffu));
							dst[3] = (byte)(0xffu - (src[3] >> 16 & 0xffu));
							src += 4;
							dst += 4;
							count -= 4;
						}
						while (count > 0)
						{
							*dst = (byte)(0xffu - (*src >> 16 & 0xffu));
							src++;
							dst++;
							count--;
						}
					}
					break;
				case ColorChannel.Alpha:
					// For an opaque source the lanes are not read, and Clear fills the result with
					// 0xff. Otherwise the alpha byte is copied. In this case inverted does not
					// change the bytes, only the WhiteIsZero flag set above.
					if (bitmap.Opaque)
					{
						result.Clear(0xff);
					}
					else
					{
						while (count >= 8)
						{
							*dst = (byte)(*src >> 24);
							dst[1] = (byte)(src[1] >> 24);
							dst[2] = (byte)(src[2] >> 24);
							dst[3] = (byte)(src[3] >> 24);
							dst[4] = (byte)(src[4] >> 24);
							dst[5] = (byte)(src[5] >> 24);
							dst[6] = (byte)(src[6] >> 24);
							dst[7] = (byte)(src[7] >> 24);
							src += 8;
							dst += 8;
							count -= 8;
						}
						while (count > 0)
						{
							*dst = (byte)(*src >> 24);
							src++;
							dst++;
							count--;
						}
					}
					break;
			}
			return result;
		}

		/// <summary>
		/// Replaces one lane of each 32-bit pixel with this bitmap's bytes and keeps the other
		/// three: the mask clears the target lane before the byte is ORed in. Example: pixel
		/// 0xFF336699 with green and byte 0xAA gives 0xFF33AA99. pixelCount is not checked, so it
		/// must not exceed width × height or the length of the pixel buffer.
		/// </summary>
		internal unsafe void WriteChannel(uint* bitmap, int pixelCount, ColorChannel channel)
		{
			byte* src = _data;
			switch (channel)
			{
				case ColorChannel.Blue:
					// With WhiteIsZero, each byte is written as 255 - v, so a stored 0 becomes
					// full intensity in the lane.
					if (!WhiteIsZero)
					{
						while (pixelCount >= 4)
						{
							*bitmap = (*bitmap & 0xffffff00u) | *src;
							bitmap[1] = (bitmap[1] & 0xffffff00u) | src[1];
							bitmap[2] = (bitmap[2] & 0xffffff00u) | src[2];
							bitmap[3] = (bitmap[3] & 0xffffff00u) | src[3];
							src += 4;
							bitmap += 4;
							pixelCount -= 4;
						}
						while (pixelCount > 0)
						{
							*bitmap = (*bitmap & 0xffffff00u) | *src;
							src++;
							bitmap++;
							pixelCount--;
						}
					}
					else
					{
						while (pixelCount >= 4)
						{
							*bitmap = (*bitmap & 0xffffff00u) | (byte)(0xffu - *src);
							bitmap[1] = (bitmap[1] & 0xffffff00u) | (byte)(0xffu - src[1]);
							bitmap[2] = (bitmap[2] & 0xffffff00u) | (byte)(0xffu - src[2]);
							bitmap[3] = (bitmap[3] & 0xffffff00u) | (byte)(0xffu - src[3]);
							src += 4;
							bitmap += 4;
							pixelCount -= 4;
						}
						while (pixelCount > 0)
						{
							*bitmap = (*bitmap & 0xffffff00u) | (byte)(0xffu - *src);
							src++;
							bitmap++;
							pixelCount--;
						}
					}
					break;
				case ColorChannel.Green:
					if (!WhiteIsZero)
					{
						while (pixelCount >= 4)
						{
							*bitmap = (*bitmap & 0xffff00ffu) | ((uint)*src << 8);
							bitmap[1] = (bitmap[1] & 0xffff00ffu) | ((uint)src[1] << 8);
							bitmap[2] = (bitmap[2] & 0xffff00ffu) | ((uint)src[2] << 8);
							bitmap[3] = (bitmap[3] & 0xffff00ffu) | ((uint)src[3] << 8);
							src += 4;
							bitmap += 4;
							pixelCount -= 4;
						}
						while (pixelCount > 0)
						{
							*bitmap = (*bitmap & 0xffff00ffu) | ((uint)*src << 8);
							src++;
							bitmap++;
							pixelCount--;
						}
					}
					else
					{
						while (pixelCount >= 4)
						{
							*bitmap = (*bitmap & 0xffff00ffu) | ((0xffu - *src) << 8);
							bitmap[1] = (bitmap[1] & 0xffff00ffu) | ((0xffu - src[1]) << 8);
							bitmap[2] = (bitmap[2] & 0xffff00ffu) | ((0xffu - src[2]) << 8);
							bitmap[3] = (bitmap[3] & 0xffff00ffu) | ((0xffu - src[3]) << 8);
							src += 4;
							bitmap += 4;
							pixelCount -= 4;
						}
						while (pixelCount > 0)
						{
							*bitmap = (*bitmap & 0xffff00ffu) | ((0xffu - *src) << 8);
							src++;
							bitmap++;
							pixelCount--;
						}
					}
					break;
				case ColorChannel.Red:
					if (!WhiteIsZero)
					{
						while (pixelCount >= 4)
						{
							*bitmap = (*bitmap & 0xff00ffffu) | ((uint)*src << 16);
							bitmap[1] = (bitmap[1] & 0xff00ffffu) | ((uint)src[1] << 16);
							bitmap[2] = (bitmap[2] & 0xff00ffffu) | ((uint)src[2] << 16);
							bitmap[3] = (bitmap[3] & 0xff00ffffu) | ((uint)src[3] << 16);
							src += 4;
							bitmap += 4;
							pixelCount -= 4;
						}
						while (pixelCount > 0)
						{
							*bitmap = (*bitmap & 0xff00ffffu) | ((uint)*src << 16);
							src++;
							bitmap++;
							pixelCount--;
						}
					}
					else
					{
						while (pixelCount >= 4)
						{
							*bitmap = (*bitmap & 0xff00ffffu) | ((0xffu - *src) << 16);
							bitmap[1] = (bitmap[1] & 0xff00ffffu) | ((0xffu - src[1]) << 16);
							bitmap[2] = (bitmap[2] & 0xff00ffffu) | ((0xffu - src[2]) << 16);
							bitmap[3] = (bitmap[3] & 0xff00ffffu) | ((0xffu - src[3]) << 16);
							src += 4;
							bitmap += 4;
							pixelCount -= 4;
						}
						while (pixelCount > 0)
						{
							*bitmap = (*bitmap & 0xff00ffffu) | ((0xffu - *src) << 16);
							src++;
							bitmap++;
							pixelCount--;
						}
					}
					break;
				// Alpha is written exactly as stored, whatever WhiteIsZero says.
				case ColorChannel.Alpha:
					while (pixelCount >= 4)
					{
						*bitmap = (*bitmap & 0x00ffffffu) | ((uint)*src << 24);
						bitmap[1] = (bitmap[1] & 0x00ffffffu) | ((uint)src[1] << 24);
						bitmap[2] = (bitmap[2] & 0x00ffffffu) | ((uint)src[2] << 24);
						bitmap[3] = (bitmap[3] & 0x00ffffffu) | ((uint)src[3] << 24);
						src += 4;
						bitmap += 4;
						pixelCount -= 4;
					}
					while (pixelCount > 0)
					{
						*bitmap = (*bitmap & 0x00ffffffu) | ((uint)*src << 24);
						src++;
						bitmap++;
						pixelCount--;
					}
					break;
			}
		}

		/// <summary>
		/// The reverse of WriteChannel: copies one lane of each 32-bit pixel into this bitmap's
		/// buffer, using the same lane positions as FromChannel. pixelCount must not exceed width ×
		/// height or the length of the pixel buffer.
		/// </summary>
		internal unsafe void ReadChannel(uint* bitmap, int pixelCount, ColorChannel channel)
		{
			byte* src = _data;
			// WhiteIsZero is cleared before the switch, so the non-inverted branch of each case
			// runs and the stored bytes are the plain lane values.
			WhiteIsZero = false;
			switch (channel)
			{
				case ColorChannel.Blue:
					if (!WhiteIsZero)
					{
						while (pixelCount >= 8)
						{
							*src = (byte)*bitmap;
							src[1] = (byte)bitmap[1];
							src[2] = (byte)bitmap[2];
							src[3] = (byte)bitmap[3];
							src[4] = (byte)bitmap[4];
							src[5] = (byte)bitmap[5];
							src[6] = (byte)bitmap[6];
							src[7] = (byte)bitmap[7];
							bitmap += 8;
							src += 8;
							pixelCount -= 8;
						}
						while (pixelCount > 0)
						{
							*src = (byte)*bitmap;
							bitmap++;
							src++;
							pixelCount--;
						}
					}
					else
					{
						while (pixelCount >= 4)
						{
							*src = (byte)(0xff - (*bitmap & 0xff));
							src[1] = (byte)(0xff - (bitmap[1] & 0xff));
							src[2] = (byte)(0xff - (bitmap[2] & 0xff));
							src[3] = (byte)(0xff - (bitmap[3] & 0xff));
							bitmap += 4;
							src += 4;
							pixelCount -= 4;
						}
						while (pixelCount > 0)
						{
							*src = (byte)(0xff - (*bitmap & 0xff));
							bitmap++;
							src++;
							pixelCount--;
						}
					}
					break;
				case ColorChannel.Green:
					if (!WhiteIsZero)
					{
						while (pixelCount >= 8)
						{
							*src = (byte)(*bitmap >> 8);
							src[1] = (byte)(bitmap[1] >> 8);
							src[2] = (byte)(bitmap[2] >> 8);
							src[3] = (byte)(bitmap[3] >> 8);
							src[4] = (byte)(bitmap[4] >> 8);
							src[5] = (byte)(bitmap[5] >> 8);
							src[6] = (byte)(bitmap[6] >> 8);
							src[7] = (byte)(bitmap[7] >> 8);
							bitmap += 8;
							src += 8;
							pixelCount -= 8;
						}
						while (pixelCount > 0)
						{
							*src = (byte)(*bitmap >> 8);
							bitmap++;
							src++;
							pixelCount--;
						}
					}
					else
					{
						while (pixelCount >= 4)
						{
							*src = (byte)(0xff - (*bitmap >> 8 & 0xff));
							src[1] = (byte)(0xff - (bitmap[1] >> 8 & 0xff));
							src[2] = (byte)(0xff - (bitmap[2] >> 8 & 0xff));
							src[3] = (byte)(0xff - (bitmap[3] >> 8 & 0xff));
							bitmap += 4;
							src += 4;
							pixelCount -= 4;
						}
						while (pixelCount > 0)
						{
							*src = (byte)(0xff - (*bitmap >> 8 & 0xff));
							bitmap++;
							src++;
							pixelCount--;
						}
					}
					break;
				case ColorChannel.Red:
					if (!WhiteIsZero)
					{
						while (pixelCount >= 8)
						{
							*src = (byte)(*bitmap >> 16);
							src[1] = (byte)(bitmap[1] >> 16);
							src[2] = (byte)(bitmap[2] >> 16);
							src[3] = (byte)(bitmap[3] >> 16);
							src[4] = (byte)(bitmap[4] >> 16);
							src[5] = (byte)(bitmap[5] >> 16);
							src[6] = (byte)(bitmap[6] >> 16);
							src[7] = (byte)(bitmap[7] >> 16);
							bitmap += 8;
							src += 8;
							pixelCount -= 8;
						}
						while (pixelCount > 0)
						{
							*src = (byte)(*bitmap >> 16);
							bitmap++;
							src++;
							pixelCount--;
						}
					}
					else
					{
						while (pixelCount >= 4)
						{
							*src = (byte)(0xff - (*bitmap >> 16 & 0xff));
							src[1] = (byte)(0xff - (bitmap[1] >> 16 & 0xff));
							src[2] = (byte)(0xff - (bitmap[2] >> 16 & 0xff));
							src[3] = (byte)(0xff - (bitmap[3] >> 16 & 0xff));
							bitmap += 4;
							src += 4;
							pixelCount -= 4;
						}
						while (pixelCount > 0)
						{
							*src = (byte)(0xff - (*bitmap >> 16 & 0xff));
							bitmap++;
							src++;
							pixelCount--;
						}
					}
					break;
				case ColorChannel.Alpha:
					while (pixelCount >= 8)
					{
						*src = (byte)(*bitmap >> 24);
						src[1] = (byte)(bitmap[1] >> 24);
						src[2] = (byte)(bitmap[2] >> 24);
						src[3] = (byte)(bitmap[3] >> 24);
						src[4] = (byte)(bitmap[4] >> 24);
						src[5] = (byte)(bitmap[5] >> 24);
						src[6] = (byte)(bitmap[6] >> 24);
						src[7] = (byte)(bitmap[7] >> 24);
						bitmap += 8;
						src += 8;
						pixelCount -= 8;
					}
					while (pixelCount > 0)
					{
						*src = (byte)(*bitmap >> 24);
						bitmap++;
						src++;
						pixelCount--;
					}
					break;
			}
		}

		public unsafe void AutoContrast()
		{
			ThrowIfDisposed();
			// Works in place on the whole buffer of width × height bytes.
			PixelOps.y(_data, _width * _height);
		}

		public unsafe void AutoContrast(float lowClipPercent, float highClipPercent)
		{
			ThrowIfDisposed();
			// Both clip percentages are clamped to 0–10 and then turned into pixel counts, rounded
			// to nearest. Example: a 1000 × 1000 image with low 0.5 gives (int)(0.5 × 0.01 ×
			// 1,000,000 + 0.5) = 5000 pixels.
			if (lowClipPercent > 10f)
				lowClipPercent = 10f;
			else if (lowClipPercent < 0f)
				lowClipPercent = 0f;
			if (highClipPercent > 10f)
				highClipPercent = 10f;
			else if (highClipPercent < 0f)
				highClipPercent = 0f;
			int count = _width * _height;
			PixelOps.z(_data, count, (int)(lowClipPercent * 0.01f * count + 0.5f), (int)(highClipPercent * 0.01f * count + 0.5f));
		}

		public unsafe void AdjustLevels(int blackPoint, int whitePoint, int outputBlack, int outputWhite, float midtone = 1f)
		{
			ThrowIfDisposed();
			// Each level is clamped to 0–255. A negative midtone becomes 0 and NaN becomes 1,
			// while large midtone values pass through unchanged.
			if (blackPoint < 0)
				blackPoint = 0;
			else if (blackPoint > 255)
				blackPoint = 255;
			if (whitePoint < 0)
				whitePoint = 0;
			else if (whitePoint > 255)
				whitePoint = 255;
			if (outputBlack < 0)
				outputBlack = 0;
			else if (outputBlack > 255)
				outputBlack = 255;
			if (outputWhite < 0)
				outputWhite = 0;
			else if (outputWhite > 255)
				outputWhite = 255;
			if (midtone < 0f)
				midtone = 0f;
			else if (float.IsNaN(midtone))
				midtone = 1f;
			// For WhiteIsZero data, each level is replaced by 255 minus itself and the pixels are
			// inverted before the step below. The second InvertColors call then returns the pixels
			// to the stored convention.
			if (WhiteIsZero)
			{
				blackPoint = 255 - blackPoint;
				whitePoint = 255 - whitePoint;
				outputBlack = 255 - outputBlack;
				outputWhite = 255 - outputWhite;
				InvertColors();
			}
			// Equal output levels set every pixel to that value through Clear. Otherwise pixels
			// change only when blackPoint < whitePoint and outputBlack < outputWhite; any other
			// combination leaves them as they are.
			if (outputBlack == outputWhite)
				Clear(outputBlack);
			else if (blackPoint < whitePoint && outputBlack < outputWhite)
				PixelOps.aa(_data, _width * _height, blackPoint, whitePoint, outputBlack, outputWhite, midtone);
			if (WhiteIsZero)
				InvertColors();
		}

		public void ApplyGaussianBlur(int radius = 9, GaussianBlurBorderMode borderMode = GaussianBlurBorderMode.Default)
		{
			// The default radius is 9, and the call passes 0 as the first argument of the
			// three-argument overload.
			ApplyGaussianBlur(0, radius, borderMode);
		}

		/// <summary>
		/// Expands packed bytes into float rows through the 256-entry cachePixels table. src
		/// advances continuously, while dst moves stride floats per line.
		/// </summary>
		private static unsafe void ConvertGrayscaleToFloatGray(int pixelWidth, int lines, int stride, byte* src, float* dst, float* cachePixels)
		{
			for (int i = 0; i < lines; ++i)
			{
				var t = dst;
				int count = pixelWidth;
				while (count >= 4)
				{
					*t = cachePixels[*src];
					t[1] = cachePixels[src[1]];
					t[2] = cachePixels[src[2]];
					t[3] = cachePixels[src[3]];
					src += 4;
					t += 4;
					count -= 4;
				}
				while (count > 0)
				{
					*t = cachePixels[*src];
					src++;
					t++;
					count--;
				}
				dst += stride;
			}
		}

		/// <summary>
		/// The reverse direction: src rows are stride floats apart and dst is packed. Each value is
		/// scaled by 255 and rounded half up, so 0.5 becomes 128 and values in 0–1 map to 0–255.
		/// </summary>
		private static unsafe void ConvertFloatGrayToGrayscale(int pixelWidth, int lines, int stride, float* src, byte* dst)
		{
			for (int i = 0; i < lines; ++i)
			{
				var t = src;
				int count = pixelWidth;
				while (count >= 4)
				{
					*dst = (byte)(*t * 255f + 0.5f);
					dst[1] = (byte)(t[1] * 255f + 0.5f);
					dst[2] = (byte)(t[2] * 255f + 0.5f);
					dst[3] = (byte)(t[3] * 255f + 0.5f);
					t += 4;
					dst += 4;
					count -= 4;
				}
				while (count > 0)
				{
					*dst = (byte)(*t * 255f + 0.5f);
					t++;
					dst++;
					count--;
				}
				src += stride;
			}
		}

		//bits array is one byte per pixel
		private static unsafe void ConvertToBits(int pixelWidth, int lines, int stride, byte* src, byte* dst)
		{
			// Any nonzero gray byte becomes 1 and zero stays 0. src is packed, and dst rows are
			// stride bytes apart.
			for (int i = 0; i < lines; ++i)
			{
				var t = dst;
				int count = pixelWidth;
				while (count >= 4)
				{
					*t = (byte)(*src == 0 ? 0 : 1);
					t[1] = (byte)(src[1] == 0 ? 0 : 1);
					t[2] = (byte)(src[2] == 0 ? 0 : 1);
					t[3] = (byte)(src[3] == 0 ? 0 : 1);
					src += 4;
					t += 4;
					count -= 4;
				}
				while (count > 0)
				{
					*t = (byte)(*src == 0 ? 0 : 1);
					src++;
					t++;
					count--;
				}
				dst += stride;
			}
		}

		//bits array is one byte per pixel
		private static unsafe void InvertBits(int pixelWidth, int lines, int stride, byte* src, byte* dst)
		{
			// Same layout as ConvertToBits with the test reversed: zero becomes 1 and any nonzero
			// byte becomes 0.
			for (int i = 0; i < lines; ++i)
			{
				var t = dst;
				int count = pixelWidth;
				while (count >= 4)
				{
					*t = (byte)(*src == 0 ? 1 : 0);
					t[1] = (byte)(src[1] == 0 ? 1 : 0);
					t[2] = (byte)(src[2] == 0 ? 1 : 0);
					t[3] = (byte)(src[3] == 0 ? 1 : 0);
					src += 4;
					t += 4;
					count -= 4;
				}
				while (count > 0)
				{
					*t = (byte)(*src == 0 ? 1 : 0);
					src++;
					t++;
					count--;
				}
				dst += stride;
			}
		}

		/// <summary>
		/// Fills paddingWidth bytes on each of the first topLines rows, skips skippedLines rows,
		/// then fills the rows that remain up to totalLines. Example: totalLines 10, topLines 2 and
		/// skippedLines 6 give 2 bottom rows, rows 8 and 9. The skip is measured from the end of
		/// the top rows because bits has already moved topLines strides.
		/// </summary>
		private static unsafe void PaddingBits(byte paddingValue, int topLines, int paddingWidth, int skippedLines, int stride, int totalLines, byte* bits)
		{
			//top lines
			for (int i = 0; i < topLines; ++i)
			{
				var t = bits;
				int count = paddingWidth;
				while (count >= 4)
				{
					*t = paddingValue;
					t[1] = paddingValue;
					t[2] = paddingValue;
					t[3] = paddingValue;
					t += 4;
					count -= 4;
				}
				// The 0 to 3 bytes left after the four-at-a-time loop are written one by one.
				if (count == 1)
				{
					*t = paddingValue;
				}
				else if (count == 2)
				{
					*t = paddingValue;
					t[1] = paddingValue;
				}
				else if (count == 3)
				{
					*t = paddingValue;
					t[1] = paddingValue;
					t[2] = paddingValue;
				}
				bits += stride;
			}
			//bottom lines
			bits += stride * skippedLines;
			int bottomLines = totalLines - skippedLines - topLines;
			for (int i = 0; i < bottomLines; ++i)
			{
				var t = bits;
				int count = paddingWidth;
				while (count >= 4)
				{
					*t = paddingValue;
					t[1] = paddingValue;
					t[2] = paddingValue;
					t[3] = paddingValue;
					t += 4;
					count -= 4;
				}
				if (count == 1)
				{
					*t = paddingValue;
				}
				else if (count == 2)
				{
					*t = paddingValue;
					t[1] = paddingValue;
				}
				else if (count == 3)
				{
					*t = paddingValue;
					t[1] = paddingValue;
					t[2] = paddingValue;
				}
				bits += stride;
			}
		}

		/// <summary>
		/// Rows are packed wholeWidth bytes apart. Each row gets paddingLeft bytes, skips
		/// middleWidth, then fills the rest. Example: wholeWidth 14, paddingLeft 2 and middleWidth
		/// 10 give paddingRight 2, and the pointer advances 2 + 10 + 2 = 14 bytes per row.
		/// </summary>
		private static unsafe void PaddingBits(byte paddingValue, int paddingLeft, int middleWidth, int wholeWidth, int lines, byte* bits)
		{
			int paddingRight = wholeWidth - middleWidth - paddingLeft;
			for (int i = 0; i < lines; ++i)
			{
				//pad left
				int count = paddingLeft;
				while (count >= 4)
				{
					*bits = paddingValue;
					bits[1] = paddingValue;
					bits[2] = paddingValue;
					bits[3] = paddingValue;
					bits += 4;
					count -= 4;
				}
				while (count > 0)
				{
					*bits = paddingValue;
					bits++;
					count--;
				}

				//pad right
				bits += middleWidth;
				count = paddingRight;
				while (count >= 4)
				{
					*bits = paddingValue;
					bits[1] = paddingValue;
					bits[2] = paddingValue;
					bits[3] = paddingValue;
					bits += 4;
					count -= 4;
				}
				while (count > 0)
				{
					*bits = paddingValue;
					bits++;
					count--;
				}
			}
		}

		/// <summary>
		/// Sets a 0 byte in bitsResult to 1 when any of its eight neighbours in bits68 is nonzero,
		/// so set areas grow by one pixel. Both arrays have rows wholeWidth bytes long. t68 marks
		/// the top-left of the 3 × 3 window and result marks its centre, wholeWidth + 1 bytes
		/// further on. The one-pixel frame is never visited, hence wholeWidth - 2 columns and
		/// height - 2 rows.
		/// </summary>
		private static unsafe void FeatherTest4(int wholeWidth, int height, byte* bits68, byte* bitsResult)
		{
			int totalLineWidth = wholeWidth - 2;
			// Offset of two rows, 2 × wholeWidth. For example, t68[lines + 1] is the cell directly
			// below the centre.
			int lines = wholeWidth + wholeWidth;
			bitsResult += wholeWidth + 1;
			height -= 2;
			for (int i = 0; i < height; ++i)
			{
				byte* result = bitsResult;
				byte* t68 = bits68;
				for (int j = 0; j < totalLineWidth; ++j)
				{
					if (*result == 0)
					{
						// The two sums cover the four corners and the four edge neighbours. Since
						// the bytes are never negative, a zero sum means all of them are zero.
						if ((*t68 + t68[2] + t68[lines] + t68[lines + 2] != 0) || (t68[1] + t68[wholeWidth] + t68[wholeWidth + 2] + t68[lines + 1] != 0))
							*result = 1;
					}
					result++;
					t68++;
				}
				bitsResult += wholeWidth;
				bits68 += wholeWidth;
			}
		}

		/// <summary>
		/// Same scheme on a 5 × 5 window centred at offset 2 × wholeWidth + 2, with a two-pixel
		/// frame skipped. The four sums test 20 cells: the rest of the centre row, the rest of the
		/// centre column, and two groups of six off-axis cells. That is all 25 cells minus the
		/// centre and the four corners, the same disk DoCircle builds for radius 2.
		/// </summary>
		private static unsafe void FeatherTest8(int wholeWidth, int height, byte* bits62280, byte* bitsResult)
		{
			int totalLineWidth = wholeWidth - 4;
			int lines = wholeWidth + wholeWidth;
			int line3 = lines + wholeWidth;
			int lines4 = lines + lines;
			bitsResult += lines + 2;
			height -= 4;
			for (int i = 0; i < height; ++i)
			{
				byte* result = bitsResult;
				byte* t = bits62280;
				for (int j = 0; j < totalLineWidth; ++j)
				{
					if (*result == 0)
					{
						if ((t[lines] + t[lines + 1] + t[lines + 3] + t[lines + 4] != 0) ||
							(t[2] + t[wholeWidth + 2] + t[line3 + 2] + t[lines4 + 2] != 0) ||
							(t[1] + t[wholeWidth] + t[wholeWidth + 1] + t[line3 + 3] + t[line3 + 4] + t[lines4 + 3] != 0) ||
							(t[3] + t[wholeWidth + 3] + t[wholeWidth + 4] + t[line3] + t[line3 + 1] + t[lines4 + 1] != 0))
						{
							*result = 1;
						}
					}
					result++;
					t++;
				}
				bitsResult += wholeWidth;
				bits62280 += wholeWidth;
			}
		}

		/// <summary>
		/// A 7 × 7 window centred at offset 3 × wholeWidth + 3, with a three-pixel frame skipped.
		/// The six sums test 36 cells: six on the centre row, six on the centre column and six in
		/// each quadrant. Each quadrant leaves out the three cells nearest its outer corner, for
		/// example (0,0), (0,1) and (1,0) for the top-left, which matches DoCircle for radius 3.
		/// </summary>
		private static unsafe void FeatherTest12(int wholeWidth, int height, byte* bits4442 , byte* bitsResult)
		{
			int totalLineWidth = wholeWidth - 6;
			int lines = wholeWidth + wholeWidth;
			int line3 = lines + wholeWidth;
			int lines4 = lines + lines;
			int lines5 = lines + line3;
			int lines6 = lines4 + lines;
			bitsResult += line3 + 3;
			height -= 6;
			for (int i = 0; i < height; ++i)
			{
				byte* result = bitsResult;
				byte* t = bits4442;
				for (int j = 0; j < totalLineWidth; ++j)
				{
					if (*result == 0)
					{
						if ((t[line3] + t[line3 + 1] + t[line3 + 2] + t[line3 + 4] + t[line3 + 5] + t[line3 + 6] != 0) ||
							(t[3] + t[wholeWidth + 3] + t[lines + 3] + t[lines4 + 3] + t[lines5 + 3] + t[lines6 + 3] != 0) ||
							(t[2] + t[wholeWidth + 1] + t[wholeWidth + 2] + t[lines] + t[lines + 1] + t[lines + 2] != 0) ||
							(t[lines4 + 4] + t[lines4 + 5] + t[lines4 + 6] + t[lines5 + 4] + t[lines5 + 5] + t[lines6 + 4] != 0) ||
							(t[4] + t[wholeWidth + 4] + t[wholeWidth + 5] + t[lines + 4] + t[lines + 5] + t[lines + 6] != 0) ||
							(t[lines4] + t[lines4 + 1] + t[lines4 + 2] + t[lines5 + 1] + t[lines5 + 2] + t[lines6 + 2] != 0))
						{
							*result = 1;
						}
					}
					result++;
					t++;
				}
				bitsResult += wholeWidth;
				bits4442 += wholeWidth;
			}
		}

		private static unsafe void DoCircle(int radius, byte* circle)
		{
			// Writes a (2r + 1) × (2r + 1) byte mask, with 1 where a cell lies within distance r +
			// 0.5 of the centre. The squared threshold is truncated: r = 2 gives (int)(2.5²) = 6,
			// so the offsets (±2, ±1), with value 5, are inside and the corners, with value 8, are
			// outside, 21 ones in all.
			float radiusResult = 0.5f + radius;
			int radiusSquare = (int)(radiusResult * radiusResult);
			int minusRadius = -radius;
			for (int i = radius + 1, j = minusRadius; j < i; j++)
			{
				for (int k = minusRadius; k < i; k++)
				{
					*circle = (radiusSquare >= j * j + k * k) ? (byte)1 : (byte)0;
					circle++;
				}
			}
		}

		private static unsafe void DoGaussConvolution(int radius, int pixelWidth, int lines, int stride, byte* bits, int* weights)
		{
			// For each block sums radius × radius bytes into one int of weights. With 0/1 bytes
			// the sum is the number of set bytes: 0 for an empty block and radius² for a full one.
			// pixelWidth and lines count blocks, not bytes. bits moves radius bytes per block and
			// then (radius - 1) × stride more after each row of blocks, so stride must equal
			// pixelWidth × radius for the next block row to start at the right byte.
			int padding = (radius - 1) * stride;

			for (int i = 0; i < lines; ++i)
			{
				for (int j = 0; j < pixelWidth; ++j)
				{
					int tempResult = 0;
					byte* temp = bits;
					for (int k = 0; k < radius; ++k)
					{
						byte* aa = temp;
						int count = radius;
						while (count >= 4)
						{
							tempResult += *aa + aa[1] + aa[2] + aa[3];
							aa += 4;
							count -= 4;
						}
						// Adds the 0 to 3 bytes left after the four-at-a-time loop.
						if (count == 1)
						{
							tempResult += *aa;
						}
						else if (count == 2)
						{
							tempResult += *aa + aa[1];
						}
						else if (count == 3)
						{
							tempResult += *aa + aa[1] + aa[2];
						}
						temp += stride;
					}
					*weights = tempResult;
					bits += radius;
					weights++;
				}
				bits += padding;
			}
		}

		private static unsafe void GaussBlur(int pixelWidth, int lines, int radius, int stride, byte* src, byte* dst)
		{
			// Grows the set 0/1 bytes of src by a disk of the given radius, writing into dst and
			// skipping work block by block. The image is split into radius × radius blocks whose
			// set counts come from DoGaussConvolution. A block is examined byte by byte only when
			// it is not completely set and it or one of its eight neighbour blocks has a set byte.
			// Blocks on the outer ring are never visited, and only bytes that become 1 are written
			// to dst.
			int wholeWidth = radius + radius + 1;
			int squareSum = radius * radius;
			byte* circleMask = (byte*)Marshal.AllocHGlobal(wholeWidth * wholeWidth);
			// Holds one int per block, lines × pixelWidth × 4 bytes. It is freed in the finally
			// block together with the mask.
			int* resultBits = (int*)Marshal.AllocHGlobal((int)((uint)(lines * pixelWidth) << 2));
			try
			{
				DoCircle(radius, circleMask);
				DoGaussConvolution(radius, pixelWidth, lines, stride, src, resultBits);
				int* t = resultBits;
				int totalLineWidth = pixelWidth - 2;
				int doublePixelWidth = pixelWidth + pixelWidth;
				lines -= 2;
				for (int i = 0; i < lines; ++i)
				{
					int* srcc = t;
					for (int j = 0; j < totalLineWidth; ++j)
					{
						int per = srcc[pixelWidth + 1];
						// A block whose count equals radius² has no zero bytes, so nothing in it
						// can change.
						if (per != squareSum)
						{
							if ((per + *srcc + srcc[2] + srcc[doublePixelWidth] + srcc[doublePixelWidth + 2] != 0) ||
								(srcc[1] + srcc[pixelWidth] + srcc[pixelWidth + 2] + srcc[doublePixelWidth + 1] != 0))
							{
								// Block (i + 1, j + 1) starts (i + 1) × radius rows down and (j +
								// 1) × radius bytes across. Example: radius 4, stride 40, i = 0
								// and j = 2 give (40 + 3) × 4 = 172, which is row 4, column 12.
								int position = (((i + 1) * stride) + (j + 1)) * radius;
								DoFeatherTestResult(radius, stride, src + position, dst + position, circleMask);
							}
						}
						srcc++;
					}
					t += pixelWidth;
				}
			}
			finally
			{
				Marshal.FreeHGlobal(new IntPtr(resultBits));
				Marshal.FreeHGlobal(new IntPtr(circleMask));
			}
		}

		private static unsafe void DoFeatherTestResult(int radius, int stride, byte* src, byte* dst, byte* circleMask)
		{
			// For each zero byte of one radius × radius block, sets the matching byte of dst to 1
			// when a set byte of src lies within the disk around it. The disk is split into eight
			// parts: radius bytes to the left and to the right, radius cells above and below in
			// the same column, and four radius × radius quadrants each checked against the
			// matching quarter of circleMask. Reads reach radius rows and columns beyond the
			// block, which GaussBlur allows by skipping the outer blocks. x1 is radius rows up; x2
			// also moves radius columns left, giving the top-left quadrant; x3 is one column right
			// of x1, the top-right quadrant; and padding is one row down and radius columns left,
			// the bottom-left quadrant.
			int x1 = stride * radius;
			int x2 = x1 + radius;
			int x3 = x1 - 1;
			int padding = stride - radius;
			int strideP1 = stride + 1;
			int paddingP1 = radius + 1;
			int maskWidth = radius + paddingP1;
			// The mask quarters are: circleMask itself for the top-left, start at row 0, column r
			// + 1 for the top-right, end at row r + 1, column 0 for the bottom-left, and bit at
			// row r + 1, column r + 1 for the bottom-right. Each is read with maskWidth = 2r + 1
			// as its row step.
			byte* start = circleMask + paddingP1;
			byte* end = circleMask + (paddingP1 * maskWidth);
			byte* bit = end + paddingP1;
			for (int i = 0; i < radius; ++i)
			{
				byte* result = src;
				byte* temp = dst;
				for (int j = 0; j < radius; ++j)
				{
					if (*result == 0)
					{
						if (IsNotZero(result - radius, radius) ||
							IsNotZero(result + 1, radius) ||
							IsNotZero(result - x1, radius, stride) ||
							IsNotZero(result + stride, radius, stride) ||
							IsNotZero2(result - x2, circleMask, radius, stride, maskWidth) ||
							IsNotZero2(result + strideP1, bit, radius, stride, maskWidth) ||
							IsNotZero2(result - x3, start, radius, stride, maskWidth) ||
							IsNotZero2(result + padding, end, radius, stride, maskWidth))
						{
							*temp = 1;
						}
						
					}
					result++;
					temp++;
				}
				src += stride;
				dst += stride;
			}
		}

		//at least 1 no zero is set
		private static unsafe bool IsNotZero(byte* testScope, int aCount)
		{
			// Checks aCount consecutive bytes four at a time and returns true at the first group
			// with a nonzero sum; unsigned bytes make a zero sum mean all are zero. aCount 0
			// returns false.
			while (aCount >= 4)
			{
				if (((*testScope) + testScope[1] + testScope[2] + testScope[3]) != 0)
					return true;
				testScope += 4;
				aCount -= 4;
			}

			//loop over residual bytes
			if (aCount < 2)
			{
				if (aCount == 0)
					return false;
				if (*testScope != 0)
					return true;
				return false;
			}
			else if (aCount == 2)
			{
				if ((*testScope + testScope[1]) != 0)
					return true;
				return false;
			}
			else
			{
				if ((*testScope + testScope[1] + testScope[2]) != 0)
					return true;
				return false;
			}
		}

		//at least 1 no zero is set
		private static unsafe bool IsNotZero(byte* testScope, int aCount, int aStride)
		{
			// Column version: the aCount bytes are aStride apart, so each group of four advances 4
			// × aStride.
			int doubleStride = aStride + aStride;
			int tripleStride = doubleStride + aStride;
			int doubleStride2 = doubleStride + doubleStride;

			while (aCount >= 4)
			{
				if (((*testScope) + testScope[aStride] + testScope[doubleStride] + testScope[tripleStride]) != 0)
					return true;
				testScope += doubleStride2;
				aCount -= 4;
			}

			//loop over residual bytes
			if (aCount < 2)
			{
				if (aCount == 0)
					return false;
				if (*testScope != 0)
					return true;
				return false;
			}
			else if (aCount == 2)
			{
				if ((*testScope + testScope[aStride]) != 0)
					return true;
				return false;
			}
			else
			{
				if ((*testScope + testScope[aStride] + testScope[doubleStride]) != 0)
					return true;
				return false;
			}
		}

		private static unsafe bool IsNotZero2(byte* testScope, byte* maskScope, int aCount, int aStride, int aMaskStride)
		{
			// Scans aCount rows of aCount bytes, multiplying each byte by the mask byte in the
			// same position, so only cells where the mask is nonzero count. Image rows step
			// aStride and mask rows step aMaskStride, and the first row with a nonzero sum returns
			// true.
			for (int i = 0; i < aCount; ++i)
			{
				byte* scope = testScope;
				byte* mask = maskScope;

				int accum1 = 0;
				int count = aCount;
				while (count >= 4)
				{
					int t1 = *scope * *mask;
					int t2 = scope[1] * mask[1];
					int t3 = scope[2] * mask[2];
					int t4 = scope[3] * mask[3];

					accum1 += t1 + t2 + t3 + t4;
					scope += 4;
					mask += 4;
					count -= 4;
				}

				//loop over residual bytes
				if (count < 2)
				{
					if (count != 0)
					{
						int a = *scope * *mask;
						accum1 += a;
					}
				}
				else if (count == 2)
				{
					int a = *scope * *mask;
					int b = scope[1] * mask[1];
					accum1 = accum1 + a + b;
				}
				else
				{
					int a = *scope * *mask;
					int b = scope[1] * mask[1];
					int c = scope[2] * mask[2];
					accum1 = accum1 + a + b + c;
				}

				if (accum1 != 0)
					return true;

				testScope += aStride;
				maskScope += aMaskStride;
			}
			return false;
		}

		private static unsafe void BitsToFloat(int pixelWidth, int lines, int stride, byte* src, float* dst)
		{
			// Copies 0/1 bytes into floats. src rows are stride bytes apart, and dst is packed
			// pixelWidth floats per row.
			for (int i = 0; i < lines; ++i)
			{
				var t = src;
				int count = pixelWidth;
				while (count >= 4)
				{
					*dst = *t;
					dst[1] = t[1];
					dst[2] = t[2];
					dst[3] = t[3];
					t += 4;
					dst += 4;
					count -= 4;
				}
				while (count > 0)
				{
					*dst = *t;
					t++;
					dst++;
					count--;
				}
				src += stride;
			}
		}

		private static unsafe void InvertedBitsToFloat(int pixelWidth, int lines, int stride, byte* src, float* dst)
		{
			// Same layout as BitsToFloat, but writes 1 - v, so 0 becomes 1.0 and 1 becomes 0.0.
			for (int i = 0; i < lines; ++i)
			{
				var t = src;
				int count = pixelWidth;
				while (count >= 4)
				{
					*dst = 1 - *t;
					dst[1] = 1 - t[1];
					dst[2] = 1 - t[2];
					dst[3] = 1 - t[3];
					t += 4;
					dst += 4;
					count -= 4;
				}
				while (count > 0)
				{
					*dst = 1 - *t;
					t++;
					dst++;
					count--;
				}
				src += stride;
			}
		}

		/// <summary>
		/// Apply Shrink Pixel Format on this bitmap.
		/// </summary>
		/// <param name="bitsInPixel">The number of bits in a image pixel.</param>
		/// <param name="ditheringMethod">A value describing the dither pattern.</param>
		public unsafe void ShrinkPixelFormat(int bitsInPixel, DitheringMethod ditheringMethod)
		{
			ThrowIfDisposed();
			// Fewer than one bit throws. Eight or more returns with the data unchanged, since a
			// byte already holds eight bits.
			if (bitsInPixel < 1)
				throw new System.ArgumentException(Strings.IncorrectNumberOfBitsPerChannel, nameof(bitsInPixel));
			else if (bitsInPixel >= 8)
				return;
			byte* a = _data;
			int lines = _height;
			int pixelWidth = _width;
			int doublePixelWidth = pixelWidth + pixelWidth;
			// Up to three float rows are kept: the current row and the next two. Rows 0 to 2 are
			// copied here, and each later row k is copied right after row k - 3 is processed.
			// Images with one or two rows leave the missing buffers null.
			float[] tempBits1 = new float[pixelWidth];

			Vectorize(a, pixelWidth, tempBits1);
			float[] tempBits2 = null;
			float[] tempBits3 = null;
			if (lines > 1)
			{
				tempBits2 = new float[pixelWidth];
				Vectorize(a + pixelWidth, pixelWidth, tempBits2);
			}
			if (lines > 2)
			{
				tempBits3 = new float[pixelWidth];
				Vectorize(a + doublePixelWidth, pixelWidth, tempBits3);
			}

			// Each call gets the current row pointer, the bit count, the width, and the three
			// float rows. Afterwards the buffers shift up one row and the oldest buffer is reused
			// for row i + 3. Trace for 4 rows: row 0 sees rows 0, 1, 2; row 1 sees 1, 2, 3; row 2
			// sees 2, 3, null; row 3 sees 3, null, null.
			for (int i = 0; i < lines; ++i)
			{
				PixelOps.eo(ditheringMethod, a, bitsInPixel, pixelWidth, 1, tempBits1, tempBits2, tempBits3);
				a += pixelWidth;
				var tempBits4 = tempBits1;
				tempBits1 = tempBits2;
				tempBits2 = tempBits3;
				if (i + 3 < lines)
				{
					// a has already moved to row i + 1, so a + 2 × pixelWidth is row i + 3.
					Vectorize(a + doublePixelWidth, pixelWidth, tempBits3 = tempBits4);
				}
				else
				{
					tempBits3 = null;
				}
			}
		}

		private static unsafe void Vectorize(byte* bits, int pixelWidth, float[] tempBits)
		{
			// Widens pixelWidth bytes to floats. The fixed statement pins the array while its
			// pointer is in use, and the array must hold at least pixelWidth elements.
			fixed (float* t = tempBits)
			{
				float* end = t;
				while (pixelWidth >= 4)
				{
					*end = *bits;
					end[1] = bits[1];
					end[2] = bits[2];
					end[3] = bits[3];
					bits += 4;
					end += 4;
					pixelWidth -= 4;
				}
				while (pixelWidth > 0)
				{
					*end = *bits;
					bits++;
					end++;
					pixelWidth--;
				}
			}
		}

		public unsafe void InvertColors()
		{
			ThrowIfDisposed();
			// Works in place on width × height bytes. AdjustLevels calls it twice for WhiteIsZero
			// images.
			PixelOps.fr(_data, _width * _height);
		}

		/// <summary>
		/// Get a copy of this bitmap based on a specific rect area of this instance.
		/// </summary>
		/// <param name="rect">The clipped rect area of this instance.</param>
		public unsafe GrayscaleBitmap Clip(Rectangle rect, bool metadataOnly = false)
		{
			ThrowIfDisposed();
			int x = rect.X, y = rect.Y, width = rect.Width, height = rect.Height;
			int w = _width;

			// Clipping works as in Clear(int, Rectangle). There is no early return here, so a
			// clipped width or height of zero or less reaches the constructor, which throws.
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
			if (x + width > w)
				width = w - x;
			if (y + height > _height)
				height = _height - y;

			// The result owns a new buffer and shares the ICC array. The Exif profile is not
			// carried over.
			var result = new GrayscaleBitmap(width, height, TransparencyMask, WhiteIsZero, _dpiX, _dpiY) { License = _license, IccProfileData = IccProfileData };
			if (!metadataOnly)
			{
				// When the clip spans full rows, width equals w and the source bytes are
				// contiguous from row y, so one call moves height × width bytes.
				if (width == w)
				{
					PixelOps.fw(_data + y * width, result._data, height * width);
				}
				else
				{
					// Otherwise each row starts at column x; the source steps w bytes per row and
					// the packed destination steps width bytes.
					var a = _data + y * w + x;
					var b = result._data;
					for (int i = 0; i < height; ++i)
					{
						PixelOps.fw(a, b, width);
						a += w;
						b += width;
					}
				}
			}
			return result;
		}
	}
}

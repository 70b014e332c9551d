/*
 * Holds an 8-bit-per-pixel grayscale image or transparency mask as one row-major byte run with no
 * row padding, backed by native memory from Marshal.AllocHGlobal, a pinned managed array or a
 * caller-supplied pointer, and releases only what it allocated or pinned. Conversions move pixels
 * between this buffer and packed 32-bit GcBitmap images: ToGcBitmap and ToShadowBitmap widen each
 * byte into a gray, alpha or shadow-colored pixel, while FromGcBitmap, CombineChannel and
 * ExtractChannel move a single channel byte in or out. In-place filters (levels, auto-contrast,
 * inversion, dithering, Gaussian blur and a glow/shadow filter) rewrite the buffer directly and
 * leave most arithmetic to Dither helpers. The blur and glow build padded float or byte work
 * buffers, run a horizontal pass and then a vertical pass, and write the result back. Most pixel
 * operations call CheckDisposed first, but the indexer, row pointer and internal channel methods
 * do not.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging.Exif;
using GrapeCity.Documents.Imaging.Localization;
using GrapeCity.Documents.Dithering;

#pragma warning disable 649

namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    ///   Represents a grayscale bitmap of 8bpp.
    /// </summary>
    /// <remarks>
    ///   <para>
    ///    <see cref="GrayscaleBitmap"/> class is used to allocate a 8bpp bitmap in native memory.
    ///    The memory allocation can be for a regular bitmap or for a mask bitmap for transparency.
    ///    A 8bpp mask bitmap can be thought of a as a grayscale image where bigger pixel values mean
    ///    bigger transparency, in other words are more transparent than smaller pixel values.
    ///    The maximum pixel value of 255 makes the image fully transparent.
    ///   </para>
    ///   <para>
    ///    <see cref="GrayscaleBitmap"/> is disposable. Make sure to call its <see cref="Dispose()" /> method
    ///    to release the allocated memory.
    ///   </para>
    ///   <para>
    ///    The size of the native memory allocation is limited to <see cref="int.MaxValue" />,
    ///    i.e. 2,147,483,647 bytes.
    ///    An exception occurs when the constructor is invoked with bigger parameters.
    ///   </para>
    /// </remarks>
    /// <seealso cref="GcBitmap"/>
    public class GrayscaleBitmap : IImage, IDisposable, IGC_InternalImage
    {
        /// <summary>
        /// Shared by all instances. Each constructor takes the next value with
        /// Interlocked.Increment, so ids start at 1 and stay distinct even when bitmaps are created
        /// on several threads at once.
        /// </summary>
        static int s_idCounter;

        /// <summary>
        ///    Pixel data.
        /// </summary>
        private unsafe byte* bits;
        /// <summary>
        /// Handle of the pinned pixel array.
        /// </summary>
        private GCHandle _pinnedGc;
        /// <summary>
        /// Passed on to the bitmaps that ToGcBitmap, ToShadowBitmap, Clone and Clip create.
        /// ApplyLicenseKey replaces it and IsLicensed checks it through LicenseHelper.
        /// </summary>
        internal LicenseInfo _license;
        /// <summary>
        /// Shared by reference with produced bitmaps unless a cloneExif flag asks for
        /// ExifProfile.Clone. The IImage rotate path reads the flip/rotate action from it.
        /// </summary>
        ExifProfile _exif;
        /// <summary>
        /// ToGcBitmap, Clone and Clip hand this same array reference to the new bitmap, so changing
        /// the array's contents later affects every holder.
        /// </summary>
        private byte[] _iccData;
        /// <summary>
        ///   Pixel width.
        /// </summary>
        private readonly int pixelWidth;
        /// <summary>
        ///   Pixel height.
        /// </summary>
        private readonly int pixelHeight;
        /// <summary>
        ///   Horizontal dpi factor.
        /// </summary>
        private float dpix;
        /// <summary>
        ///   Vertical dpi factor.
        /// </summary>
        private float dpiy;
        /// <summary>
        ///   unique id.
        /// </summary>
        private readonly int id;
        /// <summary>
        ///   Set if native memory was pinned
        /// </summary>
        private readonly bool pinned;
        /// <summary>
        ///   True if bitmap is to be used as a transparency mask.
        /// </summary>
        private bool transparencyMask;
        /// <summary>
        ///   If true default rendering color is black
        /// </summary>
        private bool whiteIsZero;
        /// <summary>
        ///   Opaque gray BGRA values for each byte value.
        /// </summary>
        private static readonly uint[] BGR_ALPHA_OPAQUE_FROM_BYTE;

        /// <summary>
        /// Builds the 256-entry table once for the type, so that ToGcBitmap can turn a gray byte
        /// into an opaque 32-bit pixel with a single index.
        /// </summary>
        static GrayscaleBitmap()
        {
            uint[] values = new uint[256];
            BGR_ALPHA_OPAQUE_FROM_BYTE = values;
            for (uint v = 0u; v < 256u; v++)
            {
                // Copies v into each of the three low bytes and sets the top byte to 0xFF. For v =
                // 0x80 the entry is 0xFF808080.
                values[v] = (v << 16) | (v << 8) | v | 0xff000000u;
            }
        }

        /// <summary>
        /// NoInlining keeps this method as its own frame, so Assembly.GetCallingAssembly reports
        /// the assembly that called ApplyLicenseKey rather than one this method was inlined into.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyLicenseKey(string key)
        {
            // The same isDev flag feeds both the key check and the license lookup. _license is
            // replaced only after CheckLicenseKey returns.
            bool isDev = GcLicense.IsDeveloperAssembly(Assembly.GetCallingAssembly(), false);
            GcLicense.CheckLicenseKey(isDev, key, true);
            _license = LicenseHelper.GetLicense(key, isDev);
        }

        /// <summary>
        ///   Tells if the product is licensed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public bool IsLicensed
        {
            // Evaluated on every read, so it reflects whatever license was last assigned,
            // including one copied from a source GcBitmap by FromGcBitmap.
            get { return LicenseHelper.IsValid(_license); }
        }

        internal LicenseInfo License
        {
            get { return _license; }
            set { _license = value; }
        }

        /// <summary>
        ///   Creates a <see cref="GrayscaleBitmap"/>
        ///   of the specified size in native memory.
        /// </summary>
        /// <remarks>
        ///   <para>
        ///     <see cref="GrayscaleBitmap"/> object is disposable,
        ///     make sure to call <see cref="GrayscaleBitmap.Dispose()"/> method
        ///     when you are not using it anymore;
        ///     </para>
        ///   <para>
        ///     size of native memory allocation is limited to 2,147,483,647 bytes,
        ///     bigger parameters lead to exception.
        ///   </para>
        /// </remarks>
        /// <param name="pixelWidth">
        ///   The width of the image in pixels.
        /// </param>
        /// <param name="pixelHeight">
        ///   The height of the image in pixels.
        /// </param>
        /// <param name="transparencyMask">
        ///   True if the image is to be used as a transparency mask.
        /// </param>
        /// <param name="whiteIsZero">
        ///   If true 0 value is white color and 255 is black color
        /// </param>
        /// <param name="dpiX">
        ///   Horizontal dpi factor.
        /// </param>
        /// <param name="dpiY">
        ///   Vertical dpi factor.
        /// </param>
        public GrayscaleBitmap(
            int pixelWidth,
            int pixelHeight,
            bool transparencyMask = false,
            bool whiteIsZero = false,
            float dpiX = 96,
            float dpiY = 96)
        {
            // Rejects zero or negative sizes before anything is allocated.
            if (pixelWidth <= 0 || pixelHeight <= 0)
            {
                throw new Exception(Strings.PixelWidthAndHeightMustBeGreaterThanZero);
            }

            // Multiplies in 64 bits so the size test itself cannot overflow. For 50000 × 50000 the
            // product 2,500,000,000 exceeds int.MaxValue and throws; an int multiply would instead
            // have wrapped to a negative number.
            long valN = pixelWidth * (long)pixelHeight;
            if (valN > int.MaxValue)
            {
                throw new Exception(string.Format(Strings.ImageTooLargeForNetVersion, valN, int.MaxValue, nameof(GrayscaleBitmap)));
            }

            unsafe
            {
                this.pixelWidth = pixelWidth;
                this.pixelHeight = pixelHeight;
                // The product is known to fit in an int here. Marshal.AllocHGlobal does not zero
                // memory, so pixel values are undefined until Clear or other writes fill them.
                // pinned stays false, which makes Dispose free this block with FreeHGlobal.
                this.bits = (byte*)Marshal.AllocHGlobal(pixelWidth * pixelHeight);
                this.transparencyMask = transparencyMask;
                this.whiteIsZero = whiteIsZero;
                this.dpix = dpiX;
                this.dpiy = dpiY;
                this.id = Interlocked.Increment(ref s_idCounter);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GrayscaleBitmap"/> class.
        /// </summary>
        /// <param name="pixelData">The pixel data.</param>
        /// <param name="pixelWidth">Width of the pixel.</param>
        /// <param name="pixelHeight">Height of the pixel.</param>
        /// <param name="transparencyMask">if set to <c>true</c> [transparency mask].</param>
        /// <param name="whiteIsZero">If true 0 value is white color and 255 is black color</param>
        /// <param name="dpiX">The dpi x.</param>
        /// <param name="dpiY">The dpi y.</param>
        public GrayscaleBitmap(
            byte[] pixelData,
            int pixelWidth,
            int pixelHeight,
            bool transparencyMask = false,
            bool whiteIsZero = false,
            float dpiX = 96,
            float dpiY = 96)
        {
            if (pixelData == null)
            {
                throw new ArgumentNullException(nameof(pixelData));
            }

            if (pixelWidth <= 0 || pixelHeight <= 0)
            {
                throw new Exception(Strings.PixelWidthAndHeightMustBeGreaterThanZero);
            }

            long valN = pixelWidth * (long)pixelHeight;
            if (valN > int.MaxValue)
            {
                throw new Exception(string.Format(Strings.ImageTooLargeForNetVersion, valN, int.MaxValue, nameof(GrayscaleBitmap)));
            }

            // The array may be longer than width × height, and only the first width × height bytes
            // are used, in row-major order. A shorter array throws, naming whichever dimension is
            // larger, or the height on a tie.
            if (pixelData.Length < pixelHeight * pixelWidth)
            {
                throw new ArgumentOutOfRangeException(pixelWidth > pixelHeight ? nameof(pixelWidth) : nameof(pixelHeight));
            }

            unsafe
            {
                this.pixelWidth = pixelWidth;
                this.pixelHeight = pixelHeight;
                // Pins the caller's array so the GC cannot move it while bits points into it. The
                // handle stays allocated until Dispose frees it. Writes through this bitmap change
                // the caller's array directly, because no copy is made.
                this._pinnedGc = GCHandle.Alloc(pixelData, GCHandleType.Pinned);
                this.bits = (byte*)_pinnedGc.AddrOfPinnedObject();
                this.pinned = true;
                this.transparencyMask = transparencyMask;
                this.whiteIsZero = whiteIsZero;
                this.dpix = dpiX;
                this.dpiy = dpiY;
                this.id = Interlocked.Increment(ref s_idCounter);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GrayscaleBitmap"/> class.
        /// </summary>
        /// <param name="pixelData">The pixel data.</param>
        /// <param name="pixelWidth">Width of the pixel.</param>
        /// <param name="pixelHeight">Height of the pixel.</param>
        /// <param name="transparencyMask">if set to <c>true</c> [transparency mask].</param>
        /// <param name="whiteIsZero">If true 0 value is white color and 255 is black color</param>
        /// <param name="dpiX">The dpi x.</param>
        /// <param name="dpiY">The dpi y.</param>
        public GrayscaleBitmap(
            IntPtr pixelData,
            int pixelWidth,
            int pixelHeight,
            bool transparencyMask = false,
            bool whiteIsZero = false,
            float dpiX = 96,
            float dpiY = 96)
        {
            if (pixelData == IntPtr.Zero)
            {
                throw new ArgumentNullException(nameof(pixelData));
            }

            if (pixelWidth <= 0 || pixelHeight <= 0)
            {
                throw new Exception(Strings.PixelWidthAndHeightMustBeGreaterThanZero);
            }

            long valN = pixelWidth * (long)pixelHeight;
            if (valN > int.MaxValue)
            {
                throw new Exception(string.Format(Strings.ImageTooLargeForNetVersion, valN, int.MaxValue, nameof(GrayscaleBitmap)));
            }

            unsafe
            {
                this.pixelWidth = pixelWidth;
                this.pixelHeight = pixelHeight;
                // Uses the caller's memory as is, with no length check, so the caller must supply
                // at least width × height bytes and keep them alive. pinned is set without
                // allocating a GCHandle, so Dispose neither calls FreeHGlobal nor finds a handle
                // to free, and ownership stays with the caller.
                this.bits = (byte*)pixelData;
                this.pinned = true;
                this.transparencyMask = transparencyMask;
                this.whiteIsZero = whiteIsZero;
                this.dpix = dpiX;
                this.dpiy = dpiY;
                this.id = Interlocked.Increment(ref s_idCounter);
            }
        }

        /// <summary>
        ///   Releases unmanaged resources and performs other cleanup operations before the
        ///   <see cref="GrayscaleBitmap"/> is reclaimed by garbage collection.
        /// </summary>
        public unsafe void Dispose()
        {
            // Does nothing once bits is null. Repeated calls therefore do nothing, and
            // SuppressFinalize runs only on the first real release.
            if (bits != null)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        ///   This method is called before an object is reclaimed by the garbage collector.
        /// </summary>
        ~GrayscaleBitmap()
        {
            // Finalizer path. It releases the same native block or pinned handle when Dispose was
            // never called.
            this.Dispose(false);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual unsafe void Dispose(bool disposing)
        {
            // The disposing flag is not consulted, so both paths release the same resources.
            // Setting bits to null afterwards is what IsDisposed and CheckDisposed test.
            if (bits != null)
            {
                // There are three ownership cases. Memory from AllocHGlobal (pinned false) is
                // freed. A pinned array has its GCHandle freed. A caller-supplied pointer has
                // pinned true but no allocated handle, so nothing is released.
                if (!pinned)
                {
                    Marshal.FreeHGlobal(new IntPtr(bits));
                }
                else
                {
                    if (_pinnedGc.IsAllocated)
                        _pinnedGc.Free();
                }
                bits = null;
            }
        }

        /// <summary>
        ///   Checks whether the underlying memory has been deallocated.
        /// </summary>
        public unsafe bool IsDisposed
        {
            get
            {
                return bits == null;
            }
        }

        /// <summary>
        ///   Checks whether the underlying memory has been deallocated.
        ///   If it has been deallocated, exception occurs.
        /// </summary>
        private unsafe void CheckDisposed()
        {
            // Throws ObjectDisposedException once bits is null. Pixel operations call this first
            // so they fail with that exception instead of dereferencing a null pointer.
            if (bits == null)
            {
                throw new ObjectDisposedException("GrayscaleBitmap");
            }
        }

        /// <summary>
        /// These map straight to fields, so width, height and resolution stay readable after
        /// Dispose; only Disposed reflects the release.
        /// </summary>
        bool IImage.Disposed => IsDisposed;
        int IImage.Width => pixelWidth;
        int IImage.Height => pixelHeight;
        float IImage.HorizontalResolution => dpix;
        float IImage.VerticalResolution => dpiy;

        /// <summary>
        /// Creates a new GcBitmap on every call, with the license attached and the EXIF profile
        /// shared by reference because cloneExif is false. The caller owns the result and must
        /// dispose it.
        /// </summary>
        GcBitmap IImage.ToGcBitmap(out bool outIsCached)
        {
            outIsCached = true;
            var bmp = new GcBitmap { License = _license };
            ToGcBitmap(bmp, false);
            return bmp;
        }

        GcBitmap IImage.ToGcBitmap(bool applyRotateFlip, out bool outIsCached)
        {
            outIsCached = true;
            var bmp = new GcBitmap { License = _license };
            ToGcBitmap(bmp, false);

            // The action comes from the EXIF profile. When there is nothing to do, or
            // applyRotateFlip is false, the unrotated bitmap is returned as is.
            var rr = ExifProfile.GetFlipRotateAction(ExifProfile);
            if (rr == FlipRotateAction.None || !applyRotateFlip)
                return bmp;

            // FlipRotate yields a separate bitmap, so the intermediate one is disposed here and
            // only the transformed bitmap reaches the caller.
            var result = bmp.FlipRotate(rr);
            bmp.Dispose();
            return result;
        }

        /// <summary>
        /// Fills a caller-provided GcBitmap instead of allocating one. ToGcBitmap calls CreateImage
        /// on it with this bitmap's size and dpi before writing every pixel.
        /// </summary>
        void IImage.ToGcBitmap(GcBitmap target)
        {
            ToGcBitmap(target, false);
        }

        MemoryStream IGC_InternalImage.GetImageAsJPEGMemoryStream(int quality)
        {
            // The returned stream belongs to the caller. The temporary GcBitmap is disposed by the
            // using block once the JPEG has been written.
            MemoryStream ms = new MemoryStream();
            using (GcBitmap bitmap = new GcBitmap())
            {
                ToGcBitmap(bitmap, false);
                bitmap.SaveAsJpeg(ms, null, quality);
            }

            // Rewinds to the start so the caller reads the encoded data from its first byte.
            ms.Position = 0;
            return ms;
        }

        /// <summary>
        /// Gets inner ID of the image.
        /// </summary>
        /// <value>
        /// The inner ID.
        /// </value>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int InnerID
        {
            // Unique per instance within the process, taken from the shared counter. Clone and
            // Clip results receive new ids.
            get { return id; }
        }

        /// <summary>
        ///   Gets the pixel width of the image in pixels.
        /// </summary>
        public int PixelWidth
        {
            get
            {
                return pixelWidth;
            }
        }

        /// <summary>
        ///   Gets the pixel height of the image.
        /// </summary>
        public int PixelHeight
        {
            get
            {
                return pixelHeight;
            }
        }

        /// <summary>
        ///   Gets/sets whether the image is a transparency mask or not.
        /// </summary>
        public bool TransparencyMask
        {
            get
            {
                return transparencyMask;
            }
            set
            {
                // Changes only how ToGcBitmap interprets the bytes, as alpha or as gray; the pixel
                // data is untouched.
                transparencyMask = value;
            }
        }

        /// <summary>
        /// If true 0 value is white color and 255 is black color
        /// </summary>
        public bool WhiteIsZero
        {
            get
            {
                return whiteIsZero;
            }
            set
            {
                // Flipping this reinterprets the existing bytes without converting them. In gray
                // mode a stored 0 renders as black before the flip and as white after it.
                whiteIsZero = value;
            }
        }

        /// <summary>
        ///   Gets/sets ExifProfile associated with the image.
        /// </summary>
        public ExifProfile ExifProfile
        {
            get { return _exif; }
            set { _exif = value; }
        }

        /// <summary>
        /// Gets rotation metadata from the EXIF profile of the image.
        /// </summary>
        public FlipRotateAction Rotation => ExifProfile.GetFlipRotateAction(ExifProfile);

        /// <summary>
        ///   Gets/sets IccProfileData associated with the image.
        /// </summary>
        public byte[] IccProfileData
        {
            get { return _iccData; }
            set { _iccData = value; }
        }

        /// <summary>
        ///   Gets/sets the pixel value at the specified position.
        /// </summary>
        /// <param name="x">
        ///   The x coordinate of the pixel position.
        /// </param>
        /// <param name="y">
        ///   The y coordinate of the pixel position.
        /// </param>
        /// <returns>
        ///   The pixel value.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public unsafe int this[int x, int y]
        {
            get
            {
                // Reads the byte at offset width × y + x. There is no bounds, disposal or
                // whiteIsZero handling, so callers must keep 0 ≤ x < width and 0 ≤ y < height and
                // must not use this after Dispose.
                return *(this.bits + (this.pixelWidth * y) + x);
            }

            // Stores only the low 8 bits: assigning 300 stores 44, and assigning -1 stores 255.
            set
            {
                *(this.bits + (this.pixelWidth * y) + x) = (byte)value;
            }
        }

        /// <summary>
        ///   returns pointer of requested row
        /// </summary>
        /// <param name="row">
        ///   Row number.
        /// </param>
        /// <returns>
        ///   The points to the requested row.
        /// </returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal unsafe byte* GetRowPointer(int row)
        {
            // Rows are packed with a stride equal to pixelWidth, so row 3 of a 100-pixel-wide
            // image starts 300 bytes after bits. There is no disposal check; after Dispose the
            // result is an offset from a null pointer.
            return this.bits + (this.pixelWidth * row);
        }

        /// <summary>
        ///   Horizontal dpi factor.
        /// </summary>
        public float DpiX
        {
            get { return dpix; }
        }

        /// <summary>
        ///   Vertical dpi factor.
        /// </summary>
        public float DpiY
        {
            get { return dpiy; }
        }


        /// <summary>
        ///   Gets a pointer to the pixel data of the image.
        /// </summary>
        /// <returns>
        ///   Raw data pointer.
        /// </returns>
        public unsafe IntPtr RawData 
        {
            get
            {
                // Returns IntPtr.Zero after Dispose, because bits is null by then. Otherwise the
                // pointer is valid only while this bitmap is alive.
                return new IntPtr(this.bits);
            }
        }

        internal unsafe byte* PixelPointer
        {
            // Typed counterpart of RawData, with the same lifetime rules.
            get { return bits; }
        }

        /// <summary>
        ///   Creates <see cref="GcBitmap"/>.
        /// </summary>
        /// <returns>
        ///   <see cref="GcBitmap"/>.
        /// </returns>
        public GcBitmap ToGcBitmap()
        {
            // Unlike the IImage overloads, this passes cloneExif true, so the returned bitmap
            // receives ExifProfile.Clone instead of the shared instance.
            var bmp = new GcBitmap { License = _license };
            ToGcBitmap(bmp, true);
            return bmp;
        }

        /// <summary>
        ///   Creates a <see cref="GcBitmap"/> from <see cref="GrayscaleBitmap"/>.
        /// </summary>
        /// <param name="bmp">
        ///   <see cref="GcBitmap"/> object to be created.
        /// </param>
        /// <param name="cloneExif">
        ///   True if the produced bitmap is to have a copy of ExifProfile.
        /// </param>
        public unsafe void ToGcBitmap(GcBitmap bmp, bool cloneExif)
        {
            if (bmp == null)
            {
                throw new ArgumentNullException(nameof(bmp));
            }

            CheckDisposed();

            // Sizes the target to this bitmap, passes !transparencyMask as the third CreateImage
            // argument, then shares or clones EXIF and shares the ICC array. After that, the loops
            // write every one of the width × height destination pixels.
            bmp.CreateImage(this.pixelWidth, this.pixelHeight, !transparencyMask, dpix, dpiy);
            var exif = _exif;
            bmp.ExifProfile = cloneExif && exif != null ? exif.Clone() : exif;
            bmp.IccProfileData = _iccData;
            byte* pr = this.bits;
            uint* pc = bmp.Bits;
            // Both buffers are walked as one flat run because neither has row padding. Each branch
            // handles pixels in blocks of four, then the remaining zero to three one at a time.
            int cnt = this.pixelWidth * this.pixelHeight;
            if (transparencyMask)
            {
                // Mask mode puts the pixel byte into the top byte of the 32-bit pixel. The other
                // three bytes are 0xFF, or 0 with whiteIsZero, so a mask value of 0x40 gives
                // 0x40FFFFFF or 0x40000000.
                uint grayChannels = whiteIsZero ? 0u : 0x00ffffffu;
                for (; cnt >= 4; cnt -= 4)
                {
                    *pc = ((uint)(*pr) << 24) | grayChannels;
                    pc[1] = ((uint)pr[1] << 24) | grayChannels;
                    pc[2] = ((uint)pr[2] << 24) | grayChannels;
                    pc[3] = ((uint)pr[3] << 24) | grayChannels;
                    pr += 4;
                    pc += 4;
                }
                for (; cnt > 0; cnt--)
                {
                    *pc = ((uint)(*pr) << 24) | grayChannels;
                    pr++;
                    pc++;
                }
            }
            else
            {
                // Gray mode takes every pixel from the opaque lookup table, so alpha is always
                // 0xFF.
                uint[] values = BGR_ALPHA_OPAQUE_FROM_BYTE;
                // whiteIsZero reverses the scale through the index: a stored 0 reads entry 255
                // (0xFFFFFFFF) and a stored 255 reads entry 0 (0xFF000000).
                if (whiteIsZero)
                {
                    for (; cnt >= 4; cnt -= 4)
                    {
                        *pc = values[255 - *pr];
                        pc[1] = values[255 - pr[1]];
                        pc[2] = values[255 - pr[2]];
                        pc[3] = values[255 - pr[3]];
                        pr += 4;
                        pc += 4;
                    }
                    for (; cnt > 0; cnt--)
                    {
                        *pc = values[255 - *pr];
                        pr++;
                        pc++;
                    }
                }
                else
                {
                    for (; cnt >= 4; cnt -= 4)
                    {
                        *pc = values[*pr];
                        pc[1] = values[pr[1]];
                        pc[2] = values[pr[2]];
                        pc[3] = values[pr[3]];
                        pr += 4;
                        pc += 4;
                    }
                    for (; cnt > 0; cnt--)
                    {
                        *pc = values[*pr];
                        pr++;
                        pc++;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a bitmap with alpha channel of the specified color using the shapes in the current <see cref="GrayscaleBitmap"/>
        /// </summary>
        /// <param name="shadowColor">The color of the shadow.</param>
        /// <param name="opacityFactor">Scaling factor for the alpha channel of the shadow.</param>
        /// <param name="zeroIsOpaque">If this is true, zero values are considered opaque</param>
        public GcBitmap ToShadowBitmap(Color shadowColor, float opacityFactor = 1, bool zeroIsOpaque = false)
        {
            // Allocates a new GcBitmap carrying this bitmap's license; the caller must dispose it.
            var bmp = new GcBitmap { License = _license };
            ToShadowBitmap(bmp, shadowColor, opacityFactor, zeroIsOpaque);
            return bmp;
        }

        /// <summary>
        /// Creates a bitmap with alpha channel of the specified color using the shapes in the current <see cref="GrayscaleBitmap"/>.
        /// <see cref="GrayscaleBitmap"/>.
        /// </summary>
        /// <param name="bmp">The destination bitmap.</param>
        /// <param name="shadowColor">The color of the shadow.</param>
        /// <param name="opacityFactor">Scaling factor for the alpha channel of the shadow.</param>
        /// <param name="zeroIsOpaque">If this is true, zero values are considered opaque</param>
        public unsafe void ToShadowBitmap(GcBitmap bmp, Color shadowColor, float opacityFactor = 1, bool zeroIsOpaque = false)
        {
            if (bmp == null)
            {
                throw new ArgumentNullException(nameof(bmp));
            }

            CheckDisposed();

            int w = pixelWidth, h = pixelHeight;
            // Creates the target with false as the third CreateImage argument. TransparencyMask
            // and WhiteIsZero are not consulted anywhere in this method, and every destination
            // pixel is written below.
            bmp.CreateImage(w, h, false, this.dpix, this.dpiy);
            uint* pc = bmp.Bits;
            int cnt = w * h;

            // ToArgb packs alpha into the top byte with red, green and blue below it. Only the
            // alpha byte feeds alphaMult, and the three color bytes become the RGB of every output
            // pixel.
            uint aRGB = (uint) shadowColor.ToArgb();

            // Scales the table entry for the color's alpha by opacityFactor. The two thresholds
            // then choose one of three outcomes: an all-transparent fill, a raw copy of pixel
            // values into alpha, or a scaled alpha.
            float alphaMult = Dither.OpacityMultiplierFromByte[(aRGB >> 24)] * opacityFactor;
            // Below the lower threshold the whole target is filled with 0x00FFFFFF and no source
            // pixel is read. A zero or negative opacityFactor lands here.
            if (alphaMult < 0.00196f)
            {
                Dither.ClearUInt(pc, cnt, 0x00ffffffu); return;
            }

            byte* pr = this.bits;
            // Removes the color's own alpha so each pixel's computed alpha can be ORed into the
            // top byte.
            aRGB &= 0x00ffffffu;

            // At or above the upper threshold the pixel values go into alpha unscaled, so an
            // opacityFactor above 1 does not push alpha past the source values.
            if (alphaMult >= 0.99804f)
            {
                // By default alpha equals the pixel value. With zeroIsOpaque it is 255 minus the
                // value, so pixel 0 gives alpha 255 and pixel 255 gives alpha 0.
                if (!zeroIsOpaque)
                {
                    for (; cnt >= 4; cnt -= 4)
                    {
                        *pc = ((uint)(*pr) << 24) | aRGB;
                        pc[1] = ((uint)pr[1] << 24) | aRGB;
                        pc[2] = ((uint)pr[2] << 24) | aRGB;
                        pc[3] = ((uint)pr[3] << 24) | aRGB;
                        pr += 4;
                        pc += 4;
                    }
                    for (; cnt > 0; cnt--)
                    {
                        *pc = ((uint)(*pr) << 24) | aRGB;
                        pr++;
                        pc++;
                    }
                }
                else
                {
                    for (; cnt >= 4; cnt -= 4)
                    {
                        *pc = (((uint)(255 - *pr)) << 24) | aRGB;
                        pc[1] = (((uint)(255 - pr[1])) << 24) | aRGB;
                        pc[2] = (((uint)(255 - pr[2])) << 24) | aRGB;
                        pc[3] = (((uint)(255 - pr[3])) << 24) | aRGB;
                        pr += 4;
                        pc += 4;
                    }
                    for (; cnt > 0; cnt--)
                    {
                        *pc = (((uint)(255 - *pr)) << 24) | aRGB;
                        pr++;
                        pc++;
                    }
                }
            }
            else //(alphaMult < 1)
            {
                // Scaled case: alpha = (uint)(alphaMult × value + 0.5), which rounds to nearest.
                // With alphaMult 0.5, a pixel of 200 gives 100.5, truncated to alpha 100. With
                // zeroIsOpaque, a pixel of 55 inverts to 200 and gives the same 100. Because
                // alphaMult is under the upper threshold, alpha stays at most 255.
                if (!zeroIsOpaque)
                {
                    for (; cnt >= 4; cnt -= 4)
                    {
                        *pc = (((uint)(alphaMult * (*pr) + 0.5f)) << 24) | aRGB;
                        pc[1] = (((uint)(alphaMult * (pr[1]) + 0.5f)) << 24) | aRGB;
                        pc[2] = (((uint)(alphaMult * (pr[2]) + 0.5f)) << 24) | aRGB;
                        pc[3] = (((uint)(alphaMult * (pr[3]) + 0.5f)) << 24) | aRGB;
                        pr += 4;
                        pc += 4;
                    }
                    for (; cnt > 0; cnt--)
                    {
                        *pc = (((uint)(alphaMult * (*pr) + 0.5f)) << 24) | aRGB;
                        pr++;
                        pc++;
                    }
                }
                else
                {
                    for (; cnt >= 4; cnt -= 4)
                    {
                        *pc = (((uint)(alphaMult * (255 - *pr) + 0.5f)) << 24) | aRGB;
                        pc[1] = (((uint)(alphaMult * (255 - pr[1]) + 0.5f)) << 24) | aRGB;
                        pc[2] = (((uint)(alphaMult * (255 - pr[2]) + 0.5f)) << 24) | aRGB;
                        pc[3] = (((uint)(alphaMult * (255 - pr[3]) + 0.5f)) << 24) | aRGB;
                        pr += 4;
                        pc += 4;
                    }
                    for (; cnt > 0; cnt--)
                    {
                        *pc = (((uint)(alphaMult * (255 - *pr) + 0.5f)) << 24) | aRGB;
                        pr++;
                        pc++;
                    }
                }
            }
        }

        /// <summary>
        ///   Sets horizontal and vertical dpi factors.
        /// </summary>
        /// <param name="dpi">
        ///   New dpi factors.
        /// </param>
        public void SetDpi(float dpi)
        {
            // Applies one value to both axes.
            SetDpi(dpi, dpi);
        }

        /// <summary>
        ///   Sets horizontal and vertical dpi factors.
        /// </summary>
        /// <param name="dpiX">
        ///   New horizontal dpi factor.
        /// </param>
        /// <param name="dpiY">
        ///   New vertical dpi factor.
        /// </param>
        public void SetDpi(float dpiX, float dpiY)
        {
            // Changes only metadata; pixel data and size stay as they are. Later ToGcBitmap, Clone
            // and Clip calls carry the new values.
            dpix = dpiX;
            dpiy = dpiY;
        }

        /// <summary>
        ///   Clears the bitmap to the specified value.
        /// </summary>
        /// <param name="value">
        ///   Value to be set.
        ///   Only lowest 8 bits are used.
        /// </param>
        public unsafe void Clear(int value)
        {
            CheckDisposed();

            // Fills all width × height bytes using only the low 8 bits of value, so Clear(256)
            // stores 0 and Clear(-1) stores 255.
            Dither.ClearMemory(bits, pixelWidth * pixelHeight, unchecked((byte)value));
        }

        /// <summary>
        ///   Clears a part of the bitmap with the specified value.
        /// </summary>
        /// <param name="value">
        ///   Value to be set.
        ///   Only lowest 8 bits are used.
        /// </param>
        /// <param name="rect">
        ///   Rectangle of the part to be cleared.
        /// </param>
        public unsafe void Clear(int value, Rectangle rect)
        {
            CheckDisposed();

            // The rectangle is clipped to the bitmap before any write. For a 10-pixel-wide bitmap,
            // rect (-5, 2, 20, 3) first becomes x 0 with width 15, and then width 10.
            int x = rect.X, y = rect.Y, w = rect.Width, h = rect.Height, pw = this.pixelWidth;

            if (x < 0)
            {
                w += x;
                x = 0;
            }
            if (y < 0)
            {
                h += y;
                y = 0;
            }
            if ((x + w) > pw)
            {
                w = pw - x;
            }
            if ((y + h) > this.pixelHeight)
            {
                h = pixelHeight - y;
            }

            // A rectangle wholly outside the bitmap leaves w or h at zero or below, and nothing is
            // written.
            if (w > 0 && h > 0)
            {
                // Full-width rows are contiguous, so one call covers h × width bytes; the example
                // above takes this path. Narrower rectangles are cleared row by row, stepping by
                // the pixelWidth stride.
                if (w == pw)
                {
                    Dither.ClearMemory(this.bits + (y * pw), h * pw, unchecked((byte)value));
                }
                else
                {
                    byte* ptr = this.bits + (y * pw) + x;
                    byte bval = unchecked((byte)value);
                    for (int yy = 0; yy < h; yy++)
                    {
                        Dither.ClearMemory(ptr, w, bval);
                        ptr += pw;
                    }
                }
            }
        }

        /// <summary>
        /// Always allocates new native memory through the size constructor, even when this bitmap
        /// wraps a pinned array or a caller pointer. The clone therefore owns and frees its own
        /// pixels and gets a new id.
        /// </summary>
        public unsafe GrayscaleBitmap Clone(bool cloneExif = false, bool metadataOnly = false)
        {
            CheckDisposed();

            var bmp = new GrayscaleBitmap(this.pixelWidth, this.pixelHeight, transparencyMask, whiteIsZero, dpix, dpiy);
            // With metadataOnly, the clone's pixels are left exactly as AllocHGlobal returned
            // them, which is uninitialized.
            if (!metadataOnly)
            {
                Dither.MemCpyByte(this.bits, bmp.bits, this.pixelWidth * this.pixelHeight);
            }
            // The license and the ICC array are shared by reference. EXIF is shared too, unless
            // cloneExif requests ExifProfile.Clone.
            bmp._license = _license;
            var exif = _exif;
            bmp.ExifProfile = cloneExif && exif != null ? exif.Clone() : exif;
            bmp._iccData = _iccData;
            return bmp;
        }

        /// <summary>
        /// Pulls one channel from each 32-bit source pixel: blue from bits 0–7, green from 8–15,
        /// red from 16–23 and alpha from 24–31. Choosing Alpha makes the result a transparency
        /// mask. Size, dpi and license come from the source, and no disposal check is made on it.
        /// </summary>
        internal static unsafe GrayscaleBitmap FromGcBitmap(GcBitmap bmp, ColorChannel colorChannel, bool whiteIsZero)
        {
            uint* pr = bmp.Bits;
            int w = bmp.PixelWidth, h = bmp.PixelHeight, cnt = w * h;
            GrayscaleBitmap result = new GrayscaleBitmap(w, h,
                transparencyMask: colorChannel == ColorChannel.Alpha,
                whiteIsZero: whiteIsZero,
                dpiX: bmp.DpiX,
                dpiY: bmp.DpiY) { _license = bmp.License };
            byte* pc = result.bits;
            switch (colorChannel)
            {
                // whiteIsZero stores 255 minus the channel value, so a source blue of 0x30 becomes
                // 0xCF. Plain copies are unrolled eight pixels per step and inverted copies four
                // per step, each followed by a one-at-a-time tail.
                case ColorChannel.Blue:
                    if (!whiteIsZero)
                    {
                        for (; cnt >= 8; cnt -= 8)
                        {
                            *pc = (byte)(*pr & 0xffu);
                            pc[1] = (byte)(pr[1] & 0xffu);
                            pc[2] = (byte)(pr[2] & 0xffu);
                            pc[3] = (byte)(pr[3] & 0xffu);
                            pc[4] = (byte)(pr[4] & 0xffu);
                            pc[5] = (byte)(pr[5] & 0xffu);
                            pc[6] = (byte)(pr[6] & 0xffu);
                            pc[7] = (byte)(pr[7] & 0xffu);
                            pr += 8;
                            pc += 8;
                        }
                        for (; cnt > 0; cnt--)
                        {
                            *pc = (byte)(*pr & 0xffu);
                            pr++;
                            pc++;
                        }
                        break;
                    }
                    else
                    {
                        for (; cnt >= 4; cnt -= 4)
                        {
                            *pc = (byte)(255u - (*pr & 0xffu));
                            pc[1] = (byte)(255u - (pr[1] & 0xffu));
                            pc[2] = (byte)(255u - (pr[2] & 0xffu));
                            pc[3] = (byte)(255u - (pr[3] & 0xffu));
                            pr += 4;
                            pc += 4;
                        }
                        for (; cnt > 0; cnt--)
                        {
                            *pc = (byte)(255u - (*pr & 0xffu));
                            pr++;
                            pc++;
                        }
                        break;
                    }
                // Green is taken from bits 8–15: pixel 0xFF123456 gives 0x34, or 0xCB when
                // inverted.
                case ColorChannel.Green:
                    if (!whiteIsZero)
                    {
                        for (; cnt >= 8; cnt -= 8)
                        {
                            *pc = (byte)((*pr >> 8) & 0xffu);
                            pc[1] = (byte)((pr[1] >> 8) & 0xffu);
                            pc[2] = (byte)((pr[2] >> 8) & 0xffu);
                            pc[3] = (byte)((pr[3] >> 8) & 0xffu);
                            pc[4] = (byte)((pr[4] >> 8) & 0xffu);
                            pc[5] = (byte)((pr[5] >> 8) & 0xffu);
                            pc[6] = (byte)((pr[6] >> 8) & 0xffu);
                            pc[7] = (byte)((pr[7] >> 8) & 0xffu);
                            pr += 8;
                            pc += 8;
                        }
                        for (; cnt > 0; cnt--)
                        {
                            *pc = (byte)((*pr >> 8) & 0xffu);
                            pr++;
                            pc++;
                        }
                        break;
                    }
                    else
                    {
                        for (; cnt >= 4; cnt -= 4)
                        {
                            *pc = (byte)(255u - ((*pr >> 8) & 0xffu));
                            pc[1] = (byte)(255u - ((pr[1] >> 8) & 0xffu));
                            pc[2] = (byte)(255u - ((pr[2] >> 8) & 0xffu));
                            pc[3] = (byte)(255u - ((pr[3] >> 8) & 0xffu));
                            pr += 4;
                            pc += 4;
                        }
                        for (; cnt > 0; cnt--)
                        {
                            *pc = (byte)(255u - ((*pr >> 8) & 0xffu));
                            pr++;
                            pc++;
                        }
                        break;
                    }
                // Red is taken from bits 16–23: pixel 0xFF123456 gives 0x12, or 0xED when
                // inverted.
                case ColorChannel.Red:
                    if (!whiteIsZero)
                    {
                        for (; cnt >= 8; cnt -= 8)
                        {
                            *pc = (byte)((*pr >> 16) & 0xffu);
                            pc[1] = (byte)((pr[1] >> 16) & 0xffu);
                            pc[2] = (byte)((pr[2] >> 16) & 0xffu);
                            pc[3] = (byte)((pr[3] >> 16) & 0xffu);
                            pc[4] = (byte)((pr[4] >> 16) & 0xffu);
                            pc[5] = (byte)((pr[5] >> 16) & 0xffu);
                            pc[6] = (byte)((pr[6] >> 16) & 0xffu);
                            pc[7] = (byte)((pr[7] >> 16) & 0xffu);
                            pr += 8;
                            pc += 8;
                        }
                        for (; cnt > 0; cnt--)
                        {
                            *pc = (byte)((*pr >> 16) & 0xffu);
                            pr++;
                            pc++;
                        }
                        break;
                    }
                    else
                    {
                        for (; cnt >= 4; cnt -= 4)
                        {
                            *pc = (byte)(255u - ((*pr >> 16) & 0xffu));
                            pc[1] = (byte)(255u - ((pr[1] >> 16) & 0xffu));
                            pc[2] = (byte)(255u - ((pr[2] >> 16) & 0xffu));
                            pc[3] = (byte)(255u - ((pr[3] >> 16) & 0xffu));
                            pr += 4;
                            pc += 4;
                        }
                        for (; cnt > 0; cnt--)
                        {
                            *pc = (byte)(255u - ((*pr >> 16) & 0xffu));
                            pr++;
                            pc++;
                        }
                        break;
                    }
                case ColorChannel.Alpha:
                    // An opaque source short-circuits to a mask filled with 0xFF without reading
                    // any pixels; otherwise the top byte is copied. whiteIsZero is stored on the
                    // result but never applied to alpha values.
                    if (bmp.Opaque)
                    {
                        result.Clear(0xff);
                        break;
                    }
                    for (; cnt >= 8; cnt -= 8)
                    {
                        *pc = (byte)(*pr >> 24);
                        pc[1] = (byte)(pr[1] >> 24);
                        pc[2] = (byte)(pr[2] >> 24);
                        pc[3] = (byte)(pr[3] >> 24);
                        pc[4] = (byte)(pr[4] >> 24);
                        pc[5] = (byte)(pr[5] >> 24);
                        pc[6] = (byte)(pr[6] >> 24);
                        pc[7] = (byte)(pr[7] >> 24);
                        pr += 8;
                        pc += 8;
                    }
                    for (; cnt > 0; cnt--)
                    {
                        *pc = (byte)(*pr >> 24);
                        pr++;
                        pc++;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Writes this bitmap's bytes into one channel of a packed 32-bit image and leaves the
        /// other three channels as they were. size counts pixels and must not exceed either buffer;
        /// no disposal check is made.
        /// </summary>
        internal unsafe void CombineChannel(uint* pImage, int size, ColorChannel channel)
        {
            byte* pr = this.bits;

            switch (channel)
            {
                case ColorChannel.Blue:
                    // With whiteIsZero the written value is 255 minus the stored byte. This
                    // matches FromGcBitmap's inversion, so a round trip through both with the same
                    // setting restores the original channel.
                    if (!whiteIsZero)
                    {
                        for (; size >= 4; size -= 4)
                        {
                            *pImage = (*pImage & 0xffffff00u) | (*pr);
                            pImage[1] = (pImage[1] & 0xffffff00u) | (pr[1]);
                            pImage[2] = (pImage[2] & 0xffffff00u) | (pr[2]);
                            pImage[3] = (pImage[3] & 0xffffff00u) | (pr[3]);

                            pr += 4;
                            pImage += 4;
                        }
                        for (; size != 0; size--)
                        {
                            *pImage = (*pImage & 0xffffff00u) | (*pr);
                            pr++;
                            pImage++;
                        }
                    }
                    else
                    {
                        for (; size >= 4; size -= 4)
                        {
                            *pImage = (*pImage & 0xffffff00u) | (255u - (*pr));
                            pImage[1] = (pImage[1] & 0xffffff00u) | (255u - (pr[1]));
                            pImage[2] = (pImage[2] & 0xffffff00u) | (255u - (pr[2]));
                            pImage[3] = (pImage[3] & 0xffffff00u) | (255u - (pr[3]));

                            pr += 4;
                            pImage += 4;
                        }
                        for (; size != 0; size--)
                        {
                            *pImage = (*pImage & 0xffffff00u) | (255u - (*pr));
                            pr++;
                            pImage++;
                        }
                    }
                    break;

                // The mask 0xFFFF00FF keeps alpha, red and blue. Storing 0xAB into pixel
                // 0x11223344 yields 0x1122AB44.
                case ColorChannel.Green:
                    if (!whiteIsZero)
                    {
                        for (; size >= 4; size -= 4)
                        {
                            *pImage = (*pImage & 0xffff00ffu) | (((uint)*pr) << 8);
                            pImage[1] = (pImage[1] & 0xffff00ffu) | (((uint)pr[1]) << 8);
                            pImage[2] = (pImage[2] & 0xffff00ffu) | (((uint)pr[2]) << 8);
                            pImage[3] = (pImage[3] & 0xffff00ffu) | (((uint)pr[3]) << 8);

                            pr += 4;
                            pImage += 4;
                        }
                        for (; size != 0; size--)
                        {
                            *pImage = (*pImage & 0xffff00ffu) | (((uint)*pr) << 8);
                            pr++;
                            pImage++;
                        }
                    }
                    else
                    {
                        for (; size >= 4; size -= 4)
                        {
                            *pImage = (*pImage & 0xffff00ffu) | ((255u - (uint)*pr) << 8);
                            pImage[1] = (pImage[1] & 0xffff00ffu) | ((255u - (uint)pr[1]) << 8);
                            pImage[2] = (pImage[2] & 0xffff00ffu) | ((255u - (uint)pr[2]) << 8);
                            pImage[3] = (pImage[3] & 0xffff00ffu) | ((255u - (uint)pr[3]) << 8);

                            pr += 4;
                            pImage += 4;
                        }
                        for (; size != 0; size--)
                        {
                            *pImage = (*pImage & 0xffff00ffu) | ((255u - (uint)*pr) << 8);
                            pr++;
                            pImage++;
                        }
                    }
                    break;

                // The mask 0xFF00FFFF keeps alpha, green and blue. Storing 0xAB into pixel
                // 0x11223344 yields 0x11AB3344.
                case ColorChannel.Red:
                    if (!whiteIsZero)
                    {
                        for (; size >= 4; size -= 4)
                        {
                            *pImage = (*pImage & 0xff00ffffu) | (((uint)*pr) << 16);
                            pImage[1] = (pImage[1] & 0xff00ffffu) | (((uint)pr[1]) << 16);
                            pImage[2] = (pImage[2] & 0xff00ffffu) | (((uint)pr[2]) << 16);
                            pImage[3] = (pImage[3] & 0xff00ffffu) | (((uint)pr[3]) << 16);

                            pr += 4;
                            pImage += 4;
                        }
                        for (; size != 0; size--)
                        {
                            *pImage = (*pImage & 0xff00ffffu) | (((uint)*pr) << 16);
                            pr++;
                            pImage++;
                        }
                    }
                    else
                    {
                        for (; size >= 4; size -= 4)
                        {
                            *pImage = (*pImage & 0xff00ffffu) | ((255u - (uint)*pr) << 16);
                            pImage[1] = (pImage[1] & 0xff00ffffu) | ((255u - (uint)pr[1]) << 16);
                            pImage[2] = (pImage[2] & 0xff00ffffu) | ((255u - (uint)pr[2]) << 16);
                            pImage[3] = (pImage[3] & 0xff00ffffu) | ((255u - (uint)pr[3]) << 16);

                            pr += 4;
                            pImage += 4;
                        }
                        for (; size != 0; size--)
                        {
                            *pImage = (*pImage & 0xff00ffffu) | ((255u - (uint)*pr) << 16);
                            pr++;
                            pImage++;
                        }
                    }
                    break;

                // The mask 0x00FFFFFF keeps the three color bytes. The stored byte becomes alpha
                // directly, whatever whiteIsZero says.
                case ColorChannel.Alpha:
                    for (; size >= 4; size -= 4)
                    {
                        *pImage = (*pImage & 0x00ffffffu) | (((uint)*pr) << 24);
                        pImage[1] = (pImage[1] & 0x00ffffffu) | (((uint)pr[1]) << 24);
                        pImage[2] = (pImage[2] & 0x00ffffffu) | (((uint)pr[2]) << 24);
                        pImage[3] = (pImage[3] & 0x00ffffffu) | (((uint)pr[3]) << 24);

                        pr += 4;
                        pImage += 4;
                    }

                    for (; size != 0; size--)
                    {
                        *pImage = (*pImage & 0x00ffffffu) | (((uint)*pr) << 24);
                        pr++;
                        pImage++;
                    }

                    break;
            }
        }

        /// <summary>
        /// Overwrites this bitmap's first size bytes with one channel of a packed 32-bit image. The
        /// byte cast keeps only the low 8 bits, so a shift alone selects the channel: 0x11223344
        /// gives 0x44, 0x33, 0x22 or 0x11 for blue, green, red or alpha. No disposal check is made.
        /// </summary>
        internal unsafe void ExtractChannel(uint* pImage, int size, ColorChannel channel)
        {
            byte* pr = this.bits;
            // Values copied straight from a channel are not inverted, so whiteIsZero is reset to
            // match them.
            this.whiteIsZero = false;

            switch (channel)
            {
                case ColorChannel.Blue:
                    for (; size >= 8; size -= 8)
                    {
                        *pr = (byte)(*pImage);
                        pr[1] = (byte)(pImage[1]);
                        pr[2] = (byte)(pImage[2]);
                        pr[3] = (byte)(pImage[3]);
                        pr[4] = (byte)(pImage[4]);
                        pr[5] = (byte)(pImage[5]);
                        pr[6] = (byte)(pImage[6]);
                        pr[7] = (byte)(pImage[7]);
                        pImage += 8;
                        pr += 8;
                    }
                    for (; size != 0; size--)
                    {
                        *pr = (byte)(*pImage);
                        pImage++;
                        pr++;
                    }
                    break;

                case ColorChannel.Green:
                    for (; size >= 8; size -= 8)
                    {
                        *pr = (byte)((*pImage >> 8));
                        pr[1] = (byte)((pImage[1] >> 8));
                        pr[2] = (byte)((pImage[2] >> 8));
                        pr[3] = (byte)((pImage[3] >> 8));
                        pr[4] = (byte)((pImage[4] >> 8));
                        pr[5] = (byte)((pImage[5] >> 8));
                        pr[6] = (byte)((pImage[6] >> 8));
                        pr[7] = (byte)((pImage[7] >> 8));
                        pImage += 8;
                        pr += 8;
                    }
                    for (; size != 0; size--)
                    {
                        *pr = (byte)((*pImage >> 8));
                        pImage++;
                        pr++;
                    }
                    break;

                case ColorChannel.Red:
                    for (; size >= 8; size -= 8)
                    {
                        *pr = (byte)((*pImage >> 16));
                        pr[1] = (byte)((pImage[1] >> 16));
                        pr[2] = (byte)((pImage[2] >> 16));
                        pr[3] = (byte)((pImage[3] >> 16));
                        pr[4] = (byte)((pImage[4] >> 16));
                        pr[5] = (byte)((pImage[5] >> 16));
                        pr[6] = (byte)((pImage[6] >> 16));
                        pr[7] = (byte)((pImage[7] >> 16));
                        pImage += 8;
                        pr += 8;
                    }
                    for (; size != 0; size--)
                    {
                        *pr = (byte)((*pImage >> 16));
                        pImage++;
                        pr++;
                    }
                    break;

                case ColorChannel.Alpha:
                    for (; size >= 8; size -= 8)
                    {
                        *pr = (byte)(*pImage >> 24);
                        pr[1] = (byte)(pImage[1] >> 24);
                        pr[2] = (byte)(pImage[2] >> 24);
                        pr[3] = (byte)(pImage[3] >> 24);
                        pr[4] = (byte)(pImage[4] >> 24);
                        pr[5] = (byte)(pImage[5] >> 24);
                        pr[6] = (byte)(pImage[6] >> 24);
                        pr[7] = (byte)(pImage[7] >> 24);
                        pImage += 8;
                        pr += 8;
                    }
                    for (; size != 0; size--)
                    {
                        *pr = (byte)(*pImage >> 24);
                        pImage++;
                        pr++;
                    }
                    break;
            }
        }

        /// <summary>
        /// Stretches the tone range such that the lowest pixel value in the image is set to zero
        /// and the highest is set to 255.
        /// </summary>
        public unsafe void AutoContrast()
        {
            CheckDisposed();

            // Passes the whole width × height run to Dither.AutoContrast with no clipping counts.
            Dither.AutoContrast(this.bits, this.pixelWidth * this.pixelHeight);
        }

        /// <summary>
        /// Same as AutoContrast() but lets the user to set max of 10% clipping
        /// in white and black values. 
        /// This is useful with noisy images.
        /// </summary>
        /// <param name="lowClipPercent">The low clip percent.</param>
        /// <param name="highClipPercent">The high clip percent.</param>
        public unsafe void AutoContrast(float lowClipPercent, float highClipPercent)
        {
            CheckDisposed();

            // Both percentages are clamped to the range 0–10 before being turned into pixel
            // counts.
            if (lowClipPercent > 10) lowClipPercent = 10;
            else if (lowClipPercent < 0) lowClipPercent = 0;

            if (highClipPercent > 10) highClipPercent = 10;
            else if (highClipPercent < 0) highClipPercent = 0;

            int cnt = this.pixelWidth * this.pixelHeight;

            // Converts each percentage to a rounded pixel count. For 10,000 pixels, 1.5 gives 1.5
            // × 0.01 × 10,000 + 0.5 = 150.5, truncated to 150.
            Dither.AutoContrast(this.bits, cnt, (int)(lowClipPercent * .01f * cnt + 0.5f), (int)(highClipPercent * .01f * cnt + 0.5f));
        }


        /// <summary>
        ///   Adjusts the current levels by setting specified black and white points.
        /// </summary>
        /// <param name="blackPoint">
        ///   Black level of original image.
        /// </param>
        /// <param name="whitePoint">
        ///   White level of original image.
        /// </param>
        /// <param name="outputBlack">
        ///   Minimum output value of the levels.
        /// </param>
        /// <param name="outputWhite">
        ///   Maximum output value of the levels.
        /// </param>
        /// <param name="midtone">
        ///   Midtone value to be used for the calculation of the actual midtone between the provided black and white points.
        /// </param>
        public unsafe void AdjustLevels(int blackPoint, int whitePoint, int outputBlack, int outputWhite, float midtone = 1)
        {
            CheckDisposed();

            // All four levels are clamped to 0–255. A negative midtone becomes 0 and NaN becomes
            // 1, while large midtones pass through unchanged.
            if (blackPoint < 0)
            {
                blackPoint = 0;
            }
            else if (blackPoint > 255)
            {
                blackPoint = 255;
            }

            if (whitePoint < 0)
            {
                whitePoint = 0;
            }
            else if (whitePoint > 255)
            {
                whitePoint = 255;
            }

            if (outputBlack < 0)
            {
                outputBlack = 0;
            }
            else if (outputBlack > 255)
            {
                outputBlack = 255;
            }

            if (outputWhite < 0)
            {
                outputWhite = 0;
            }
            else if (outputWhite > 255)
            {
                outputWhite = 255;
            }

            if (midtone < 0)
            {
                midtone = 0;
            }
            else if (float.IsNaN(midtone))
            {
                midtone = 1;
            }

            // For white-is-zero data the levels are mirrored (a black point of 10 becomes 245) and
            // the pixels are inverted before the adjustment. The second InvertColors below
            // restores the stored orientation.
            if (whiteIsZero)
            {
                blackPoint = 255 - blackPoint;
                whitePoint = 255 - whitePoint;
                outputBlack = 255 - outputBlack;
                outputWhite = 255 - outputWhite;
                InvertColors();
            }

            // Equal output levels collapse the image to that single value. Equal or reversed input
            // points, or outputBlack above outputWhite, skip the adjustment and leave the pixels
            // unchanged.
            if (outputBlack == outputWhite)
            {
                this.Clear(outputBlack);
            }
            else if (blackPoint < whitePoint && outputBlack < outputWhite)
            {
                int pixelCount = this.pixelWidth * this.pixelHeight;

                Dither.AdjustLevels(this.bits, pixelCount,
                    blackPoint, whitePoint,
                    outputBlack, outputWhite, midtone);
            }

            if (whiteIsZero)
            {
                InvertColors();
            }
        }

        /// <summary>
        /// Applies the Gaussian Blur filter to the image
        /// </summary>
        /// <param name="radius">The radius of the blur.</param>
        /// <param name="borderMode">Border Mode</param>
        public void ApplyGaussianBlur(int radius = 9, GaussianBlurBorderMode borderMode = GaussianBlurBorderMode.Default)
        {
            // Uses 0 as the border value.
            ApplyGaussianBlur(0, radius, borderMode);
        }

        /// <summary>
        /// Applies the Gaussian Blur filter to the image
        /// </summary>
        /// <param name="borderColor">Color for border mode</param>
        /// <param name="radius">The radius of the blur.</param>
        /// <param name="borderMode">Border Mode</param>
        public unsafe void ApplyGaussianBlur(byte borderColor, int radius = 9, GaussianBlurBorderMode borderMode = GaussianBlurBorderMode.Default)
        {
            CheckDisposed();

            // A zero or negative radius leaves the image unchanged.
            if (0 >= radius) return;

            int w = pixelWidth;
            int h = pixelHeight;

            // The work buffers are floats padded by radius on every side. For a 100 × 50 image
            // with radius 9, each buffer is 118 × 68 floats, which is 32,096 bytes.
            int windowSize = (radius + radius + 1);
            int cellWidth = w + (radius + radius), cellHeight = h + (radius + radius), cellSize = cellWidth * cellHeight << 2;
            // Both buffers are freed in the finally block even if a Dither step throws.
            float* xBuffer = (float*)Marshal.AllocHGlobal(cellSize);
            float* yBuffer = (float*)Marshal.AllocHGlobal(cellSize);
            try
            {
                float[] kernel = Dither.GetGaussianBlurKernel1D(radius);
                // Bytes enter the float buffers through Dither.OpacityMultiplierFromByte and come
                // back through MakeBitmapFromCell as value × 255 + 0.5, truncated.
                float[] gammaLut = Dither.OpacityMultiplierFromByte;

                fixed (float* pKernel = &kernel[0])
                fixed (float* pGammaLut = &gammaLut[0])
                {
                    // Pointer layout: in xBuffer, pFirstXBufferCenter is row radius, column 0, and
                    // pXBufferCenter adds radius columns to reach the image origin. In yBuffer,
                    // pFirstYBufferCenter is row 0, column radius, and pYBufferCenter is row
                    // radius, column radius.
                    float* pFirstXBufferCenter = xBuffer + cellWidth * radius;
                    float* pXBufferCenter = pFirstXBufferCenter + radius;
                    float* pYBufferCenter = yBuffer + ((cellWidth + 1) * radius);
                    float* pFirstYBufferCenter = yBuffer + radius;
                    // Border modes whose numeric value is below 2 take the fill path, seeded with
                    // the border value's table entry. The other modes go through Dither.MirrorX
                    // and Dither.MirrorY instead.
                    bool expand = (int)borderMode < 2;
                    if (expand)
                    {
                        // Dither.ExpandXTop and Dither.ExpandYLeft receive this fill value before
                        // the image is copied into xBuffer.
                        float bColor = pGammaLut[borderColor];
                        Dither.ExpandXTop(radius, w, h, pFirstXBufferCenter, bColor);
                        Dither.ExpandYLeft(radius, w, h, pFirstYBufferCenter, bColor);
                    }
                    MakeCellForBlur(w, h, cellWidth, bits, pXBufferCenter, pGammaLut);

                    if (!expand)
                    {
                        Dither.MirrorX(radius, w, h, pFirstXBufferCenter, borderMode);
                    }
                    // The horizontal pass reads xBuffer and writes yBuffer. The vertical pass then
                    // reads yBuffer and writes back into xBuffer's image area, which
                    // MakeBitmapFromCell turns into pixel bytes. Each mirror step runs just before
                    // the pass that reads its buffer.
                    Dither.ApplyBlurToCellX(w, h, cellWidth, windowSize, pFirstXBufferCenter, pYBufferCenter, pKernel);

                    if (!expand)
                    {
                        Dither.MirrorY(radius, w, h, pFirstYBufferCenter, borderMode);
                    }
                    Dither.ApplyBlurToCellY(w, h, cellWidth, windowSize, pFirstYBufferCenter, pXBufferCenter, pKernel);

                    MakeBitmapFromCell(w, h, cellWidth, pXBufferCenter, bits);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(new IntPtr(yBuffer));
                Marshal.FreeHGlobal(new IntPtr(xBuffer));
            }
        }

        /// <summary>
        /// Copies width × height bytes, contiguous in the source, into a float area with row stride
        /// dstW, mapping each byte through the lookup table. Each row is unrolled by four with a
        /// one-at-a-time tail.
        /// </summary>
        private static unsafe void MakeCellForBlur(int width, int height, int dstW, byte* src, float* dst, float* gammaLut)
        {
            for (int y = 0; y < height; y++)
            {
                float* pDst = dst;
                int x = width;
                for (; x >= 4; x -= 4)
                {
                    *pDst = gammaLut[*src];
                    pDst[1] = gammaLut[src[1]];
                    pDst[2] = gammaLut[src[2]];
                    pDst[3] = gammaLut[src[3]];

                    src += 4;
                    pDst += 4;
                }
                for (; x != 0; x--)
                {
                    *pDst = gammaLut[*src];

                    src++;
                    pDst++;
                }

                dst += dstW;
            }
        }

        /// <summary>
        /// Converts a float area with stride dstW back into contiguous bytes as value × 255 rounded
        /// half up. For example, 0.5 becomes 128.0 and is stored as 128.
        /// </summary>
        private static unsafe void MakeBitmapFromCell(int width, int height, int dstW, float* src, byte* dst)
        {
            for (int y = 0; y < height; y++)
            {
                float* pSrc = src;
                int x = width;
                for (; x >= 4; x -= 4)
                {
                    *dst = (byte)(*pSrc * 255.0f + 0.5f);
                    dst[1] = (byte)(pSrc[1] * 255.0f + 0.5f);
                    dst[2] = (byte)(pSrc[2] * 255.0f + 0.5f);
                    dst[3] = (byte)(pSrc[3] * 255.0f + 0.5f);

                    pSrc += 4;
                    dst += 4;
                }
                for (; x != 0; x--)
                {
                    *dst = (byte)(*pSrc * 255.0f + 0.5f);

                    pSrc++;
                    dst++;
                }

                src += dstW;
            }
        }

        /// <summary>
        /// Applies the Glow filter to the image
        /// </summary>
        /// <param name="infRadius">The internal radius of the blur, must be an odd number</param>
        /// <param name="blurRadius">The outer (gaussian blur) radius of blur</param>
        public unsafe void ApplyGlow(int infRadius = 4, int blurRadius = 6)
        {
            // infRadius 0 reduces to a plain Gaussian blur with border 0, which performs the
            // disposal check itself.
            if (infRadius == 0)
            {
                this.ApplyGaussianBlur(0, blurRadius);
                return;
            }

            CheckDisposed();

            // A negative blurRadius is treated as 0. A negative infRadius selects shadow mode and
            // uses its absolute value.
            if (blurRadius < 0) blurRadius = 0;
            bool isShadow = false;
            if (infRadius < 0)
            {
                infRadius = -infRadius;
                isShadow = true;
            }

            // e is the margin around the image in the byte work cell, covering both the dilation
            // radius and the later blur.
            int e = infRadius + blurRadius;

            int srcW = pixelWidth, srcH = pixelHeight;
            int cellW = srcW + e + e, cellH = srcH + e + e;
            int numOfCellsW = cellW / infRadius;
            int numOfCellsH = cellH / infRadius;

            // For infRadius 4 and above, the cell is rounded up to whole infRadius × infRadius
            // blocks so that MakeTmpCellBytes can step through block rows. Example: a 10 × 5 image
            // with infRadius 4 and blurRadius 6 has e = 10 and a 30 × 25 cell of 7 × 6 blocks,
            // rounded up to 32 × 28 and 8 × 7 blocks, or 896 bytes.
            if (infRadius >= 4)
            {
                int tmpN = numOfCellsW * infRadius;
                if (tmpN < cellW)
                {
                    cellW = tmpN + infRadius;
                    numOfCellsW += 1;
                }
                tmpN = numOfCellsH * infRadius;
                if (tmpN < cellH)
                {
                    cellH = tmpN + infRadius;
                    numOfCellsH += 1;
                }
            }
            int cellSize = cellH * cellW;
            byte* eArr = (byte*)Marshal.AllocHGlobal(cellSize);
            try
            {
                byte* cellBase = (byte*)Marshal.AllocHGlobal(cellSize);
                try
                {
                    // cell points at row e, column e, which is the image origin. cOrg is row 0,
                    // column e, where FillEdgeBytes starts its top band.
                    byte* cell = cellBase + ((cellW + 1) * e);
                    byte* cOrg = cellBase + e;

                    // Glow marks nonzero pixels as 1 and sets the surrounding border to 0. Shadow
                    // marks zero pixels as 1 and sets the border to 1, so the dilation grows the
                    // zero region and, after MakeBmp2ReversedBytes, erodes the nonzero shape.
                    // Together the three calls leave every byte of cellBase at 0 or 1.
                    if (!isShadow)
                    {   // glow
                        MakeCell2Bytes(srcW, srcH, cellW, bits, cell);              // cellを作成
                        FillEdgeBytes(0, e, srcW, srcH, cellW, cellH, cOrg); // Org周囲に0の枠を作る（内側に何もなくても枠外側から広がるように）
                        Expand0Bytes(0, e, srcW, cellW, cellH, cellBase);      // Org周辺の枠を塗りつぶす（なるべく外周に膨張させてから遠心変形へ持っていく）
                    }
                    else
                    {   // shadow
                        MakeCell2ReversedBytes(srcW, srcH, cellW, bits, cell);     // cellを作成
                        FillEdgeBytes(1, e, srcW, srcH, cellW, cellH, cOrg); // Org周囲に1の枠を作る（内側に何もなくても枠外側から広がるように）
                        Expand0Bytes(1, e, srcW, cellW, cellH, cellBase);      // Org周辺の枠を塗りつぶす（なるべく外周に膨張させてから遠心変形へ持っていく）
                    }
                    // Dither.Arm64OrSse41 receives cellBase, eArr and cellSize before the
                    // dilation. Each shrink routine then reads cellBase and sets pixels to 1 in
                    // eArr.
                    Dither.Arm64OrSse41(cellBase, eArr, cellSize);

                    // Dilates by a disk of radius infRadius. Radii 1 to 3 use fixed neighbour
                    // patterns; larger radii use block sums and a disk kernel.
                    if (infRadius >= 4)
                    {
                        ShrinkEdgeGeneral(numOfCellsW, numOfCellsH, infRadius, cellW, cellBase, eArr);
                    }
                    else if (infRadius == 1)
                    {
                        ShrinkEdgeInfRadius1(cellW, cellH, cellBase, eArr);
                    }
                    else if (infRadius == 2)
                    {
                        ShrinkEdgeInfRadius2(cellW, cellH, cellBase, eArr);
                    }
                    else
                    {  // radius = 3
                        ShrinkEdgeInfRadius3(cellW, cellH, cellBase, eArr);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(new IntPtr(cellBase));
                }

                // From here e is the total blur margin per dimension, 2 × blurRadius. eOrg starts
                // infRadius rows and columns into eArr, which is blurRadius before the image
                // origin, so the float area covers the image plus a blurRadius margin on each
                // side.
                e = blurRadius + blurRadius;
                int blurBmpW = srcW + e, blurBmpH = srcH + e;
                int blurBmpSize = blurBmpW * blurBmpH << 2;
                float* blurBmpBase = (float*)Marshal.AllocHGlobal(blurBmpSize);
                try
                {
                    byte* eOrg = eArr + ((cellW + 1) * infRadius);
                    // blurBmp is the image origin inside the float area, blurRadius rows and
                    // columns in.
                    float* blurBmp = blurBmpBase + ((blurBmpW + 1) * blurRadius);

                    if (!isShadow)
                    {   // glow
                        MakeBmp2Bytes(blurBmpW, blurBmpH, cellW, eOrg, blurBmpBase);                // eArrからblurBmpを作成
                    }
                    else
                    {   // shadow
                        MakeBmp2ReversedBytes(blurBmpW, blurBmpH, cellW, eOrg, blurBmpBase);        // eArrからblurBmpを作成(反転)
                    }

                    // With blurRadius 0 no blur runs, and the 0/1 values go straight to bytes 0
                    // and 255 (1 × 255 + 0.5 is truncated to 255).
                    if (blurRadius != 0)
                    {
                        float* tmpBuf = (float*)Marshal.AllocHGlobal(blurBmpSize);
                        try
                        {
                            float* tmpBufCenter = tmpBuf + (blurRadius);
                            fixed (float* pKernel = &Dither.GetGaussianBlurKernel1D(1 * blurRadius)[0])
                            {
                                // The horizontal pass covers all blurBmpH rows so the vertical
                                // pass has margin rows to read. The window is 2 × blurRadius + 1
                                // wide, and the final result lands at blurBmp.
                                Dither.ApplyBlurToCellX(srcW, blurBmpH, blurBmpW, 1 + e, blurBmpBase, tmpBufCenter, pKernel);
                                Dither.ApplyBlurToCellY(srcW, srcH, blurBmpW, 1 + e, tmpBufCenter, blurBmp, pKernel);
                            }
                        }
                        finally
                        {
                            Marshal.FreeHGlobal(new IntPtr(tmpBuf));
                        }
                    }
                    // Overwrites the original pixels. The output is derived only from the 0/1 map,
                    // so gray levels in the source are lost.
                    MakeBitmapFromCell(srcW, srcH, blurBmpW, blurBmp, bits);               // blurBmpからbitmapに戻す
                }
                finally
                {
                    Marshal.FreeHGlobal(new IntPtr(blurBmpBase));
                }
            }
            finally
            {
                Marshal.FreeHGlobal(new IntPtr(eArr));
            }
        }

        /// <summary>
        /// Thresholds each source byte to 1 if it is nonzero and 0 otherwise, writing rows at
        /// stride dstW.
        /// </summary>
        private static unsafe void MakeCell2Bytes(int width, int height, int dstW, byte* src, byte* dst)
        {
            for (int j = 0; j < height; j++)
            {
                byte* pDst = dst;
                int i = width;
                for (; i >= 4; i -= 4)
                {
                    *pDst = (byte)(*src != 0 ? 1 : 0);
                    pDst[1] = (byte)(src[1] != 0 ? 1 : 0);
                    pDst[2] = (byte)(src[2] != 0 ? 1 : 0);
                    pDst[3] = (byte)(src[3] != 0 ? 1 : 0);

                    src += 4;
                    pDst += 4;
                }
                for (; i != 0; i--)
                {
                    *pDst = (byte)(*src != 0 ? 1 : 0);

                    src++;
                    pDst++;
                }

                dst += dstW;
            }
        }

        /// <summary>
        /// Inverse threshold: zero bytes become 1 and all other bytes become 0.
        /// </summary>
        private static unsafe void MakeCell2ReversedBytes(int width, int height, int dstW, byte* src, byte* dst)
        {
            for (int j = 0; j < height; j++)
            {
                byte* pDst = dst;
                int i = width;
                for (; i >= 4; i -= 4)
                {
                    *pDst = (byte)(*src == 0 ? 1 : 0);
                    pDst[1] = (byte)(src[1] == 0 ? 1 : 0);
                    pDst[2] = (byte)(src[2] == 0 ? 1 : 0);
                    pDst[3] = (byte)(src[3] == 0 ? 1 : 0);

                    src += 4;
                    pDst += 4;
                }
                for (; i != 0; i--)
                {
                    *pDst = (byte)(*src == 0 ? 1 : 0);

                    src++;
                    pDst++;
                }

                dst += dstW;
            }
        }

        /// <summary>
        /// Writes val into exp rows above the image and into cellH − height − exp rows below it,
        /// across the image's columns only, starting at row 0. After the four-byte blocks, a tail
        /// of 0–3 bytes is written individually.
        /// </summary>
        private static unsafe void FillEdgeBytes(byte val, int exp, int width, int height, int cellW, int cellH, byte* dst)
        {
            for (int y = 0; y < exp; y++)
            {
                byte* pDst = dst;
                int x = width;
                for (; x >= 4; x -= 4)
                {
                    *pDst = val;
                    pDst[1] = val;
                    pDst[2] = val;
                    pDst[3] = val;

                    pDst += 4;
                }
                if (x < 2)
                {
                    if (x != 0)
                    {
                        *pDst = val;
                    }
                }
                else if (x == 2)
                {
                    *pDst = val;
                    pDst[1] = val;
                }
                else
                {
                    *pDst = val;
                    pDst[1] = val;
                    pDst[2] = val;
                }

                dst += cellW;
            }

            // Jumps over the image rows themselves.
            dst += cellW * height;

            height = cellH - height - exp;
            for (int y = 0; y < height; y++)
            {
                byte* pDst = dst;
                int x = width;
                for (; x >= 4; x -= 4)
                {
                    *pDst = val;
                    pDst[1] = val;
                    pDst[2] = val;
                    pDst[3] = val;

                    pDst += 4;
                }
                if (x < 2)
                {
                    if (x != 0)
                    {
                        *pDst = val;
                    }
                }
                else if (x == 2)
                {
                    *pDst = val;
                    pDst[1] = val;
                }
                else
                {
                    *pDst = val;
                    pDst[1] = val;
                    pDst[2] = val;
                }

                dst += cellW;
            }
        }

        /// <summary>
        /// In each of cellH rows, fills the top left columns and the cellW − width − top right
        /// columns with val, leaving the middle width bytes untouched. The three spans add up to
        /// cellW, so dst advances row by row without an extra stride.
        /// </summary>
        private static unsafe void Expand0Bytes(byte val, int top, int width, int cellW, int cellH, byte* dst)
        {
            int tmp1 = cellW - width - top;
            for (int j = 0; j < cellH; j++)
            {
                int i = top;
                for (; i >= 4; i -= 4)
                {
                    *dst = val;
                    dst[1] = val;
                    dst[2] = val;
                    dst[3] = val;
                    dst += 4;
                }
                for (; i != 0; i--)
                {
                    *dst = val;
                    dst++;
                }
                dst += width;

                i = tmp1;
                for (; i >= 4; i -= 4)
                {
                    *dst = val;
                    dst[1] = val;
                    dst[2] = val;
                    dst[3] = val;
                    dst += 4;
                }
                for (; i != 0; i--)
                {
                    *dst = val;
                    dst++;
                }
            }
        }

        /// <summary>
        /// Writes a (2r+1)² mask with 1 where j² + i² ≤ (int)((r + 0.5)²). For r = 4 the limit is
        /// 20, so offset (4, 2) with a value of 20 is inside and offset (4, 3) with 25 is outside.
        /// </summary>
        private static unsafe void MakeGaussianBmpBytes(int r, byte* dst)
        {
            float newR = 0.5f + r;
            int R2 = (int)(newR * newR);
            int j = -r;
            for (int j2 = r + 1; j < j2; j++)
            {
                for (int i = -r; i <= r; i++)
                {
                    *dst = (byte)((R2 >= j * j + i * i) ? 1 : 0);
                    dst++;
                }
            }
        }

        /// <summary>
        /// Sums each radius × radius block of the 0/1 cell into one int per block, moving left to
        /// right. After a block row, eArr has advanced width × radius bytes and tmp1 skips the
        /// remaining radius − 1 rows; this lines up only because rowBytes equals width × radius.
        /// </summary>
        private static unsafe void MakeTmpCellBytes(int radius, int width, int height, int rowBytes, byte* eArr, int* tmpCell)
        {
            int tmp1 = (radius - 1) * rowBytes;
            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    int tmp2 = 0;
                    byte* pSrc = eArr;
                    for (int j2 = 0; j2 < radius; j2++)
                    {
                        byte* pSrc2 = pSrc;
                        int i2 = radius;
                        for (; i2 >= 4; i2 -= 4)
                        {
                            tmp2 += *pSrc2 + pSrc2[1] + pSrc2[2] + pSrc2[3];
                            pSrc2 += 4;
                        }
                        if (i2 < 2)
                        {
                            if (i2 != 0)
                            {
                                tmp2 += *pSrc2;
                            }
                        }
                        else if (i2 == 2)
                        {
                            tmp2 += *pSrc2 + pSrc2[1];
                        }
                        else
                        {
                            tmp2 += *pSrc2 + pSrc2[1] + pSrc2[2];
                        }
                        pSrc += rowBytes;
                    }
                    *tmpCell = tmp2;

                    eArr += radius;
                    tmpCell++;
                }
                eArr += tmp1;
            }
        }

        /// <summary>
        /// Skips the outer ring of blocks, because MakeCell3Bytes reads up to infRadius pixels
        /// beyond a block in every direction.
        /// </summary>
        private static unsafe void ShrinkEdgeGeneral(int cellsPerWidth, int cellsPerHeight, int infRadius, int srcW, byte* src, byte* dst)
        {
            int windowSize = infRadius + infRadius + 1;
            int fullCell = infRadius * infRadius;

            byte* kernel = (byte*)Marshal.AllocHGlobal(windowSize * windowSize);

            int* tmpCell = (int*)Marshal.AllocHGlobal(cellsPerHeight * cellsPerWidth << 2);
            try
            {
                MakeGaussianBmpBytes(infRadius, kernel);
                MakeTmpCellBytes(infRadius, cellsPerWidth, cellsPerHeight, srcW, src, tmpCell);

                // pTmp is the top-left of the 3 × 3 block neighbourhood, and the block under test
                // is pTmp[cellsPerWidth + 1].
                int* pTmpCenter = tmpCell;
                int loopX = cellsPerWidth - 2, idxN = cellsPerWidth + cellsPerWidth;
                cellsPerHeight -= 2;
                for (int j = 0; j < cellsPerHeight; j++)
                {
                    int* pTmp = pTmpCenter;
                    for (int i = 0; i < loopX; i++)
                    {
                        int tmp01 = pTmp[cellsPerWidth + 1];
                        // A full block has no zero pixel left to set, and a block whose 3 × 3
                        // neighbourhood sums to zero has no set pixel within reach. Only the
                        // remaining blocks are processed pixel by pixel.
                        if (tmp01 == fullCell)
                        {
                            // skip (cell is fully set)
                        }
                        else if (tmp01 + *pTmp + pTmp[2] + pTmp[idxN] + pTmp[idxN + 2] == 0 &&
                            pTmp[1] + pTmp[cellsPerWidth] + pTmp[cellsPerWidth + 2] + pTmp[idxN + 1] == 0)
                        {
                            // skip (cell and its neighbours are empty)
                        }
                        else
                        {
                            // Byte offset of block (i + 1, j + 1), valid for both src and dst
                            // because they share the same layout.
                            int offsetN = (((j + 1) * srcW + (i + 1)) * infRadius);
                            MakeCell3Bytes(infRadius, srcW, src + offsetN, dst + offsetN, kernel);
                        }

                        pTmp++;
                    }
                    pTmpCenter += cellsPerWidth;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(new IntPtr(tmpCell));
                Marshal.FreeHGlobal(new IntPtr(kernel));
            }
        }

        /// <summary>
        /// For each zero source pixel in the block, sets dst to 1 if any source pixel within the
        /// disk around it is nonzero; the || chain stops at the first hit. The disk is split into
        /// the row and column through the pixel plus four radius × radius quadrants, each masked by
        /// the matching quarter of the kernel.
        /// </summary>
        private static unsafe void MakeCell3Bytes(int radius, int cellRowBytes, byte* src, byte* dst, byte* kernel)
        {
            int blockRowBytes = cellRowBytes * radius;
            // These offsets find each quadrant's top-left corner. Up-left is radius rows and
            // columns back; up-right is radius rows back and one column forward. Down-left is one
            // row down and radius columns back; down-right is one row and one column forward.
            // kernelHalf skips the kernel's center row or column.
            int upLeftOffset = blockRowBytes + radius;
            int upRightOffset = blockRowBytes - 1;
            int downLeftOffset = cellRowBytes - radius;
            int downRightOffset = cellRowBytes + 1;
            int kernelHalf = radius + 1;
            int kernelWidth = radius + kernelHalf;
            byte* kernelUpRight = kernel + kernelHalf;
            byte* kernelDownLeft = kernel + kernelHalf * kernelWidth;
            byte* kernelDownRight = kernelDownLeft + kernelHalf;

            for (int j = 0; j < radius; j++)
            {
                byte* pSrc = src;
                byte* pDst = dst;
                for (int i = 0; i < radius; i++)
                {
                    if (*pSrc == 0)
                    {
                        if (RowHasPixels(pSrc - radius, radius) ||
                            RowHasPixels(pSrc + 1, radius) ||
                            ColumnHasPixels(pSrc - blockRowBytes, radius, cellRowBytes) ||
                            ColumnHasPixels(pSrc + cellRowBytes, radius, cellRowBytes) ||
                            BlockHasPixels(pSrc - upLeftOffset, kernel, radius, cellRowBytes, kernelWidth) ||
                            BlockHasPixels(pSrc + downRightOffset, kernelDownRight, radius, cellRowBytes, kernelWidth) ||
                            BlockHasPixels(pSrc - upRightOffset, kernelUpRight, radius, cellRowBytes, kernelWidth) ||
                            BlockHasPixels(pSrc + downLeftOffset, kernelDownLeft, radius, cellRowBytes, kernelWidth))
                        {
                            *pDst = 1;
                        }
                    }

                    pSrc++;
                    pDst++;
                }
                src += cellRowBytes;
                dst += cellRowBytes;
            }
        }

        /// <summary>
        /// True if any of count consecutive bytes is nonzero. It sums in groups of four and then
        /// handles a tail of 0–3 bytes.
        /// </summary>
        private static unsafe bool RowHasPixels(byte* src, int count)
        {
            for (; count >= 4; count -= 4)
            {
                if (*src + src[1] + src[2] + src[3] != 0)
                {
                    return true;
                }
                src += 4;
            }
            if (count < 2)
            {
                return count != 0 && *src != 0;
            }
            if (count == 2)
            {
                return *src + src[1] != 0;
            }
            return *src + src[1] + src[2] != 0;
        }

        /// <summary>
        /// Same test down a column, stepping rowBytes for each byte.
        /// </summary>
        private static unsafe bool ColumnHasPixels(byte* src, int count, int rowBytes)
        {
            int row2 = rowBytes + rowBytes;
            int row3 = row2 + rowBytes;
            int row4 = row2 + row2;
            for (; count >= 4; count -= 4)
            {
                if (*src + src[rowBytes] + src[row2] + src[row3] != 0)
                {
                    return true;
                }
                src += row4;
            }
            if (count < 2)
            {
                return count != 0 && *src != 0;
            }
            if (count == 2)
            {
                return *src + src[rowBytes] != 0;
            }
            return *src + src[rowBytes] + src[row2] != 0;
        }

        /// <summary>
        /// Multiplies each source byte by its kernel byte so only positions inside the disk count,
        /// and returns as soon as one row has a nonzero sum.
        /// </summary>
        private static unsafe bool BlockHasPixels(byte* src, byte* kernel, int size, int rowBytes, int kernelRowBytes)
        {
            for (int j = 0; j < size; j++)
            {
                byte* pSrc = src;
                byte* pKernel = kernel;
                int sum = 0;
                int i = size;
                for (; i >= 4; i -= 4)
                {
                    sum += *pSrc * *pKernel + pSrc[1] * pKernel[1] + pSrc[2] * pKernel[2] + pSrc[3] * pKernel[3];
                    pSrc += 4;
                    pKernel += 4;
                }
                if (i < 2)
                {
                    if (i != 0)
                    {
                        sum += *pSrc * *pKernel;
                    }
                }
                else if (i == 2)
                {
                    sum += *pSrc * *pKernel + pSrc[1] * pKernel[1];
                }
                else
                {
                    sum += *pSrc * *pKernel + pSrc[1] * pKernel[1] + pSrc[2] * pKernel[2];
                }
                if (sum != 0)
                {
                    return true;
                }
                src += rowBytes;
                kernel += kernelRowBytes;
            }
            return false;
        }

        /// <summary>
        /// One-pixel dilation. For each interior dst byte that is still 0, checks the 8 neighbours
        /// in src; pSrc is the top-left of the 3 × 3 window. The one-pixel frame is skipped, so the
        /// loops run over w − 2 by h − 2.
        /// </summary>
        private static unsafe void ShrinkEdgeInfRadius1(int w, int h, byte* src, byte* dst)
        {
            int loopX = w - 2;
            int idxN = w + w;
            h -= 2;
            dst += w + 1;
            for (int j = 0; j < h; j++)
            {
                byte* pSrc = src;
                byte* pDst = dst;
                for (int i = 0; i < loopX; i++)
                {
                    if (*pDst == 0)
                    {
                        if (*pSrc + pSrc[2] + pSrc[idxN] + pSrc[idxN + 2] != 0 ||
                            pSrc[1] + pSrc[w] + pSrc[w + 2] + pSrc[idxN + 1] != 0)
                        {
                            *pDst = 1;
                        }
                    }

                    pSrc++;
                    pDst++;
                }
                src += w;
                dst += w;
            }
        }

        /// <summary>
        /// Uses a 5 × 5 window centered two rows and two columns from pSrc. The four corners are
        /// not tested, which matches the disk limit of 6, since a corner's distance² is 8. A
        /// two-pixel frame is skipped.
        /// </summary>
        private static unsafe void ShrinkEdgeInfRadius2(int w, int h, byte* src, byte* dst)
        {
            int loopX = w - 4, rw = w + w, idxN = rw + w, idxN2 = rw + rw;
            h -= 4;
            dst += rw + 2;
            for (int j = 0; j < h; j++)
            {
                byte* pSrc = src;
                byte* pDst = dst;
                for (int i = 0; i < loopX; i++)
                {
                    if (*pDst == 0)
                    {
                        if (pSrc[rw] + pSrc[rw + 1] + pSrc[rw + 3] + pSrc[rw + 4] != 0 ||
                            pSrc[2] + pSrc[w + 2] + pSrc[idxN + 2] + pSrc[idxN2 + 2] != 0 ||
                            pSrc[1] + pSrc[w] + pSrc[w + 1] + pSrc[idxN + 3] + pSrc[idxN + 4] + pSrc[idxN2 + 3] != 0 ||
                            pSrc[3] + pSrc[w + 3] + pSrc[w + 4] + pSrc[idxN] + pSrc[idxN + 1] + pSrc[idxN2 + 1] != 0)
                        {
                            *pDst = 1;
                        }
                    }

                    pSrc++;
                    pDst++;
                }
                src += w;
                dst += w;
            }
        }

        /// <summary>
        /// Uses a 7 × 7 window centered at (3, 3). It tests the center row and column plus a
        /// corner-trimmed patch in each quadrant, equivalent to offsets with j² + i² ≤ 12. For
        /// example, (−3, −1) with 10 is included and (−3, −2) with 13 is not.
        /// </summary>
        private static unsafe void ShrinkEdgeInfRadius3(int w, int h, byte* src, byte* dst)
        {
            int loopX = w - 6, rw = w + w, idxN = rw + w, idxN2 = rw + rw, idxN3 = rw + idxN, idxN4 = idxN2 + rw;
            h -= 6;
            dst += idxN + 3;
            for (int j = 0; j < h; j++)
            {
                byte* pSrc = src;
                byte* pDst = dst;
                for (int i = 0; i < loopX; i++)
                {
                    if (*pDst == 0)
                    {
                        if (pSrc[idxN] + pSrc[idxN + 1] + pSrc[idxN + 2] + pSrc[idxN + 4] + pSrc[idxN + 5] + pSrc[idxN + 6] != 0 ||
                            pSrc[3] + pSrc[w + 3] + pSrc[rw + 3] + pSrc[idxN2 + 3] + pSrc[idxN3 + 3] + pSrc[idxN4 + 3] != 0 ||
                            pSrc[2] + pSrc[w + 1] + pSrc[w + 2] + pSrc[rw] + pSrc[rw + 1] + pSrc[rw + 2] != 0 ||
                            pSrc[idxN2 + 4] + pSrc[idxN2 + 5] + pSrc[idxN2 + 6] + pSrc[idxN3 + 4] + pSrc[idxN3 + 5] + pSrc[idxN4 + 4] != 0 ||
                            pSrc[4] + pSrc[w + 4] + pSrc[w + 5] + pSrc[rw + 4] + pSrc[rw + 5] + pSrc[rw + 6] != 0 ||
                            pSrc[idxN2] + pSrc[idxN2 + 1] + pSrc[idxN2 + 2] + pSrc[idxN3 + 1] + pSrc[idxN3 + 2] + pSrc[idxN4 + 2] != 0)
                        {
                            *pDst = 1;
                        }
                    }

                    pSrc++;
                    pDst++;
                }
                src += w;
                dst += w;
            }
        }

        /// <summary>
        /// Widens 0/1 bytes to floats. It reads rows at stride srcW and writes them back to back,
        /// so the dst row stride equals width.
        /// </summary>
        private static unsafe void MakeBmp2Bytes(int width, int height, int srcW, byte* src, float* dst)
        {
            for (int j = 0; j < height; j++)
            {
                byte* pSrc = src;
                int i = width;
                for (; i >= 4; i -= 4)
                {
                    *dst = *pSrc;
                    dst[1] = pSrc[1];
                    dst[2] = pSrc[2];
                    dst[3] = pSrc[3];

                    pSrc += 4;
                    dst += 4;
                }
                if (i < 2)
                {
                    if (i != 0)
                    {
                        *dst = *pSrc;
                        dst++;
                    }
                }
                else if (i == 2)
                {
                    *dst = *pSrc;
                    dst[1] = pSrc[1];
                    dst += 2;
                }
                else
                {
                    *dst = *pSrc;
                    dst[1] = pSrc[1];
                    dst[2] = pSrc[2];
                    dst += 3;
                }

                src += srcW;
            }
        }

        /// <summary>
        /// Writes 1 − value, turning the shadow-mode map back so that 1 marks the eroded shape.
        /// </summary>
        private static unsafe void MakeBmp2ReversedBytes(int width, int height, int srcW, byte* src, float* dst)
        {
            for (int j = 0; j < height; j++)
            {
                byte* pSrc = src;
                int i = width;
                for (; i >= 4; i -= 4)
                {
                    *dst = 1 - *pSrc;
                    dst[1] = 1 - pSrc[1];
                    dst[2] = 1 - pSrc[2];
                    dst[3] = 1 - pSrc[3];

                    pSrc += 4;
                    dst += 4;
                }
                if (i < 2)
                {
                    if (i != 0)
                    {
                        *dst = 1 - *pSrc;
                        dst++;
                    }
                }
                else if (i == 2)
                {
                    *dst = 1 - *pSrc;
                    dst[1] = 1 - pSrc[1];
                    dst += 2;
                }
                else
                {
                    *dst = 1 - *pSrc;
                    dst[1] = 1 - pSrc[1];
                    dst[2] = 1 - pSrc[2];
                    dst += 3;
                }

                src += srcW;
            }
        }

        /// <summary>
        ///   Reduces the number of significant bits in each pixel using the specified dithering method.
        /// </summary>
        /// <param name="bitsInPixel">
        ///   The number of bits to keep in each pixel.
        /// </param>
        /// <param name="ditheringMethod">
        ///   The dithering method.
        /// </param>
        public unsafe void ShrinkPixelFormat(int bitsInPixel, DitheringMethod ditheringMethod)
        {
            CheckDisposed();

            // Fewer than 1 bit throws. Eight or more bits return without touching the image.
            if (bitsInPixel < 1)
            {
                throw new ArgumentException(Strings.BitsInPixelMustBeGreaterThanZero, nameof(bitsInPixel));
            }
            if (bitsInPixel >= 8)
            {
                return;
            }

            byte* row = this.bits;
            int height = this.pixelHeight;
            int width = this.pixelWidth;
            int twoRows = width + width;

            // Keeps three float rows (current, next and the one after) so Dither.DitherBytes
            // receives the current row plus up to two following rows. Images of one or two rows
            // pass null for the missing ones.
            float[] line0 = new float[width];
            CopyRowToFloats(row, width, line0);
            float[] line1 = null;
            float[] line2 = null;
            if (height > 1)
            {
                line1 = new float[width];
                CopyRowToFloats(row + width, width, line1);
            }
            if (height > 2)
            {
                line2 = new float[width];
                CopyRowToFloats(row + twoRows, width, line2);
            }

            for (int y = 0; y < height; y++)
            {
                Dither.DitherBytes(ditheringMethod, row, bitsInPixel, width, 1, line0, line1, line2);
                row += width;

                // Rotates the rows, refilling the oldest array with the row three ahead when one
                // exists and otherwise setting line2 to null. For height 3, after row 0 line0
                // holds row 1, line1 holds row 2 and line2 is null; after row 1, only line0
                // remains.
                float[] recycled = line0;
                line0 = line1;
                line1 = line2;
                if (y + 3 < height)
                {
                    line2 = recycled;
                    CopyRowToFloats(row + twoRows, width, line2);
                }
                else
                {
                    line2 = null;
                }
            }
        }

        /// <summary>
        /// Converts count bytes to floats, so dst must hold at least count entries. fixed pins the
        /// array for the pointer loop.
        /// </summary>
        private static unsafe void CopyRowToFloats(byte* src, int count, float[] dst)
        {
            fixed (float* pDst0 = dst)
            {
                float* pDst = pDst0;
                for (; count >= 4; count -= 4)
                {
                    *pDst = *src;
                    pDst[1] = src[1];
                    pDst[2] = src[2];
                    pDst[3] = src[3];
                    src += 4;
                    pDst += 4;
                }
                for (; count != 0; count--)
                {
                    *pDst = *src;
                    src++;
                    pDst++;
                }
            }
        }

        /// <summary>
        ///   Inverts all pixel values of the image.
        /// </summary>
        public unsafe void InvertColors()
        {
            CheckDisposed();

            // Inverts all width × height bytes through Dither.InvertColors without changing
            // WhiteIsZero.
            Dither.InvertColors(this.bits, this.pixelWidth * this.pixelHeight);
        }

        /// <summary>
        ///   Creates a new <see cref="GrayscaleBitmap"/> from the specified part of the image.
        /// </summary>
        /// <param name="rect">
        ///   Rectangle of the part to be copied.
        /// </param>
        /// <param name="metadataOnly">
        ///   True if only the size and metadata are to be copied, without pixel data.
        /// </param>
        /// <returns>
        ///   The clipped bitmap.
        /// </returns>
        public unsafe GrayscaleBitmap Clip(Rectangle rect, bool metadataOnly = false)
        {
            CheckDisposed();

            // Uses the same clipping as Clear(int, Rectangle).
            int x = rect.X, y = rect.Y, w = rect.Width, h = rect.Height, pw = this.pixelWidth;

            if (x < 0)
            {
                w += x;
                x = 0;
            }
            if (y < 0)
            {
                h += y;
                y = 0;
            }
            if ((x + w) > pw)
            {
                w = pw - x;
            }
            if ((y + h) > this.pixelHeight)
            {
                h = pixelHeight - y;
            }

            // The new bitmap shares the license and ICC data but not the EXIF profile. A rectangle
            // wholly outside the bitmap leaves w or h at zero or below, and this constructor then
            // throws.
            var bmp = new GrayscaleBitmap(w, h, transparencyMask, whiteIsZero, dpix, dpiy) { _license = _license, _iccData = _iccData };
            if (!metadataOnly)
            {
                // Full-width clips form one contiguous run; because w equals pw here, y × w is the
                // row offset. Narrower clips go row by row, stepping pw in the source and w in the
                // clip. Each call passes the source pointer, destination pointer and byte count to
                // Dither.Arm64OrSse41.
                if (w == pw)
                {
                    Dither.Arm64OrSse41(this.bits + (y * w), bmp.bits, h * w);
                }
                else
                {
                    byte* pSrc = this.bits + (y * pw) + x;
                    byte* pDst = bmp.bits;
                    for (int yy = 0; yy < h; yy++)
                    {
                        Dither.Arm64OrSse41(pSrc, pDst, w);
                        pSrc += pw;
                        pDst += w;
                    }
                }
            }
            return bmp;
        }
    }
}

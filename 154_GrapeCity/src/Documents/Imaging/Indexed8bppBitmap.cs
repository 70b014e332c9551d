/*
 * Holds an image as one byte per pixel in unmanaged memory, where each byte is an index into a
 * 256-entry palette of 16-bit-per-channel colors. Pixels are read and written through the indexer,
 * RowPointer or the raw pointer. ToGcBitmap expands them into 32-bit ARGB pixels of a GcBitmap,
 * choosing the conversion from the Opaque and Premultiplied flags, and the IImage and JPEG members
 * go through that same conversion. CompactPalette rewrites both the palette and the pixel bytes in
 * place. ToGcBitmap, CompactPalette, Clear, Clip and Clone throw ObjectDisposedException after
 * Dispose frees the buffer, while the indexer and pointer accessors do not check.
 */
using System;
using System.Buffers;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging.Localization;
using GrapeCity.Documents.OpenType;
using LicenseManager = GrapeCity.Documents.OpenType.LicenseManager;

namespace GrapeCity.Documents.Imaging
{
    public unsafe class Indexed8bppBitmap : IImage, IDisposable, IJpegEncodable
    {

        #region Linc 関連 (Lic)

        /// <summary>
        /// NoInlining keeps this method as its own frame, so Assembly.GetCallingAssembly below
        /// reports the assembly that called ApplyLicenseKey rather than one this method was inlined
        /// into.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyLicenseKey(string key)
        {
            bool isSpreadRef = LicenseValidator2.IsGrapeCityAssembly(Assembly.GetCallingAssembly(), false);
            LicenseValidator2.ValidateLicense(isSpreadRef, key, true);
            // The license stored here is copied onto the GcBitmap created by ToGcBitmap() and by
            // both IImage.ToGcBitmap overloads that create one, and onto bitmaps returned by Clip
            // and Clone.
            lic = LicenseManager.CreateLicense(key, isSpreadRef);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false), DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsLicensed => LicenseManager.IsLicensed(lic);

        internal LicenseInfo License { get => lic; set => lic = value; }

        #endregion

        /// <summary>
        /// Shared by all instances; each constructor takes the next value with
        /// Interlocked.Increment, so IDs differ across threads and start at 1.
        /// </summary>
        private static int instanceCounter;

        #region フィールド
        /// <summary>
        /// Row-major buffer of pixelWidth * pixelHeight bytes with no row padding, so pixel (x, y)
        /// is at offset pixelWidth * y + x. It is null once disposed, which is what IsDisposed,
        /// IImage.Disposed and ThrowIfDisposed test.
        /// </summary>
        private byte* pData;
        /// <summary>
        /// Indexed directly by pixel bytes, so it must hold at least 256 entries; the reference is
        /// readonly, but CompactPalette changes entries in place and ColorMap exposes the array
        /// itself.
        /// </summary>
        private readonly PaletteEntry[] colors;
        private LicenseInfo lic;
        private Exif.ExifProfile? exifData;
        private byte[]? iccProfileData;
        private readonly int pixelWidth;
        private readonly int pixelHeight;
        private float dpiX;
        private float dpiY;
        private readonly int instanceID;
        private bool opaque;
        private bool premultiplied;
        #endregion

        #region コンストラクタ
        public Indexed8bppBitmap(int pixelWidth, int pixelHeight, bool opaque, bool premultiplied = false, float dpiX = 96, float dpiY = 96)
        {
            if (pixelWidth <= 0 || pixelHeight <= 0)
                throw new Exception(Strings.ZeroImageSize);

            // The product is taken in long so that, for example, 50000 x 50000 = 2,500,000,000 is
            // rejected here instead of overflowing the int size passed to AllocHGlobal.
            long pixelCount = (long)pixelWidth * pixelHeight;
            if (pixelCount > int.MaxValue)
                throw new Exception(string.Format(Strings.TooManyPixels, pixelCount, int.MaxValue, "Indexed8bppBitmap"));

            this.pixelWidth = pixelWidth;
            this.pixelHeight = pixelHeight;
            // AllocHGlobal does not zero the block, so pixel bytes are undefined until written,
            // for example with Clear.
            pData = (byte*)Marshal.AllocHGlobal(pixelWidth * pixelHeight);
            // A new array holds default entries with all four channels zero, so every index starts
            // as fully transparent black.
            colors = new PaletteEntry[256];
            this.opaque = opaque;
            this.premultiplied = premultiplied;
            this.dpiX = dpiX;
            this.dpiY = dpiY;
            instanceID = Interlocked.Increment(ref instanceCounter);
        }

        /// <summary>
        /// Keeps the caller's palette array itself rather than a copy and skips the size checks of
        /// the public constructor, so callers must pass positive sizes and an array of at least 256
        /// entries.
        /// </summary>
        internal Indexed8bppBitmap(PaletteEntry[] colors, int pixelWidth, int pixelHeight, bool opaque, bool premultiplied, float dpiX, float dpiY)
        {
            this.colors = colors;
            this.pixelWidth = pixelWidth;
            this.pixelHeight = pixelHeight;
            pData = (byte*)Marshal.AllocHGlobal(pixelWidth * pixelHeight);
            this.opaque = opaque;
            this.premultiplied = premultiplied;
            this.dpiX = dpiX;
            this.dpiY = dpiY;
            instanceID = Interlocked.Increment(ref instanceCounter);
        }
        #endregion

        #region リソース管理
        /// <summary>
        /// Only the first call frees anything; the finalizer is suppressed only when a buffer was
        /// actually freed, and later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (pData != null)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
        /// <summary>
        /// Frees the unmanaged buffer when Dispose was never called.
        /// </summary>
        ~Indexed8bppBitmap() => Dispose(false);
        /// <summary>
        /// Disposes the object and frees resources for the Garbage Collector.
        /// </summary>
        /// <param name="disposing">If true, the object gets disposed.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Nulling the pointer after freeing makes repeated calls harmless and marks the
            // instance as disposed for every disposal check in this class.
            if (pData != null)
            {
                Marshal.FreeHGlobal((IntPtr)pData);
                pData = null;
            }
        }

        public bool IsDisposed => pData == null;

        private void ThrowIfDisposed()
        {
            if (pData == null)
                throw new ObjectDisposedException("Indexed8bppBitmap");
        }

        bool IImage.Disposed => pData == null;
        int IImage.Width => pixelWidth;
        int IImage.Height => pixelHeight;

        float IImage.HorizontalResolution => dpiX;

        float IImage.VerticalResolution => dpiY;

        /// <summary>
        /// Builds a new GcBitmap that carries this bitmap's license and sets ownerChanged to true;
        /// the Exif profile object is shared rather than cloned, because cloneExif is false.
        /// </summary>
        GcBitmap IImage.ToGcBitmap(out bool ownerChanged)
        {
            ownerChanged = true;
            GcBitmap bitmap = new GcBitmap() { LicenseState = this.lic };
            ToGcBitmap(bitmap, false);
            return bitmap;
        }

        GcBitmap IImage.ToGcBitmap(bool doFlipRotate, out bool ownerChanged)
        {
            ownerChanged = true;
            GcBitmap bitmap = new GcBitmap() { LicenseState = this.lic };
            ToGcBitmap(bitmap, false);
            // The Exif orientation selects the action; when it is None or doFlipRotate is false,
            // the converted bitmap is returned as it is.
            FlipRotateAction action = Exif.ExifProfile.GetRotationAction(ExifProfile);
            if (action == FlipRotateAction.None || !doFlipRotate)
                return bitmap;
            // FlipRotate returns a separate bitmap, so the intermediate one is disposed and only
            // the rotated result reaches the caller.
            GcBitmap bitmap2 = bitmap.FlipRotate(action);
            bitmap.Dispose();
            return bitmap2;
        }

        void IImage.ToGcBitmap(GcBitmap bitmap)
        {
            ToGcBitmap(bitmap, false);
        }

        /// <summary>
        /// Converts through a temporary GcBitmap that is disposed after encoding, so only the
        /// returned stream outlives the call; this temporary gets no license state.
        /// </summary>
        MemoryStream IJpegEncodable.ToStream(int quality)
        {
            var stream = new MemoryStream();
            using (var bitmap = new GcBitmap())
            {
                ToGcBitmap(bitmap, false);
                bitmap.SaveAsJpeg(stream, null, quality);
            }
            // Rewinds the stream so that a reader starts at the first byte of the encoded JPEG
            // rather than at its end.
            stream.Position = 0;
            return stream;
        }
        #endregion

        #region プロパティ
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int InnerID => instanceID;

        public int PixelWidth => pixelWidth;
        public int PixelHeight => pixelHeight;

        /// <summary>
        /// Indicates whether the color format is opaque.
        /// </summary>
        /// <remarks>
        /// A bitmap whose <see cref="Opaque"/> property is false is treated as 32bppArgb format.
        /// A bitmap whose <see cref="Opaque"/> property is true is treated as 32bppRgb format.
        /// </remarks>
        public bool Opaque { get => opaque; set => opaque = value; }
        /// <summary>
        /// Indicates whether the alpha is premultiplied to the color. It is valid when alpha is not opaque, that is <see cref="Opaque"/> == false.
        /// </summary>
        /// <remarks>
        /// A bitmap whose <see cref="Opaque"/> property is false is treated as 32bppArgb or 32bppPArgb format.
        /// The format is 32bppPArgb when <see cref="Premultiplied"/> is true, or 32bppArgb when it is false.
        /// </remarks>
        public bool Premultiplied { get => premultiplied; set => premultiplied = value; }
        /// <summary>
        /// Indicates the Exif metadata of the bitmap.
        /// </summary>
        public Exif.ExifProfile? ExifProfile { get => exifData; set => exifData = value; }
        /// <summary>
        /// Returns the rotation action of the bitmap which determined by <see cref="ExifProfile"/>.
        /// </summary>
        public FlipRotateAction Rotation => Exif.ExifProfile.GetRotationAction(ExifProfile);
        /// <summary>
        /// Indicates the color profile of the bitmap.
        /// </summary>
        public byte[]? IccProfileData { get => iccProfileData; set => iccProfileData = value; }
        /// <summary>
        /// Returns the live palette array, so edits to it change how pixels convert from then on.
        /// </summary>
        public PaletteEntry[] ColorMap => colors;

        /// <summary>
        /// No bounds or disposal check: x must be in [0, PixelWidth) and y in [0, PixelHeight). A
        /// value being set keeps only its low 8 bits, so 300 is stored as 44.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public int this[int x, int y]
        {
            get => pData[pixelWidth * y + x];
            set => pData[pixelWidth * y + x] = (byte)value;
        }

        /// <summary>
        /// Address of the first byte of row y; rows are exactly pixelWidth bytes apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal byte* RowPointer(int y) => pData + (pixelWidth * y);
        #endregion

        #region プロパティ (IImage)
        public float DpiX => dpiX;
        public float DpiY => dpiY;
        /// <summary>
        /// Becomes IntPtr.Zero after Dispose.
        /// </summary>
        public IntPtr RawData => (IntPtr)pData;

        /// <summary>
        /// Returns the pointer to the first pixel of the bitmap.
        /// </summary>
        internal byte* PixelData => pData;
        #endregion

        #region ToGcBitmap
        public GcBitmap ToGcBitmap()
        {
            var bitmap = new GcBitmap() { LicenseState = this.lic };
            ToGcBitmap(bitmap, true);
            return bitmap;
        }

        /// <summary>
        /// Expands the palette indexes into the 32-bit pixels of bmp, which CreateImage sizes to
        /// match this bitmap. cloneExif decides whether bmp gets its own copy of the Exif profile
        /// or shares this instance's object; the ICC array is always shared.
        /// </summary>
        public void ToGcBitmap(GcBitmap bmp, bool cloneExif)
        {
            if (bmp == null)
                throw new ArgumentNullException("bmp");
            ThrowIfDisposed();

            bmp.CreateImage(pixelWidth, pixelHeight, opaque, dpiX, dpiY);
            bmp.ExifProfile = cloneExif ? exifData?.Clone() : exifData;
            bmp.IccProfileData = iccProfileData;
            byte* src = pData;
            uint* dst = bmp.PixelPointer;
            var colors = this.colors;
            int pixelCount = pixelWidth * pixelHeight;
            // Below 512 pixels, each pixel converts its palette entry directly. From 512 pixels
            // up, a 256-entry lookup table is built once, which costs 256 conversions but then
            // needs only one table read per pixel.
            if (pixelCount < 512)
            {
                // Opaque takes precedence, and Premultiplied is consulted only when Opaque is
                // false; the opaque conversion sets alpha to 0xff whatever the palette alpha is.
                if (opaque)
                {
                    // Handles eight pixels per pass and leaves the remainder to the loop below;
                    // for 13 pixels the unrolled loop runs once and the tail loop runs five times.
                    while (pixelCount >= 8)
                    {
                        *dst = colors[*src].ToOpaqueArgb();
                        dst[1] = colors[src[1]].ToOpaqueArgb();
                        dst[2] = colors[src[2]].ToOpaqueArgb();
                        dst[3] = colors[src[3]].ToOpaqueArgb();
                        dst[4] = colors[src[4]].ToOpaqueArgb();
                        dst[5] = colors[src[5]].ToOpaqueArgb();
                        dst[6] = colors[src[6]].ToOpaqueArgb();
                        dst[7] = colors[src[7]].ToOpaqueArgb();

                        src += 8;
                        dst += 8;
                        pixelCount -= 8;
                    }
                    while (pixelCount > 0)
                    {
                        *dst++ = colors[*src++].ToOpaqueArgb();
                        pixelCount--;
                    }
                }
                else if (premultiplied)
                {
                    // Premultiplied palette entries are divided back by their alpha, so the
                    // GcBitmap receives straight ARGB values.
                    while (pixelCount >= 8)
                    {
                        *dst = colors[*src].ToStraightArgb();
                        dst[1] = colors[src[1]].ToStraightArgb();
                        dst[2] = colors[src[2]].ToStraightArgb();
                        dst[3] = colors[src[3]].ToStraightArgb();
                        dst[4] = colors[src[4]].ToStraightArgb();
                        dst[5] = colors[src[5]].ToStraightArgb();
                        dst[6] = colors[src[6]].ToStraightArgb();
                        dst[7] = colors[src[7]].ToStraightArgb();

                        src += 8;
                        dst += 8;
                        pixelCount -= 8;
                    }
                    while (pixelCount > 0)
                    {
                        *dst++ = colors[*src++].ToStraightArgb();
                        pixelCount--;
                    }
                }
                else
                {
                    while (pixelCount >= 8)
                    {
                        *dst = colors[*src].ToArgb();
                        dst[1] = colors[src[1]].ToArgb();
                        dst[2] = colors[src[2]].ToArgb();
                        dst[3] = colors[src[3]].ToArgb();
                        dst[4] = colors[src[4]].ToArgb();
                        dst[5] = colors[src[5]].ToArgb();
                        dst[6] = colors[src[6]].ToArgb();
                        dst[7] = colors[src[7]].ToArgb();

                        src += 8;
                        dst += 8;
                        pixelCount -= 8;
                    }
                    while (pixelCount > 0)
                    {
                        *dst++ = colors[*src++].ToArgb();
                        pixelCount--;
                    }
                }
            }
            else
            {
                // A 256-uint (1 KB) stack table that lives only for this call, filled with the
                // same per-mode conversion as the small-image path.
                var setColors = stackalloc uint[256];
                if (opaque)
                {
                    for (int i = 0; i < 256; i++)
                        setColors[i] = colors[i].ToOpaqueArgb();
                }
                else if (premultiplied)
                {
                    for (int i = 0; i < 256; i++)
                        setColors[i] = colors[i].ToStraightArgb();
                }
                else
                {
                    for (int i = 0; i < 256; i++)
                        setColors[i] = colors[i].ToArgb();
                }
                while (pixelCount >= 8)
                {
                    *dst = setColors[*src];
                    dst[1] = setColors[src[1]];
                    dst[2] = setColors[src[2]];
                    dst[3] = setColors[src[3]];
                    dst[4] = setColors[src[4]];
                    dst[5] = setColors[src[5]];
                    dst[6] = setColors[src[6]];
                    dst[7] = setColors[src[7]];

                    src += 8;
                    dst += 8;
                    pixelCount -= 8;
                }
                while (pixelCount > 0)
                {
                    *dst++ = setColors[*src++];
                    pixelCount--;
                }
            }
        }
        #endregion

        #region CompactPalette
        /// <summary>
        /// Removes unused colors in the palette of the current instance.
        /// </summary>
        /// <remarks>
        /// <para>This method removes duplicated colors and unused colors (which do not exist as the pixel color of the bitmap) in the palette.</para>
        /// <para>The number of colors in the palette is unchanged if all colors are used in the bitmap.</para>
        /// </remarks>
        /// <param name="allowSemitransparency">True to keep semitransparent colors; otherwise each color becomes either fully opaque or fully transparent.</param>
        /// <returns>An array of uint which contains the actually used distinct colors.</returns>
        /// <exception cref="ObjectDisposedException">This bitmap has been disposed.</exception>
        public uint[] CompactPalette(bool allowSemitransparency = false)
        {
            // Works in three phases: it moves used indexes down into unused slots, merges slots
            // whose converted colors are equal, and then applies the resulting remap to the
            // palette and to every pixel byte.
            ThrowIfDisposed();
            // indexes maps each old palette index to its new slot, and reverse maps each new slot
            // back to the old index whose color it holds; both start as the identity.
            byte* indexes = stackalloc byte[256];
            byte* reverse = stackalloc byte[256];
            {
                byte* pi = indexes, pr = reverse;
                for (int i = 0; i < 256; i++)
                    *pi++ = *pr++ = (byte)i;
            }
            int maxIndex = 255;
            int minIndex = 0;
            // Flags which palette indexes occur in at least one pixel.
            var pal = new bool[256];
            bool swapped = false;
            fixed (bool* p = pal)
            {
                byte* pData = this.pData;
                int pixelCount = pixelWidth * pixelHeight;
                for (; pixelCount >= 8; pixelCount -= 8)
                {
                    p[*pData] = true;
                    p[pData[1]] = true;
                    p[pData[2]] = true;
                    p[pData[3]] = true;
                    p[pData[4]] = true;
                    p[pData[5]] = true;
                    p[pData[6]] = true;
                    p[pData[7]] = true;
                    pData += 8;
                }
                while (pixelCount > 0)
                {
                    p[*pData++] = true;
                    pixelCount--;
                }
                // maxIndex ends at the highest index that any pixel uses.
                while (maxIndex >= 0 && !p[maxIndex])
                    maxIndex--;
                // Each unused slot below maxIndex takes the highest remaining used index. With
                // used indexes {0, 3, 5}, slot 1 takes 5 and maxIndex drops to 3, then slot 2
                // takes 3 and maxIndex drops to 2, so slots 0, 1 and 2 hold old indexes 0, 5 and
                // 3.
                while (minIndex <= maxIndex)
                {
                    if (p[minIndex])
                        minIndex++;
                    else
                    {
                        swapped = true;
                        // swap
                        indexes[maxIndex] = (byte)minIndex;
                        reverse[minIndex] = (byte)maxIndex;
                        p[minIndex] = true;
                        maxIndex--;
                        // This search cannot pass below minIndex, because that slot was just
                        // marked as used.
                        while (!p[maxIndex])
                            maxIndex--;
                    }
                }
            }
            pal = null;

            // 重複した色を取り除く
            var pColor = colors;
            // set holds the 32-bit color of each new slot from 0 to maxIndex, and it is also the
            // array that is returned.
            var set = stackalloc uint[maxIndex + 1];
            if (opaque)
            {
                for (int i = 0; i <= maxIndex; i++)
                    set[i] = pColor[reverse[i]].ToOpaqueArgb();
            }
            else if (!allowSemitransparency)
            {
                if (premultiplied)
                {
                    for (int i = 0; i <= maxIndex; i++)
                    {
                        var col = pColor[reverse[i]].ToStraightArgb();
                        // Without semitransparency, an alpha of 128 or more becomes fully opaque
                        // and any lower alpha becomes 0, so all the transparent entries collapse
                        // to one value and can merge below.
                        set[i] = col >= 0x80000000 ? col | 0xff000000 : 0;
                    }
                }
                else
                {
                    for (int i = 0; i <= maxIndex; i++)
                    {
                        var col = pColor[reverse[i]].ToArgb();
                        set[i] = col >= 0x80000000 ? col | 0xff000000 : 0;
                    }
                }
            }
            else
            {
                if (premultiplied)
                {
                    for (int i = 0; i <= maxIndex; i++)
                        set[i] = pColor[reverse[i]].ToStraightArgb();
                }
                else
                {
                    for (int i = 0; i <= maxIndex; i++)
                        set[i] = pColor[reverse[i]].ToArgb();
                }
            }
            // Compares each slot with every lower slot. On a match, the old index is redirected to
            // the earlier slot, the last slot moves into the gap and maxIndex shrinks; mi stays
            // put so that the moved color is checked as well.
            int mi = 1;
            while (mi <= maxIndex)
            {
                int di = -1;
                uint ref_col = set[mi];
                for (int j = 0; j < mi; j++)
                {
                    if (set[j] == ref_col)
                    {
                        di = j;
                        break;
                    }
                }

                if (di >= 0)
                {
                    swapped = true;
                    indexes[reverse[mi]] = (byte)di;
                    // When the duplicate is itself the last slot, there is nothing to move.
                    if (mi < maxIndex)
                    {
                        set[mi] = set[maxIndex];
                        var be = reverse[maxIndex];
                        reverse[mi] = be;
                        indexes[be] = (byte)mi;
                    }
                    --maxIndex;
                }
                else
                {
                    ++mi;
                }
            }
            // index 変更を実施
            if (swapped)
            {
                // Every remap sends an index to a lower one, so copying in ascending order reads
                // each source entry before any later step can overwrite it. Slots above maxIndex
                // keep whatever they held, and no pixel refers to them any more.
                for (int i = 0; i < 256; i++)
                {
                    int j = indexes[i];
                    if (j != i)
                        pColor[j] = pColor[i];
                }
                // Rewrites every pixel byte through indexes, so that pixels refer to the compacted
                // slots.
                byte* pData = this.pData;
                int pixelCount = pixelWidth * pixelHeight;
                for (; pixelCount >= 8; pixelCount -= 8)
                {
                    *pData = indexes[*pData];
                    pData[1] = indexes[pData[1]];
                    pData[2] = indexes[pData[2]];
                    pData[3] = indexes[pData[3]];
                    pData[4] = indexes[pData[4]];
                    pData[5] = indexes[pData[5]];
                    pData[6] = indexes[pData[6]];
                    pData[7] = indexes[pData[7]];
                    pData += 8;
                }
                while (pixelCount > 0)
                {
                    *pData = indexes[*pData];
                    pData++;
                    pixelCount--;
                }
            }

            // One color per remaining slot, in slot order, so the length equals the number of
            // distinct converted colors.
            var result = new uint[maxIndex + 1];
            fixed (uint* p = result)
            {
                PixelOps.CopyUInt32(set, p, maxIndex + 1);
            }
            return result;
        }
        #endregion

        #region SetDpi
        public void SetDpi(float dpi)
        {
            SetDpi(dpi, dpi);
        }

        /// <summary>
        /// No validation is done; the values are reported through DpiX, DpiY and the IImage
        /// resolutions, and are passed on to conversions, clips and clones.
        /// </summary>
        public void SetDpi(float dpiX, float dpiY)
        {
            this.dpiX = dpiX;
            this.dpiY = dpiY;
        }
        #endregion

        #region Clear, Clone, Clip
        /// <summary>
        /// Clear all pixels of the image with the specified value.
        /// </summary>
        /// <param name="value">A byte value to use to clear the pixels of the image.</param>
        public void Clear(int value)
        {
            ThrowIfDisposed();
            // Only the low 8 bits of value are used.
            PixelOps.FillBytes(pData, pixelWidth * pixelHeight, (byte)value);
        }

        /// <summary>
        /// Clears the specified rectangular of the image with the specified value.
        /// </summary>
        /// <param name="value">A byte value to use to clear the pixels of the image.</param>
        /// <param name="rect">A rectangular to clear the pixels.</param>
        public void Clear(int value, Rectangle rect)
        {
            ThrowIfDisposed();
            // The rectangle is clipped to the bitmap, so on a 4 x 4 bitmap (-2, 1, 5, 3) becomes x
            // 0, width 3, rows 1 to 3. An area left with no width or height fills nothing.
            int x = rect.X, y = rect.Y, width = rect.Width, height = rect.Height;
            int w = pixelWidth;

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
            if (y + height > pixelHeight)
                height = pixelHeight - y;
            if (width > 0 && height > 0)
            {
                // A full-width area is one contiguous run of bytes, so a single call fills it.
                if (width == w)
                {
                    PixelOps.FillBytes(pData + (y * w), height * w, (byte)value);
                }
                else
                {
                    var d = pData + (y * w) + x;
                    byte c = (byte)value;
                    for (var j = 0; j < height; j++)
                    {
                        PixelOps.FillBytes(d, width, c);
                        d += w;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a clipped Indexed8bppBitmap instance of the current bitmap.
        /// </summary>
        /// <param name="rect">A System.Drawing.Rectangle that represents the area to clip.</param>
        /// <returns>An Indexed8bppBitmap containing the clipped image.</returns>
        public Indexed8bppBitmap Clip(Rectangle rect)
        {
            ThrowIfDisposed();
            int x = rect.X, y = rect.Y, width = rect.Width, height = rect.Height;
            int w = pixelWidth;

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
            if (y + height > pixelHeight)
                height = pixelHeight - y;

            // Clips rect the same way as Clear but does not skip an empty result, so a zero or
            // negative width or height reaches the constructor, which throws. The copy receives
            // the palette, the license and the ICC array, but no Exif profile.
            var clippedBitmap = new Indexed8bppBitmap(width, height, this.opaque, this.premultiplied, this.dpiX, this.dpiY) { lic = this.lic, iccProfileData = this.iccProfileData };
            Array.Copy(colors, clippedBitmap.colors, 256);
            if (width == w)
            {
                // In this branch width equals the source width, so y * width is the same row
                // offset as y * w.
                PixelOps.CopyBytes(pData + y * width, clippedBitmap.pData, height * width);
            }
            else
            {
                var s = pData + y * w + x;
                var d = clippedBitmap.pData;
                for (var j = 0; j < height; j++)
                {
                    PixelOps.CopyBytes(s, d, width);
                    s += w;
                    d += width;
                }
            }
            return clippedBitmap;
        }

        /// <summary>
        /// Creates a copy of this Indexed8bppBitmap instance.
        /// </summary>
        /// <param name="cloneExif">True if the Exif profile is also cloned.</param>
        public Indexed8bppBitmap Clone(bool cloneExif = false)
        {
            ThrowIfDisposed();
            // Pixels and palette are copied into new storage. The license and ICC array are shared
            // references, and the Exif profile is shared unless cloneExif is true.
            var bmp2 = new Indexed8bppBitmap(pixelWidth, pixelHeight, opaque, premultiplied, dpiX, dpiY);
            PixelOps.CopyBlock(pData, bmp2.pData, pixelWidth * pixelHeight);
            Array.Copy(colors, bmp2.colors, 256);
            bmp2.lic = lic;
            bmp2.ExifProfile = cloneExif ? exifData?.Clone() : this.exifData;
            bmp2.IccProfileData = this.iccProfileData;
            return bmp2;
        }
        #endregion

    }
}

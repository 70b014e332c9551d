/*
 * Turns GDI+ images into byte payloads for a PDF writer and stores each distinct payload once,
 * returning its index in an ordered list of ImageInfo records. Add encodes an image either as raw
 * indexed rows (1, 4 or 8 bit bitmaps under full trust) or as JPEG, may extract a per-pixel alpha
 * soft mask, and then builds a hash string from the data, the mask and, for masks, the palette. If
 * that string was seen before, the earlier index is returned and no record is added. A second map
 * lets callers with a non-negative resource key skip encoding when the key was already added. The
 * writer later reads records back by index, so an index is only meaningful for the instance that
 * returned it.
 */
namespace DataDynamics.JaldaFen.PdfEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;
    using GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender;
    using GrapeCity.QuaveRen.Rendering.Tools;
    using ImageEncoding = GrapeCity.QuaveRen.Export.Image.Unsafe.Section.Imaging.ImageEncoding;

    /// <summary>
    /// Caches images for PDF writer.
    /// </summary>
    internal sealed class PdfImageCache : IDisposable
    {
        /// <summary>
        /// Add compares an image's PixelFormat with this value and, on a match, copies the image
        /// into a new Bitmap before any other step reads it.
        /// </summary>
        internal const int PixelFormat32bppCMYK = 8207;
        #region Private Fields
        /// <summary>
        /// Maps the combined hash string built in Add to the position of the matching record in
        /// _infos; this is what makes identical images share one index.
        /// </summary>
        private IDictionary<string, int> _hashes;
        /// <summary>
        /// Records in insertion order; the position of a record is the index that Add returns and
        /// that the accessors take.
        /// </summary>
        private IList<ImageInfo> _infos;
        private int _resolution;
        /// <summary>
        /// Maps innerResource key to image index
        /// </summary>
        private IDictionary<int, int> _innerKeyToImageIndexMap;
        #endregion
        #region Constructors and Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfImageCache"/> class.
        /// </summary>
        public PdfImageCache()
        {
            this._infos = new List<ImageInfo>();
            this._hashes = new Dictionary<string, int>();
            // Inner resource keys are kept apart from content hashes, so two different keys whose
            // images encode to the same bytes still resolve to one shared index.
            this._innerKeyToImageIndexMap = new Dictionary<int, int>();
        }

        /// <summary>
        /// <see cref="IDisposable.Dispose"/> implementation.
        /// </summary>
        public void Dispose()
        {
            // Only the list and the hash table are cleared; after this, any member that reads
            // them, such as Count, the indexer or Add, cannot be used.
            this._infos = null;
            this._hashes = null;
        }
        #endregion
        #region Public Properties

        /// <summary>
        /// Is Transparency Supported
        /// </summary>
        public bool IsTransparencySupported { get; set; }

        /// <summary>
        /// Is Pdfa1Mode?
        /// </summary>
        public bool IsPdfA1 { get; set; }

        /// <summary>
        /// Get or set image resolution in dots per inch.
        /// </summary>
        public int Resolution
        {
            // In the shown code only zero versus non-zero matters: a non-zero value makes vector
            // and 32bpp ARGB images rasterize at twice their pixel size.
            get { return _resolution; }
            set { _resolution = value; }
        }

        /// <summary>
        /// Typed accessor.
        /// </summary>
        public ImageInfo this[int index]
        {
            // Throws for an index outside 0..Count-1; valid indexes are those returned by Add on
            // this instance.
            get { return _infos[index]; }
        }

        /// <summary>
        /// Gets the number of cached images.
        /// </summary>
        public int Count
        {
            get { return _infos.Count; }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Tries to get record by Inner resource key
        /// </summary>
        /// <param name="innerKey"></param>
        /// <param name="imageIndex"></param>
        /// <returns>true, if record with such inner resource succeeded</returns>
        public bool TryGetImageIndexByInnerKey(int innerKey, out int imageIndex) 
        {
            // Only keys stored by Add(IResourcedImage, int) with a value of zero or more can be
            // found here.
            if (this._innerKeyToImageIndexMap.TryGetValue(innerKey, out imageIndex))
                return true;
            return false;
        }


        /// <summary>
        /// Adds the specified image to the cache.
        /// </summary>
        /// <param name="sourceImage">The source image.</param>
        /// <param name="imageConversionQuality">Quality of the image conversion.</param>
        /// <returns>Added image index.</returns>
        public int Add(Image sourceImage, int imageConversionQuality)
        {
            // Defaults to treating the image as ordinary content, so no bit inversion and no
            // palette text in the hash.
            return Add(sourceImage, imageConversionQuality, false);
        }

        /// <summary>
        /// Adds the specified image to the cache.
        /// </summary>
        public int Add(Image sourceImage, int imageConversionQuality, int resourceKey)
        {
            // Wraps the image and key in a ResourcedImage so the key-aware overload can apply its
            // key lookup.
            var img = new ResourcedImage() { Image = sourceImage, InnerResourceKey = resourceKey};
            return Add(img, imageConversionQuality);
        }

        public int Add(IResourcedImage img, int imageConversionQuality) 
        {
            // A negative key opts out of the key map: the image is still deduplicated by content
            // but the key is not remembered.
            int resourceKey = img.InnerResourceKey;
            if (resourceKey < 0)
                return Add(img.Image, imageConversionQuality);

            // check if the source image was already added
            int imageIndex;
            // A key hit returns the stored index without encoding the image again, even if the
            // image passed now differs from the one first added under that key.
            if (this._innerKeyToImageIndexMap.TryGetValue(resourceKey, out imageIndex))
                return imageIndex;

            // if not, encode it and add it to the map
            imageIndex = Add(img.Image, imageConversionQuality);
            // Recording the index after Add means a failing Add leaves no entry for the key.
            this._innerKeyToImageIndexMap[resourceKey] = imageIndex;
            return imageIndex;
        }

        /// <summary>
        /// Adds the specified image to the cache.
        /// </summary>
        /// <param name="img">The source image.</param>
        /// <param name="imageConversionQuality">Quality of the image conversion.</param>
        /// <param name="isMask">Whether the image is used as a mask.</param>
        /// <returns>Added image index.</returns>
        public int Add(Image img, int imageConversionQuality, bool isMask)
        {

            // The copy replaces img for every later step, including the ImageData snapshot, the
            // encoding and the hash.
            if (img != null && img.PixelFormat == (PixelFormat)PixelFormat32bppCMYK)
            {
                img = new Bitmap(img);
            }

            // ImageData is a struct passed by ref, so the size and format that GetImageAsBytes
            // writes back are visible here; a copy passed by value would lose them.
            ImageData data = new ImageData(img);
            byte[] logicalBits = GetImageAsBytes(img, imageConversionQuality, ref data);
            byte[] softmask = null;
            // The soft mask is taken before hashing, so two images with equal colour data but
            // different transparency get separate records. PDF/A-1 mode skips it.
            if (!IsPdfA1 && IsAlphaSupported(img))
            {
                softmask = GetImageMask(img);
            }

            // Only the raw indexed path leaves the format at 1 bpp; the XOR with 255 flips every
            // bit of every byte, padding bits in the last byte of a row included.
            if (isMask && data.Format == PixelFormat.Format1bppIndexed)
            {
                for (int i = 0; i < logicalBits.Length; ++i)
                {
                    logicalBits[i] = (byte)(logicalBits[i] ^ 255); //inverse
                }
            }

            // The key is built by appending strings: data hash, then soft-mask hash if present,
            // then the palette text for masks, so a mask and a non-mask with the same bits can
            // produce different keys.
            string hash = HashCalculator.ComputeSimpleStringHash(logicalBits);
            if (softmask != null)
            {
                hash += HashCalculator.ComputeSimpleStringHash(softmask);
            }
            if (isMask)
            {
                hash += PdfImageCache.GetPaletteString(img);
            }
            // check if exist
            if (_hashes.ContainsKey(hash))
            {
                return _hashes[hash];
            }

            // add new image
            ImageInfo info = new ImageInfo();
            // IsMask stays false for anything that did not end up as 1 bpp data, even when isMask
            // was requested.
            if (data.Format == PixelFormat.Format1bppIndexed)
            {
                info.IsMask = isMask;
            }
            info.Data = logicalBits;
            info.Size = new SizeF(data.Width, data.Height);
            // JPEG output is recorded as 24 bpp RGB. An indexed bitmap that went through the JPEG
            // path also keeps this value, because its ImageData format was set to 24 bpp RGB
            // there.
            info.PixelFormat = PixelFormat.Format24bppRgb;
            // Under full trust data.Format still holds the indexed format here; without it
            // data.Format is 24 bpp RGB, so the switch falls to default and Palette becomes null.
            if (IsIndexedImage(img))
            {
                info.PixelFormat = data.Format;
                switch (info.PixelFormat)
                {
                    case PixelFormat.Format1bppIndexed:
                        info.Palette = img.Palette;
                        break;
                    case PixelFormat.Format4bppIndexed:
                        info.Palette = img.Palette;
                        break;
                    case PixelFormat.Format8bppIndexed:
                        info.Palette = img.Palette;
                        break;
                    default:
                        info.Palette = null;
                        break;
                }
            }

            _infos.Add(info);
            // The new record is a fresh reference, so IndexOf finds it at the last position, Count
            // - 1.
            int index = _infos.IndexOf(info);
            _hashes[hash] = index;

            // The soft mask is attached only to a newly added record, and its size is the source
            // pixel size, which can differ from Size when the JPEG path doubled the image.
            if (!IsPdfA1 && IsAlphaSupported(img))
            {
                info.SoftMask = softmask;
                info.SoftMaskSize = new Size(img.Width, img.Height);
            }

            return index;
        }

        /// <summary />
        private static bool IsIndexedImage(Image img)
        {
            // Callers reach this only with a non-null image, except that null passed to Add fails
            // earlier, when ImageData reads its properties.
            if (img == null)
            {
                throw new ArgumentNullException("img");
            }

            // Requires both an indexed format and a Bitmap instance, because the raw path calls
            // Bitmap.LockBits.
            return
                (img.PixelFormat == PixelFormat.Format1bppIndexed
                 || img.PixelFormat == PixelFormat.Format4bppIndexed
                 || img.PixelFormat == PixelFormat.Format8bppIndexed) && img is Bitmap;
        }

        /// <summary />
        private static byte[] GetBitsFromIndexedImage(Image img, out int bitmapStride)
        {
            if (img == null)
            {
                throw new ArgumentNullException("img");
            }
            if (!IsIndexedImage(img))
            {
                throw new ArgumentException("img");
            }

            Bitmap srcBitmap = (Bitmap)img;
            // The bits are locked in the image's own indexed format, so the copied bytes are the
            // palette indexes as stored, not converted colours.
            BitmapData srcBitmapData = srcBitmap.LockBits(
                new Rectangle(0, 0, img.Width, img.Height),
                ImageLockMode.ReadWrite, img.PixelFormat);
            IntPtr srcBitmapScan0 = srcBitmapData.Scan0;

            // Height times Stride includes the padding at the end of each row; GetImageAsBytes
            // strips it using the returned stride.
            byte[] bits = new byte[srcBitmapData.Height * srcBitmapData.Stride];
            Marshal.Copy(srcBitmapScan0, bits, 0, srcBitmapData.Height * srcBitmapData.Stride);

            // The bytes were already copied to managed memory, so the bitmap is unlocked before
            // they are returned.
            srcBitmap.UnlockBits(srcBitmapData);

            bitmapStride = srcBitmapData.Stride;
            return bits;
        }

        /// <summary />
        private byte[] GetImageAsBytes(Image img, int imageConversionQuality, ref ImageData data)
        {
            if (img == null)
            {
                throw new ArgumentNullException("img");
            }

            // Both branches write into this stream, and its contents become the record's Data.
            using (MemoryStream ms = new MemoryStream())
            {
                // Only use Bitmap.LockBits for full trust because of special permission LockBits demands 
                if (IsIndexedImage(img) && GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender.SafeGraphics.IsFullTrust)
                {
                    #region 1, 4 or 8 bit indexed image

                    int bitmapStride;
                    byte[] bits = GetBitsFromIndexedImage(img, out bitmapStride);
                    // Despite the name this is the number of bytes of pixel data per row. Example:
                    // 4bpp, width 10 gives ceil(4 / 8 * 10) = 5; 1bpp, width 10 gives ceil(1.25) =
                    // 2.
                    int bitsPerStride =
                        (int)
                        Math.Ceiling((double)BitsPerSampleFromPixelFormat(img.PixelFormat) / 8 * img.Width);
                    // Continuing the 4bpp example, a row stride of 8 leaves diff = 3 padding bytes
                    // per row.
                    int diff = bitmapStride - bitsPerStride;
                    // Strip the row padding of the bitmap data.
                    if (diff != 0)
                    {
                        for (int i = 0; i < img.Height; i++)
                        {
                            // Row i starts at i * Stride in the locked bytes, and only its first
                            // bitsPerStride bytes are written, giving tightly packed rows.
                            ms.Write(bits, i * (bitsPerStride + diff), bitsPerStride);
                        }
                    }
                    else
                    {
                        ms.Write(bits, 0, bits.Length);
                    }

                    #endregion
                }
                else
                {
                    try
                    {
                        // EMF, WMF, 8bpp indexed (when the raw path was not taken) and 32bpp ARGB
                        // images are redrawn onto a new bitmap before encoding; everything else is
                        // encoded directly.
                        if (img.RawFormat.Guid.CompareTo(ImageFormat.Emf.Guid) == 0 || img.RawFormat.Guid.CompareTo(ImageFormat.Wmf.Guid) == 0
                            || img.PixelFormat == PixelFormat.Format8bppIndexed || img.PixelFormat == PixelFormat.Format32bppArgb)
                        {
                            #region Rasterize Vector formats to JPG for high quality
                            Bitmap bmp;
                            // With Resolution zero, or for 8bpp indexed images, the target is a
                            // copy at the same size; otherwise a 24bpp RGB bitmap twice as wide
                            // and twice as high is drawn into.
                            if (this.Resolution == 0 || img.PixelFormat == PixelFormat.Format8bppIndexed)
                                bmp = new Bitmap(img);
                            else
                            {
                                float scaleCoef = 2f;
                                // Example: a 100 x 50 source gives a 200 x 100 target, and those
                                // are the sizes written to data below.
                                bmp = new Bitmap((int)(scaleCoef * img.Width), (int)(scaleCoef * img.Height), PixelFormat.Format24bppRgb);
                            }


                            int width = bmp.Width;
                            int height = bmp.Height;
                            using (Graphics g = Graphics.FromImage(bmp))
                            {
                                if (img.PixelFormat == PixelFormat.Format8bppIndexed)
                                    g.CompositingQuality = CompositingQuality.HighQuality;

                                if (IsAlphaSupported(img) && !IsPdfA1)
                                {
                                    var mx = new ColorMatrix();
                                    // Scaling alpha by 255 pushes any alpha above zero to full
                                    // opacity after clamping, so only fully transparent pixels let
                                    // the white fill show; partial transparency is left to the
                                    // soft mask.
                                    mx.Matrix33 = 255;
                                    var attrib = new ImageAttributes();
                                    attrib.SetColorMatrix(mx, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                                    // The white fill comes first, so transparent areas encode as
                                    // white in the JPEG, which has no alpha.
                                    g.FillRectangle(Brushes.White, 0, 0, width, height);
                                    g.DrawImage(img, new Rectangle(0, 0, width, height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, attrib);
                                }
                                else
                                {
                                    g.FillRectangle(Brushes.White, 0, 0, width, height);
                                    // Drawing into the full target rectangle stretches the source
                                    // to it, which is what gives the doubled resolution.
                                    g.DrawImage(img, 0, 0, width, height);
                                }
                            }
                            ImageCodecInfo icf = ImageEncoding.GetImageCodecInfo("image/jpeg");
                            EncoderParameters ep = new EncoderParameters(1);
                            // The quality argument is passed through unchanged to the JPEG
                            // encoder.
                            ep.Param[0] = ImageEncoding.CreateEncoderParamQuality(imageConversionQuality);

                            bmp.Save(ms, icf, ep);
                            // Size in the record then reflects the rasterized bitmap, not the
                            // source.
                            data.Width = bmp.Width;
                            data.Height = bmp.Height;
                            data.Format = PixelFormat.Format24bppRgb;

                            bmp.Dispose();
                            #endregion
                        }
                        else
                        {
                            #region Other image formats

                            ImageCodecInfo icf = ImageEncoding.GetImageCodecInfo("image/jpeg");
                            EncoderParameters ep = new EncoderParameters(1);
                            ep.Param[0] = ImageEncoding.CreateEncoderParamQuality(imageConversionQuality);
                            // On this path data keeps the source width and height, because the
                            // image is encoded without being redrawn.
                            img.Save(ms, icf, ep);
                            #endregion
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure in the quality-controlled path falls back to a plain JPEG
                        // save with default encoder settings; an exception from this save reaches
                        // the caller.
                        img.Save(ms, ImageFormat.Jpeg);
                    }
                    // Every non-raw result is JPEG, so the format is reset to 24 bpp RGB whatever
                    // branch ran.
                    data.Format = PixelFormat.Format24bppRgb;
                }

                return ms.ToArray();
            }
        }


        /// <summary />
        private static string GetPaletteString(ColorPalette pal)
        {
            // Null and empty palettes both add nothing to the hash key.
            if (pal == null)
            {
                return string.Empty;
            }
            if (pal.Entries.Length <= 0)
            {
                return string.Empty;
            }

            Color black = Color.FromArgb(0, 0, 0);
            // The text starts with the palette flags and then appends the ARGB integer of each
            // entry that is not opaque black. Example: flags 0 and entries {black, white} give "0"
            // + "-1" = "0-1".
            string paletteString = pal.Flags.ToString(CultureInfo.InvariantCulture);
            foreach (Color color in pal.Entries)
            {
                // Skipping black entries means palettes that differ only in their black entries
                // yield the same text.
                if (color != black)
                {
                    paletteString += color.ToArgb().ToString(CultureInfo.InvariantCulture);
                }
            }
            return paletteString;
        }

        /// <summary />
        private static string GetPaletteString(Image image)
        {
            if (image == null)
            {
                return string.Empty;
            }
            // Any exception while reading the palette is treated like having no palette.
            try
            {
                return GetPaletteString(image.Palette);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary />
        private static bool HasAlphaChannel(Color color)
        {
            // Any value below 255 counts, so even nearly opaque entries mark a palette as having
            // alpha.
            return color.A < 255;
        }

        /// <summary />
        private static bool IsAlphaSupported(Image image)
        {
            // The five ARGB and PARGB formats always count as carrying alpha; for any other format
            // the answer depends on whether some palette entry is not fully opaque.
            switch (image.PixelFormat)
            {
                case PixelFormat.Format16bppArgb1555:
                case PixelFormat.Format32bppPArgb:
                case PixelFormat.Format64bppPArgb:
                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format64bppArgb:
                    return true;
                default:
                    return Array.Exists(image.Palette.Entries, HasAlphaChannel);
            }
        }

        /// <summary>
        /// Get transparency layer
        /// </summary>
        /// <param name="img"></param>
        /// <returns>One alpha byte per pixel, or null if the image has no alpha.</returns>
        internal static byte[] GetImageMask(Image img)
        {
            if (img == null)
                throw new ArgumentNullException("image");

            // Images without alpha produce no mask, which is what Add relies on to leave SoftMask
            // null.
            if (!IsAlphaSupported(img))
                return null;

            int height = img.Height;
            int width = img.Width;
            using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                ColorMatrix mx = new ColorMatrix();
                // A factor of 1 leaves alpha as it is, so the mask holds the original transparency
                // values.
                mx.Matrix33 = 1;
                ImageAttributes attrib = new ImageAttributes();
                attrib.SetColorMatrix(mx);
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.DrawImage(img, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel, attrib);

                using (MemoryStream ms = new MemoryStream())
                {
                    // Saving as BMP gives a byte layout of 4 bytes per pixel in blue, green, red,
                    // alpha order, and because width * 4 is always a multiple of 4 the rows have
                    // no padding.
                    bitmap.Save(ms, ImageFormat.Bmp);
                    byte[] bgraBits = ms.GetBuffer();
                    byte[] monoBits = new byte[height * width];

                    // BMP bitmaps are stored upside-down
                    int index1 = 0;
                    for (int i = height - 1; i >= 0; i--)
                    {
                        // Each source row starts 54 bytes into the saved stream plus i rows of
                        // width * 4 bytes. Example: width 3, height 2: i = 1 starts at 66 and
                        // fills output row 0.
                        int idx = i * (width * 4) + 54;
                        for (int j = 0; j < width; j++)
                        {
                            // Offset 3 within the 4 bytes of a pixel is its alpha byte.
                            int pos = idx + j * 4 + 3;
                            byte alpha = bgraBits[pos];
                            // The result is one alpha byte per pixel, top row first, left to
                            // right, width * height bytes in all.
                            monoBits[index1 * width + j] = alpha;
                        }
                        index1++;
                    }
                    return monoBits;
                }
            }
        }

        /// <summary>
        /// Returs the number of bits for each data sample in the specified pixel format.
        /// </summary>
        /// <param name="pixelFormat"></param>
        /// <returns></returns>
        public static int BitsPerSampleFromPixelFormat(PixelFormat pixelFormat)
        {
            // In the shown code this is only called for indexed formats, to size packed rows;
            // formats not listed, and the listed flag values, throw.
            switch (pixelFormat)
            {
                case PixelFormat.Format16bppRgb555:
                case PixelFormat.Format16bppRgb565:
                case PixelFormat.Format16bppArgb1555:
                case PixelFormat.Format16bppGrayScale:
                    return 16;
                case PixelFormat.Format1bppIndexed:
                    return 1;
                case PixelFormat.Format24bppRgb:
                    return 24;
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppPArgb:
                case PixelFormat.Format32bppArgb:
                    return 32;
                case PixelFormat.Format48bppRgb:
                    return 48;
                case PixelFormat.Format4bppIndexed:
                    return 4;
                case PixelFormat.Format64bppPArgb:
                case PixelFormat.Format64bppArgb:
                    return 64;
                case PixelFormat.Format8bppIndexed:
                    return 8;
                case PixelFormat.Undefined:
                case PixelFormat.Max:
                case PixelFormat.Indexed:
                case PixelFormat.Gdi:
                case PixelFormat.Alpha:
                case PixelFormat.PAlpha:
                case PixelFormat.Extended:
                case PixelFormat.Canonical:
                default:
                    throw new ArgumentException("Invalid PixelFormat");
            }
        }

        #region Convenience Accessors
        public byte[] GetImageData(int imageIndex)
        {
            // Data is either packed indexed rows or JPEG bytes, depending on PixelFormat; the
            // accessors do no bounds check beyond the list's own.
            return this._infos[imageIndex].Data;
        }

        public SizeF GetImageSize(int imageIndex)
        {
            return this._infos[imageIndex].Size;
        }

        public PixelFormat GetPixelFormat(int imageIndex)
        {
            return this._infos[imageIndex].PixelFormat;
        }

        public bool IsMask(int imageIndex)
        {
            return this._infos[imageIndex].IsMask;
        }

        public ColorPalette Palette(int imageIndex)
        {
            return this._infos[imageIndex].Palette;
        }

        public bool ContainsPalette(int imageIndex)
        {
            // A palette is set only for indexed bitmaps taken through the raw path.
            return this._infos[imageIndex].Palette != null;
        }
        #endregion

        /// <summary>
        /// Determines whether the palette holds exactly black and white.
        /// </summary>
        public static bool IsMonoPalette(ColorPalette pal)
        {
            if (pal == null)
            {
                return false;
            }
            // Exactly two entries are required, so a 1bpp palette with any other count is not
            // treated as black and white.
            if (pal.Entries.Length != 2)
            {
                return false;
            }

            // Both colours are opaque with alpha 255, so a transparent black or white entry does
            // not match.
            bool hasBlack = Array.IndexOf(pal.Entries, Color.FromArgb(0, 0, 0)) >= 0;
            bool hasWhite = Array.IndexOf(pal.Entries, Color.FromArgb(255, 255, 255)) >= 0;
            return hasBlack & hasWhite;
        }
        #endregion
        #region Nested Classes
        /// <summary>
        /// ImageInfo structure.
        /// </summary>
        public class ImageInfo
        {
            #region Public Fields
            /// <summary>
            /// Data is raw rows for indexed formats and JPEG bytes otherwise; SoftMask, when set,
            /// has one alpha byte per pixel of SoftMaskSize.
            /// </summary>
            public byte[] Data;
            public SizeF Size;
            public PixelFormat PixelFormat;
            public ColorPalette Palette;
            public bool IsMask;
            public byte[] SoftMask;
            public Size SoftMaskSize;
            #endregion
            #region Public Properties

            public bool IsIndexed
            {
                get
                {
                    switch (PixelFormat)
                    {
                        case PixelFormat.Format1bppIndexed:
                        case PixelFormat.Format4bppIndexed:
                        case PixelFormat.Format8bppIndexed:
                            return true;
                        default:
                            return false;
                    }
                }
            }

            public bool HasPalete
            {
                // A 1 bpp mask is indexed but is not counted as carrying a palette.
                get { return IsIndexed && !IsMask; }
            }

            public bool IsMonochrome
            {
                get { return IsMonoPalette(Palette); }
            }

            public int ObjectCount
            {
                get
                {
                    // Example: an 8bpp indexed image with a soft mask counts 1 + 1 + 1 = 3
                    // objects; a JPEG image without alpha counts 1.
                    int n = 1;

                    // image object
                    if (SoftMask != null)
                        n++; // soft mask (alpha) object
                    if (HasPalete)
                        n++; // paletted resource object

                    return n;
                }
            }
            #endregion
        }

        /// <summary>
        /// Carries the source size and format into GetImageAsBytes, which overwrites them when it
        /// rasterizes or encodes to JPEG.
        /// </summary>
        private struct ImageData
        {
            #region Private Fields
            private PixelFormat _format;
            private int _height;
            private int _width;
            #endregion
            #region Public Constructors and Destructor
            public ImageData(Image img)
            {
                _format = img.PixelFormat;
                _height = img.Height;
                _width = img.Width;
            }
            #endregion
            #region Public Properties
            public PixelFormat Format
            {
                get { return _format; }
                set { _format = value; }
            }

            public int Height
            {
                get { return _height; }
                set { _height = value; }
            }

            public int Width
            {
                get { return _width; }
                set { _width = value; }
            }
            #endregion
        }
        /// <summary>
        /// Lets the Add overload that takes an Image and an int key reuse the key-aware path
        /// without a caller-supplied type.
        /// </summary>
        private class ResourcedImage : IResourcedImage
        {
            public Image Image { get; set; }
            public int InnerResourceKey { get; set; }
        }
        #endregion
    }
}

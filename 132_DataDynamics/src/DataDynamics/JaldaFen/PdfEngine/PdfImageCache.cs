/*
 * Stores each image once as PDF-ready bytes and hands out integer indexes for later writing. Add
 * normalizes the image and converts it either to raw indexed pixel rows or to JPEG bytes. It may
 * also extract an 8-bit alpha soft mask, then keys the result by a content hash, so an identical
 * image gets back the earlier index. A second map ties caller-supplied resource keys to those
 * indexes, so a repeated resource skips conversion entirely. IsPdfA1 and Resolution, set before
 * adding, change how images are converted; the per-index getters and ImageInfo expose the stored
 * results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.IO;
using System.Drawing.Imaging;
using System.Globalization;

using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Export.Pdf.Section;

namespace DataDynamics.JaldaFen.PdfEngine
{
    /// <summary>
    /// A cache of images accessible by index, ensures exactly one copy of each image is saved to the document.
    /// </summary>
    internal sealed class PdfImageCache : IDisposable
    {
        /// <summary>
        /// Numeric value of the CMYK pixel format; Add compares against it by casting PixelFormat
        /// to int.
        /// </summary>
        internal const int PixelFormat32bppCMYK = 8207; //System.Drawing.Imaging.PixelFormat.Format32bppCMYK

        /// <summary>
        /// Content hash (pixel bytes, plus alpha mask and palette where used) mapped to the image's
        /// index in _infos.
        /// </summary>
        private IDictionary<string, int> _hashes;
        /// <summary>
        /// Converted images, in the order they were first added; a position here is the index
        /// callers receive.
        /// </summary>
        private IList<ImageInfo> _infos;
        private int _resolution;
        /// <summary>
        /// Maps report internal image keys to PdfCache indexes
        /// </summary>
        IDictionary<int, int> _innerKeyToImageIndexMap;

        #region Init & Dispose
        public PdfImageCache()
        {
            _infos = new List<ImageInfo>();
            _hashes = new Dictionary<string, int>();
            _innerKeyToImageIndexMap = new Dictionary<int, int>();
        }

        public void Dispose()
        {
            _infos = null;
            _hashes = null;
        }
        #endregion

        #region Properties

        public bool IsTransparencySupported { get; set; }
        public bool IsPdfA1 { get; set; }

        /// <summary>
        /// Only checked for zero: a non-zero value makes non-indexed EMF, WMF and 32bppArgb images
        /// render onto a bitmap twice their size.
        /// </summary>
        public int Resolution { get { return _resolution; } set { _resolution = value; } }
        #endregion

        /// <summary>
		/// Returns an ImageInfo object
		/// </summary>
		/// <param name="index">the image index</param>
		/// <returns>ImageInfo</returns>
        public ImageInfo this[int index]
        {
            get
            {
                return _infos[index];
            }
        }

        /// <summary>
		/// Returns how many images we got in the cache
		/// </summary>
        public int Count
        {
            get
            {
                return _infos.Count;
            }
        }

        /// <summary>
        /// Finds an index only for keys that went through Add(IResourcedImage, int) with a
        /// non-negative key.
        /// </summary>
        public bool TryGetImageIndexByInnerKey(int innerKey, out int imageIndex)
        {
            if (_innerKeyToImageIndexMap.TryGetValue(innerKey, out imageIndex))
                return true;
            return false;
        }

        /// <summary>
        /// Adds an Image to the Hash for later use
        /// </summary>
        /// <param name="sourceImage">a System.Drawing.Image object</param>
        /// <returns>the image index</returns>
        public int Add(Image sourceImage, int imageConversionQuality)
        {
            return Add(sourceImage, imageConversionQuality, false);
        }

        /// <summary>
        /// Wraps the image and key so the keyed overload can reuse an index already recorded for
        /// the key.
        /// </summary>
        public int Add(Image sourceImage, int imageConversionQuality, int resourceKey)
        {
            var img = new ResourcedImage
            {
                Image = sourceImage, 
                InnerResourceKey = resourceKey 
            };
            return Add(img, imageConversionQuality);
        }

        /// <summary>
        /// Adds an Image to the Hash for later use
        /// </summary>
        /// <param name="img">an image object</param>
        /// <returns>the image index</returns>
        public int Add(IResourcedImage img, int imageConversionQuality)
        {
            var innerKey = img.InnerResourceKey;
            // A negative key means no resource identity, so only the content-hash deduplication
            // applies.
            if (innerKey < 0)
            {
                return Add(img.Image, imageConversionQuality);
            }

            int imageIndex;
            // A known key returns at once, without converting or hashing the image again.
            if (_innerKeyToImageIndexMap.TryGetValue(innerKey, out imageIndex))
                return imageIndex;

            // Content deduplication still runs underneath, so two different keys can end up on the
            // same index.
            imageIndex = Add(img.Image, imageConversionQuality);

            _innerKeyToImageIndexMap[innerKey] = imageIndex;
            return imageIndex;
        }
        /// <summary>
		/// Adds an Image to the Hash for later use
		/// </summary>
		/// <param name="img">an image object</param>
		/// <returns>the image index</returns>
        public int Add(Image img, int imageConversionQuality, bool isMask)
        {
            Image sourceImage = img;
            if (img != null)
            {
                // CMYK images are copied into a new Bitmap, and all later steps work on that copy.
                if ((int)img.PixelFormat == PixelFormat32bppCMYK)
                {
                    sourceImage = new System.Drawing.Bitmap(img);
                }
            }
            // Starts with the source's format and size; GetImageAsBytes overwrites these when it
            // produces JPEG data.
            ImageData id = new ImageData(sourceImage);
            byte[] imageBytes = GetImageAsBytes(sourceImage, imageConversionQuality, ref id);
            byte[] alphaMask = null;
            // Under PDF/A-1 no alpha mask is built, so transparency is dropped.
            if (!IsPdfA1 && IsAlphaSupported(sourceImage))
            {
                alphaMask = GetImageMask(sourceImage);
            }

            // Flipping every bit of a 1bpp mask inverts it, e.g. byte 0b10110000 becomes
            // 0b01001111. This happens before hashing, so the hash covers the inverted bytes.
            if (isMask && id.Format == PixelFormat.Format1bppIndexed)
            {
                for (int i = 0; i < imageBytes.Length; i++)
                    imageBytes[i] = (byte)(imageBytes[i] ^ 0xff);
            }

            // The string hashes are concatenated, so images with equal pixels but different alpha
            // masks get different keys.
            var hash = HashCalculator.ComputeSimpleStringHash(imageBytes);
            if (alphaMask != null)
            {
                hash += HashCalculator.ComputeSimpleStringHash(alphaMask);
            }

            // For masks, the palette goes into the key as well.
            if (isMask)
            {
                hash += GetPaletteString(sourceImage);
            }

            // A duplicate returns the existing index; the new bytes and mask are discarded.
            if (_hashes.ContainsKey(hash)) return _hashes[hash];

            ImageInfo info = new ImageInfo();               
            if (id.Format == PixelFormat.Format1bppIndexed)
            {
                info.IsMask = isMask;
            }
            info.Data = imageBytes;
            info.Size = new SizeF(id.Width, id.Height);
            // This is the default for JPEG output. It is replaced below only for indexed bitmaps.
            info.PixelFormat = PixelFormat.Format24bppRgb;
            if (IsIndexedImage(sourceImage))
            {
                // id.Format stays indexed only when the raw-pixel path ran. After JPEG conversion
                // it is 24bppRgb, which reaches the default case and leaves the palette null.
                info.PixelFormat = id.Format;
                switch (info.PixelFormat)
                {
                    case PixelFormat.Format1bppIndexed:
                    case PixelFormat.Format4bppIndexed:
                    case PixelFormat.Format8bppIndexed:
                        {
                            info.Palette = sourceImage.Palette;
                            break;
                        }
                    default:
                        {
                            info.Palette = null;
                            break;
                        }
                }
            }
            _infos.Add(info);
            // info is a new reference, so IndexOf finds it at Count - 1.
            int index = _infos.IndexOf(info);
            _hashes[hash] = index;

            // The mask was computed before hashing; it is stored here with the source's pixel
            // size, which can differ from Size when the image was scaled up.
            if (!IsPdfA1 && IsAlphaSupported(sourceImage))
            {
                info.SoftMask = alphaMask;
                info.SoftMaskSize = new Size(sourceImage.Width, sourceImage.Height);
            }
            return index;
        }

        private static bool IsIndexedImage(Image img)
        {
            if (img == null)
                throw new ArgumentNullException("img");
            // Needs both an indexed format and a Bitmap instance; an indexed non-Bitmap image
            // counts as not indexed.
            return ((img.PixelFormat == PixelFormat.Format1bppIndexed) || (img.PixelFormat == PixelFormat.Format4bppIndexed) || (img.PixelFormat == PixelFormat.Format8bppIndexed)) && ((img as Bitmap) != null);
        }

        private static byte[] GetBitsFromIndexedImage(Image img, out int bitmapStride)
        {
            if (img == null)
                throw new ArgumentNullException("img");
            if (!IsIndexedImage(img))
                throw new ArgumentException("img");
            Bitmap bitmap = (Bitmap)img;
            // Locks in the image's own format, so the copied bytes are the packed palette indexes.
            BitmapData imageData = bitmap.LockBits(new Rectangle(0, 0, img.Width, img.Height),
                ImageLockMode.ReadWrite, img.PixelFormat);

            IntPtr dataPointer = imageData.Scan0;
            // Copies Height × Stride bytes, so each row keeps the padding that LockBits adds.
            byte[] imageBytes = new byte[imageData.Height * imageData.Stride];

            Marshal.Copy(dataPointer, imageBytes, 0, imageData.Height * imageData.Stride);
            bitmap.UnlockBits(imageData);
            // The stride is returned so callers can strip the padding from each row.
            bitmapStride = imageData.Stride;
            return imageBytes;
        }

        /// <summary>
        /// Returns raw packed rows for indexed bitmaps when SafeGraphics.IsFullTrust reports true,
        /// and JPEG bytes otherwise. On the JPEG path it sets data.Format to 24bppRgb, and also
        /// sets the size when the image is redrawn.
        /// </summary>
        private byte[] GetImageAsBytes(Image img, int imageConversionQuality, ref ImageData data)
        {
            if (img == null) throw new ArgumentNullException("img");
            using (var ms = new MemoryStream())
            {
                if (IsIndexedImage(img) && GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender.SafeGraphics.IsFullTrust)
                {
                    int bitmapStride;
                    byte[] imageBytes = GetBitsFromIndexedImage(img, out bitmapStride);
                    

                    // Bytes a row needs without padding. For example, 4bpp at width 5 gives
                    // ceil(0.5 × 5) = 3 bytes; with a stride of 4, offset is 1.
                    int expectedWidthBytes = (int)(Math.Ceiling(BitsPerSampleFromPixelFormat(img.PixelFormat) / 8.0 * img.Width));
                    int offset = bitmapStride - expectedWidthBytes;

                    if (offset != 0)
                    {
                        // Writes only the first expectedWidthBytes of each stride-long row, so the
                        // output rows are tightly packed.
                        for (int i = 0; i < img.Height; i++)
                        {
                            ms.Write(imageBytes, i * (expectedWidthBytes + offset), expectedWidthBytes);
                        }
                    }
                    else
                    ms.Write(imageBytes, 0, imageBytes.Length);
                }
                else
                {
                    try
                    {
                        // Metafiles, 8bpp and 32bppArgb images are redrawn onto an opaque bitmap
                        // before JPEG encoding; other formats are encoded as they are.
                        if (img.RawFormat.Guid.CompareTo(ImageFormat.Emf.Guid) == 0 || img.RawFormat.Guid.CompareTo(ImageFormat.Wmf.Guid) == 0 || img.PixelFormat == PixelFormat.Format8bppIndexed || img.PixelFormat == PixelFormat.Format32bppArgb)
                        {
                            Bitmap bitmap;
                            // For example, a 100×50 metafile with a non-zero Resolution becomes a
                            // 200×100 24bppRgb bitmap, and those dimensions go into the stored
                            // size.
                            if (this.Resolution != 0 && img.PixelFormat != PixelFormat.Format8bppIndexed)
                            {
                                float scale = 2;
                                bitmap = new Bitmap((int)(scale * img.Width), (int)(scale * img.Height), PixelFormat.Format24bppRgb);
                            }
                            else
                            {
                                bitmap = new Bitmap(img);
                            }
                            int w = bitmap.Width, h = bitmap.Height;

                            using (var g = Graphics.FromImage(bitmap))
                            {
                                if (img.PixelFormat == PixelFormat.Format8bppIndexed)
                                {
                                    g.CompositingQuality = CompositingQuality.HighQuality;
                                }
                                // Alpha is multiplied by 255, so any pixel that is not fully
                                // transparent draws fully opaque over the white fill. The
                                // transparency itself goes into the separate soft mask.
                                if (IsAlphaSupported(img) && !IsPdfA1)
                                {
                                    ColorMatrix cm = new ColorMatrix();
                                    cm.Matrix33 = 255f;
                                    ImageAttributes attributes = new ImageAttributes();
                                    attributes.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                                    // The white fill is what shows through where the source is
                                    // fully transparent.
                                    g.FillRectangle(Brushes.White, 0, 0, w, h);
                                    g.DrawImage(img, new Rectangle(0, 0, w, h), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, attributes);
                                }
                                else
                                {
                                    g.FillRectangle(Brushes.White, 0, 0, w, h);
                                    g.DrawImage(img, 0, 0, w, h);
                                }
                            }
                            ImageCodecInfo jpgEncoder = ImageEncoding.GetImageCodecInfo("image/jpeg");
                            System.Drawing.Imaging.EncoderParameters myEncoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
                            // The quality argument is passed to the JPEG encoder unchanged.
                            myEncoderParameters.Param[0] = ImageEncoding.CreateEncoderParamQuality(imageConversionQuality);
                            bitmap.Save(ms, jpgEncoder, myEncoderParameters);
                            data.Width = bitmap.Width;
                            data.Height = bitmap.Height;
                            data.Format = PixelFormat.Format24bppRgb;
                            bitmap.Dispose();
                        }
                        else
                        {
                            ImageCodecInfo jpgEncoder = ImageEncoding.GetImageCodecInfo("image/jpeg");
                            System.Drawing.Imaging.EncoderParameters myEncoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
                            myEncoderParameters.Param[0] = ImageEncoding.CreateEncoderParamQuality(imageConversionQuality);
                            img.Save(ms, jpgEncoder, myEncoderParameters);
                        }
                    }

                    catch (Exception)
                    {
                        // If any encoding step throws, the image is saved as JPEG with the codec's
                        // default settings.
                        img.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                    // All output on this path is JPEG, so the format recorded for the cache is
                    // 24-bit RGB.
                    data.Format = PixelFormat.Format24bppRgb;
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Builds a string from the palette flags and the ARGB value of each entry. Entries equal
        /// to opaque black add nothing, and an empty or null palette gives an empty string.
        /// </summary>
        private static string GetPaletteString(System.Drawing.Imaging.ColorPalette pal)
        {
            if (pal == null)
                return string.Empty;

            if (pal.Entries.Length > 0)
            {
                var clearColor = Color.FromArgb(0, 0, 0);

                var sb = pal.Flags.ToString(CultureInfo.InvariantCulture);
                foreach (var col in pal.Entries)
                {
                    if (col != clearColor)
                        sb += col.ToArgb().ToString(CultureInfo.InvariantCulture);
                }

                return sb;
            }

            return string.Empty;
        }

        private static string GetPaletteString(Image image)
        {
            if (image == null)
                return string.Empty;

            // Reading Palette can throw for some images; such images simply add nothing to the
            // hash key.
            try
            {
                return GetPaletteString(image.Palette);
            }
            catch
            {
                return string.Empty;
            }
        }

        private static bool HasAlphaChannel(Color color)
        {
            return color.A < 255;
        }

        /// <summary>
        /// True for the ARGB pixel formats, or for any image whose palette holds an entry with
        /// alpha below 255. An image with an empty palette yields false in the second check.
        /// </summary>
        private static bool IsAlphaSupported(Image image)
        {
            switch (image.PixelFormat)
            {
                case PixelFormat.Format16bppArgb1555:
                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format64bppArgb:
                case PixelFormat.Format32bppPArgb:
                case PixelFormat.Format64bppPArgb:
                    return true;
            }

            return Array.Exists(image.Palette.Entries, HasAlphaChannel);
        }

        /// <summary>
        /// Returns one alpha byte per pixel, row by row from the top, or null when the image has no
        /// alpha.
        /// </summary>
        internal static byte[] GetImageMask(Image img)
        {
            if (img == null)
                throw new ArgumentNullException("image");

            if (!IsAlphaSupported(img))
                return null;
            
            var height = img.Height;
            var width = img.Width;

            // The image is first drawn at its own pixel size onto a 32bppArgb bitmap, so that
            // bitmap sets the layout the loop reads.
            using (var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                var cm = new ColorMatrix();
                cm.Matrix33 = 1f;
                var attributes = new ImageAttributes();
                attributes.SetColorMatrix(cm);
             
                using (var canvas = Graphics.FromImage(bitmap))
                {
                    canvas.DrawImage(img, new Rectangle(0, 0, width, height), 0, 0, width, height,GraphicsUnit.Pixel, attributes);
                }

                using (var ms = new MemoryStream())
                {
                    // The loop assumes the saved BMP has a 54-byte header, 4 bytes per pixel and
                    // alpha as the fourth byte of each pixel.
                    bitmap.Save(ms, ImageFormat.Bmp);
                    var buf = ms.GetBuffer();
                    var pixels = new byte[height * width];
                    var pixIdx = 0;
                    // BMP rows are stored bottom-up, so reading from the last stored row first
                    // gives top-down output.
                    for (int y = height - 1; y >= 0; y--)
                    {
                        // (width × 4 + 3) / 4 × 4 rounds the row length up to a multiple of 4;
                        // with 4 bytes per pixel, this is just width × 4.
                        var startPos = y * ((width * 4 + 3) / 4 * 4) + 54;
                        for (int x = 0; x < width; x++)
                        {
                            var alphaIdx = startPos + x * 4 + 3;
                            byte alpha = buf[alphaIdx];
                            pixels[pixIdx * width + x] = alpha;
                        }
                        pixIdx++;
                    }

                    return pixels;
                }
            }
        }
        /// <summary>
        /// Gives bits per pixel for the listed formats and throws ArgumentException for any other
        /// format. GetImageAsBytes uses it to find how many bytes each unpadded row needs.
        /// </summary>
        public static int BitsPerSampleFromPixelFormat(PixelFormat pixelFormat)
        {
            switch (pixelFormat)
            {
                case PixelFormat.Format16bppArgb1555:
                case PixelFormat.Format16bppGrayScale:
                case PixelFormat.Format16bppRgb555:
                case PixelFormat.Format16bppRgb565:
                    return 16;
                case PixelFormat.Format1bppIndexed:
                    return 1;
                case PixelFormat.Format24bppRgb:
                    return 24;
                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format32bppPArgb:
                case PixelFormat.Format32bppRgb:
                    return 32;
                case PixelFormat.Format48bppRgb:
                    return 48;
                case PixelFormat.Format4bppIndexed:
                    return 4;
                case PixelFormat.Format64bppArgb:
                case PixelFormat.Format64bppPArgb:
                    return 64;
                case PixelFormat.Format8bppIndexed:
                    return 8;
                default:
                    throw new ArgumentException("Invalid PixelFormat");
            }
        }

        /// <summary>
        /// Returns the image data as byte[] from the cache
        /// </summary>
        /// <param name="imageIndex">the image index in the cache</param>
        /// <returns>as byte[]</returns>
        public byte[] GetImageData(int imageIndex)
        {
            return this._infos[imageIndex].Data;
        }

        /// <summary>
        /// Returns the image size as System.Drawing.SizeF from the cache 
        /// </summary>
        /// <param name="imageIndex">the image index in the cache</param>
        /// <returns>as System.Drawing.SizeF</returns>
        public SizeF GetImageSize(int imageIndex)
        {
            return this._infos[imageIndex].Size;
        }

        /// <summary>
        /// Returns the image PixelFormat as System.Drawing.Imaging.PixelFormat from the cache
        /// </summary>
        /// <param name="imageIndex">the image index in the cache</param>
        /// <returns>as System.Drawing.Imaging.PixelFormat</returns>
        public System.Drawing.Imaging.PixelFormat GetPixelFormat(int imageIndex)
        {
            return this._infos[imageIndex].PixelFormat;
        }

        public bool IsMask(int imageIndex)
        {
            return this._infos[imageIndex].IsMask;
        }

        public System.Drawing.Imaging.ColorPalette Palette(int imageIndex)
        {
            return this._infos[imageIndex].Palette;
        }

        public bool ContainsPalette(int imageIndex)
        {
            return this._infos[imageIndex].Palette != null;
        }

        /// <summary>
        /// True only for a two-entry palette that holds both opaque black and opaque white.
        /// </summary>
        public static bool IsMonoPalette(System.Drawing.Imaging.ColorPalette pal)
        {
            if (pal == null)
                return false;

            if (pal.Entries.Length == 2)
            {
                bool hasBlack = Array.IndexOf(pal.Entries, System.Drawing.Color.FromArgb(0, 0, 0)) >= 0;
                bool hasWhite = Array.IndexOf(pal.Entries, System.Drawing.Color.FromArgb(255, 255, 255)) >= 0;
                return (hasBlack && hasWhite);
            }

            return false;
        }

        /// <summary>
        /// One stored image: its encoded bytes, size, format, optional palette, mask flag and
        /// optional alpha soft mask with that mask's pixel size.
        /// </summary>
        public class ImageInfo
        {
            public byte[] Data;
            public SizeF Size;
            public PixelFormat PixelFormat;
            public System.Drawing.Imaging.ColorPalette Palette;
            public bool IsMask;
            public byte[] SoftMask;
            public Size SoftMaskSize;

            public bool IsIndexed
            {
                get
                {
                    switch( PixelFormat )
                    {
                        case PixelFormat.Format1bppIndexed:
                        case PixelFormat.Format4bppIndexed:
                        case PixelFormat.Format8bppIndexed:
                            return true;
                    }
                    return false;
                }
            }

            /// <summary>
            /// A 1bpp mask has no palette of its own, even though its format is indexed.
            /// </summary>
            public bool HasPalete { get { return IsIndexed && !IsMask; } }
            public bool IsMonochrome { get { return IsMonoPalette( Palette ); } }

            /// <summary>
            /// Counts the objects the image needs: one for the image, plus one for a soft mask,
            /// plus one for a palette. An indexed non-mask image with alpha gives 3.
            /// </summary>
            public int ObjectCount
            {
                get
                {
                    int cnt = 1;
                    if( SoftMask != null )
                        cnt++;
                    if( HasPalete )
                        cnt++;

                    return cnt;
                }
            }
        }

        /// <summary>
        /// Working format and size during conversion; GetImageAsBytes changes them through ref when
        /// it produces JPEG.
        /// </summary>
        private struct ImageData
        {
            PixelFormat _format;
            int _height;
            int _width;

            public ImageData( Image img )
            {
                _format = img.PixelFormat;
                _height = img.Height;
                _width = img.Width;
            }
            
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
        }


        /// <summary>
        /// Adapter so the image-and-key overload of Add can reuse the IResourcedImage path.
        /// </summary>
        class ResourcedImage : IResourcedImage
        {
            public Image Image { get; set; }
            public int InnerResourceKey { get; set; }
        }
    }
}

/*
 * Wraps an image for the workbook as either a System.Drawing image or raw bytes tagged with a
 * format, size and compression flag. The static factories choose the form by
 * Utilities.IsSystemDrawingAvailable: with System.Drawing the image is decoded up front, and
 * without it the stream bytes are kept as they are. GetPublicImage can later decode raw bytes into
 * a System.Drawing image, and Save writes either an encoded native image or the stored bytes.
 * FromNativeFormat and ToNativeFormat translate between the Infragistics.Imaging and
 * System.Drawing.Imaging format types. Equality and hashing depend on size and format, plus either
 * the native image instance or the byte contents.
 */
namespace Infragistics.Documents.Excel
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.CompilerServices;
    using Infragistics.Imaging;
    using ImageFormat = Infragistics.Imaging.ImageFormat;

    internal class ExcelImage
    {
        // image cache
        private static ConditionalWeakTable<Image, WeakReference> _cachedImages = new ConditionalWeakTable<Image, WeakReference>();

        // image
        private Image _publicImage;
        private ImageFormat _rawFormat;

        /// <summary>
        /// Set before decoding starts, so GetPublicImage decodes at most once even when decoding
        /// yields nothing and _publicImage stays null.
        /// </summary>
        private bool _attemptedImageCreation = false;

        /// <summary>
        /// Used for native images: size and format come from the Image, and ImageData stays null,
        /// so Save and Equals depend on _publicImage for these instances.
        /// </summary>
        private ExcelImage(Image image)
        {
            this._publicImage = image;
            this.Width = image.Width;
            this.Height = image.Height;
            this.RawFormat = FromNativeFormat(image.RawFormat);
        }

        /// <summary>
        /// Used for raw data: the whole stream is copied into ImageData. Width and height stay 0
        /// unless the caller supplies them.
        /// </summary>
        internal ExcelImage(
            ImageFormat imageFormat,
            Stream stream,
            int width = 0,
            int height = 0,
            bool isCompressed = false,
            System.Guid? secondaryId = null
            )
        {
            this.RawFormat = imageFormat;
            this.ImageData = Core.Utilities.StreamToArray(stream);
            this.Width = width;
            this.Height = height;
            this.IsCompressed = isCompressed;
            this.SecondaryId = secondaryId;
        }
        public byte[] ImageData { get; private set; }
        internal bool IsCompressed { get; private set; }
        private bool IsBmp { get { return this.RawFormat == Imaging.ImageFormat.Bmp; } }
        private bool IsPng { get { return this.RawFormat == Imaging.ImageFormat.Png; } }
        private bool IsJpeg { get { return this.RawFormat == Imaging.ImageFormat.Jpeg; } }
        private bool IsEmf { get { return this.RawFormat == Imaging.ImageFormat.Emf; } }
        private bool IsWmf { get { return this.RawFormat == Imaging.ImageFormat.Wmf; } }

        public System.Guid? SecondaryId { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public ImageFormat RawFormat
        {
            get
            {
                var privateImageFormat = this._publicImage != null ? this._publicImage.RawFormat : null;
                return this._rawFormat;
            }

            private set
            {
                this._rawFormat = value;
            }
        }

        /// <summary>
        /// Without System.Drawing this returns the stored image as it is, which is null for
        /// raw-data instances. Otherwise a null image is decoded from ImageData once, and only when
        /// createIfNull is true.
        /// </summary>
        public Image GetPublicImage(bool createIfNull)
        {
            if (!Utilities.IsSystemDrawingAvailable) { return this._publicImage; }
            
            if (this._publicImage == null && createIfNull && !this._attemptedImageCreation)
            {
                this._attemptedImageCreation = true;
                // Metafile bytes, which may be compressed, are first turned into bitmap data by
                // ImageDataFromEmfData. If that returns null, no image is created.
                if (this.IsEmf || this.IsWmf)
                {
                    var bitmapData = Utilities.ImageDataFromEmfData(this.IsCompressed, this.ImageData);
                    if (bitmapData != null)
                        this._publicImage = Image.FromStream(new System.IO.MemoryStream(bitmapData));
                }
                else
                {
                    using (var ms = new MemoryStream(this.ImageData))
                    {
                        System.Drawing.Imaging.ImageFormat imageFormat = null;
                        this._publicImage = Utilities.CreateBitmap(ms, out imageFormat);
                    }
                }
            }

            return this._publicImage;
        }
        public static ExcelImage FromNativeImage(Image image)
        {
            if (image != null)
            {
                ExcelImage excelImage = null;

                WeakReference weakref;
                // A hit whose Target has been collected leaves excelImage null, so the code falls
                // through to building a new wrapper.
                if (_cachedImages.TryGetValue(image, out weakref))
                {
                    try
                    {
                        excelImage = (ExcelImage)weakref.Target;
                    }
                    catch
                    {
                        _cachedImages.Remove(image);
                    }
                }

                if (excelImage == null)
                {
                    excelImage = new ExcelImage(image);
                    
                    // ConditionalWeakTable.Add throws when the key is already present, so any
                    // stale entry is removed before the new weak reference is added.
                    _cachedImages.Remove(image);
                    _cachedImages.Add(image, new WeakReference(excelImage));
                }

                return excelImage;
            }

            return null;
        }

        /// <summary>
        /// Formats are matched by Guid. Any Guid not listed, for example Icon, maps to Bmp.
        /// </summary>
        public static ImageFormat FromNativeFormat(System.Drawing.Imaging.ImageFormat format)
        {
            if (format == null) { return null; }

            var guid = format.Guid;

            if (guid == System.Drawing.Imaging.ImageFormat.Bmp.Guid) { return Imaging.ImageFormat.Bmp; }
            if (guid == System.Drawing.Imaging.ImageFormat.Emf.Guid) { return Imaging.ImageFormat.Emf; }
            if (guid == System.Drawing.Imaging.ImageFormat.Gif.Guid) { return Imaging.ImageFormat.Gif; }
            if (guid == System.Drawing.Imaging.ImageFormat.Jpeg.Guid) { return Imaging.ImageFormat.Jpeg; }
            if (guid == System.Drawing.Imaging.ImageFormat.MemoryBmp.Guid) { return Imaging.ImageFormat.MemoryBmp; }
            if (guid == System.Drawing.Imaging.ImageFormat.Png.Guid) { return Imaging.ImageFormat.Png; }
            if (guid == System.Drawing.Imaging.ImageFormat.Tiff.Guid) { return Imaging.ImageFormat.Tiff; }
            if (guid == System.Drawing.Imaging.ImageFormat.Wmf.Guid) { return Imaging.ImageFormat.Wmf; }

            return Imaging.ImageFormat.Bmp;
        }
        /// <summary>
        /// Dib has no System.Drawing counterpart and is written as Bmp. Any unlisted format falls
        /// back to Jpeg.
        /// </summary>
        public static System.Drawing.Imaging.ImageFormat ToNativeFormat(ImageFormat format)
        {
            if (format == null) { return null; }

            if (format == Imaging.ImageFormat.Bmp) { return System.Drawing.Imaging.ImageFormat.Bmp; }
            if (format == Imaging.ImageFormat.Dib) { return System.Drawing.Imaging.ImageFormat.Bmp; }
            if (format == Imaging.ImageFormat.Emf) { return System.Drawing.Imaging.ImageFormat.Emf; }
            if (format == Imaging.ImageFormat.Gif) { return System.Drawing.Imaging.ImageFormat.Gif; }
            if (format == Imaging.ImageFormat.Jpeg) { return System.Drawing.Imaging.ImageFormat.Jpeg; }
            if (format == Imaging.ImageFormat.MemoryBmp) { return System.Drawing.Imaging.ImageFormat.MemoryBmp; }
            if (format == Imaging.ImageFormat.Png) { return System.Drawing.Imaging.ImageFormat.Png; }
            if (format == Imaging.ImageFormat.Tiff) { return System.Drawing.Imaging.ImageFormat.Tiff; }
            if (format == Imaging.ImageFormat.Wmf) { return System.Drawing.Imaging.ImageFormat.Wmf; }

            return System.Drawing.Imaging.ImageFormat.Jpeg;
        }

        /// <summary>
        /// Without System.Drawing this defers to FromStream, which keeps the bytes under the given
        /// format. With it, the stored format is whatever CreateBitmap reports, and imageFormat is
        /// not used.
        /// </summary>
        public static ExcelImage FromBitmapStream(ImageFormat imageFormat, Stream stream)
        {
            if (!Utilities.IsSystemDrawingAvailable) { return FromStream(imageFormat, stream); }

            System.Drawing.Imaging.ImageFormat rawFormat;
            var bitmap = Utilities.CreateBitmap(stream, out rawFormat);

            var image = new ExcelImage(bitmap);
            image.RawFormat = FromNativeFormat(rawFormat);
            return image;
        }

        /// <summary>
        /// The imageFormat argument applies only to the raw-bytes path. When decoding with
        /// System.Drawing, the format comes from the decoded image.
        /// </summary>
        public static ExcelImage FromStream(ImageFormat imageFormat, Stream stream)
        {
            if (!Utilities.IsSystemDrawingAvailable) { return new ExcelImage(imageFormat, stream); }

            var imgs = Image.FromStream(stream);
            var image = new ExcelImage(imgs);
            image.Width = imgs.Width;
            image.Height = imgs.Height;
            image.RawFormat = FromNativeFormat(imgs.RawFormat);
            return image;
        }
        
        public ExcelImage ToImage(ImageFormat preferredFormat)
        {
            var rawFormat = this.RawFormat;
            return this;
        }

        /// <summary>
        /// A native Bitmap is converted directly. Otherwise only BMP bytes are decoded, and the
        /// dimensions reported back are the stored Width and Height, which are 0 if the constructor
        /// was not given them. Every other case returns null with a size of 0x0.
        /// </summary>
        internal byte[] ToRGBPixelArray(out ushort width, out ushort height)
        {
            if (this._publicImage is Bitmap)
                return Utilities.NativeImageToRGBPixelArray((Bitmap)this._publicImage, out width, out height);

            if (this.IsBmp)
            {
                var bitmapData = Utilities.ImageBytesToRGBPixelArray(this.ImageData, out width, out height);
                if (bitmapData != null)
                {
                    width = (ushort)this.Width;
                    height = (ushort)this.Height;
                    return bitmapData;
                }
            }

            width = 0;
            height = 0;
            return null;
        }

        /// <summary>
        /// The raw path encodes the pixels as BMP bytes and records the given dimensions, so
        /// ToRGBPixelArray can later decode them again.
        /// </summary>
        internal static ExcelImage FromRGBPixelArray(byte[] rgbValues, ushort width, ushort height)
        {
            if (!Utilities.IsSystemDrawingAvailable)
            {
                var imgData = Utilities.ImageBytesFromRGBPixelArray(rgbValues, width, height);
                return new ExcelImage(ImageFormat.Bmp, new MemoryStream(imgData), width, height);
            }

            return new ExcelImage(Utilities.NativeImageFromRGBPixelArray(rgbValues, width, height));
        }

        public Bitmap ToBitmap()
        {
            return this._publicImage as Bitmap;
        }

        /// <summary>
        /// Size and format must match first. After that, two wrappers are equal if they share the
        /// same native Image instance or hold byte-for-byte identical ImageData. Two wrappers
        /// around different Image objects with null ImageData are unequal even when their pixels
        /// match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == this) { return true; }

            var img = obj as ExcelImage;
            if (img != null && img.Width == this.Width && img.Height == this.Height && img.RawFormat == this.RawFormat)
            {
                if (img._publicImage != null &&
                    this._publicImage != null &&
                    (object)img._publicImage == (object)this._publicImage) { return true; }

                if (img.ImageData != null &&
                    this.ImageData != null &&
                    img.ImageData.Length == this.ImageData.Length)
                {
                    var arr1 = this.ImageData;
                    var arr2 = img.ImageData;
                    bool isEqual = true;
                    for (int i = 0; i < arr1.Length; ++i)
                    {
                        if (arr1[i] != arr2[i]) { isEqual = false; break; }
                    }

                    if (isEqual) { return true; }
                }
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Only fields that Equals requires to match are mixed in, so equal objects get equal
            // hashes. For example, Height 10 and Width 20 give 10 | (20 << 8) = 5130 before the
            // format hash is ORed in at bit 16.
            return this.Height.GetHashCode() | this.Width.GetHashCode() << 8 | this.RawFormat.GetHashCode() << 16;
        }

        public void Save(Stream stream, ImageFormat preferredFormat)
        {
            // Native images are re-encoded to the preferred format. A metafile requested as EMF or
            // WMF is first written through the BLIP helper, and if that fails it is encoded as PNG
            // instead.
            if (this._publicImage != null)
            {
                if (this._publicImage is System.Drawing.Imaging.Metafile)
                {
                    if (ImageFormat.Emf.Equals(preferredFormat) ||
                       ImageFormat.Wmf.Equals(preferredFormat))
                    {
                        var emf = (Metafile)this._publicImage;

                        if (Serialization.BIFF8.EscherRecords.BLIP.TrySaveEmfFile(emf, stream))
                        {
                            stream.Flush();
                            return;
                        }

                        preferredFormat = ImageFormat.Png;
                    }
                }

                var format = ToNativeFormat(preferredFormat);

                // When an encoder is found, it is used at quality 100. Otherwise Image.Save picks
                // its own defaults, and that branch does not flush the stream.
                var imageEncoderInfo = Utilities.GetEncoderInfo(format);

                if (imageEncoderInfo != null)
                {
                    var quality = System.Drawing.Imaging.Encoder.Quality;
                    var encoderParameters = new EncoderParameters(1);
                    encoderParameters.Param[0] = new EncoderParameter(quality, 100L);

                    this._publicImage.Save(stream, imageEncoderInfo, encoderParameters);

                    stream.Flush();
                }
                else
                {
                    this._publicImage.Save(stream, format);
                }
                return;
            }

            // Raw bytes ignore preferredFormat. Only compressed metafiles are transformed before
            // writing; all other data is written exactly as stored.
            if (this.IsCompressed)
            {
                if (this.IsEmf || this.IsWmf)
                {
                    var bitmapBytes = Utilities.ImageDataFromEmfData(this.IsCompressed, this.ImageData);

                    // If decoding fails, the original compressed bytes are written unchanged.
                    if (bitmapBytes == null)
                        bitmapBytes = this.ImageData;
                    else
                    {
                        // The decoded bytes replace the stored ones only when they are less than
                        // 50000 bytes larger, so later saves can skip decoding. For example, 20000
                        // stored and 60000 decoded differ by 40000 and are kept. A decoded size of
                        // 80000 differs by 60000, so it is written but not kept.
                        if (bitmapBytes.Length - this.ImageData.Length < 50000)
                        {
                            this.IsCompressed = false;
                            this.ImageData = bitmapBytes;
                        }
                    }

                    stream.Write(bitmapBytes, 0, bitmapBytes.Length);
                    return;
                }
            }

            stream.Write(this.ImageData, 0, this.ImageData.Length);
        }
    }
}

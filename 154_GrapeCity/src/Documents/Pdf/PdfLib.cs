using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Pdf.Spec;
namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Enum or string name value
    /// </summary>
    public struct PdfEnum<TEnum> : IEquatable<PdfEnum<TEnum>> where TEnum:struct
    {
        bool isString;
        TEnum value;
        Spec.PdfName name;
        public PdfEnum(TEnum value)
        {
            isString = false;
            this.value = value;
            name = null;
        }
        public PdfEnum(Spec.PdfName value)
        {
            // A name that parses as a TEnum member is stored as the enum value and name is left
            // null. Equal values therefore compare equal whether they were built from an enum or
            // from a name.
            isString = !Enum.TryParse(value.AsString(), out this.value);
            if (isString)
            {
                name = value;
            }
            else
            {
                name = null;
            }
        }
        public PdfEnum(string value)
        {
            isString = !Enum.TryParse(value, out this.value);
            if (isString)
            {
                name = new Spec.PdfName(value);
            }
            else
            {
                name = null;
            }
        }
        internal Spec.PdfName ToPdfName()
        {
            if (isString)
            {
                return name;
            }
            // A new PdfName is created on every call for an enum value.
            return new Spec.PdfName(value.ToString());
        }
        public override string ToString()
        {
            return isString ? name.AsString() : value.ToString();
        }
        public override bool Equals(object obj)
        {
            if (obj is PdfEnum<TEnum>)
            {
                PdfEnum<TEnum> other = (PdfEnum<TEnum>)obj;
                return Equals(other);
            }
            return false;
        }
        public override int GetHashCode()
        {
            // The low bit separates the two kinds: enum values hash odd, names hash even.
            return isString ? (name != null ? name.GetHashCode() << 1 : 0) : 1 | (value.GetHashCode() << 1);
        }
        public bool Equals(PdfEnum<TEnum> other)
        {
            // name is compared with ==. Unless PdfName overloads it, this is reference equality,
            // so two separately created names with the same text would not be equal.
            return isString == other.isString && value.Equals(other.value) && name == other.name;
        }
        public bool Equals(TEnum other)
        {
            // A free name never equals an enum member, even if TEnum has a member of the same
            // text.
            return !isString && value.Equals(other);
        }
        public TEnum GetEnumValue(TEnum defValue)
        {
            // Returns defValue in place of throwing for free names, unlike EnumValue and the
            // implicit conversion.
            return isString ? defValue : value;
        }
        [Obsolete("Use IsPdfValue")]
        public bool IsString => isString;
        public bool IsPdfValue => isString;
        public TEnum EnumValue
        {
            get
            {
                if (isString)
                    throw new ArgumentException();
                return value;
            }
        }
        public Spec.PdfName PdfValue
        {
            get
            {
                if (isString)
                    return name;
                throw new ArgumentException();
            }
        }
        public static bool Equals(PdfEnum<TEnum>? v1, TEnum? v2)
        {
            if (v1.HasValue && v2.HasValue)
            {
                return v1.Value.Equals(v2.Value);
            }
            // Two nulls count as equal; one null and one value do not.
            if (!(v1.HasValue || v2.HasValue))
            {
                return true;
            }
            return false;
        }
        public static implicit operator PdfEnum<TEnum>(TEnum value)
        {
            return new PdfEnum<TEnum>(value);
        }
        public static implicit operator TEnum(PdfEnum<TEnum> value)
        {
            // Converting a free name to TEnum throws ArgumentException.
            if (value.isString)
                throw new ArgumentException();
            return value.value;
        }
        public static bool operator ==(PdfEnum<TEnum> v1, PdfEnum<TEnum> v2)
        {
            return v1.Equals(v2);
        }
        public static bool operator !=(PdfEnum<TEnum> v1, PdfEnum<TEnum> v2)
        {
            return !v1.Equals(v2);
        }
    }
    /// <summary>
    /// Raw image
    /// </summary>
    [Obsolete("The RawImage class is obsolete. Use GrapeCity.Documents.Drawing.Image instead.")]
    class RawImage : Drawing.IImage, IDisposable
    {
        byte[] data;
        RawImageFormat format;
        int w, h;
        float hres, vres;

        RawImage()
        {
        }
        /// <summary>
        /// Create RawImage from a file
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="format"></param>
        /// <param name="width">image width in pixels</param>
        /// <param name="height"></param>
        /// <param name="horizontalResolution">image horizontal resolution in dots per inch (DPI)
        /// </param>
        /// <param name="verticalResolution"></param>
        /// <returns></returns>
        public static RawImage FromFile(string fileName, RawImageFormat format, int width, int height, 
            float horizontalResolution=96, float verticalResolution=96)
        {
            RawImage img = new RawImage();
            img.data = System.IO.File.ReadAllBytes(fileName);
            img.format = format;
            img.w = width;
            img.h = height;
            img.hres = horizontalResolution;
            img.vres = verticalResolution;
            return img;
        }
        /// <summary>
        /// Create RawImage from a stream
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="format"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="horizontalResolution"></param>
        /// <param name="verticalResolution"></param>
        /// <returns></returns>
        public static RawImage FromStream(System.IO.Stream stream, RawImageFormat format, int width, int height,
            float horizontalResolution = 96, float verticalResolution = 96)
        {
            RawImage img = new RawImage();
            // Reads Length bytes after seeking to the start, so the stream must be seekable. A
            // single Read may return fewer bytes than requested, and that return value is not
            // checked.
            img.data = new byte[stream.Length];
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            stream.Read(img.data, 0, img.data.Length);
            img.format = format;
            img.w = width;
            img.h = height;
            img.hres = horizontalResolution;
            img.vres = verticalResolution;
            return img;
        }
        /// <summary>
        /// Create RawImage from a byte array
        /// </summary>
        /// <param name="data"></param>
        /// <param name="format"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="horizontalResolution"></param>
        /// <param name="verticalResolution"></param>
        /// <returns></returns>
        public static RawImage FromBytes(byte[] data, RawImageFormat format, int width, int height,
            float horizontalResolution = 96, float verticalResolution = 96)
        {
            RawImage img = new RawImage();
            // The array is kept by reference, not copied.
            img.data = data;
            img.format = format;
            img.w = width;
            img.h = height;
            img.hres = horizontalResolution;
            img.vres = verticalResolution;
            return img;
        }
        public byte[] Data => data;
        public RawImageFormat Format => format;
        public int Width => w;
        public int Height => h;
        public float HorizontalResolution => hres;
        public float VerticalResolution => vres;

        /// <summary>
        /// There is nothing to release; Disposed always reports false.
        /// </summary>
        void IDisposable.Dispose()
        {
        }
        bool Drawing.IImage.Disposed => false;
        Imaging.FlipRotateAction Drawing.IImage.Rotation => Imaging.FlipRotateAction.None;
        Imaging.Exif.ExifProfile Drawing.IImage.ExifProfile => null;
        /// <summary>
        /// RawImage cannot be converted to a GcBitmap; every ToGcBitmap overload throws.
        /// </summary>
        Imaging.GcBitmap Drawing.IImage.ToGcBitmap(out bool c)
        {
            throw new NotSupportedException();
        }
        Imaging.GcBitmap Drawing.IImage.ToGcBitmap(bool a, out bool b)
        {
            throw new NotSupportedException();
        }
        void Drawing.IImage.ToGcBitmap(Imaging.GcBitmap a)
        {
            throw new NotSupportedException();
        }
    }
}
namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Redaction options
    /// </summary>
    public class RedactOptions
    {
        /// <summary>
        /// Rendering options that apply for redacted images.
        /// The high values of zoom and resolution may significantly increase the memory consumption for redaction.
        /// </summary>
        public RenderOptionsDef RenderOptions
        {
            get
            {
                return renderOptions;
            }
            set
            {
                // A null value is rejected, so RenderOptions is never null.
                if (value == null)
                    throw new ArgumentNullException();
                renderOptions = value;
            }
        }
        RenderOptionsDef renderOptions = new RenderOptionsDef();

        /// <summary>
        /// Precision of text color evaluation. The array of pixels around each glyph that is not completely inside
        /// the redacted area is scanned. See Remarks for details.
        /// </summary>
        /// <remarks>
        /// The scanned array of pixels  has width and height = (font size + Precision * 2)
        /// and its midpoint coincides with the glyph's midpoint.
        /// The Precision value 0 results in fastest scanning of the renered glyph bitmap
        /// and may result in no or wrong text color calculation, depending on Resolution.
        /// Higher values make the results more accurate at cost of increased scanning time,
        /// choose the value that best fits your needs.
        /// </remarks>
        public float Precision
        {
            get
            {
                return precision;
            }
            set
            {
                // The check reads the incoming value.
                if (value < 0)
                    throw new ArgumentException();
                precision = value;
            }
        }
        float precision = 2;

        /// <summary>
        /// If true, valid content objects (images and forms) that are completely inside the redacted area,
        /// are made completely transparent (but not deleted).
        /// If false, such objects are actually deleted.
        /// </summary>
        /// <remarks>
        /// When this parameter is true please take into account that if an image object has multiple references
        /// in the document (i.e. the same image may be drawn several times in different locations of the page),
        /// all its instances will be made transparent.
        /// Please be careful and use this option only if image object deletion is forbidden by some reason,
        /// otherwise make this parameter false.
        /// </remarks>
        public bool CopyImagesOnRedact
        {
            get
            {
                return copyImagesOnRedact;
            }
            set
            {
                copyImagesOnRedact = value;
            }
        }
        bool copyImagesOnRedact = false;
        /// <summary>
        /// If true, errors found in the document are ignored, corrupted objects are removed from the document.
        /// If false, exceptions are thrown for any error found.
        /// </summary>
        public bool IgnoreUnreadableObjects
        {
            get
            {
                return ignoreUnreadableObjects;
            }
            set
            {
                ignoreUnreadableObjects = value;
            }
        }
        bool ignoreUnreadableObjects = true;

        /// <summary>
        /// A shared instance; changing its properties affects every user of the defaults.
        /// </summary>
        internal static readonly RedactOptions Default = new RedactOptions();

        /// <summary>
        /// Rendering options for redacted area image evaluation.
        /// The high values of zoom and resolution may significantly increase the memory consumption for redaction.
        /// </summary>
        public class RenderOptionsDef
        {
            /// <summary>
            /// A shared instance of the render defaults, with zoom 4 and 96 DPI on a white
            /// background.
            /// </summary>
            internal static readonly RenderOptionsDef Default = new RenderOptionsDef();

            /// <summary>
            /// Scaling factor. See <see cref="PdfPage.Render(System.Drawing.Graphics, float, float, float, System.Drawing.SizeF?, int, PdfRenderOptions)"/> for details.
            /// </summary>
            public float Zoom
            {
                set
                {
                    zoom = value;
                }
                get
                {
                    return zoom;
                }
            }       
            float zoom = 4;
            /// <summary>
            /// Background color.
            /// </summary>
            public System.Drawing.Color BackColor
            {
                set
                {
                    backColor = value;
                }
                get
                {
                    return backColor;
                }
            }
            System.Drawing.Color backColor = System.Drawing.Color.White;

            /// <summary>
            /// Rendering resolution in dots per inch (DPI).
            /// </summary>
            public float Resolution
            {
                set
                {
                    resolution = value;
                }
                get
                {
                    return resolution;
                }
            }
            float resolution = 96;
            /// <summary>
            /// Specifies if rendering cache is used for the images from the page resources
            /// that are redacted (be they images or inline forms).
            /// </summary>
            public bool UseRenderingCache
            {
                set
                {
                    useRenderingCache = value;
                }
                get
                {
                    return useRenderingCache;
                }
            }
            bool useRenderingCache = true;

            /// <summary>
            /// Specifies if glyph bitmap cache is used for drawing type 3 fonts.
            /// </summary>
            public bool UseGlyphBitmapCache
            {
                set
                {
                    useGlyphBitmapCache = value;
                }
                get
                {
                    return useGlyphBitmapCache;
                }
            }
            bool useGlyphBitmapCache = true;

            /// <summary>
            /// Specifies if embedded fonts that are glyph collections may be interpreted as bitmap fonts.
            /// </summary>
            public bool AllowFontSbits
            {
                set
                {
                    allowFontSbits = value;
                }
                get
                {
                    return allowFontSbits;
                }
            }
            bool allowFontSbits = true;

            /// <summary>
            /// Specifies the rendering image resize interpolation mode when used.
            /// See <see cref="PdfRenderOptions.InterpolationMode"/> for details.
            /// </summary>
            public Drawing.InterpolationMode InterpolationMode { get; set; }
        }
    }
}
namespace GrapeCity.Documents.Pdf
{
    using Graphics.Images;
    using Imaging;
    using System.Linq;
    public class RenderingCache : IDisposable
    {
        readonly int memoryLimit; // in megabytes
        int memoryUsed; // in bytes

        class CacheKey : IEquatable<CacheKey>
        {
            public readonly object source;
            public readonly Color color;
            public CacheKey(object source, Color color)
            {
                this.source = source;
                this.color = color;
            }
            public override int GetHashCode()
            {
                // The hash and Equals both use the source reference and the color. A null source
                // always hashes to 0.
                return source != null ? source.GetHashCode() ^ color.ToArgb() : 0;
            }
            public override bool Equals(object obj)
            {
                var other = obj as CacheKey;
                return other != null && source == other.source && color == other.color;
            }
            public bool Equals(CacheKey other)
            {
                // Unlike Equals(object), a null other is not checked here and throws.
                return source == other.source && color == other.color;
            }
        }

        class CacheEntry : IDisposable
        {
            public GcBitmap bitmap;
            public int useCount;
            public int byteSize;
            public readonly bool ownsBitmap;
            public CacheEntry(GcBitmap bitmap, bool ownsBitmap)
            {
                this.bitmap = bitmap;
                // Takes 4 bytes per pixel to match the accounting in GetBitmap.
                byteSize = this.bitmap.PixelWidth * this.bitmap.PixelHeight * 4;
                this.ownsBitmap = ownsBitmap;
            }
            ~CacheEntry()
            {
                Dispose2(false);
            }
            protected void Dispose2(bool disposing)
            {
                // The finalizer path (disposing false) does nothing. The bitmap is freed only
                // through an explicit Dispose, and only when the entry owns it.
                if (disposing && bitmap != null && ownsBitmap)
                {
                    bitmap.Dispose();
                    bitmap = null;
                }
            }
            public void Dispose()
            {
                Dispose2(true);
                GC.SuppressFinalize(this);
            }
        }

        readonly Dictionary<CacheKey, CacheEntry> cache = new Dictionary<CacheKey, CacheEntry>();

        public RenderingCache(int memoryLimit = 200)
        {
            // Clamped to 0..2047 MB so that memoryLimit * 1024 * 1024 stays within int; 2048 MB
            // would overflow to a negative number. A limit of 0 turns off all accounting and
            // eviction.
            this.memoryLimit = Math.Max(0, Math.Min(2047, memoryLimit)); // max memory: (2048 - 1) MByte
        }

        internal GcBitmap GetBitmap(PdfImageBase image, object psImage, Color backColor, bool isStencil)
        {
            // The key uses reference equality on psImage together with the background color. The
            // same source drawn on two backgrounds gives two entries.
            var key = new CacheKey(psImage, backColor);
            CacheEntry cacheItem;
            if (!cache.TryGetValue(key, out cacheItem))
            {
                var img = OpenType.PdfCanvasRenderer.TryDecodeImage(image, backColor, isStencil, out var isFinal);
                if (img == null)
                {
                    // A null value is cached for an undecodable image so later calls return null
                    // without decoding again. Such entries never count toward memoryUsed.
                    cache.Add(key, null);
                    return null;
                }
                if (memoryLimit > 0)
                {
                    // Example: with the default 200 MB this is 200 * 1048576 = 209715200 bytes.
                    int limitBytes = memoryLimit * 1024 * 1024;
                    // Counts 4 bytes per pixel, the same as CacheEntry.byteSize, so the amount
                    // added here matches the amount later subtracted on eviction. A 1000 x 800
                    // image counts as 3200000 bytes.
                    int imBytes = 4 * img.PixelWidth * img.PixelHeight;
                    // When a single image is at least as large as the whole limit, every cached
                    // bitmap is dropped and the counter is reset. The image is still added, so
                    // memoryUsed can stay above the limit until later evictions bring it down.
                    if (imBytes >= limitBytes)
                    {
                        // one image consumes all the memory
                        var itemsToRemove = cache.Where(a => a.Value != null).ToList();
                        foreach (var item in itemsToRemove)
                        {
                            cache.Remove(item.Key);
                            item.Value.Dispose();
                        }
                        memoryUsed = 0;
                    }
                    else
                    {
                        // Evicts in rounds until the new image fits. Each round takes the least
                        // used entries and prefers the smallest one that alone frees enough
                        // memory.
                        while (memoryUsed + imBytes > limitBytes)
                        {
                            int memoryToFree = memoryUsed + imBytes - limitBytes;

                            var candidates = cache.Where(a => a.Value != null);
                            // Min throws on an empty sequence. Here that cannot happen: memoryUsed
                            // > 0 means some non-null entry is still counted, and imBytes <
                            // limitBytes is known in this branch.
                            int minUseCount = candidates.Min(a => a.Value.useCount);
                            var itemsToRemove = candidates.Where(a => a.Value.useCount == minUseCount).OrderBy(a => a.Value.byteSize).ToList();
                            int i = 0;
                            // The list is sorted by size, so i stops at the first entry at least
                            // as large as memoryToFree. Example: needing 3 MB with candidates of
                            // 1, 2, 4 and 8 MB picks the 4 MB one.
                            while (i < itemsToRemove.Count && itemsToRemove[i].Value.byteSize < memoryToFree)
                            {
                                ++i;
                            }
                            // If none is large enough, the largest is taken, and the loop below
                            // falls back to smaller ones.
                            if (i >= itemsToRemove.Count)
                                i = itemsToRemove.Count - 1;
                            // Removes from i down towards the smaller entries until the image
                            // fits. If the group runs out first, the outer loop starts a new round
                            // with the next lowest use count.
                            do
                            {
                                var itemToRemove = itemsToRemove[i];
                                cache.Remove(itemToRemove.Key);
                                memoryUsed -= itemToRemove.Value.byteSize;
                                itemToRemove.Value.Dispose();
                                --i;
                            } while (i >= 0 && memoryUsed + imBytes > limitBytes);
                        }
                    }
                    // Added only when a limit is set. With memoryLimit 0, memoryUsed stays 0 and
                    // nothing is ever evicted.
                    memoryUsed += imBytes;
                }
                // isFinal decides ownership: only an entry that owns its bitmap disposes it on
                // eviction or Dispose. Otherwise the bitmap is left to whoever supplied it.
                cacheItem = new CacheEntry(img, isFinal);
                cache.Add(key, cacheItem);
            }
            if (cacheItem == null)
                return null;
            // The use count is raised on each hit and on first insertion. Eviction removes entries
            // with the lowest count first.
            ++cacheItem.useCount;
            return cacheItem.bitmap;
        }

        public void Dispose()
        {
            // Null placeholders are skipped. Only entries that own their bitmaps free them.
            foreach (var item in cache.Values)
            {
                if (item != null)
                    item.Dispose();
            }
            cache.Clear();
        }
        public int MemoryLimit
        {
            get { return memoryLimit; }
        }
    }
}

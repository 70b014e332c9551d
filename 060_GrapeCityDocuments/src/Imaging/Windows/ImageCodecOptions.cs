using System;

namespace GrapeCity.Documents.Imaging.Windows
{
    /// <summary>
    /// Base of the per-format option classes. SourceRect is in pixels and uses
    /// System.Drawing.Rectangle. Every option property here is nullable, and no class assigns a
    /// value. A new instance therefore has every option null, and the defaults named in the
    /// summaries are not applied by these classes. GifOptions adds nothing beyond SourceRect. The
    /// setters check nothing: the documented ranges for the JPEG XR levels and Subsampling codes (0
    /// to 3), and the 0..1 range of TiffOptions.CompressionQuality, are not enforced here. This
    /// differs from GcWicTiffWriter.CompressionLevel, which clamps. The Ccitt4 default documented
    /// for TiffOptions is not the ZIP default that GcWicTiffWriter starts with.
    /// </summary>
    public class BaseOptions
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public BaseOptions()
        {
        }

        /// <summary>
        /// The source rectangle by pixel.
        /// </summary>
        public Nullable<System.Drawing.Rectangle> SourceRect { get; set; }
    }

    /// <summary>
    /// BMP decoder options.
    /// </summary>
    public class BmpOptions : BaseOptions
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public BmpOptions()
        {
        }

        /// <summary>
        /// Enable the kind of BMP output in V5 header (with alpha support).<br/>
        /// If this property is null, bitmaps which contain alpha channels are encoded according to the value stored in <c>WicFactory.BmpDefaultSaveFormatUse32bppBGRA</c> property.<br/>
        /// Default: null
        /// </summary>
        public Nullable<bool> EnableV5Header32bppBGRA { get; set; }
    }

    /// <summary>
    /// GIF decoder options.
    /// </summary>
    public class GifOptions : BaseOptions
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public GifOptions()
        {
        }
    }

    /// <summary>
    /// Jpeg decoder options.
    /// </summary>
    public class JpegOptions : BaseOptions
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public JpegOptions()
        {
        }

        /// <summary>
        /// Image Quality. Default: 75
        /// </summary>
        public Nullable<float> ImageQuality { get; set; }

        /// <summary>
        /// Transformations to apply.
        /// </summary>
        public Nullable<WicTransformOptions> TransformOptions { get; set; }

        /// <summary>
        /// Suppress APP0 marker, exclude JFIF header from the image after applying transformation or changing resolution.<br/>
        /// Default: false
        /// </summary>
        public Nullable<bool> SuppressApp0 { get; set; }
    }

    /// <summary>
    /// JPEG XR decoder options.
    /// </summary>
    public class JpegXROptions : BaseOptions
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public JpegXROptions()
        {
        }

        /// <summary>
        /// Alpha Data Discard Level (on decode). General: 0-8. Default: 0
        /// </summary>
        public Nullable<byte> AlphaDataDiscard { get; set; }

        /// <summary>
        /// Alpha Quality (on encode). Lossless: 0, Lossless-0-overlap: 1. Lossy: 1-255. Default: 0
        /// </summary>
        public Nullable<byte> AlphaQuality { get; set; }

        /// <summary>
        /// Transformations to apply.
        /// </summary>
        public Nullable<WicTransformOptions> TransformOptions { get; set; }

        /// <summary>
        /// CompressedDomainTranscode (on encode). Default: false
        /// </summary>
        public Nullable<bool> CompressedDomainTranscode { get; set; }

        /// <summary>
        /// FrequencyOrder (on encode). Default: false
        /// </summary>
        public Nullable<bool> FrequencyOrder { get; set; }

        /// <summary>
        /// Number of Horizontal Tile Slices (on encode). Default: 1
        /// </summary>
        public Nullable<ushort> HorizontalTileSlices { get; set; }

        /// <summary>
        /// IgnoreOverlap (on encode). Default: false
        /// </summary>
        public Nullable<bool> IgnoreOverlap { get; set; }

        /// <summary>
        /// Image Data Discard Level (on decode). General: 0-8. Default: 0
        /// </summary>
        public Nullable<byte> ImageDataDiscard { get; set; }

        /// <summary>
        /// Image Quality (on encode). Lossless: 1.0. Lossy: 0.0-1.0. Default: 0.9
        /// </summary>
        public Nullable<float> ImageQuality { get; set; }

        /// <summary>
        /// InterleavedAlpha (on encode). Default: true
        /// </summary>
        public Nullable<bool> InterleavedAlpha { get; set; }

        /// <summary>
        /// Lossless (on encode). Default: false
        /// </summary>
        public Nullable<bool> Lossless { get; set; }

        /// <summary>
        /// Overlap (on encode). General: 0-8. Default: 0
        /// </summary>
        public Nullable<byte> Overlap { get; set; }

        /// <summary>
        /// ProgressiveMode (on encode). Default: false
        /// </summary>
        public Nullable<bool> ProgressiveMode { get; set; }

        /// <summary>
        /// Quality (on encode). Fastest: 0-8. Optimal: 16. Default: 16
        /// </summary>
        public Nullable<byte> Quality { get; set; }

        /// <summary>
        /// StreamOnly (on decode). Default: false
        /// </summary>
        public Nullable<bool> StreamOnly { get; set; }

        /// <summary>
        /// Subsampling (on encode). 4:4:4: 0, 4:2:2: 1, 4:2:0: 2, 4:0:0: 3. Default: 0
        /// </summary>
        public Nullable<byte> Subsampling { get; set; }

        /// <summary>
        /// UseCodecOptions (on encode). Default: false
        /// </summary>
        public Nullable<bool> UseCodecOptions { get; set; }

        /// <summary>
        /// Number of Vertical Tile Slices (on encode). Default: 1
        /// </summary>
        public Nullable<ushort> VerticalTileSlices { get; set; }
    }

    /// <summary>
    /// Png decoder options.
    /// </summary>
    public class PngOptions : BaseOptions
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public PngOptions()
        {
        }

        /// <summary>
        /// Enable interlaced if true, otherwise enable non-interlaced. Default: false
        /// </summary>
        public Nullable<bool> Interlace { get; set; }

        /// <summary>
        /// Filter type. Default: <see cref="WicPngFilter.Unspecified"/> (Adaptive)
        /// </summary>
        public Nullable<WicPngFilter> Filter { get; set; }
    }

    /// <summary>
    /// Tiff decoder options.
    /// </summary>
    public class TiffOptions : BaseOptions
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public TiffOptions()
        {
        }

        /// <summary>
        /// Compression quality. Default: 1.0
        /// </summary>
        public Nullable<float> CompressionQuality { get; set; }

        /// <summary>
        /// Compression method. Default: <see cref="WicTiffCompression.Ccitt4"/>
        /// </summary>
        public Nullable<WicTiffCompression> TiffCompressionMethod { get; set; }
    }
}

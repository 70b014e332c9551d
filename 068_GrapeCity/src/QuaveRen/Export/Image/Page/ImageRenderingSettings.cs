using GrapeCity.QuaveRen.ImageRenderers.PageControl;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Image.Page
{
    /// <summary>
    /// Image rendering options.
    /// </summary>
    public sealed class ImageRenderingSettings
    {
        #region Properties

        /// <summary>
        /// Specifies image format.
        /// Default: PNG.
        /// </summary>
        public ImageFormats OutputFormat { get; set; }

        /// <summary>
        /// Gets or sets the light settings for page controller.
        /// </summary>
        /// <value>
        /// The page settings.
        /// </value>
        public PageControllerSettings PageSettings { get; set; } = new PageControllerSettings();

        /// <summary>
        /// Gets or sets the watermark.
        /// </summary>
        /// <value>
        /// The watermark.
        /// </value>
        public WatermarkSettings Watermark { get; set; } = new WatermarkSettings();

        /// <summary>
        /// Gets or sets the color of the background.
        /// </summary>
        /// <value>
        /// The color of the background.
        /// </value>
        public System.Drawing.Color BackgroundColor { get; set; } = System.Drawing.Color.Transparent;

        /// <summary>
        /// Gets or sets the deployment target.
        /// </summary>
        /// <value>
        /// The target device kind.
        /// </value>
        public TargetDeviceKind Target { get; set; } = TargetDeviceKind.Export;

        /// <summary>
        /// Gets or sets the horizontal resolution of the result image (DPI).
        /// Default: 96.
        /// </summary>
        public short DpiX { get; set; } = 96;

        /// <summary>
        /// Gets or sets the vertical resolution of the result image (DPI).
        /// Default: 96.
        /// </summary>
        public short DpiY { get; set; } = 96;

        /// <summary>
        /// Specifies TIFF compression method.
        /// Default: LZW.
        /// Used only when <see cref="OutputFormat"/> is <see cref="Page.ImageFormats.Tiff"/>.
        /// </summary>
        public TiffCompressionType TiffCompression { get; set; } = TiffCompressionType.Lzw;

        /// <summary>
        /// Gets or sets a value indicating whether TIFF image will be dithered (fixed).
        /// Used only when <see cref="OutputFormat"/> is <see cref="Page.ImageFormats.Tiff"/>.
        /// </summary>
        public bool TiffDithering { get; set; }

        /// <summary>
        /// Gets or sets the quality of JPEG image encoding, from 0 (worst) to 100 (best).
        /// Default: 90.
        /// Used only when <see cref="OutputFormat"/> is <see cref="Page.ImageFormats.Jpeg"/>.
        /// </summary>
        public int JpegQuality { get; set; } = 90;

        #endregion
    }
}

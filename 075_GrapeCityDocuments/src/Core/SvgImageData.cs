/*
 * Rasterizes SVG or gzip-compressed SVGZ data to a transparent PNG as soon as it is constructed.
 * It keeps the original bytes, the PNG bytes, the DPI used and the result's size in pixels and
 * points. The constructor does all the work, and afterwards the object holds only read-only
 * fields.
 */
using System;
using System.Linq;
using System.Drawing;
using GrapeCity.Documents.Drawing;
using System.IO;
using GrapeCity.Documents.Svg;
using GrapeCity.Documents.Imaging;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Renders SVG or SVGZ image data to PNG and keeps its pixel and point sizes.
    /// </summary>
    internal class SvgImageData
    {
        /// <summary>
        /// The largest size, in pixels, allowed for the longer side of the bitmap. A larger drawing
        /// is scaled down together with its DPI.
        /// </summary>
        private const float MaxSvgDimension = 2500f;

        #region ctor

        internal SvgImageData(
          byte[] imageBytes,
          Text.FontCollection fonts = null)
        {
            if (imageBytes == null)
                throw new ArgumentNullException(nameof(imageBytes));

            GcSvgDocument docSvg = null;
            try
            {
                // A gzip header starts with 1F 8B followed by compression method 8 (deflate). Such
                // data is read as SVGZ, and anything else as plain SVG.
                if (imageBytes.Length >= 14 &&
                    (imageBytes[0] == 0x1f) &&
                    (imageBytes[1] == 0x8b) &&
                    (imageBytes[2] == 8))
                {
                    docSvg = GcSvgDocument.FromSvgz(imageBytes);
                    _isSvgz = true;
                }
                else
                {
                    using (var stream = new MemoryStream(imageBytes))
                        docSvg = GcSvgDocument.FromStream(stream);
                }
                this._orgImageBytes = imageBytes;
                docSvg.FontCollection = fonts;

                // 384 DPI is four times 96, which matches the factor of 4 applied to the intrinsic
                // pixel size below.
                float bitmapDpi = 384f;

                float width;
                float height;
                float originX;
                float originY;

                var svgSize = docSvg.GetIntrinsicSize(SvgLengthUnits.Pixels);
                if (!svgSize.IsEmpty)
                {
                    width = svgSize.Width * 4f;
                    height = svgSize.Height * 4f;
                    originX = 0;
                    originY = 0;
                }
                else
                {
                    // Without an intrinsic size, the drawing's bounds are measured at 384 DPI. The
                    // origin is shifted by their negative offset so the bounds start at the
                    // bitmap's top-left corner.
                    var size = docSvg.Measure(new PointF(0f, 0f), bitmapDpi);
                    originX = -size.X;
                    originY = -size.Y;
                    width = size.Width;
                    height = size.Height;
                }

                var maxDim = Math.Max(width, height);
                // Example: an intrinsic size of 1000 by 500 pixels becomes 4000 by 2000. The
                // factor 2500 / 4000 = 0.625 makes it 2500 by 1250 at 240 DPI.
                if (maxDim > MaxSvgDimension)
                {
                    var magFactor = MaxSvgDimension / maxDim;
                    bitmapDpi *= magFactor;
                    originX *= magFactor;
                    originY *= magFactor;
                    width *= magFactor;
                    height *= magFactor;
                }
                this._renderDpi = bitmapDpi;
                // Adding 0.85 before truncating rounds a size up only when its fraction is above
                // 0.15: 1250.2 becomes 1251, while 1250.1 stays 1250.
                using (var bitmap = new GcBitmap((int)(width + 0.85f), (int)(height + 0.85f), false, bitmapDpi, bitmapDpi, false))
                {
                    bitmap.ApplyLicenseKey("LICENSE_KEY_PLACEHOLDER");
                    using (var g = bitmap.CreateGraphics(Color.Transparent))
                        g.DrawSvg(docSvg, new PointF(originX, originY));
                    using (var ms = new MemoryStream())
                    {
                        bitmap.SaveAsPng(ms);
                        this._pngImageBytes = ms.ToArray();
                    }

                    this._pixelWidth = bitmap.PixelWidth;
                    this._pixelHeight = bitmap.PixelHeight;
                    // There are 72 points per inch, so the size in points does not depend on the
                    // DPI used. For example, 2500 pixels at 240 DPI give 750 points, the same as
                    // 1000 pixels at 96 DPI.
                    this._physicalWidth = 72 * _pixelWidth / bitmapDpi;
                    this._physicalHeight = 72 * _pixelHeight / bitmapDpi;
                }
            }
            finally
            {
                // The parsed document is disposed even when parsing or rendering throws.
                docSvg?.Dispose();
            }
        }
        #endregion ctor

        #region Fields
        private readonly byte[] _orgImageBytes;
        private readonly byte[] _pngImageBytes;
        private readonly int _pixelWidth;
        private readonly int _pixelHeight;
        private readonly float _renderDpi;
        private readonly float _physicalWidth;
        private readonly float _physicalHeight;
        private readonly bool _isSvgz;

        #endregion Fields

        #region Properties
        internal bool IsSvgz { get { return this._isSvgz; } }
        /// <summary>
        /// The image bytes
        /// </summary>
        internal byte[] SourceBytes
        {
            get { return this._orgImageBytes; }
        }

        /// <summary>
        /// The rendered PNG bytes
        /// </summary>
        internal byte[] PngBytes
        {
            get { return this._pngImageBytes; }
        }

        /// <summary>
        /// The DPI actually used, which is lower than 384 when the size cap applied.
        /// </summary>
        internal float RenderDpi { get { return this._renderDpi; } }

        /// <summary>
        /// Pixel Width
        /// </summary>
        internal int PixelWidth
        {
            get { return this._pixelWidth; }
        }

        /// <summary>
        /// Pixel Height
        /// </summary>
        internal int PixelHeight
        {
            get { return this._pixelHeight; }
        }

        /// <summary>
        /// The physical width of the rendered picture in points, derived from PixelWidth and
        /// RenderDpi.
        /// </summary>
        internal float WidthPoints { get { return this._physicalWidth; } }

        /// <summary>
        /// Physical height of the rendered picture (in points).
        /// </summary>
        internal float HeightPoints { get { return this._physicalHeight; } }
        #endregion Properties
    }
}

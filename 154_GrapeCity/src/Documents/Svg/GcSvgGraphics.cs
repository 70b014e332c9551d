using System;
using System.Drawing;
using Pen = GrapeCity.Documents.Drawing.Pen;
using Brush = GrapeCity.Documents.Drawing.Brush;
using Font = GrapeCity.Documents.Text.Font;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Svg
{
    /// <summary>
    /// The graphics that turn drawing into an SVG document (a page saved as SVG).
    /// Stand-in for the vector SVG writer: the drawing is rasterised at 96 dpi by a bitmap graphics
    /// and <see cref="ToSvgDocument"/> gives an SVG of the given size holding that bitmap as one
    /// image. The text options (as paths, precise positions, embedded fonts) have no effect on a
    /// raster image; they are kept for the callers.
    /// </summary>
    internal class GcSvgGraphics : GcGraphics
    {
        private readonly float m_Width;
        private readonly float m_Height;
        private readonly GcBitmap m_Bitmap;
        private readonly GcBitmapGraphics m_Inner;
        private LicenseInfo m_License;

        public GcSvgGraphics(float width, float height)
        {
            m_Width = width;
            m_Height = height;
            m_Bitmap = new GcBitmap(Math.Max(1, (int)Math.Ceiling(width)), Math.Max(1, (int)Math.Ceiling(height)), false, 96f, 96f, false);
            m_Inner = m_Bitmap.CreateGraphics(Color.Transparent);
        }

        /// <summary>Applies the licence key (see <see cref="LicenseManager"/>); the bitmap the drawing goes to takes it too.</summary>
        public void ApplyLicenseKey(string key)
        {
            m_License = LicenseManager.d(key, true);
            m_Bitmap.ApplyLicenseKey(key);
        }

        /// <summary>Whether fonts are embedded in the SVG (no effect on the raster image).</summary>
        public bool EmbedFonts { get; set; }

        /// <summary>Whether each character gets its own position (no effect on the raster image).</summary>
        public bool PreciseCharPositions { get; set; }

        /// <summary>Whether images drawn are kept by the document instead of being copied (the bitmap copies them).</summary>
        internal bool OwnImages { get; set; }

        /// <summary>A clip set on the graphics (the clip region of the bitmap graphics).</summary>
        internal sealed class cli : IClipRegion
        {
            internal readonly IClipRegion Region;

            internal cli(IClipRegion region) => Region = region;

            public void Dispose() => Region?.Dispose();
        }

        /// <summary>The SVG document: the drawing as one image of the graphics' size.</summary>
        public GcSvgDocument ToSvgDocument()
        {
            var doc = new GcSvgDocument();
            var root = doc.RootSvg;
            root.Width = new SvgLength(m_Width, SvgLengthUnits.Pixels);
            root.Height = new SvgLength(m_Height, SvgLengthUnits.Pixels);
            root.ViewBox = new SvgViewBox(0, 0, m_Width, m_Height);
            var image = new SvgImageElement
            {
                X = new SvgLength(0, SvgLengthUnits.Pixels),
                Y = new SvgLength(0, SvgLengthUnits.Pixels),
                Width = new SvgLength(m_Width, SvgLengthUnits.Pixels),
                Height = new SvgLength(m_Height, SvgLengthUnits.Pixels),
                Href = new SvgReference(m_Bitmap.Clone(), true),
            };
            root.Children.Add(image);
            return doc;
        }

        public override float Resolution
        {
            get => m_Inner.Resolution;
            set => m_Inner.Resolution = value;
        }

        public override Matrix3x2 Transform
        {
            get => m_Inner.Transform;
            set => m_Inner.Transform = value;
        }

        protected override BlendMode GetBlendMode() => m_Inner.BlendMode;

        protected override void SetBlendMode(BlendMode value) => m_Inner.BlendMode = value;

        protected override InterpolationMode GetInterpolationMode() => m_Inner.InterpolationMode;

        protected override void SetInterpolationMode(InterpolationMode value) => m_Inner.InterpolationMode = value;

        public override bool IsBlendModeSupported(BlendMode blendMode) => m_Inner.IsBlendModeSupported(blendMode);

        public override bool IsInterpolationModeSupported(InterpolationMode interpolationMode) => m_Inner.IsInterpolationModeSupported(interpolationMode);

        public override void PushTransparencyLayer(RectangleF? contentBounds, float opacity) => m_Inner.PushTransparencyLayer(contentBounds, opacity);

        public override void PopTransparencyLayer() => m_Inner.PopTransparencyLayer();

        protected override void InternalDrawTextLayout(TextLayout layout, PointF location) => m_Inner.DrawTextLayout(layout, location);

        protected override IClipRegion InternalCreateClipRegion(IPath graphicsPath) => new cli(m_Inner.CreateClipRegion(graphicsPath));

        protected override IClipRegion InternalCreateClipRegion(RectangleF bounds) => new cli(m_Inner.CreateClipRegion(bounds));

        protected override IPath InternalCreatePath() => m_Inner.CreatePath();

        protected override void InternalDrawLine(PointF p1, PointF p2, Pen pen) => m_Inner.DrawLine(p1, p2, pen);

        protected override void InternalDrawLines(PointF[] points, Pen pen) => m_Inner.DrawLines(points, pen);

        protected override void InternalDrawPolygon(PointF[] points, Pen pen) => m_Inner.DrawPolygon(points, pen);

        protected override void InternalFillPolygon(PointF[] points, Brush brush, FillMode fillMode, RectangleF? brushBounds, Matrix3x2? brushTransform)
            => m_Inner.FillPolygon(points, brush, fillMode, brushBounds, brushTransform);

        protected override void InternalFillPolygon(PointF[] points, Color color, FillMode fillMode) => m_Inner.FillPolygon(points, color, fillMode);

        protected override void InternalDrawRectangle(RectangleF bounds, Pen pen) => m_Inner.DrawRectangle(bounds, pen);

        protected override void InternalFillRectangle(RectangleF bounds, Brush brush, RectangleF? brushBounds, Matrix3x2? brushTransform)
            => m_Inner.FillRectangle(bounds, brush, brushBounds, brushTransform);

        protected override void InternalFillRectangle(RectangleF bounds, Color color) => m_Inner.FillRectangle(bounds, color);

        protected override void InternalDrawEllipse(RectangleF bounds, Pen pen) => m_Inner.DrawEllipse(bounds, pen);

        protected override void InternalFillEllipse(RectangleF bounds, Brush brush, RectangleF? brushBounds, Matrix3x2? brushTransform)
            => m_Inner.FillEllipse(bounds, brush, brushBounds, brushTransform);

        protected override void InternalFillEllipse(RectangleF bounds, Color color) => m_Inner.FillEllipse(bounds, color);

        protected override void InternalDrawRoundRect(RectangleF bounds, float radiusX, float radiusY, Pen pen) => m_Inner.DrawRoundRect(bounds, radiusX, radiusY, pen);

        protected override void InternalFillRoundRect(RectangleF bounds, float radiusX, float radiusY, Brush brush, RectangleF? brushBounds, Matrix3x2? brushTransform)
            => m_Inner.FillRoundRect(bounds, radiusX, radiusY, brush, brushBounds, brushTransform);

        protected override void InternalFillRoundRect(RectangleF bounds, float radiusX, float radiusY, Color color) => m_Inner.FillRoundRect(bounds, radiusX, radiusY, color);

        protected override void InternalDrawPath(IPath path, Pen pen) => m_Inner.DrawPath(path, pen);

        protected override void InternalFillPath(IPath path, Brush brush, RectangleF? brushBounds, Matrix3x2? brushTransform)
            => m_Inner.FillPath(path, brush, brushBounds, brushTransform);

        protected override void InternalFillPath(IPath path, Color color) => m_Inner.FillPath(path, color);

        protected override void InternalSetClip(IClipRegion clipRegion) => m_Inner.PushClip(((cli)clipRegion).Region);

        protected override void InternalRemoveClip(IClipRegion clipRegion) => m_Inner.PopClip(((cli)clipRegion).Region);

        protected override void InternalDrawImage(RectangleF dstRect, IImage image, float opacity)
            => m_Inner.DrawImage(image, dstRect, null, ImageAlign.StretchImage, opacity);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Inner.Dispose();
                m_Bitmap.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

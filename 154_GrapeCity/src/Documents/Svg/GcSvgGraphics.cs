using System;
using System.Collections.Generic;
using System.Linq;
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
    /// Stand-in for the vector SVG writer: the drawing is recorded and, in <see cref="ToSvgDocument"/>,
    /// rasterised at 96 dpi by a bitmap graphics of the size then set (<see cref="Width"/>,
    /// <see cref="Height"/>, which the callers set after drawing); the SVG holds that bitmap as one
    /// image, and each text drawn (unless drawn as paths) as a transparent text element over it.
    /// The other SVG options (ids, shape rendering, precise positions, embedded fonts) have no
    /// effect on a raster image; they are kept for the callers.
    /// </summary>
    internal class GcSvgGraphics : GcGraphics
    {
        private readonly List<Action<GcBitmapGraphics>> m_Ops = new List<Action<GcBitmapGraphics>>();
        private readonly List<cli> m_Clips = new List<cli>();
        private readonly List<SvgElement> m_Texts = new List<SvgElement>();
        private Matrix3x2 m_Transform = Matrix3x2.Identity;
        private BlendMode m_BlendMode;
        private InterpolationMode m_InterpolationMode;
        private string m_LicenseKey;
        private LicenseInfo m_License;

        public GcSvgGraphics(float width, float height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>Applies the licence key (see <see cref="LicenseManager"/>); the bitmap the drawing goes to takes it too.</summary>
        public void ApplyLicenseKey(string key)
        {
            m_License = LicenseManager.d(key, true);
            m_LicenseKey = key;
        }

        /// <summary>The width of the SVG in pixels.</summary>
        public float Width { get; set; }

        /// <summary>The height of the SVG in pixels.</summary>
        public float Height { get; set; }

        /// <summary>The suffix of the ids the SVG's elements get (no effect on the raster image).</summary>
        public string IDSuffix { get; set; }

        /// <summary>The shape rendering of what is drawn next (no effect on the raster image).</summary>
        public SvgShapeRendering ShapeRendering { get; set; }

        /// <summary>Whether fonts are embedded in the SVG (no effect on the raster image).</summary>
        public bool EmbedFonts { get; set; }

        /// <summary>Whether each character gets its own position (no effect on the raster image).</summary>
        public bool PreciseCharPositions { get; set; }

        /// <summary>Whether images drawn are kept by the document instead of being copied (bitmaps are copied, as the drawing is replayed later).</summary>
        internal bool OwnImages { get; set; }

        /// <summary>The drawing is replayed when the document is made: the images drawn are kept until then.</summary>
        public override bool ImageCanBeDisposedAfterDrawing => false;

        /// <summary>A clip set on the graphics: made on the bitmap graphics when the drawing is replayed.</summary>
        internal sealed class cli : IClipRegion
        {
            private readonly Func<GcBitmapGraphics, IClipRegion> m_Create;
            internal IClipRegion Region;

            internal cli(Func<GcBitmapGraphics, IClipRegion> create) => m_Create = create;

            internal IClipRegion Get(GcBitmapGraphics g) => Region ?? (Region = m_Create(g));

            internal void Release()
            {
                Region?.Dispose();
                Region = null;
            }

            public void Dispose()
            {
            }
        }

        /// <summary>A path that stays whole when its user disposes it, as the drawing is replayed later.</summary>
        private sealed class KeptPath : GcBitmapGraphics.Path, IDisposable
        {
            void IDisposable.Dispose()
            {
            }
        }

        /// <summary>The SVG document: the drawing as one image of the graphics' size, the texts over it.</summary>
        public GcSvgDocument ToSvgDocument()
        {
            var bitmap = new GcBitmap(Math.Max(1, (int)Math.Ceiling(Width)), Math.Max(1, (int)Math.Ceiling(Height)), false, 96f, 96f, false);
            if (m_LicenseKey != null)
                bitmap.ApplyLicenseKey(m_LicenseKey);
            using (var g = bitmap.CreateGraphics(Color.Transparent))
            {
                foreach (var op in m_Ops)
                    op(g);
            }
            foreach (var c in m_Clips)
                c.Release();

            var doc = new GcSvgDocument();
            var root = doc.RootSvg;
            root.Width = new SvgLength(Width, SvgLengthUnits.Pixels);
            root.Height = new SvgLength(Height, SvgLengthUnits.Pixels);
            root.ViewBox = new SvgViewBox(0, 0, Width, Height);
            var image = new SvgImageElement
            {
                X = new SvgLength(0, SvgLengthUnits.Pixels),
                Y = new SvgLength(0, SvgLengthUnits.Pixels),
                Width = new SvgLength(Width, SvgLengthUnits.Pixels),
                Height = new SvgLength(Height, SvgLengthUnits.Pixels),
                Href = new SvgReference(bitmap, true),
            };
            root.Children.Add(image);
            root.Children.AddRange(m_Texts);
            return doc;
        }

        public override float Resolution
        {
            get => 96f;
            set => m_Ops.Add(g => g.Resolution = value);
        }

        public override Matrix3x2 Transform
        {
            get => m_Transform;
            set
            {
                m_Transform = value;
                m_Ops.Add(g => g.Transform = value);
            }
        }

        protected override BlendMode GetBlendMode() => m_BlendMode;

        protected override void SetBlendMode(BlendMode value)
        {
            m_BlendMode = value;
            m_Ops.Add(g => g.BlendMode = value);
        }

        protected override InterpolationMode GetInterpolationMode() => m_InterpolationMode;

        protected override void SetInterpolationMode(InterpolationMode value)
        {
            m_InterpolationMode = value;
            m_Ops.Add(g => g.InterpolationMode = value);
        }

        public override bool IsBlendModeSupported(BlendMode blendMode) => true;

        public override bool IsInterpolationModeSupported(InterpolationMode interpolationMode) => true;

        public override void PushTransparencyLayer(RectangleF? contentBounds, float opacity) => m_Ops.Add(g => g.PushTransparencyLayer(contentBounds, opacity));

        public override void PopTransparencyLayer() => m_Ops.Add(g => g.PopTransparencyLayer());

        protected override void InternalDrawTextLayout(TextLayout layout, PointF location)
        {
            // The layout goes back to its pool after drawing: a copy is replayed.
            var copy = layout.Clone(true, true);
            m_Ops.Add(g => g.DrawTextLayout(copy, location));
            var text = string.Concat(layout.Inlines.OfType<TextRun>().Select(r => r.Text));
            if (string.IsNullOrEmpty(text))
                return;
            var at = Vector2.Transform(new Vector2(location.X, location.Y + layout.ContentHeight), m_Transform);
            var element = new SvgTextElement
            {
                X = new List<SvgLength> { new SvgLength(at.X, SvgLengthUnits.Pixels) },
                Y = new List<SvgLength> { new SvgLength(at.Y, SvgLengthUnits.Pixels) },
                FillOpacity = 0f,
            };
            element.Children.Add(new SvgContentElement(System.Xml.XmlNodeType.Text) { Content = text });
            m_Texts.Add(element);
        }

        protected override IClipRegion InternalCreateClipRegion(IPath graphicsPath) => Keep(new cli(g => g.CreateClipRegion(graphicsPath)));

        protected override IClipRegion InternalCreateClipRegion(RectangleF bounds) => Keep(new cli(g => g.CreateClipRegion(bounds)));

        private cli Keep(cli clip)
        {
            m_Clips.Add(clip);
            return clip;
        }

        protected override IPath InternalCreatePath() => new KeptPath();

        protected override void InternalDrawLine(PointF p1, PointF p2, Pen pen) => m_Ops.Add(g => g.DrawLine(p1, p2, pen));

        protected override void InternalDrawLines(PointF[] points, Pen pen) => m_Ops.Add(g => g.DrawLines(points, pen));

        protected override void InternalDrawPolygon(PointF[] points, Pen pen) => m_Ops.Add(g => g.DrawPolygon(points, pen));

        protected override void InternalFillPolygon(PointF[] points, Brush brush, FillMode fillMode, RectangleF? brushBounds, Matrix3x2? brushTransform)
            => m_Ops.Add(g => g.FillPolygon(points, brush, fillMode, brushBounds, brushTransform));

        protected override void InternalFillPolygon(PointF[] points, Color color, FillMode fillMode) => m_Ops.Add(g => g.FillPolygon(points, color, fillMode));

        protected override void InternalDrawRectangle(RectangleF bounds, Pen pen) => m_Ops.Add(g => g.DrawRectangle(bounds, pen));

        protected override void InternalFillRectangle(RectangleF bounds, Brush brush, RectangleF? brushBounds, Matrix3x2? brushTransform)
            => m_Ops.Add(g => g.FillRectangle(bounds, brush, brushBounds, brushTransform));

        protected override void InternalFillRectangle(RectangleF bounds, Color color) => m_Ops.Add(g => g.FillRectangle(bounds, color));

        protected override void InternalDrawEllipse(RectangleF bounds, Pen pen) => m_Ops.Add(g => g.DrawEllipse(bounds, pen));

        protected override void InternalFillEllipse(RectangleF bounds, Brush brush, RectangleF? brushBounds, Matrix3x2? brushTransform)
            => m_Ops.Add(g => g.FillEllipse(bounds, brush, brushBounds, brushTransform));

        protected override void InternalFillEllipse(RectangleF bounds, Color color) => m_Ops.Add(g => g.FillEllipse(bounds, color));

        protected override void InternalDrawRoundRect(RectangleF bounds, float radiusX, float radiusY, Pen pen) => m_Ops.Add(g => g.DrawRoundRect(bounds, radiusX, radiusY, pen));

        protected override void InternalFillRoundRect(RectangleF bounds, float radiusX, float radiusY, Brush brush, RectangleF? brushBounds, Matrix3x2? brushTransform)
            => m_Ops.Add(g => g.FillRoundRect(bounds, radiusX, radiusY, brush, brushBounds, brushTransform));

        protected override void InternalFillRoundRect(RectangleF bounds, float radiusX, float radiusY, Color color) => m_Ops.Add(g => g.FillRoundRect(bounds, radiusX, radiusY, color));

        protected override void InternalDrawPath(IPath path, Pen pen) => m_Ops.Add(g => g.DrawPath(path, pen));

        protected override void InternalFillPath(IPath path, Brush brush, RectangleF? brushBounds, Matrix3x2? brushTransform)
            => m_Ops.Add(g => g.FillPath(path, brush, brushBounds, brushTransform));

        protected override void InternalFillPath(IPath path, Color color) => m_Ops.Add(g => g.FillPath(path, color));

        protected override void InternalSetClip(IClipRegion clipRegion) => m_Ops.Add(g => g.PushClip(((cli)clipRegion).Get(g)));

        protected override void InternalRemoveClip(IClipRegion clipRegion) => m_Ops.Add(g => g.PopClip(((cli)clipRegion).Get(g)));

        protected override void InternalDrawImage(RectangleF dstRect, IImage image, float opacity)
        {
            var kept = !OwnImages && image is GcBitmap bitmap ? bitmap.Clone() : image;
            m_Ops.Add(g => g.DrawImage(kept, dstRect, null, ImageAlign.StretchImage, opacity));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_Ops.Clear();
            base.Dispose(disposing);
        }
    }
}

/*
 * Maps GcGraphics drawing calls onto a GDI+ Graphics. Each Internal* override converts the
 * library's pens, brushes, paths and fill modes into short-lived GDI+ objects, draws with them and
 * disposes them at once. Paths are built through PathWrapper and cloned before each draw or clip,
 * so the wrapper keeps its own path. The clips dictionary holds each active clip with the
 * transform it was set under, and removing one rebuilds the device clip from the saved initial
 * state. Text goes either to an external layout renderer or through the base class's outline
 * drawing with antialiasing.
 */
using GrapeCity.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Imaging.Exif;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Numerics;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Adapters
{
    internal sealed class GdiGraphicsAdapter : GcGraphics
    {
        private readonly System.Drawing.Graphics graphics;
        private readonly ITextLayoutRenderer textLayoutRenderer;
        /// <summary>
        /// Fixed resolution reported by Resolution; null means the device's horizontal DPI is used.
        /// A value also makes text draw as paths.
        /// </summary>
        private readonly float? resolution;
        /// <summary>
        /// The device clip and transform as they were at construction; InternalRemoveClip resets to
        /// these before replaying the remaining clips.
        /// </summary>
        private readonly System.Drawing.Region initialClip;
        private readonly Matrix initialTransform;
        /// <summary>
        /// Every active clip region, each with the transform in force when it was set. The region
        /// objects themselves are the keys, so setting the same region twice makes Dictionary.Add
        /// throw.
        /// </summary>
        private readonly Dictionary<IClipRegion, Matrix3x2> clips = new Dictionary<IClipRegion, Matrix3x2>();

        public GdiGraphicsAdapter(System.Drawing.Graphics g, ITextLayoutRenderer textToPathConverter, float? resolution)
        {
            this.graphics = g ?? throw new ArgumentNullException(nameof(g));
            this.textLayoutRenderer = textToPathConverter;
            this.resolution = resolution;

            // Remember some parameters that will be overridden.
            this.initialTransform = this.graphics.Transform;
            this.initialClip = this.graphics.Clip;

            // True when there is no renderer to call or a fixed resolution was given;
            // InternalDrawTextLineAsPath tests the same condition to turn on antialiasing.
            this.DrawTextAsPath = textToPathConverter == null || this.resolution.HasValue;
        }

        protected override void InternalDrawTextLayout(TextLayout layout, PointF location)
        {
            {
                // Hands the whole layout to the renderer, which draws straight onto the wrapped
                // Graphics; textLayoutRenderer is used without a null check here.
                this.textLayoutRenderer.DrawLayout(layout, this.graphics, location);
            }
        }

        protected override void InternalFillPolygon(System.Drawing.PointF[] points, Documents.Drawing.Brush brush, Documents.Drawing.FillMode fillMode, RectangleF? brushBounds, Matrix3x2? brushTransform)
        {
            using (System.Drawing.Brush b = CreateBrush(brush))
            {
                // The library's Winding maps to GDI+ Winding; every other fill mode becomes
                // Alternate (even-odd).
                this.graphics.FillPolygon(b, points, fillMode == Documents.Drawing.FillMode.Winding ? System.Drawing.Drawing2D.FillMode.Winding : System.Drawing.Drawing2D.FillMode.Alternate);
            }
        }

        protected override void InternalFillPolygon(System.Drawing.PointF[] points, System.Drawing.Color color, Documents.Drawing.FillMode fillMode)
        {
            using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(color))
            {
                this.graphics.FillPolygon(brush, points, fillMode == Documents.Drawing.FillMode.Winding ? System.Drawing.Drawing2D.FillMode.Winding : System.Drawing.Drawing2D.FillMode.Alternate);
            }
        }

        protected override void InternalFillRectangle(RectangleF bounds, Documents.Drawing.Brush brush, RectangleF? brushBounds, Matrix3x2? brushTransform)
        {
            // CreateBrush keeps only solid colours, so any other brush kind fills with a
            // transparent colour.
            using (System.Drawing.Brush b = CreateBrush(brush))
            {
                this.graphics.FillRectangle(b, bounds);
            }
        }

        protected override void InternalFillRectangle(RectangleF bounds, System.Drawing.Color color)
        {
            using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(color))
            {
                this.graphics.FillRectangle(brush, bounds);
            }
        }

        protected override void InternalFillEllipse(RectangleF bounds, Documents.Drawing.Brush brush, RectangleF? brushBounds, Matrix3x2? brushTransform)
        {
            using (System.Drawing.Brush b = CreateBrush(brush))
            {
                this.graphics.FillEllipse(b, bounds);
            }
        }

        protected override void InternalFillEllipse(RectangleF bounds, System.Drawing.Color color)
        {
            using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(color))
            {
                this.graphics.FillEllipse(brush, bounds);
            }
        }

        protected override void InternalFillRoundRect(RectangleF bounds, float radiusX, float radiusY, Documents.Drawing.Brush brush, RectangleF? brushBounds, Matrix3x2? brushTransform)
        {
            // The rounded outline comes from CreateRoundRectPath; both the path and the brush are
            // disposed when the fill ends.
            using (System.Drawing.Drawing2D.GraphicsPath path = CreateRoundRectPath(bounds, radiusX, radiusY))
            using (System.Drawing.Brush b = CreateBrush(brush))
            {
                this.graphics.FillPath(b, path);
            }
        }

        protected override void InternalFillRoundRect(RectangleF bounds, float radiusX, float radiusY, System.Drawing.Color color)
        {
            using (System.Drawing.Drawing2D.GraphicsPath path = CreateRoundRectPath(bounds, radiusX, radiusY))
            using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(color))
            {
                this.graphics.FillPath(brush, path);
            }
        }

        protected override void InternalFillPath(IPath path, Documents.Drawing.Brush brush, RectangleF? brushBounds, Matrix3x2? brushTransform)
        {
            // Fills a clone, so disposing it at the end of the using block leaves the caller's
            // path intact.
            using (System.Drawing.Drawing2D.GraphicsPath gp = ClonePath(path))
            using (System.Drawing.Brush b = CreateBrush(brush))
            {
                this.graphics.FillPath(b, gp);
            }
        }

        protected override void InternalFillPath(IPath path, System.Drawing.Color color)
        {
            using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(color))
            using (System.Drawing.Drawing2D.GraphicsPath gp = ClonePath(path))
            {
                this.graphics.FillPath(brush, gp);
            }
        }

        protected override void InternalDrawImage(RectangleF dstRect, IImage image, float opacity)
        {
            // The cast assumes the image is this adapter's ImageWrapper; any other IImage throws
            // InvalidCastException.
            ImageWrapper gcImage = (ImageWrapper)image;
            // Each SyncImage read creates a new object, disposed here once drawing ends.
            using (var section = gcImage.SyncImage)
            {
                var img = section.Image;

                // WMF metafiles are drawn straight into the rectangle, skipping the opacity matrix
                // and quality settings below.
                if (img.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Wmf.Guid)
                {
                    this.graphics.DrawImage(img, dstRect);
                    return;
                }

                // Draw with opacity.
                using (var attr = new ImageAttributes())
                {
                    // Apply opacity.
                    if (Math.Abs(opacity) < 1)
                    {
                        // Matrix33 scales the alpha channel, so opacity 0.5 halves each pixel's
                        // alpha. A magnitude of 1 or more keeps the identity matrix, and the sign
                        // of opacity is ignored.
                        var m = new ColorMatrix { Matrix33 = Math.Abs(opacity) };
                        attr.SetColorMatrix(m, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                    }

                    // Draw crisp images.
                    var oldPixelOffsetMode = this.graphics.PixelOffsetMode;
                    var oldInterpolationMode = this.graphics.InterpolationMode;
                    // Half pixel offset with bicubic sampling; the previous modes are saved above
                    // and put back after the draw.
                    this.graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                    this.graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                    // TileFlipXY mirrors the image for samples taken just outside the source
                    // edges, so bicubic filtering doesn't blend border pixels with transparent
                    // black.
                    attr.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                    // The three points are the destination's upper-left, upper-right and
                    // lower-left corners, onto which GDI+ maps the whole source rectangle given in
                    // pixels.
                    this.graphics.DrawImage(
                        img,
                        new[] { new PointF(dstRect.X, dstRect.Y), new PointF(dstRect.X + dstRect.Width, dstRect.Y), new PointF(dstRect.X, dstRect.Y + dstRect.Height) },
                        new RectangleF(0, 0, img.Width, img.Height),
                        GraphicsUnit.Pixel,
                        attr);

                    // Restore parameters.
                    this.graphics.PixelOffsetMode = oldPixelOffsetMode;
                    this.graphics.InterpolationMode = oldInterpolationMode;
                }
            }
        }

        protected override void InternalDrawLine(PointF p1, PointF p2, GrapeCity.Documents.Drawing.Pen pen)
        {
            using (System.Drawing.Pen p = CreatePen(pen))
            {
                this.graphics.DrawLine(p, p1, p2);
            }
        }

        protected override void InternalDrawLines(PointF[] points, GrapeCity.Documents.Drawing.Pen pen)
        {
            using (System.Drawing.Pen p = CreatePen(pen))
            {
                this.graphics.DrawLines(p, points);
            }
        }

        protected override void InternalDrawPolygon(PointF[] points, GrapeCity.Documents.Drawing.Pen pen)
        {
            using (System.Drawing.Pen p = CreatePen(pen))
            {
                this.graphics.DrawPolygon(p, points);
            }
        }

        protected override void InternalDrawRectangle(RectangleF bounds, GrapeCity.Documents.Drawing.Pen pen)
        {
            using (System.Drawing.Pen p = CreatePen(pen))
            {
                this.graphics.DrawRectangle(p, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
        }

        protected override void InternalDrawEllipse(RectangleF bounds, GrapeCity.Documents.Drawing.Pen pen)
        {
            using (System.Drawing.Pen p = CreatePen(pen))
            {
                this.graphics.DrawEllipse(p, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
        }

        protected override void InternalDrawRoundRect(RectangleF bounds, float radiusX, float radiusY, GrapeCity.Documents.Drawing.Pen pen)
        {
            using (System.Drawing.Pen p = CreatePen(pen))
            using (var gp = CreateRoundRectPath(bounds, radiusX, radiusY))
            {
                this.graphics.DrawPath(p, gp);
            }
        }

        protected override void InternalDrawPath(IPath path, GrapeCity.Documents.Drawing.Pen pen)
        {
            using (System.Drawing.Pen p = CreatePen(pen))
            using (System.Drawing.Drawing2D.GraphicsPath gp = ClonePath(path))
            {
                this.graphics.DrawPath(p, gp);
            }
        }

        /// <summary>
        /// Builds a closed rounded-rectangle outline from four corner arcs. The radii serve
        /// directly as the width and height of each corner's arc box. They are first clamped to the
        /// rectangle size, so radiusX 200 on a 100-wide rectangle becomes 100.
        /// </summary>
        private static System.Drawing.Drawing2D.GraphicsPath CreateRoundRectPath(RectangleF rect, float radiusX, float radiusY)
        {
            var path = new System.Drawing.Drawing2D.GraphicsPath();
            path.StartFigure();
            var size = new SizeF(radiusX, radiusY);

            if (size.Width > rect.Width) size.Width = rect.Width;
            if (size.Height > rect.Height) size.Height = rect.Height;

            // SizeF.IsEmpty is true only when both values are zero, which gives a plain rectangle.
            if (size.IsEmpty)
                path.AddRectangle(rect);
            else
            {
                // Corners run clockwise from the top-right (start 270°), then bottom-right,
                // bottom-left and top-left, each sweeping 90°; GDI+ joins consecutive arcs with
                // straight edges, and CloseFigure adds the last edge.
                path.AddArc(rect.Right - size.Width, rect.Top, size.Width, size.Height, 270, 90);
                path.AddArc(rect.Right - size.Width, rect.Bottom - size.Height, size.Width, size.Height, 360, 90);
                path.AddArc(rect.Left, rect.Bottom - size.Height, size.Width, size.Height, 90, 90);
                path.AddArc(rect.Left, rect.Top, size.Width, size.Height, 180, 90);
            }
            path.CloseFigure();

            return path;
        }

        private static System.Drawing.Pen CreatePen(GrapeCity.Documents.Drawing.Pen pen)
        {
            // DashStyle is converted by a numeric cast, so the two enums must share values. Dots
            // get round dash caps, and every other style gets flat ones.
            var p = new System.Drawing.Pen(pen.Color, pen.Width)
            {
                DashOffset = pen.DashOffset,
                DashStyle = (System.Drawing.Drawing2D.DashStyle)pen.DashStyle,
                DashCap = (pen.DashStyle == Documents.Drawing.DashStyle.Dot) ? System.Drawing.Drawing2D.DashCap.Round : System.Drawing.Drawing2D.DashCap.Flat,
                LineJoin = ToLineJoin(pen.LineJoin),
            };
            // Line-end caps follow the dash style: square for the dash styles, round for dots, and
            // the pen's defaults for anything else.
            switch (p.DashStyle)
            {
                case System.Drawing.Drawing2D.DashStyle.Dash:
                case System.Drawing.Drawing2D.DashStyle.DashDot:
                case System.Drawing.Drawing2D.DashStyle.DashDotDot:
                    p.EndCap = System.Drawing.Drawing2D.LineCap.Square;
                    p.StartCap = System.Drawing.Drawing2D.LineCap.Square;
                    break;
                case System.Drawing.Drawing2D.DashStyle.Dot:
                    p.EndCap = p.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                    break;
            }
            // A custom pattern is applied last; in GDI+, setting DashPattern switches DashStyle to
            // Custom, replacing the style cast above.
            if (pen.DashPattern != null)
                p.DashPattern = pen.DashPattern;
            return p;
        }

        private static System.Drawing.Drawing2D.LineJoin ToLineJoin(PenLineJoin lineJoin)
        {
            switch (lineJoin)
            {
                case PenLineJoin.Bevel:
                    return System.Drawing.Drawing2D.LineJoin.Bevel;
                case PenLineJoin.Miter:
                    return System.Drawing.Drawing2D.LineJoin.Miter;
                case PenLineJoin.Round:
                    return System.Drawing.Drawing2D.LineJoin.Round;
                default:
                    // Any other join value falls back to Bevel.
                    return System.Drawing.Drawing2D.LineJoin.Bevel;
            }
        }

        protected override IClipRegion InternalCreateClipRegion(IPath graphicsPath)
        {
            // The region owns a clone of the path and disposes it along with itself, so the
            // caller's original is unaffected.
            return new PathClipRegion(ClonePath(graphicsPath));
        }

        protected override IClipRegion InternalCreateClipRegion(RectangleF bounds)
        {
            return new RectangleClipRegion(bounds);
        }

        protected override IPath InternalCreatePath()
        {
            // New paths are always PathWrapper instances, which is the type ClonePath casts back
            // to.
            return new PathWrapper(new System.Drawing.Drawing2D.GraphicsPath());
        }

        private static System.Drawing.Drawing2D.GraphicsPath ClonePath(IPath path)
        {
            // Any IPath not made by InternalCreatePath fails the cast. The returned clone belongs
            // to the caller, who disposes it.
            return (System.Drawing.Drawing2D.GraphicsPath)((PathWrapper)path).GraphicsPath.Clone();
        }

        private static System.Drawing.Brush CreateBrush(Documents.Drawing.Brush brush)
        {
            // Only SolidBrush converts; any other brush kind, and null, become a transparent solid
            // brush.
            if ((brush as Documents.Drawing.SolidBrush) is var s && s != null)
            {
                return new System.Drawing.SolidBrush(s.Color);
            }
            else
                return new System.Drawing.SolidBrush(System.Drawing.Color.Transparent);
        }


        protected override void InternalSetClip(IClipRegion clipRegion)
        {
            // Records the region with the current transform before applying it, so a later removal
            // can replay it in the same coordinates.
            this.clips.Add(clipRegion, this.Transform);
            this.ApplyClip(clipRegion);
        }

        /// <summary>
        /// Intersects by default, so each new clip can only narrow the visible area. Rectangle and
        /// path regions use the matching SetClip overload, and any other IClipRegion type throws.
        /// </summary>
        private void ApplyClip(IClipRegion clip, CombineMode combineMode = CombineMode.Intersect)
        {
            if (clip is RectangleClipRegion clipRect)
                this.graphics.SetClip(clipRect.Bounds, combineMode);
            else if (clip is PathClipRegion clipPath)
                this.graphics.SetClip(clipPath.Path, combineMode);
            else
                throw new ArgumentOutOfRangeException(nameof(clip), "Unknown clip type");
        }

        protected override void InternalRemoveClip(IClipRegion clipRegion)
        {
            // Regions not in the dictionary are ignored. Otherwise the clip is rebuilt: reset to
            // the initial transform and clip, then each remaining region is intersected again
            // under the transform saved with it. Intersection doesn't depend on order, so
            // enumeration order doesn't change the result.
            if (this.clips.Remove(clipRegion))
            {
                var savedTransform = Transform;
                this.graphics.Transform = this.initialTransform;
                this.graphics.Clip = this.initialClip;

                foreach (var item in this.clips)
                {
                    this.Transform = item.Value;
                    this.ApplyClip(item.Key);
                }
                // Restores the transform that was active before the rebuild.
                this.Transform = savedTransform;
            }
        }

        protected override void InternalDrawTextLineAsPath(TextLayout layout, float k, TextLine line, float x, float y, RectangleF brushBounds)
        {
            // Smoothing mode is saved and restored around the base call, so antialiasing applies
            // only to this line's outlines.
            var saved = this.graphics.SmoothingMode;

            if (this.textLayoutRenderer == null || this.resolution.HasValue)
            {
                // Text outlines are drawn with high quality smoothing.
                this.graphics.SmoothingMode = SmoothingMode.AntiAlias;
            }

            base.InternalDrawTextLineAsPath(layout, k, line, x, y, brushBounds);

            this.graphics.SmoothingMode = saved;
        }

        public override float Resolution
        {
            // A supplied resolution wins; otherwise the device's horizontal DPI is used. Setting
            // it always throws.
            get => this.resolution ?? this.graphics.DpiX;
            set => throw new InvalidOperationException();
        }

        public override Matrix3x2 Transform
        {
            get
            {
                // GDI+ Elements are ordered M11, M12, M21, M22, dx, dy, which maps one-to-one onto
                // Matrix3x2 with the offsets in M31/M32; the setter builds the GDI+ matrix in the
                // same order.
                var elements = this.graphics.Transform.Elements;
                return new Matrix3x2(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
            }
            set => this.graphics.Transform = new System.Drawing.Drawing2D.Matrix(value.M11, value.M12, value.M21, value.M22, value.M31, value.M32);
        }

        /// <summary>
        /// Exposes a GDI+ image through IImage for InternalDrawImage. Dispose only marks the
        /// wrapper as disposed, ToGcBitmap always throws, and no EXIF data is reported.
        /// </summary>
        internal sealed class ImageWrapper : IImage
        {
            private readonly System.Drawing.Image image;
            private bool disposed;

            internal ImageWrapper(System.Drawing.Image img)
            {
                this.image = img;
            }

            /// <summary>
            /// Each read creates a new SyncImage, which InternalDrawImage disposes after use.
            /// </summary>
            public SyncImage SyncImage => new SyncImage(image);

            public void Dispose()
            {
                if (this.disposed)
                    return;
                this.disposed = true;
            }

            public GcBitmap ToGcBitmap(out bool disposeAfterUse)
            {
                throw new System.InvalidOperationException();
            }

            public bool Disposed => this.disposed;
            public int Width => image.Width;
            public int Height => image.Height;
            public float HorizontalResolution => image.HorizontalResolution;
            public float VerticalResolution => image.VerticalResolution;
            public ExifProfile ExifProfile => null;
        }

        /// <summary>
        /// Builds a GDI+ path from the library's figure calls. GDI+ segment methods need both
        /// endpoints, so lastPoint tracks the current point: BeginFigure sets it, and each segment
        /// method moves it to its end point. Arcs and figure cancelling throw
        /// NotSupportedException.
        /// </summary>
        private class PathWrapper : IPath
        {
            private PointF lastPoint;
            private readonly GraphicsPath path;

            public GraphicsPath GraphicsPath => path;

            public PathWrapper(GraphicsPath path)
            {
                this.path = path;
            }

            public void Dispose()
            {
                // Disposes the wrapped path; the finalizer below does the same for wrappers that
                // are never disposed.
                GraphicsPath.Dispose();
            }

            public void SetFillMode(Documents.Drawing.FillMode fillMode)
            {
                GraphicsPath.FillMode = fillMode == Documents.Drawing.FillMode.Winding ? System.Drawing.Drawing2D.FillMode.Winding : System.Drawing.Drawing2D.FillMode.Alternate;
            }

            public void BeginFigure(PointF point)
            {
                GraphicsPath.StartFigure();
                lastPoint = point;
            }

            public void EndFigure(FigureEnd figureEnd)
            {
                // Only closed figures get CloseFigure; open ones stay open until the next
                // StartFigure.
                if (figureEnd == FigureEnd.Closed)
                    GraphicsPath.CloseFigure();
            }

            public void CancelFigure()
            {
                throw new NotSupportedException();
            }

            public void Close()
            {
                // Resets the current point to (0,0), where a segment added before the next
                // BeginFigure would start.
                lastPoint = PointF.Empty;
            }

            public RectangleF GetBounds()
            {
                return GraphicsPath.GetBounds();
            }

            public RectangleF GetBounds(Matrix3x2 m)
            {
                // Bounds after applying the matrix, converted element by element like the
                // adapter's Transform setter.
                return GraphicsPath.GetBounds(new System.Drawing.Drawing2D.Matrix(m.M11, m.M12, m.M21, m.M22, m.M31, m.M32));
            }

            public void AddArc(ArcSegment arcSegment)
            {
                throw new NotSupportedException();
            }

            public void AddLine(PointF pointTo)
            {
                // Arguments are evaluated left to right, so the line starts at the old current
                // point, and the assignment then moves that point to pointTo.
                GraphicsPath.AddLine(this.lastPoint, this.lastPoint = pointTo);
            }

            public void AddBezier(PointF p1, PointF p2, PointF endPoint)
            {
                GraphicsPath.AddBezier(this.lastPoint, p1, p2, this.lastPoint = endPoint);
            }

            public void AddQuadraticBezier(PointF p1, PointF endPoint)
            {
                // Moves two thirds of the way from an end point toward the quadratic control
                // point: from + (control - from) * 2/3, giving an equivalent cubic control point.
                float bigger(float p2, float p1, float p0)
                {
                    return (p2 - p1) * 2f / 3f + p1;
                }

                // Worked example: start (0,0), control (3,3) and end (6,0) give c1 = (2,2) and c2
                // = (4,2), a cubic tracing the same curve as the quadratic.
                var c1 = new PointF(bigger(p1.X, this.lastPoint.X, default), bigger(p1.Y, this.lastPoint.Y, default));
                var c2 = new PointF(bigger(p1.X, endPoint.X, default), bigger(p1.Y, endPoint.Y, default));
                GraphicsPath.AddBezier(this.lastPoint, c1, c2, endPoint);
                this.lastPoint = endPoint;
            }

            public bool IsClosed => isClosed;
            private readonly bool isClosed;
            public bool FigureStarted => figureStarted;
            private readonly bool figureStarted;
            public bool FigureHasSegments => figureHasSegments;
            private readonly bool figureHasSegments;

            ~PathWrapper()
            {
                GraphicsPath.Dispose();
            }
        }

        /// <summary>
        /// Owns the cloned path from InternalCreateClipRegion and disposes it along with itself.
        /// </summary>
        private class PathClipRegion : IClipRegion
        {
            public readonly GraphicsPath Path;

            public PathClipRegion(GraphicsPath gp)
            {
                this.Path = gp;
            }

            public void Dispose()
            {
                this.Path?.Dispose();
            }
        }

        /// <summary>
        /// Holds only a rectangle value, so Dispose has nothing to release.
        /// </summary>
        private class RectangleClipRegion : IClipRegion
        {
            public readonly RectangleF Bounds;

            public RectangleClipRegion(RectangleF r)
            {
                this.Bounds = r;
            }

            public void Dispose()
            {
            }
        }
    }
}

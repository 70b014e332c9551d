// Stand-in for the Direct2D drawing part of the GrapeCity.Documents.DX wrapper (render targets,
// geometries, brushes, stroke styles, bitmaps, layers), which can't be had here. Written from the
// callers in 060 (GallaNixGraphics, GcWicBitmap, Direct2DConverter, RenlaBex2DBitmap): only the
// members they call. A render target on a WIC bitmap draws with GDI+ (System.Drawing) straight
// into the bitmap's memory; geometries are GDI+ paths; glyph runs are filled as their outlines.
// Device contexts need a Direct3D device, which this machine has none of.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using GdiPixelFormat = System.Drawing.Imaging.PixelFormat;

namespace GrapeCity.Documents.DX.DXGI
{
    public enum Format { Unknown = 0, R8G8B8A8_UNorm = 28, B8G8R8A8_UNorm = 87 }
}

namespace GrapeCity.Documents.DX.Direct2D
{
    public enum AlphaMode { Unknown, Premultiplied, Straight, Ignore }
    public enum RenderTargetType { Default, Software, Hardware }
    public enum RenderTargetUsage { None }
    public enum FeatureLevel { Default = 0 }
    public enum TextAntialiasMode { Default, ClearType, GrayScale, Aliased }
    public enum AntialiasMode { PerPrimitive, Aliased }
    public enum BitmapInterpolationMode { NearestNeighbor, Linear }
    public enum FillMode { Alternate, Winding }
    public enum FigureBegin { Filled, Hollow }
    public enum FigureEnd { Open, Closed }
    public enum ArcSize { Small, Large }
    public enum SweepDirection { CounterClockwise, Clockwise }
    public enum CombineMode { Union, Intersect, Xor, Exclude }
    public enum CapStyle { Flat, Square, Round, Triangle }
    public enum LineJoin { Miter, Bevel, Round, MiterOrBevel }
    public enum DashStyle { Solid, Dash, Dot, DashDot, DashDotDot, Custom }
    public enum Gamma { StandardRgb, Linear, Mixed }
    public enum ExtendMode { Clamp, Wrap, Mirror }
    [Flags] public enum BitmapOptions { None = 0, Target = 1, CannotDraw = 2, CpuRead = 4 }
    public enum DeviceContextOptions { None }
    [Flags] public enum MapOptions { None = 0, Read = 1, Write = 2, Discard = 4 }

    public struct PixelFormat
    {
        public DXGI.Format Format;
        public AlphaMode AlphaMode;

        public PixelFormat(DXGI.Format format, AlphaMode alphaMode)
        {
            Format = format;
            AlphaMode = alphaMode;
        }
    }

    public struct RenderTargetProperties
    {
        public RenderTargetType Type;
        public PixelFormat PixelFormat;
        public float DpiX, DpiY;
        public RenderTargetUsage Usage;
        public FeatureLevel MinLevel;

        public RenderTargetProperties(RenderTargetType type, PixelFormat pixelFormat, float dpiX, float dpiY, RenderTargetUsage usage, FeatureLevel minLevel)
        {
            Type = type;
            PixelFormat = pixelFormat;
            DpiX = dpiX;
            DpiY = dpiY;
            Usage = usage;
            MinLevel = minLevel;
        }
    }

    public struct BitmapProperties
    {
        public PixelFormat PixelFormat;
        public float DpiX, DpiY;

        public BitmapProperties(PixelFormat pixelFormat, float dpiX, float dpiY)
        {
            PixelFormat = pixelFormat;
            DpiX = dpiX;
            DpiY = dpiY;
        }
    }

    public class BitmapProperties1
    {
        public PixelFormat PixelFormat;
        public float DpiX, DpiY;
        public BitmapOptions BitmapOptions;

        public BitmapProperties1(PixelFormat pixelFormat, float dpiX, float dpiY, BitmapOptions options)
        {
            PixelFormat = pixelFormat;
            DpiX = dpiX;
            DpiY = dpiY;
            BitmapOptions = options;
        }
    }

    public struct Ellipse
    {
        public Point2F Point;
        public float RadiusX, RadiusY;

        public Ellipse(Point2F center, float radiusX, float radiusY)
        {
            Point = center;
            RadiusX = radiusX;
            RadiusY = radiusY;
        }
    }

    public struct RoundedRectangle
    {
        public RectF Rect;
        public float RadiusX, RadiusY;

        public RoundedRectangle(RectF rect, float radiusX, float radiusY)
        {
            Rect = rect;
            RadiusX = radiusX;
            RadiusY = radiusY;
        }
    }

    public struct BezierSegment { public Point2F Point1, Point2, Point3; }

    public struct QuadraticBezierSegment { public Point2F Point1, Point2; }

    public struct ArcSegment
    {
        public Point2F Point;
        public Size2F Size;
        public float RotationAngle;
        public SweepDirection SweepDirection;
        public ArcSize ArcSize;
    }

    public struct StrokeStyleProperties
    {
        public CapStyle StartCap, EndCap, DashCap;
        public LineJoin LineJoin;
        public float MiterLimit;
        public DashStyle DashStyle;
        public float DashOffset;
    }

    public struct GradientStop
    {
        public float Position;
        public ColorF Color;
    }

    public struct LinearGradientBrushProperties { public Point2F StartPoint, EndPoint; }

    public struct RadialGradientBrushProperties
    {
        public Point2F Center, GradientOriginOffset;
        public float RadiusX, RadiusY;
    }

    public struct BitmapBrushProperties
    {
        public ExtendMode ExtendModeX, ExtendModeY;
        public BitmapInterpolationMode InterpolationMode;
    }

    public struct BrushProperties
    {
        public float Opacity;
        public Matrix3x2 Transform;
    }

    /// <summary>What a layer clips to: its bounds, an optional geometric mask, its opacity.</summary>
    public struct LayerParameters
    {
        public RectF ContentBounds;
        public float Opacity;
        public AntialiasMode MaskAntialiasMode;
        public Matrix3x2 MaskTransform;
        internal Geometry GeometricMask;

        public void SetGeometricMask(Geometry mask) => GeometricMask = mask;
    }

    public class Layer : ComObject { }

    public partial class Factory1
    {
        public PathGeometry CreatePathGeometry() => PathGeometry.Create(this);

        /// <summary>A software render target drawing into the WIC bitmap, which must be 32bpp
        /// premultiplied BGRA or 32bpp BGR.</summary>
        public WicRenderTarget CreateWicBitmapRenderTarget(WIC.Bitmap target, ref RenderTargetProperties properties)
        {
            var pixels = target.Source;
            GdiPixelFormat format;
            if (pixels.Format == WIC.PixelFormat.Format32bppPBGRA)
                format = GdiPixelFormat.Format32bppPArgb;
            else if (pixels.Format == WIC.PixelFormat.Format32bppBGR)
                format = GdiPixelFormat.Format32bppRgb;
            else
                throw new COMException("The render target doesn't take this pixel format.", unchecked((int)0x88982F80));
            var surface = new System.Drawing.Bitmap(pixels.Width, pixels.Height, pixels.Stride, format, pixels.Data);
            return new WicRenderTarget(surface, properties.DpiX, properties.DpiY);
        }
    }

    /// <summary>A geometry as a GDI+ path.</summary>
    public class Geometry : ComObject
    {
        internal GraphicsPath Path = new GraphicsPath(System.Drawing.Drawing2D.FillMode.Alternate);

        public RectF GetBounds() => new RectF(Path.GetBounds());

        public RectF GetBounds(Matrix3x2 transform)
        {
            using (var p = (GraphicsPath)Path.Clone())
            using (var m = transform.ToGdi())
            {
                p.Transform(m);
                return new RectF(p.GetBounds());
            }
        }

        /// <summary>Writes the outline of this geometry stroked with the given width into the sink.</summary>
        public void Widen(float strokeWidth, IGeometrySink sink)
        {
            using (var p = (GraphicsPath)Path.Clone())
            using (var pen = new Pen(Color.Black, strokeWidth))
            {
                p.Widen(pen);
                ((GeometrySink)sink).Append(p);
            }
        }

        /// <summary>Writes the union of this and the other geometry into the sink (filled non-zero);
        /// GDI+ paths give no other combination.</summary>
        public void Combine(Geometry other, CombineMode mode, IGeometrySink sink)
        {
            if (mode != CombineMode.Union)
                throw new NotSupportedException("Only the union of geometries is made here.");
            var s = (GeometrySink)sink;
            s.SetFillMode(FillMode.Winding);
            s.Append(Path);
            s.Append(other.Path);
        }

        protected override void Dispose(bool disposing) => Path.Dispose();
    }

    public class PathGeometry : Geometry
    {
        public static PathGeometry Create(Factory1 factory) => new PathGeometry();

        public GeometrySink Open() => new GeometrySink(this);
    }

    public interface IGeometrySink
    {
        void SetFillMode(FillMode fillMode);
        void BeginFigure(Point2F startPoint, FigureBegin figureBegin);
        void AddLine(Point2F point);
        void AddBezier(BezierSegment bezier);
        void AddQuadraticBezier(QuadraticBezierSegment bezier);
        void AddArc(ArcSegment arc);
        void EndFigure(FigureEnd figureEnd);
        void Close();
    }

    /// <summary>Writes figures into its geometry's path.</summary>
    public class GeometrySink : ComObject, IGeometrySink
    {
        readonly Geometry geometry;
        PointF current;
        bool closed;

        internal GeometrySink(Geometry geometry) { this.geometry = geometry; }

        GraphicsPath Path => closed ? throw new InvalidOperationException("The sink is closed.") : geometry.Path;

        internal void Append(GraphicsPath p) => Path.AddPath(p, false);

        public void SetFillMode(FillMode fillMode)
            => Path.FillMode = fillMode == FillMode.Winding ? System.Drawing.Drawing2D.FillMode.Winding : System.Drawing.Drawing2D.FillMode.Alternate;

        public void BeginFigure(Point2F startPoint, FigureBegin figureBegin)
        {
            Path.StartFigure();
            current = startPoint.ToPointF();
        }

        public void AddLine(Point2F point)
        {
            Path.AddLine(current, point.ToPointF());
            current = point.ToPointF();
        }

        public void AddBezier(BezierSegment b)
        {
            Path.AddBezier(current, b.Point1.ToPointF(), b.Point2.ToPointF(), b.Point3.ToPointF());
            current = b.Point3.ToPointF();
        }

        public void AddQuadraticBezier(QuadraticBezierSegment q)
        {
            PointF c = q.Point1.ToPointF(), e = q.Point2.ToPointF();
            Path.AddBezier(current,
                new PointF(current.X + 2f / 3 * (c.X - current.X), current.Y + 2f / 3 * (c.Y - current.Y)),
                new PointF(e.X + 2f / 3 * (c.X - e.X), e.Y + 2f / 3 * (c.Y - e.Y)), e);
            current = e;
        }

        /// <summary>An elliptical arc to the point (SVG's endpoint form), as cubic Béziers.</summary>
        public void AddArc(ArcSegment arc)
        {
            PointF p0 = current, p1 = arc.Point.ToPointF();
            double rx = Math.Abs(arc.Size.Width), ry = Math.Abs(arc.Size.Height);
            if (rx == 0 || ry == 0 || p0 == p1)
            {
                AddLine(arc.Point);
                return;
            }
            double phi = arc.RotationAngle * Math.PI / 180, cos = Math.Cos(phi), sin = Math.Sin(phi);
            double dx = (p0.X - p1.X) / 2.0, dy = (p0.Y - p1.Y) / 2.0;
            double x1 = cos * dx + sin * dy, y1 = -sin * dx + cos * dy;
            double lambda = x1 * x1 / (rx * rx) + y1 * y1 / (ry * ry);
            if (lambda > 1)
            {
                rx *= Math.Sqrt(lambda);
                ry *= Math.Sqrt(lambda);
            }
            double num = rx * rx * ry * ry - rx * rx * y1 * y1 - ry * ry * x1 * x1;
            double den = rx * rx * y1 * y1 + ry * ry * x1 * x1;
            double k = Math.Sqrt(Math.Max(0, num / den));
            if ((arc.ArcSize == ArcSize.Large) == (arc.SweepDirection == SweepDirection.Clockwise))
                k = -k;
            double cx1 = k * rx * y1 / ry, cy1 = -k * ry * x1 / rx;
            double cx = cos * cx1 - sin * cy1 + (p0.X + p1.X) / 2.0, cy = sin * cx1 + cos * cy1 + (p0.Y + p1.Y) / 2.0;
            double a1 = Math.Atan2((y1 - cy1) / ry, (x1 - cx1) / rx);
            double a2 = Math.Atan2((-y1 - cy1) / ry, (-x1 - cx1) / rx);
            double sweep = a2 - a1;
            if (arc.SweepDirection == SweepDirection.Clockwise && sweep < 0)
                sweep += 2 * Math.PI;
            else if (arc.SweepDirection == SweepDirection.CounterClockwise && sweep > 0)
                sweep -= 2 * Math.PI;
            int parts = (int)Math.Ceiling(Math.Abs(sweep) / (Math.PI / 2));
            double step = sweep / parts, t = 4.0 / 3 * Math.Tan(step / 4);
            PointF At(double a, double f, double g) => new PointF(
                (float)(cx + cos * rx * (Math.Cos(a) + f) - sin * ry * (Math.Sin(a) + g)),
                (float)(cy + sin * rx * (Math.Cos(a) + f) + cos * ry * (Math.Sin(a) + g)));
            for (int i = 0; i < parts; i++)
            {
                double s = a1 + i * step, e = s + step;
                Path.AddBezier(current, At(s, -t * Math.Sin(s), t * Math.Cos(s)), At(e, t * Math.Sin(e), -t * Math.Cos(e)), At(e, 0, 0));
                current = At(e, 0, 0);
            }
            current = p1;
        }

        public void EndFigure(FigureEnd figureEnd)
        {
            if (figureEnd == FigureEnd.Closed)
                Path.CloseFigure();
        }

        public void Close() => closed = true;
    }

    public class StrokeStyle : ComObject
    {
        internal StrokeStyleProperties Properties;
        internal float[] Dashes;

        public static StrokeStyle Create(Factory1 factory, ref StrokeStyleProperties properties, float[] dashes = null)
            => new StrokeStyle { Properties = properties, Dashes = dashes };

        /// <summary>Sets caps, join and dashes of a GDI+ pen (dash lengths in stroke widths in both).</summary>
        internal void Apply(Pen pen)
        {
            LineCap Cap(CapStyle c) => c == CapStyle.Round ? LineCap.Round : c == CapStyle.Square ? LineCap.Square : c == CapStyle.Triangle ? LineCap.Triangle : LineCap.Flat;
            pen.StartCap = Cap(Properties.StartCap);
            pen.EndCap = Cap(Properties.EndCap);
            pen.DashCap = Properties.DashCap == CapStyle.Round ? System.Drawing.Drawing2D.DashCap.Round : Properties.DashCap == CapStyle.Triangle ? System.Drawing.Drawing2D.DashCap.Triangle : System.Drawing.Drawing2D.DashCap.Flat;
            pen.LineJoin = Properties.LineJoin == LineJoin.Round ? System.Drawing.Drawing2D.LineJoin.Round
                : Properties.LineJoin == LineJoin.Bevel ? System.Drawing.Drawing2D.LineJoin.Bevel
                : Properties.LineJoin == LineJoin.MiterOrBevel ? System.Drawing.Drawing2D.LineJoin.MiterClipped : System.Drawing.Drawing2D.LineJoin.Miter;
            if (Properties.MiterLimit >= 1)
                pen.MiterLimit = Properties.MiterLimit;
            switch (Properties.DashStyle)
            {
                case DashStyle.Custom:
                    if (Dashes != null && Dashes.Length > 0)
                        pen.DashPattern = Array.ConvertAll(Dashes, d => Math.Max(d, 0.0001f));
                    break;
                case DashStyle.Dash: pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash; break;
                case DashStyle.Dot: pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot; break;
                case DashStyle.DashDot: pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot; break;
                case DashStyle.DashDotDot: pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot; break;
            }
            if (Properties.DashStyle != DashStyle.Solid)
                pen.DashOffset = Properties.DashOffset;
        }
    }

    /// <summary>A brush; each one makes the GDI+ brush it draws with.</summary>
    public abstract class Brush : ComObject
    {
        internal Matrix3x2 Transform = Matrix3x2.Identity;
        internal float Opacity = 1;

        public void SetTransform(Matrix3x2 transform) => Transform = transform;

        internal abstract System.Drawing.Brush CreateGdiBrush();

        internal static Color Fade(ColorF c, float opacity) => Color.FromArgb((int)Math.Round(Math.Max(0, Math.Min(1, c.A * opacity)) * 255),
            (int)Math.Round(Math.Max(0, Math.Min(1, c.R)) * 255), (int)Math.Round(Math.Max(0, Math.Min(1, c.G)) * 255), (int)Math.Round(Math.Max(0, Math.Min(1, c.B)) * 255));
    }

    public class SolidColorBrush : Brush
    {
        ColorF color;

        internal SolidColorBrush(ColorF color) { this.color = color; }

        public void SetColor(ColorF color) => this.color = color;

        internal override System.Drawing.Brush CreateGdiBrush() => new SolidBrush(Fade(color, Opacity));
    }

    public class GradientStopCollection : ComObject
    {
        internal GradientStop[] Stops;
        internal ExtendMode ExtendMode;

        /// <summary>Colours and positions as GDI+ blends take them: sorted, from 0 to 1, squeezed
        /// into the middle of a line <paramref name="margin"/> times longer on each side whose ends
        /// keep the end colours (GDI+ has no clamping gradient).</summary>
        internal ColorBlend ToBlend(float opacity, bool reverse, float margin = 0)
        {
            var stops = new List<GradientStop>(Stops);
            if (margin > 0)
            {
                stops = stops.ConvertAll(g => new GradientStop { Color = g.Color, Position = (g.Position + margin) / (1 + 2 * margin) });
                stops.Sort((a, b) => a.Position.CompareTo(b.Position));
                stops.Insert(0, new GradientStop { Position = 0, Color = stops[0].Color });
                stops.Add(new GradientStop { Position = 1, Color = stops[stops.Count - 1].Color });
            }
            stops.Sort((a, b) => a.Position.CompareTo(b.Position));
            if (stops[0].Position > 0)
                stops.Insert(0, new GradientStop { Position = 0, Color = stops[0].Color });
            if (stops[stops.Count - 1].Position < 1)
                stops.Add(new GradientStop { Position = 1, Color = stops[stops.Count - 1].Color });
            if (reverse)
                stops.Reverse();
            var blend = new ColorBlend(stops.Count);
            for (int i = 0; i < stops.Count; i++)
            {
                blend.Colors[i] = Fade(stops[i].Color, opacity);
                blend.Positions[i] = Math.Max(0, Math.Min(1, reverse ? 1 - stops[i].Position : stops[i].Position));
            }
            blend.Positions[0] = 0;
            blend.Positions[stops.Count - 1] = 1;
            return blend;

            Color Fade(ColorF c, float o) => Brush.Fade(c, o);
        }
    }

    public class LinearGradientBrush : Brush
    {
        internal LinearGradientBrushProperties Properties;
        internal GradientStopCollection Stops;

        internal override System.Drawing.Brush CreateGdiBrush()
        {
            PointF a = Properties.StartPoint.ToPointF(), b = Properties.EndPoint.ToPointF();
            if (a == b)
                b = new PointF(a.X + 0.01f, a.Y);
            // Clamping: the line is drawn out far on both sides, keeping the end colours there.
            const float margin = 100;
            bool clamp = Stops.ExtendMode == ExtendMode.Clamp;
            if (clamp)
            {
                float dx = b.X - a.X, dy = b.Y - a.Y;
                a = new PointF(a.X - dx * margin, a.Y - dy * margin);
                b = new PointF(b.X + dx * margin, b.Y + dy * margin);
            }
            var brush = new System.Drawing.Drawing2D.LinearGradientBrush(a, b, Color.Black, Color.White)
            {
                InterpolationColors = Stops.ToBlend(Opacity, false, clamp ? margin : 0),
                WrapMode = Stops.ExtendMode == ExtendMode.Mirror ? WrapMode.TileFlipXY : WrapMode.Tile,
            };
            using (var m = Transform.ToGdi())
                brush.MultiplyTransform(m, MatrixOrder.Append);
            return brush;
        }
    }

    /// <summary>A radial gradient as a GDI+ path gradient over the ellipse; outside it a fill is
    /// first painted in the last stop's colour (the clamped gradient).</summary>
    public class RadialGradientBrush : Brush
    {
        internal RadialGradientBrushProperties Properties;
        internal GradientStopCollection Stops;

        /// <summary>The gradient's ellipse in the brush's space.</summary>
        internal GraphicsPath EllipsePath()
        {
            var p = Properties;
            var path = new GraphicsPath();
            path.AddEllipse(p.Center.X - p.RadiusX, p.Center.Y - p.RadiusY, Math.Max(p.RadiusX * 2, 0.01f), Math.Max(p.RadiusY * 2, 0.01f));
            using (var m = Transform.ToGdi())
                path.Transform(m);
            return path;
        }

        internal Color OuterColor
        {
            get
            {
                var last = Stops.Stops[0];
                foreach (var g in Stops.Stops)
                    if (g.Position >= last.Position)
                        last = g;
                return Fade(last.Color, Opacity);
            }
        }

        internal override System.Drawing.Brush CreateGdiBrush()
        {
            var p = Properties;
            using (var path = new GraphicsPath())
            {
                path.AddEllipse(p.Center.X - p.RadiusX, p.Center.Y - p.RadiusY, Math.Max(p.RadiusX * 2, 0.01f), Math.Max(p.RadiusY * 2, 0.01f));
                var brush = new PathGradientBrush(path)
                {
                    CenterPoint = new PointF(p.Center.X + p.GradientOriginOffset.X, p.Center.Y + p.GradientOriginOffset.Y),
                    InterpolationColors = Stops.ToBlend(Opacity, true),
                };
                using (var m = Transform.ToGdi())
                    brush.MultiplyTransform(m, MatrixOrder.Append);
                return brush;
            }
        }
    }

    public class BitmapBrush : Brush
    {
        internal Bitmap Bitmap;
        internal BitmapBrushProperties Properties;

        internal override System.Drawing.Brush CreateGdiBrush()
        {
            var brush = new TextureBrush(Bitmap.Surface, Properties.ExtendModeX == ExtendMode.Mirror ? WrapMode.TileFlipXY : WrapMode.Tile);
            using (var m = Transform.ToGdi())
                brush.MultiplyTransform(m, MatrixOrder.Append);
            return brush;
        }

        protected override void Dispose(bool disposing) => Bitmap.Dispose();
    }

    /// <summary>A bitmap to draw: a GDI+ bitmap in premultiplied (or opaque) 32-bit BGRA.</summary>
    public class Bitmap : ComObject
    {
        internal System.Drawing.Bitmap Surface;
        internal PixelFormat Format;
        readonly Size2L pixelSize;

        internal Bitmap(System.Drawing.Bitmap surface, PixelFormat format)
        {
            Surface = surface;
            Format = format;
            pixelSize = surface == null ? Size2L.Empty : new Size2L(surface.Width, surface.Height);
        }

        protected Bitmap(int pixelWidth, int pixelHeight) { pixelSize = new Size2L(pixelWidth, pixelHeight); }

        public Size2L GetPixelSize() => pixelSize;

        public PixelFormat GetPixelFormat() => Format;

        /// <summary>Copies rows of 32-bit pixels given in the format into a new GDI+ bitmap.</summary>
        internal static unsafe Bitmap FromMemory(int width, int height, IntPtr data, int pitch, PixelFormat format)
        {
            var gdi = format.AlphaMode == AlphaMode.Ignore ? GdiPixelFormat.Format32bppRgb : GdiPixelFormat.Format32bppPArgb;
            var surface = new System.Drawing.Bitmap(width, height, gdi);
            var bits = surface.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, gdi);
            for (int y = 0; y < height; y++)
                Buffer.MemoryCopy((byte*)data + (long)y * pitch, (byte*)bits.Scan0 + (long)y * bits.Stride, width * 4, width * 4);
            surface.UnlockBits(bits);
            return new Bitmap(surface, format);
        }

        protected override void Dispose(bool disposing) => Surface?.Dispose();
    }

    /// <summary>A Direct2D 1.1 bitmap; only device contexts make them, and there are none here.</summary>
    public class Bitmap1 : Bitmap
    {
        public Bitmap1(int pixelWidth, int pixelHeight) : base(pixelWidth, pixelHeight) { }

        public static Bitmap1 Create(DeviceContext context, Size2L size, BitmapProperties1 properties) => throw DeviceContext.NoDevice();

        public void CopyFromBitmap(Bitmap source) => throw DeviceContext.NoDevice();

        public void CopyFromBitmap(Bitmap source, RectL sourceArea) => throw DeviceContext.NoDevice();

        public DataRectangle Map(MapOptions options) => throw DeviceContext.NoDevice();

        public void Unmap() => throw DeviceContext.NoDevice();
    }

    public struct DataRectangle
    {
        public IntPtr DataPointer;
        public int Pitch;
    }

    /// <summary>Draws with GDI+ on a GDI+ bitmap (over the WIC bitmap's memory). Units are device-
    /// independent pixels: the target's DPI scales them, as in Direct2D.</summary>
    public class RenderTarget : ComObject
    {
        System.Drawing.Bitmap surface;
        Graphics graphics;
        float dpiX, dpiY;
        Matrix3x2 transform = Matrix3x2.Identity;
        AntialiasMode antialiasMode = AntialiasMode.PerPrimitive;
        TextAntialiasMode textAntialiasMode = TextAntialiasMode.Default;
        readonly Stack<(GraphicsState State, System.Drawing.Bitmap Offscreen, Graphics Outer, float Opacity)> layers
            = new Stack<(GraphicsState, System.Drawing.Bitmap, Graphics, float)>();

        internal RenderTarget(System.Drawing.Bitmap surface, float dpiX, float dpiY)
        {
            this.surface = surface;
            this.dpiX = dpiX;
            this.dpiY = dpiY;
            graphics = Graphics.FromImage(surface);
            graphics.PixelOffsetMode = PixelOffsetMode.Half;
            graphics.CompositingMode = CompositingMode.SourceOver;
            Apply();
        }

        /// <summary>For device contexts, which are never created here.</summary>
        protected RenderTarget() { }

        Graphics G => graphics ?? throw new ObjectDisposedException(nameof(RenderTarget));

        void Apply()
        {
            var dpi = Matrix3x2.Scale(dpiX / 96f, dpiY / 96f);
            using (var m = Matrix3x2.Multiply(ref transform, ref dpi).ToGdi())
                G.Transform = m;
            G.SmoothingMode = antialiasMode == AntialiasMode.Aliased ? SmoothingMode.None : SmoothingMode.AntiAlias;
        }

        public void BeginDraw() { }

        public void EndDraw() => G.Flush(FlushIntention.Sync);

        public void EndDraw(bool throwOnError) => EndDraw();

        public void SetDpi(float dpiX, float dpiY)
        {
            this.dpiX = dpiX;
            this.dpiY = dpiY;
            Apply();
        }

        public Matrix3x2 GetTransform() => transform;

        public void SetTransform(Matrix3x2 transform)
        {
            this.transform = transform;
            Apply();
        }

        public AntialiasMode GetAntialiasMode() => antialiasMode;

        public void SetAntialiasMode(AntialiasMode mode)
        {
            antialiasMode = mode;
            Apply();
        }

        public TextAntialiasMode GetTextAntialiasMode() => textAntialiasMode;

        public void SetTextAntialiasMode(TextAntialiasMode mode) => textAntialiasMode = mode;

        public void SetTextRenderingParams(DirectWrite.RenderingParams renderingParams) { }

        /// <summary>Clears the target (inside the current clip) to the colour.</summary>
        public void Clear(ColorF color)
        {
            var mode = G.CompositingMode;
            G.CompositingMode = CompositingMode.SourceCopy;
            var state = G.Save();
            G.ResetTransform();
            using (var b = new SolidBrush(Brush.Fade(color, 1)))
                G.FillRectangle(b, -1, -1, surface.Width + 2, surface.Height + 2);
            G.Restore(state);
            G.CompositingMode = mode;
        }

        public SolidColorBrush CreateSolidColorBrush(ColorF color) => new SolidColorBrush(color);

        public GradientStopCollection CreateGradientStopCollection(GradientStop[] stops, int count, Gamma gamma, ExtendMode extendMode)
        {
            if (count <= 0)
                throw new ArgumentException("A gradient needs a stop.", nameof(count));
            var copy = new GradientStop[count];
            Array.Copy(stops, copy, count);
            return new GradientStopCollection { Stops = copy, ExtendMode = extendMode };
        }

        public LinearGradientBrush CreateLinearGradientBrush(LinearGradientBrushProperties properties, BrushProperties? brushProperties, GradientStopCollection stops)
            => Init(new LinearGradientBrush { Properties = properties, Stops = stops }, brushProperties);

        public RadialGradientBrush CreateRadialGradientBrush(ref RadialGradientBrushProperties properties, BrushProperties? brushProperties, GradientStopCollection stops)
            => Init(new RadialGradientBrush { Properties = properties, Stops = stops }, brushProperties);

        public BitmapBrush CreateBitmapBrush(Bitmap bitmap, BitmapBrushProperties? properties, BrushProperties? brushProperties)
        {
            bitmap.AddReference();
            return Init(new BitmapBrush { Bitmap = bitmap, Properties = properties ?? new BitmapBrushProperties() }, brushProperties);
        }

        static T Init<T>(T brush, BrushProperties? properties) where T : Brush
        {
            if (properties.HasValue)
            {
                brush.Opacity = properties.Value.Opacity;
                brush.Transform = properties.Value.Transform;
            }
            return brush;
        }

        public Bitmap CreateBitmap(Size2L size, IntPtr data, int pitch, BitmapProperties properties)
            => Bitmap.FromMemory(size.Width, size.Height, data, pitch, properties.PixelFormat);

        /// <summary>A bitmap with the WIC source's pixels, converted to 32bpp premultiplied BGRA.</summary>
        public Bitmap CreateBitmapFromWicBitmap(WIC.BitmapSource source, BitmapProperties properties)
        {
            var pixels = source.Source;
            var format = properties.PixelFormat.AlphaMode == AlphaMode.Ignore ? WIC.PixelFormat.Format32bppBGR : WIC.PixelFormat.Format32bppPBGRA;
            var converted = pixels.Format == format ? pixels : WIC.PixelCodec.Convert(pixels, format, null, 0);
            try
            {
                return Bitmap.FromMemory(pixels.Width, pixels.Height, converted.Data, converted.Stride, properties.PixelFormat);
            }
            finally
            {
                if (converted != pixels)
                    converted.Dispose();
            }
        }

        Pen MakePen(Brush brush, float width, StrokeStyle style)
        {
            var pen = new Pen(brush.CreateGdiBrush(), width);
            style?.Apply(pen);
            return pen;
        }

        void Stroke(Brush brush, float width, StrokeStyle style, Action<Pen> draw)
        {
            using (var pen = MakePen(brush, width, style))
            using (pen.Brush)
                draw(pen);
        }

        void Fill(Brush brush, Action<System.Drawing.Brush> fill)
        {
            if (brush is RadialGradientBrush radial)
            {
                var state = G.Save();
                using (var ellipse = radial.EllipsePath())
                using (var region = new Region(ellipse))
                using (var outer = new SolidBrush(radial.OuterColor))
                {
                    G.ExcludeClip(region);
                    fill(outer);
                }
                G.Restore(state);
            }
            using (var b = brush.CreateGdiBrush())
                fill(b);
        }

        public void DrawLine(Point2F p0, Point2F p1, Brush brush, float strokeWidth, StrokeStyle style)
            => Stroke(brush, strokeWidth, style, pen => G.DrawLine(pen, p0.ToPointF(), p1.ToPointF()));

        public void DrawRectangle(RectF rect, Brush brush, float strokeWidth, StrokeStyle style)
            => Stroke(brush, strokeWidth, style, pen => G.DrawRectangle(pen, rect.Left, rect.Top, rect.Width, rect.Height));

        public void FillRectangle(RectF rect, Brush brush)
            => Fill(brush, b => G.FillRectangle(b, rect.ToRectangleF()));

        public void DrawEllipse(Ellipse e, Brush brush, float strokeWidth, StrokeStyle style)
            => Stroke(brush, strokeWidth, style, pen => G.DrawEllipse(pen, e.Point.X - e.RadiusX, e.Point.Y - e.RadiusY, e.RadiusX * 2, e.RadiusY * 2));

        public void FillEllipse(Ellipse e, Brush brush)
            => Fill(brush, b => G.FillEllipse(b, e.Point.X - e.RadiusX, e.Point.Y - e.RadiusY, e.RadiusX * 2, e.RadiusY * 2));

        static GraphicsPath RoundedPath(RoundedRectangle r)
        {
            var path = new GraphicsPath();
            float w = Math.Min(r.RadiusX * 2, r.Rect.Width), h = Math.Min(r.RadiusY * 2, r.Rect.Height);
            var q = r.Rect;
            if (w <= 0 || h <= 0)
            {
                path.AddRectangle(q.ToRectangleF());
                return path;
            }
            path.AddArc(q.Left, q.Top, w, h, 180, 90);
            path.AddArc(q.Right - w, q.Top, w, h, 270, 90);
            path.AddArc(q.Right - w, q.Bottom - h, w, h, 0, 90);
            path.AddArc(q.Left, q.Bottom - h, w, h, 90, 90);
            path.CloseFigure();
            return path;
        }

        public void DrawRoundedRectangle(RoundedRectangle r, Brush brush, float strokeWidth, StrokeStyle style)
        {
            using (var path = RoundedPath(r))
                Stroke(brush, strokeWidth, style, pen => G.DrawPath(pen, path));
        }

        public void FillRoundedRectangle(RoundedRectangle r, Brush brush)
        {
            using (var path = RoundedPath(r))
                Fill(brush, b => G.FillPath(b, path));
        }

        public void DrawGeometry(Geometry geometry, Brush brush, float strokeWidth, StrokeStyle style)
            => Stroke(brush, strokeWidth, style, pen => G.DrawPath(pen, geometry.Path));

        public void FillGeometry(Geometry geometry, Brush brush)
            => Fill(brush, b => G.FillPath(b, geometry.Path));

        public void DrawBitmap(Bitmap bitmap, RectF destination, float opacity, BitmapInterpolationMode mode)
            => DrawBitmap(bitmap, destination, opacity, mode, new RectF(0, 0, bitmap.Surface.Width, bitmap.Surface.Height));

        /// <summary>Draws the source rectangle (in pixels) of the bitmap into the destination.</summary>
        public void DrawBitmap(Bitmap bitmap, RectF destination, float opacity, BitmapInterpolationMode mode, RectF source)
        {
            var old = G.InterpolationMode;
            G.InterpolationMode = mode == BitmapInterpolationMode.NearestNeighbor ? InterpolationMode.NearestNeighbor : InterpolationMode.Bilinear;
            var src = bitmap.Surface;
            using (var attributes = new ImageAttributes())
            {
                attributes.SetWrapMode(WrapMode.TileFlipXY);
                if (opacity < 1)
                    attributes.SetColorMatrix(new ColorMatrix { Matrix33 = Math.Max(0, opacity) });
                var dst = destination.ToRectangleF();
                G.DrawImage(src, new[] { dst.Location, new PointF(dst.Right, dst.Top), new PointF(dst.Left, dst.Bottom) },
                    source.ToRectangleF(), GraphicsUnit.Pixel, attributes);
            }
            G.InterpolationMode = old;
        }

        /// <summary>The glyph run as callers hand it (DWRITE_GLYPH_RUN).</summary>
        [StructLayout(LayoutKind.Sequential)]
        struct GlyphRunNative
        {
            public IntPtr FontFace;
            public float FontSize;
            public int GlyphCount;
            public IntPtr GlyphIndices, GlyphAdvances, GlyphOffsets;
            public int IsSideways, BidiLevel;
        }

        /// <summary>Fills the glyphs' outlines (see DirectWrite.FontFace) with the brush.</summary>
        public unsafe void DrawGlyphRun(Point2F baselineOrigin, IntPtr glyphRun, Brush brush, DirectWrite.MeasuringMode measuringMode)
        {
            var run = *(GlyphRunNative*)glyphRun;
            var face = DirectWrite.FontFace.FromHandle(run.FontFace) ?? throw new ArgumentException("The run has no font face.", nameof(glyphRun));
            using (var geometry = new PathGeometry())
            {
                using (var sink = geometry.Open())
                {
                    face.GetGlyphRunOutline(run.FontSize, run.GlyphIndices, run.GlyphAdvances, run.GlyphOffsets, run.GlyphCount,
                        run.IsSideways != 0, (run.BidiLevel & 1) != 0, sink);
                    sink.Close();
                }
                using (var m = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, baselineOrigin.X, baselineOrigin.Y))
                    geometry.Path.Transform(m);
                FillGeometry(geometry, brush);
            }
        }

        /// <summary>Clips to the layer's bounds and mask; a layer with opacity under 1 draws offscreen
        /// and is blended in when popped.</summary>
        public void PushLayer(ref LayerParameters parameters, Layer layer)
        {
            var state = G.Save();
            System.Drawing.Bitmap offscreen = null;
            Graphics outer = null;
            if (parameters.Opacity < 1)
            {
                offscreen = new System.Drawing.Bitmap(surface.Width, surface.Height, GdiPixelFormat.Format32bppPArgb);
                outer = graphics;
                var inner = Graphics.FromImage(offscreen);
                inner.Transform = outer.Transform;
                inner.Clip = outer.Clip;
                inner.SmoothingMode = outer.SmoothingMode;
                inner.PixelOffsetMode = outer.PixelOffsetMode;
                graphics = inner;
            }
            if (!parameters.ContentBounds.IsInfinite)
                G.IntersectClip(parameters.ContentBounds.ToRectangleF());
            if (parameters.GeometricMask != null)
            {
                using (var mask = (GraphicsPath)parameters.GeometricMask.Path.Clone())
                using (var m = parameters.MaskTransform.ToGdi())
                {
                    mask.Transform(m);
                    using (var region = new Region(mask))
                        G.IntersectClip(region);
                }
            }
            layers.Push((state, offscreen, outer, parameters.Opacity));
        }

        public void PopLayer()
        {
            var (state, offscreen, outer, opacity) = layers.Pop();
            if (offscreen != null)
            {
                graphics.Dispose();
                graphics = outer;
                var saved = G.Save();
                G.ResetTransform();
                G.ResetClip();
                using (var attributes = new ImageAttributes())
                {
                    attributes.SetColorMatrix(new ColorMatrix { Matrix33 = Math.Max(0, opacity) });
                    G.DrawImage(offscreen, new Rectangle(0, 0, surface.Width, surface.Height), 0, 0, surface.Width, surface.Height, GraphicsUnit.Pixel, attributes);
                }
                G.Restore(saved);
                offscreen.Dispose();
            }
            G.Restore(state);
        }

        protected override void Dispose(bool disposing)
        {
            graphics?.Dispose();
            graphics = null;
            surface?.Dispose();
            surface = null;
        }
    }

    /// <summary>A render target drawing into a WIC bitmap.</summary>
    public class WicRenderTarget : RenderTarget
    {
        internal WicRenderTarget(System.Drawing.Bitmap surface, float dpiX, float dpiY) : base(surface, dpiX, dpiY) { }
    }

    /// <summary>A Direct2D 1.1 device context; it needs a Direct2D device, which can't be made here.</summary>
    public class DeviceContext : RenderTarget
    {
        DeviceContext() { }

        internal static NotSupportedException NoDevice() => new NotSupportedException("No Direct2D device on this machine.");

        public static DeviceContext Create(Device device, DeviceContextOptions options) => throw NoDevice();

        public void SetTarget(Bitmap target) => throw NoDevice();

        public void DrawImage(Effect effect) => throw NoDevice();

        public Bitmap1 CreateBitmap1FromWicBitmap(WIC.BitmapSource source, BitmapProperties1 properties) => throw NoDevice();
    }
}

/*
 * Adapts a GDI+ Graphics with any page unit and page scale into a canvas that draws in pixels, by
 * folding the unit conversion into one factor. The constructor works out that factor from
 * PageUnit, PageScale and DpiX, then resets the Graphics to Pixel units at scale 1 and wraps it in
 * a GdiCanvas. Each drawing call multiplies its coordinates, sizes, radii and explicit pen widths
 * by the factor before forwarding. ClipBounds and the Transform getter divide by it again, so
 * callers keep working in the original page units. Colors, fonts, hatch styles, images and render
 * hints pass through unchanged.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Image;

namespace GrapeCity.QuaveRen.Core.Drawing.Gdi.Adapters
{
    internal class ScalingDrawingCanvas : IDrawingCanvas
    {
        private readonly IDrawingCanvas _graphicsCanvas;
        /// <summary>
        /// Pixels per caller unit; multiplied into outgoing geometry and divided out of ClipBounds
        /// and the Transform translation.
        /// </summary>
        private readonly float _scaleFactor;

        public ScalingDrawingCanvas(Graphics graphics, IImageConverterService imageConverterService = null,
            IFontsFactory fontsFactory = null)
        {
            // Starts from PageScale and multiplies in the pixels per unit for the current
            // PageUnit; for example PageUnit Point, PageScale 2 and DpiX 96 give 2 * 96 / 72 =
            // 2.667. Only DpiX is used, so the same factor also applies vertically.
            float pageScale = graphics.PageScale;
            // Any unit not listed, such as Pixel or Display, leaves the factor equal to PageScale.
            switch (graphics.PageUnit)
            {
                case GraphicsUnit.Inch:
                    pageScale *= graphics.DpiX;
                    break;
                case GraphicsUnit.Point:
                    pageScale = pageScale * graphics.DpiX / 72.0f;
                    break;
                case GraphicsUnit.Millimeter:
                    pageScale = pageScale * graphics.DpiX / 25.4f;
                    break;
                // GDI+ Document units are 1/300 inch, hence the division by 300.
                case GraphicsUnit.Document:
                    pageScale = pageScale * graphics.DpiX / 300.0f;
                    break;
            }

            // With the Graphics back at pixels and scale 1, GDI+ no longer applies its own unit
            // conversion, which would otherwise stack on top of _scaleFactor.
            graphics.PageScale = 1.0f;
            graphics.PageUnit = GraphicsUnit.Pixel;

            _graphicsCanvas = new GdiCanvas(graphics, imageConverterService, fontsFactory);
            var matrix = _graphicsCanvas.Transform; // GDI+ transform is Pixel
            // Only the translation of the existing transform is multiplied and the rotation and
            // scale terms stay as they are, which matches how the Transform setter converts
            // values.
            _graphicsCanvas.Transform = new Matrix3x2(matrix.M11, matrix.M12, matrix.M21, matrix.M22,
                matrix.M31 * pageScale, matrix.M32 * pageScale);
            _scaleFactor = pageScale;
        }

        private PointF Scale(PointF point)
        {
            return new PointF(point.X * _scaleFactor, point.Y * _scaleFactor);
        }

        private SizeF Scale(SizeF size)
        {
            return new SizeF(size.Width * _scaleFactor, size.Height * _scaleFactor);
        }

        private RectangleF Scale(RectangleF rect)
        {
            return new RectangleF(Scale(rect.Location), Scale(rect.Size));
        }

        /// <summary>
        /// Inverse of Scale(RectangleF), used to report the clip in caller units; for example with
        /// factor 2 a pixel clip of (10, 20, 100, 50) comes back as (5, 10, 50, 25).
        /// </summary>
        private RectangleF UScale(RectangleF rect)
        {
            return new RectangleF(rect.X / _scaleFactor, rect.Y / _scaleFactor,
                rect.Width / _scaleFactor, rect.Height / _scaleFactor);
        }

        private PathEx Scale(PathEx path)
        {
            // Scales the clone returned by Clone with a uniform matrix instead of calling
            // Transform on the argument.
            PathEx scaledPath = path.Clone();
            scaledPath.Transform(Matrix3x2.CreateScale(_scaleFactor));
            return scaledPath;
        }

        public BrushEx CreateSolidBrush(Color color)
        {
            return _graphicsCanvas.CreateSolidBrush(color);
        }

        public BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend = null)
        {
            return _graphicsCanvas.CreateLinearGradientBrush(Scale(point1), Scale(point2), color1, color2, blend);
        }

        public BrushEx CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor,
            Color surroundingColor)
        {
            // Both radii use the same factor as the center, so the gradient keeps its proportions.
            return _graphicsCanvas.CreateRadialGradientBrush(Scale(centerPoint), radiusX * _scaleFactor,
                radiusY * _scaleFactor, centerColor, surroundingColor);
        }

        public BrushEx CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor)
        {
            return _graphicsCanvas.CreateHatchBrush(hatchStyle, foreColor, backColor);
        }

        public PenEx CreatePen(Color color, float width)
        {
            // Only an explicit width is scaled; the overload without a width leaves the pen to the
            // inner canvas's default.
            return _graphicsCanvas.CreatePen(color, width * _scaleFactor);
        }

        public PenEx CreatePen(Color color)
        {
            return _graphicsCanvas.CreatePen(color);
        }

        public ImageEx CreateImage(ImageInfo image)
        {
            return _graphicsCanvas.CreateImage(image);
        }

        public ImageEx CreateImage(ImageInfo image, string cacheID)
        {
            return _graphicsCanvas.CreateImage(image, cacheID);
        }

        public void DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100.0f)
        {
            // Position and size are all scaled; opacity passes through unchanged.
            _graphicsCanvas.DrawImage(image, x * _scaleFactor, y * _scaleFactor, width * _scaleFactor, height * _scaleFactor, opacity);
        }

        public void DrawLine(PenEx pen, PointF from, PointF to)
        {
            _graphicsCanvas.DrawLine(pen, Scale(from), Scale(to));
        }

        public void DrawString(string value, FontInfo font, BrushEx brush, RectangleF rectangle, StringFormatEx format)
        {
            // Only the layout rectangle is scaled; the FontInfo is passed as given.
            _graphicsCanvas.DrawString(value, font, brush, Scale(rectangle), format);
        }

        public TextRenderingHintEx TextRenderingHint
        {
            get
            {
                return _graphicsCanvas.TextRenderingHint;
            }
            set
            {
                _graphicsCanvas.TextRenderingHint = value;
            }
        }

        public SmoothingModeEx SmoothingMode
        {
            get
            {
                return _graphicsCanvas.SmoothingMode;
            }
            set
            {
                _graphicsCanvas.SmoothingMode = value;
            }
        }

        public void DrawRectangle(PenEx pen, RectangleF rect)
        {
            _graphicsCanvas.DrawRectangle(pen, Scale(rect));
        }

        public void FillRectangle(BrushEx brush, RectangleF rect)
        {
            _graphicsCanvas.FillRectangle(brush, Scale(rect));
        }

        public RectangleF ClipBounds
        {
            get { return UScale(_graphicsCanvas.ClipBounds); }
        }

        public void IntersectClip(RectangleF rect)
        {
            _graphicsCanvas.IntersectClip(Scale(rect));
        }

        public void IntersectClip(PathEx path)
        {
            // The path is scaled as a whole, so a non-rectangular path keeps its shape as the clip.
            _graphicsCanvas.IntersectClip(Scale(path));
        }

        public void PushState()
        {
            _graphicsCanvas.PushState();
        }

        public void PopState()
        {
            _graphicsCanvas.PopState();
        }

        public void DrawEllipse(PenEx pen, RectangleF rect)
        {
            _graphicsCanvas.DrawEllipse(pen, Scale(rect));
        }

        public void FillEllipse(BrushEx brush, RectangleF rect)
        {
            _graphicsCanvas.FillEllipse(brush, Scale(rect));
        }

        public void DrawPolygon(PenEx pen, PointF[] polygon)
        {
            // Each point goes through Scale(PointF) into a new array, so the caller's array is not
            // modified here.
            _graphicsCanvas.DrawPolygon(pen, polygon.Select(Scale).ToArray());
        }

        public void FillPolygon(BrushEx brush, PointF[] polygon)
        {
            _graphicsCanvas.FillPolygon(brush, polygon.Select(Scale).ToArray());
        }

        public void DrawLines(PenEx pen, PointF[] polyLine)
        {
            _graphicsCanvas.DrawLines(pen, polyLine.Select(Scale).ToArray());
        }

        public void DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path)
        {
            _graphicsCanvas.DrawAndFillPath(pen, brush, Scale(path));
        }

        public Matrix3x2 Transform
        {
            // Returns the inner transform with its translation divided by the factor, so reading
            // this value and assigning it back through the setter gives the same inner transform;
            // for example with factor 2 an inner M31 of 40 reads as 20.
            get { return new Matrix3x2(_graphicsCanvas.Transform.M11, _graphicsCanvas.Transform.M12, _graphicsCanvas.Transform.M21, _graphicsCanvas.Transform.M22, _graphicsCanvas.Transform.M31 / _scaleFactor, _graphicsCanvas.Transform.M32 / _scaleFactor); }
            set { _graphicsCanvas.Transform = new Matrix3x2(value.M11, value.M12, value.M21, value.M22, value.M31 * _scaleFactor, value.M32 * _scaleFactor); }
        }
    }
}

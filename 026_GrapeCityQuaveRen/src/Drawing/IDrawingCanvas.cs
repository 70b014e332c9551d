/*
 * Declares a drawing surface that creates its own brushes, pens and images. It draws and fills
 * rectangles, ellipses, polygons, lines, paths and strings. It narrows the clip through
 * IntersectClip and pairs PushState with PopState. It exposes a Matrix3x2 transform. Alongside it
 * sit a renderer for layout areas and a provider that measures text and returns font metrics.
 */
using System.Drawing;
using System.Numerics;
using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.Drawing
{
    /// <summary>
    /// A surface that primitives are drawn on.
    /// </summary>
    public interface IDrawingCanvas
    {
        /// <summary>
        /// The canvas creates brushes, pens and images itself, and those objects are then passed to
        /// its draw and fill calls.
        /// </summary>
        BrushEx CreateSolidBrush(Color color);
        BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend = null);
        BrushEx CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundingColor);
        BrushEx CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor);
        PenEx CreatePen(Color color, float width);
        PenEx CreatePen(Color color);
        ImageEx CreateImage(ImageInfo image);
        ImageEx CreateImage(ImageInfo image, string cacheID);
        /// <summary>
        /// The opacity argument is optional and defaults to 100f.
        /// </summary>
        void DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100f);
        void DrawLine(PenEx pen, PointF from, PointF to);
        void DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format);
        TextRenderingHintEx TextRenderingHint { get; set; }
        SmoothingModeEx SmoothingMode { get; set; }
        void DrawRectangle(PenEx pen, RectangleF rect);
        void FillRectangle(BrushEx brush, RectangleF rect);
        RectangleF ClipBounds { get; }
        /// <summary>
        /// IntersectClip accepts either a rectangle or a PathEx, and ClipBounds reads the clip back
        /// as a RectangleF.
        /// </summary>
        void IntersectClip(RectangleF rect);
        void IntersectClip(PathEx path);
        void PushState();
        void PopState();
        void DrawEllipse(PenEx pen, RectangleF rect);
        void FillEllipse(BrushEx brush, RectangleF rect);
        void DrawPolygon(PenEx pen, PointF[] polygon);
        void FillPolygon(BrushEx brush, PointF[] polygon);
        void DrawLines(PenEx pen, PointF[] polyLine);
        Matrix3x2 Transform { get; set; }
        /// <summary>
        /// This call takes both a pen and a brush for one path, unlike the shape methods above,
        /// which each take one or the other.
        /// </summary>
        void DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path);
    }

    /// <summary>
    /// Renders a layout area into a graphics context.
    /// </summary>
    public interface IGraphicsRenderer : IRenderer
    {
        /// <summary>
        /// Extends IRenderer with a Render overload that takes a GraphicsRenderContext and an
        /// ILayoutArea.
        /// </summary>
        void Render(GraphicsRenderContext context, GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea area);
    }

    /// <summary>
    /// Measures text and provides font metrics.
    /// </summary>
    public interface ITextMetricsProvider
    {
        /// <summary>
        /// boundWidth and boundHeight default to float.MaxValue, so omitting them measures without
        /// a practical size limit.
        /// </summary>
        TextMetrics MeasureString(FontInfo font, string contentText, StringFormatEx stringFormat, float boundWidth = float.MaxValue, float boundHeight = float.MaxValue);
        FontMetrics GetFontMetrics(FontInfo font);
        string GetFontFamily(string fontFamily);
    }
}

/*
 * Abstracts a 2D drawing surface. Callers get brushes, pens and images from the canvas's create
 * methods and pass them to its draw and fill calls. Clipping, transform and rendering hints are
 * held on the canvas as state, and PushState and PopState bracket changes to that state.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Numerics;
using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.Drawing
{
    public interface IDrawingCanvas
    {
        BrushEx CreateSolidBrush(Color color);

        /// <summary>
        /// The blend argument is optional and defaults to null when it is left out.
        /// </summary>
        BrushEx CreateLinearGradientBrush(
            PointF point1, PointF point2, Color color1, Color color2, BlendEx blend = null);

        BrushEx CreateRadialGradientBrush(
            PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundingColor);

        BrushEx CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor);

        PenEx CreatePen(Color color, float width);

        PenEx CreatePen(Color color);

        ImageEx CreateImage(ImageInfo image);

        /// <summary>
        /// This overload takes a cacheID string along with the image info.
        /// </summary>
        ImageEx CreateImage(ImageInfo image, string cacheID);

        /// <summary>
        /// When it is omitted, opacity defaults to 100f.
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
        /// Narrows the current clip by a rectangle; the overload below narrows it by a path.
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

        /// <summary>
        /// A System.Numerics 3x2 affine matrix: a 2x2 part for scale, rotation and skew, plus a
        /// translation row.
        /// </summary>
        Matrix3x2 Transform { get; set; }

        /// <summary>
        /// Strokes and fills one path in a single call, using the given pen and brush.
        /// </summary>
        void DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path);
    }
}

/*
 * Declares the drawing primitives that barcode output is issued through: measuring and drawing
 * text, filling rectangles and polygons, stroking rectangles, and drawing ellipses.
 */
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.Documents.Barcode
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public interface IDrawingDevice
  {
    SizeF MeasureString(string text);
    /// <summary>
    /// Only DrawRectangle takes a color, so fill color is set by the implementer, not by each call.
    /// </summary>
    void FillRectangle(RectangleF bounds);
    void DrawRectangle(RectangleF bounds, int strokeThickness, Color stroke);
    void DrawString(string text, PointF point);
    void FillPolygon(PointF[] bounds);
    void DrawEllipse(PointF center, float rx, float ry, float width);
  }
}

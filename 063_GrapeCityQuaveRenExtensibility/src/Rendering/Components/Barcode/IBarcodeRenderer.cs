using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode
{
    /// <summary>
    /// Drawing surface for barcodes, with a fill, a string draw and text measuring.
    /// </summary>
    public interface IDrawingDevice : ITextMeasurer
    {
        void FillRectangle(RectangleF bounds);
        void DrawString(string text, RectangleF bounds);
        // Later API members: every engine device (GDI, page, canvas, scaled) implements them and BarcodeBase draws
        // the 2D symbologies' frames and bull's-eyes through them.
        void FillPolygon(PointF[] bounds);
        void DrawEllipse(PointF center, float rx, float ry, float width);
    }

    /// <summary>
    /// Measures text so the layout can be worked out before drawing.
    /// </summary>
    public interface ITextMeasurer
    {
        SizeF MeasureString(string text);
    }
}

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
    }

    /// <summary>
    /// Measures text so the layout can be worked out before drawing.
    /// </summary>
    public interface ITextMeasurer
    {
        SizeF MeasureString(string text);
    }
}

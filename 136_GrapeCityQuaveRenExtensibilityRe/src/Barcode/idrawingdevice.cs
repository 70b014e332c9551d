/*
 * Declares the barcode rendering contract. A renderer draws onto an untyped page object or onto an
 * IDrawingDevice, which fills rectangles, draws strings and measures text through ITextMeasurer.
 * The device overload also takes an error callback that receives a message, two colors and a
 * style.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode
{
    public interface IBarcodeRdfRenderer
    {
        void Render(object page, RectangleF bounds);
        void Render(IDrawingDevice dc, RectangleF bounds, Action<string, Color, Color, IStyle> renderError);
        Font CreateFont();
        int Direction { get; }
    }

    public interface IDrawingDevice : ITextMeasurer
    {
        void FillRectangle(RectangleF bounds);
        void DrawString(string text, RectangleF bounds);
    }

    public interface ITextMeasurer
    {
        SizeF MeasureString(string text);
    }
}

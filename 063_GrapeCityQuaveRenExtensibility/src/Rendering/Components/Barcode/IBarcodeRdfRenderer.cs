/*
 * Contract for drawing a barcode into a rectangle, either onto an untyped page object or through a
 * drawing device.
 */
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode
{
    public interface IBarcodeRdfRenderer 
    {
        void Render(object page, RectangleF bounds);
        /// <summary>
        /// renderError takes a text, two colors and a style.
        /// </summary>
        void Render(IDrawingDevice dc, RectangleF bounds, System.Action<string, Color, Color, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle> renderError);
        IFontInfo FontDescriptor { get; }
        int Direction { get; }
    }
}

/*
 * Adapts a GDI+ Graphics to the text-canvas interface by wrapping it in a GraphicsCanvas built
 * over GcGdiGraphics at the Graphics' own DPI. Each DrawString call creates a solid brush for the
 * requested color, draws through that canvas with the configured line breaking, and then disposes
 * the brush.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;

namespace GrapeCity.QuaveRen.Rendering
{
    internal class GcTextDrawingCanvas : ITextDrawingCanvas
    {
        private readonly IDrawingCanvas _gcCanvas;
        public GcTextDrawingCanvas(Graphics graphics, IFontsFactory fontsFactory, LineBreakingAlgorithm lineBreaking)
        {
            _gcCanvas = new GraphicsCanvas(new GcGdiGraphics(graphics, graphics.GetDpi()), fontsFactory, new GraphicsCanvas.CanvasSettings { LineBreaking = lineBreaking });
        }
        public void DrawString(string value, FontInfo font, Color foreColor, RectangleF layoutRectangle, StringFormatEx format)
        {
            using (var brush = _gcCanvas.CreateSolidBrush(foreColor))
            {
                _gcCanvas.DrawString(value, font, brush, layoutRectangle, format);
            }
        }
    }
}

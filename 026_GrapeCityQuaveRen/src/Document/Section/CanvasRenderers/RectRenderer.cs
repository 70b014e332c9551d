/*
 * Draws a rectangle item in device units. It fills the rectangle with the context brush unless the
 * back style is transparent, then strokes it with the pen centered on the edge unless the pen
 * style is transparent.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Document.Section.CanvasRenderers
{
    internal sealed class RectRenderer : CanvasRenderer<Rect>
    {
        protected override void RenderImpl(RenderContext context, Rect canvasItem)
        {
            RectangleF rect = ToCanvas(context, canvasItem);
            if (!context.BackStyleTransparent)
            {
                context.Graphics.FillRectangle(context.Brush, rect);
            }

            if (!context.PenStyleTransparent)
            {
                context.Pen.Alignment = PenAlignment.Center;
                context.Graphics.DrawRectangle(context.Pen, rect.X, rect.Y, rect.Width, rect.Height);
                context.Pen.Alignment = PenAlignment.Center;
            }
        }
    }
}

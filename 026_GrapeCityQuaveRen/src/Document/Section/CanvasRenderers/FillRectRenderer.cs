/*
 * Fills the item's bounds, converted to device units, with the context brush, with no check of the
 * back style.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Document.Section.CanvasRenderers
{
    internal sealed class FillRectRenderer : CanvasRenderer<FillRect>
    {
        protected override void RenderImpl(RenderContext context, FillRect canvas)
        {
            RectangleF rect = ToCanvas(context, canvas);
            context.Graphics.FillRectangle(context.Brush, rect);
        }
    }
}

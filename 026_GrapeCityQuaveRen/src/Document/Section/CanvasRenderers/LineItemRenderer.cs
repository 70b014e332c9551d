/*
 * Draws a straight line with the context pen between the item's two endpoints, each shifted by the
 * context origin and scaled to device units.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Document.Section.CanvasRenderers
{
    internal sealed class LineItemRenderer : CanvasRenderer<LineItem>
    {
        protected override void RenderImpl(RenderContext context, LineItem canvasItem)
        {
            PointF pt1 = ToCanvas(context, new PointF(canvasItem.X1, canvasItem.Y1));
            PointF pt2 = ToCanvas(context, new PointF(canvasItem.X2, canvasItem.Y2));
            context.Graphics.DrawLine(context.Pen, pt1.X, pt1.Y, pt2.X, pt2.Y);
        }
    }
}

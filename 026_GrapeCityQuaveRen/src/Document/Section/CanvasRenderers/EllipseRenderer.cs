/*
 * Draws an ellipse item in device units. It fills the ellipse with the context brush unless the
 * back style is transparent, then outlines it unless the pen style is transparent. For the outline
 * the pen is set to inset alignment, then put back to center.
 */
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Document.Section.CanvasRenderers
{
    internal sealed class EllipseRenderer : CanvasRenderer<Ellipse>
    {
        protected override void RenderImpl(RenderContext context, Ellipse canvas)
        {
            var bounds = ToCanvas(context, canvas);
            if (!context.BackStyleTransparent)
            {
                context.Graphics.FillEllipse(context.Brush, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }

            if (!context.PenStyleTransparent)
            {
                context.Pen.Alignment = PenAlignment.Inset;
                context.Graphics.DrawEllipse(context.Pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
                context.Pen.Alignment = PenAlignment.Center;
            }
        }
    }
}

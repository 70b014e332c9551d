/*
 * Draws a rounded rectangle item in device units. R1 and R2 are converted separately into the
 * corner box width and height and clamped to the bounds. When both come out zero the item is drawn
 * as a plain rectangle. Otherwise four corner arcs form a closed path, which is filled and
 * outlined under the same back-style and pen-style checks as the other shapes.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Document.Section.CanvasRenderers
{
    internal sealed class RoundRectRenderer : CanvasRenderer<RoundRect>
    {
        protected override void RenderImpl(RenderContext context, RoundRect canvas)
        {
            var bounds = ToCanvas(context, canvas);
            var cornerRadius = ToCanvas(context, new SizeF(canvas.R1, canvas.R2));
            // Each corner dimension is clamped to the box so no arc reaches past it. For example,
            // a 50-wide box whose R1 converts to 80 gets corner arcs 50 wide.
            if (bounds.Width < cornerRadius.Width)
                cornerRadius.Width = bounds.Width;
            if (bounds.Height < cornerRadius.Height)
                cornerRadius.Height = bounds.Height;

            // SizeF.IsEmpty is true only when both dimensions are zero. A corner with one zero
            // dimension still goes through the arc path.
            if (cornerRadius.IsEmpty)
            {
                if (!context.BackStyleTransparent)
                {
                    context.Graphics.FillRectangle(context.Brush, bounds.X, bounds.Y, bounds.Width, bounds.Height);
                }
                if (!context.PenStyleTransparent)
                {
                    context.Pen.Alignment = PenAlignment.Inset;
                    context.Graphics.DrawRectangle(context.Pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
                    context.Pen.Alignment = PenAlignment.Center;
                }
                return;
            }

            using (var path = new GraphicsPath())
            {
                path.StartFigure();
                // Each arc lies in a cornerRadius-sized box in one corner. The start angles 270,
                // 360, 90 and 180 run clockwise from the top-right, and the path joins consecutive
                // arcs with straight edges.
                path.AddArc(bounds.Right - cornerRadius.Width, bounds.Top, cornerRadius.Width, cornerRadius.Height, 270, 90);
                path.AddArc(bounds.Right - cornerRadius.Width, bounds.Bottom - cornerRadius.Height, cornerRadius.Width, cornerRadius.Height, 360, 90);
                path.AddArc(bounds.Left, bounds.Bottom - cornerRadius.Height, cornerRadius.Width, cornerRadius.Height, 90, 90);
                path.AddArc(bounds.Left, bounds.Top, cornerRadius.Width, cornerRadius.Height, 180, 90);
                path.CloseFigure();
                if (!context.BackStyleTransparent)
                {
                    context.Graphics.FillPath(context.Brush, path);
                }
                if (!context.PenStyleTransparent)
                {
                    context.Pen.Alignment = PenAlignment.Inset;
                    context.Graphics.DrawPath(context.Pen, path);
                    context.Pen.Alignment = PenAlignment.Center;
                }
            }
        }
    }
}

/*
 * Fills and outlines a rounded rectangle in a single color. Draw checks the corner factor, passes
 * a rectangle one pixel narrower and shorter than the bounds to GetArrowPath, then fills and
 * strokes the returned path with the same color.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedRectanglePainter
{
    public void Draw(Graphics graphics, Rectangle bounds, float arrowSizeMultiplier, Color Clr)
    {
        // The factor is a fraction of the shorter side. Above 0.5 the corner arcs on that side
        // would overlap, and a negative value is also rejected.
        if (arrowSizeMultiplier < 0.0f || arrowSizeMultiplier > 0.5)
        {
            throw new ArgumentOutOfRangeException();
        }

        // Width and height each lose one pixel so the stroke along the right and bottom edges
        // stays inside the given bounds.
        using (GraphicsPath arrowPath = GetArrowPath(new Rectangle(bounds.Location, new
        System.Drawing.Size(bounds.Width - 1, bounds.Height - 1)), arrowSizeMultiplier))
        {
            using (SolidBrush brush = new SolidBrush(Clr))
            {
                using (Pen pen = new
                Pen(Clr))
                {
                    graphics.FillPath(brush, arrowPath);
                    graphics.DrawPath(pen, arrowPath);
                }
            }
        }
    }

    private GraphicsPath GetArrowPath(Rectangle rect, float arrowSizeMultiplier)
    {
        GraphicsPath roundedRect = new
        GraphicsPath();
        // This is the corner radius. For example, a 100x40 rectangle with factor 0.25 gives 10, so
        // each corner arc sits in a 20x20 box.
        float arrowWidth = Math.Min(rect.Width, rect.Height) * arrowSizeMultiplier;
        float arrowArcSize = arrowWidth * 2;
        // With a zero factor every arc is skipped, and the four lines alone form a square-cornered
        // rectangle.
        if (arrowArcSize > 0) { RectangleF arc1 =
        new RectangleF(rect.Left, rect.Top, arrowArcSize, arrowArcSize); roundedRect.AddArc(arc1, 180, 90); }
        // The path runs clockwise from the top-left corner: top edge, right edge, bottom edge,
        // then left edge. Each straight line ends where the next corner arc starts.
        PointF LowerLeftTop = new PointF(rect.Left + arrowWidth, rect.Top);
        PointF LowerRightTop = new PointF(rect.Right - arrowWidth, rect.Top);
        roundedRect.AddLine(LowerLeftTop, LowerRightTop);
        if (arrowArcSize > 0) { RectangleF arc2 = new
        RectangleF(rect.Right - arrowArcSize, rect.Top, arrowArcSize, arrowArcSize); roundedRect.AddArc(arc2, 270, 90); }
        PointF UpperRightTop = new PointF(rect.Right, rect.Top + arrowWidth);
        PointF UpperRightBottom = new PointF(rect.Right,
        rect.Bottom - arrowWidth);
        roundedRect.AddLine(UpperRightTop, UpperRightBottom);
        if (arrowArcSize > 0) { RectangleF arc3 = new
        RectangleF(rect.Right - arrowArcSize, rect.Bottom - arrowArcSize, arrowArcSize, arrowArcSize); roundedRect.AddArc(arc3, 0, 90); }
        PointF UpperRightBottom2 = new PointF(rect.Right -
        arrowWidth, rect.Bottom);
        PointF LowerLeftBottom = new PointF(rect.Left + arrowWidth, rect.Bottom);
        roundedRect.AddLine(UpperRightBottom2, LowerLeftBottom);
        if (arrowArcSize > 0) { RectangleF arc4 = new
        RectangleF(rect.Left, rect.Bottom - arrowArcSize, arrowArcSize, arrowArcSize); roundedRect.AddArc(arc4, 90, 90);
        }
        PointF arrowLowerLeftBottom = new PointF(rect.Left, rect.Bottom - arrowWidth);
        PointF
        LowerLeftTopArrow = new PointF(rect.Left, rect.Top + arrowWidth);
        roundedRect.AddLine(arrowLowerLeftBottom, LowerLeftTopArrow);
        // Closing the figure joins the left edge back to the first arc, so the fill covers a
        // closed shape.
        roundedRect.CloseFigure();
        return roundedRect;
    }
}

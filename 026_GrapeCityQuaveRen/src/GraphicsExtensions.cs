/*
 * Extension methods for System.Drawing that draw borders and ellipses in a numbered line style,
 * draw double lines, and build fill brushes. Rounded shapes go through DrawRound or FillRound.
 * These fall back to plain rectangles when all four corner radii are zero, and otherwise use the
 * path from CreateRoundPath. Style 6 is drawn as two thin strokes with a gap, and other style
 * numbers become a DashStyle. Those methods set Width and DashStyle on the passed pen and leave
 * them changed, while DrawDoubleLine restores the width. Paths are disposed after use; brushes are
 * returned to the caller.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen
{
    public static class GraphicsExtensions
    {
        /// <summary>
        /// Style number drawn as a double line; any other number n is used as DashStyle n-1.
        /// </summary>
        private const int DoubleLineStyle = 6;

        /// <summary>
        /// Draws two parallel strokes, each a third of the pen width, offset by that third to
        /// either side. A 3-unit pen gives 1-unit strokes centred 1 unit either side, spanning 3
        /// units with a 1-unit gap.
        /// </summary>
        public static void DrawDoubleLine(
            this Graphics g,
            Pen pen,
            float x1,
            float y1,
            float x2,
            float y2)
        {
            float oldWidth = pen.Width;
            try
            {
                float offset = pen.Width = pen.Width / 3;
                float dx = x2 - x1;
                float dy = y2 - y1;
                float offx = 0, offy = 0;
                if (dx == 0)
                {
                    // A zero-length segment draws nothing; the finally block still restores the
                    // width.
                    if (dy == 0)
                        return;
                    offx = offset;
                }
                else if (dy == 0)
                    offy = offset;
                else
                {
                    // For sloped lines, (offx, -offy) is the unit normal of the segment scaled by
                    // offset, so the strokes shift perpendicular to it.
                    float len = (float) Math.Sqrt(dx*dx + dy*dy);
                    offx = offset*dy/len;
                    offy = offset*dx/len;
                }
                g.DrawLine(pen, x1 + offx, y1 - offy, x2 + offx, y2 - offy);
                g.DrawLine(pen, x1 - offx, y1 + offy, x2 - offx, y2 + offy);
            }
            finally
            {
                // Restores the width even if drawing throws, so the caller's pen comes back
                // unchanged.
                pen.Width = oldWidth;
            }
            
        }

        /// <summary>
        /// Strokes a rectangle border with per-corner radii tl, tr, br, bl in the given style
        /// number.
        /// </summary>
        public static void DrawRoundWithDoubleLine(
            this Graphics graphics,
            Rectangle rect,
            Pen pen,
            int style,
            int tl,
            int tr,
            int br,
            int bl)
        {
            if (style == DoubleLineStyle)
            {
                int oldWidth = (int) pen.Width;
                // w1 is the stroke width and w2 the gap. Width 5 gives strokes of 2 and a gap of
                // 1. Width 1 gives a single 1-unit stroke, because the inner border is drawn only
                // when the width is above 1.
                int w1 = Math.Max((oldWidth + 1)/3, 1);
                int w2 = Math.Max(oldWidth - w1 - w1, 0);
                pen.DashStyle = DashStyle.Solid;
                pen.Width = w1;
                DrawRound(graphics, rect, pen, tl, tr, br, bl);
                if (oldWidth > 1)
                {
                    // Shrinks each side by one stroke plus the gap. InnerEdge reduces the corner
                    // radii to match.
                    rect.Inflate(-w1 - w2, -w1 - w2);
                    DrawRound(graphics, rect, pen, InnerEdge(tl, w1), InnerEdge(tr, w1),
                        InnerEdge(br, w1), InnerEdge(bl, w1));
                }
            }
            else
            {
                // E.g. style 1 gives Solid and style 2 gives Dash.
                pen.DashStyle = (DashStyle) (style - 1);
                DrawRound(graphics, rect, pen, tl, tr, br, bl);
            }
        }

        /// <summary>
        /// Fills a rectangle with optionally rounded corners; width 0 because there is no stroke to
        /// allow for.
        /// </summary>
        public static void FillRound(this Graphics graphics, Rectangle rect, Brush brush, int tl, int tr, int br,
            int bl)
        {
            if (tl == 0 && tr == 0 && br == 0 && bl == 0)
            {
                graphics.FillRectangle(brush, rect);
                return;
            }

            using (var path = CreateRoundPath(rect, 0, tl, tr, br, bl))
            {
                graphics.FillPath(brush, path);
            }
        }

        /// <summary>
        /// Same stroke and gap split as DrawRoundWithDoubleLine, with the inner ellipse inset by
        /// stroke plus gap.
        /// </summary>
        public static void DrawEllipseDoubleLine(this Graphics graphics, Rectangle rect, Pen pen, int style)
        {
            if (style == DoubleLineStyle)
            {
                int oldWidth = (int) pen.Width;
                int w1 = Math.Max((oldWidth + 1)/3, 1);
                int w2 = Math.Max(oldWidth - w1 - w1, 0);
                pen.DashStyle = DashStyle.Solid;
                pen.Width = w1;
                graphics.DrawEllipse(pen, rect);
                if (oldWidth > 1)
                {
                    rect.Inflate(-w1 - w2, -w1 - w2);
                    graphics.DrawEllipse(pen, rect);
                }
            }
            else
            {
                pen.DashStyle = (DashStyle) (style - 1);
                graphics.DrawEllipse(pen, rect);
            }
        }

        /// <summary>
        /// Returns null for any GradientStyle not listed. DiagonalUp swaps the colour order and
        /// uses BackwardDiagonal.
        /// </summary>
        public static Brush CreateGradientBrush(
            this Graphics graphics,
            RectangleF rect,
            GradientStyle gradientStyle,
            Color firstColor,
            Color secondColor)
        {
            Brush brushResult = null;
            switch (gradientStyle)
            {
                case GradientStyle.DiagonalUp:
                    brushResult = new LinearGradientBrush(rect, secondColor, firstColor,
                        LinearGradientMode.BackwardDiagonal);
                    break;
                case GradientStyle.DiagonalDown:
                    brushResult = new LinearGradientBrush(rect, firstColor, secondColor,
                        LinearGradientMode.ForwardDiagonal);
                    break;
                case GradientStyle.FromCenter:
                case GradientStyle.FromCorner:
                    // The circle's diameter is the rectangle's diagonal, so centred on the
                    // rectangle it passes through the corners: a 30x40 rect gives diameter 50,
                    // radius 25, equal to half the diagonal.
                    float radius = (float) Math.Sqrt(rect.Width*rect.Width + rect.Height*rect.Height);

                    var gPath = new GraphicsPath();
                    var center = new PointF(rect.Left + rect.Width/2, rect.Top + rect.Height/2);
                    gPath.AddEllipse((center.X - radius/2), (center.Y - radius/2),
                        radius, radius);
                    var pgb = new PathGradientBrush(gPath);
                    pgb.CenterPoint = center;
                    // FromCenter puts the first colour in the middle; FromCorner reverses it, so
                    // the first colour lies at the corners.
                    pgb.CenterColor = gradientStyle == GradientStyle.FromCenter ? firstColor : secondColor;
                    pgb.SurroundColors = new Color[] {gradientStyle == GradientStyle.FromCenter ? secondColor : firstColor};

                    brushResult = pgb;
                    break;
                case GradientStyle.Horizontal:
                    brushResult = new LinearGradientBrush(rect, firstColor, secondColor, LinearGradientMode.Horizontal);
                    break;
                case GradientStyle.Vertical:
                    brushResult = new LinearGradientBrush(rect, firstColor, secondColor, LinearGradientMode.Vertical);
                    break;
            }

            return brushResult;
        }

        /// <summary>
        /// Every branch returns a new brush the caller must dispose; Solid and any other value give a
        /// solid first-colour brush.
        /// </summary>
        public static Brush CreateBrush(
            this Graphics graphics,
            BackgroundStyle backgroundStyle,
            HatchStyle hatchStyle,
            GradientStyle gradientStyle,
            RectangleF rect,
            Color firstColor,
            Color secondColor)
        {
            switch (backgroundStyle)
            {
                case BackgroundStyle.Gradient:
                    return graphics.CreateGradientBrush(rect, gradientStyle, firstColor, secondColor);
                case BackgroundStyle.Pattern:
                    return new HatchBrush(hatchStyle, firstColor, secondColor);
                case BackgroundStyle.Solid:
                    return new SolidBrush(firstColor);
                default: // None
                    return new SolidBrush(firstColor);
            }
        }

        /// <summary>
        /// Strokes the outline, using DrawRectangle when all radii are zero.
        /// </summary>
        private static void DrawRound(Graphics graphics, Rectangle rect, Pen pen, int tl, int tr, int br,
            int bl)
        {
            if (tl == 0 && tr == 0 && br == 0 && bl == 0)
            {
                graphics.DrawRectangle(pen, rect);
                return;
            }

            using (var path = CreateRoundPath(rect, (int) pen.Width, tl, tr, br, bl))
            {
                graphics.DrawPath(pen, path);
            }
        }

        /// <summary>
        /// Shrinks an outer corner radius by two stroke widths but keeps at least half a stroke; a
        /// square corner stays 0. outEdge 10 with thickness 2 gives 6, and outEdge 3 gives 1.
        /// </summary>
        private static int InnerEdge(int outEdge, int lineThink)
        {
            if (outEdge == 0)
                return 0;
            return Math.Max(outEdge - lineThink*2, lineThink/2);
        }

        /// <summary>
        /// Radii are doubled into arc diameters and clamped to the shorter side. In a 100x40 rect,
        /// tl 30 becomes 40, a corner of radius 20.
        /// </summary>
        private static GraphicsPath CreateRoundPath(
            Rectangle rect,
            int width,
            int tl,
            int tr,
            int br,
            int bl)
        {
            int minSize = Math.Min(rect.Width, rect.Height);
            tl = Math.Min(2 * tl, minSize);
            tr = Math.Min(2 * tr, minSize);
            br = Math.Min(2 * br, minSize);
            bl = Math.Min(2 * bl, minSize);
            var path = new GraphicsPath();

            // Corners are added clockwise from top-right. A square corner adds a zero-length line
            // at the corner point so the outline passes through it. GraphicsPath joins consecutive
            // segments with straight lines, which form the right, bottom and left edges.
            path.StartFigure();
            if (tr > 0)
                path.AddArc(rect.Right - tr, rect.Top, tr, tr, 270, 90);
            else
                path.AddLine(rect.Right, rect.Top, rect.Right, rect.Top);

            if (br > 0)
                path.AddArc(rect.Right - br, rect.Bottom - br, br, br, 360, 90);
            else
                path.AddLine(rect.Right, rect.Bottom, rect.Right, rect.Bottom);

            if (bl > 0)
                path.AddArc(rect.Left, rect.Bottom - bl, bl, bl, 90, 90);
            else
                path.AddLine(rect.Left, rect.Bottom, rect.Left, rect.Bottom);

            if (tl > 0)
                path.AddArc(rect.Left, rect.Top, tl, tl, 180, 90);
            else
                path.AddLine(rect.Left, rect.Top, rect.Left, rect.Top);

            // Closing joins the top-left corner back to the top-right start, which draws the top
            // edge.
            path.CloseFigure();
            return path;
        }
    }
}

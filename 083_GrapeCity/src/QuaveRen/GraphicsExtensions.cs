/*
 * Extends GDI+ Graphics with report drawing helpers: double lines, rounded rectangles and ellipses
 * with optionally doubled outlines, rounded fills, and solid, hatch or gradient brushes.
 * CreateRoundPath builds the rounded shapes; DrawRound strokes them and FillRound fills them. Both
 * fall back to plain rectangles when every radius is zero. Style code 6 means double, and any
 * other code maps to DashStyle by subtracting one. DrawRoundWithDoubleLine and
 * DrawEllipseDoubleLine leave the new width and dash style on the caller's pen, while
 * DrawDoubleLine puts the width back.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.SectionReportModel;
using Brush = System.Drawing.Brush;
namespace GrapeCity.QuaveRen
{
    public static class GraphicsExtensions
    {
        /// <summary>
        /// Draws two parallel lines, each a third of the pen width, shifted by that third to either
        /// side of the given line. A zero-length line draws nothing.
        /// </summary>
        public static void DrawDoubleLine(this Graphics g, Pen pen, float x1, float y1, float x2, float y2)
        {
            var penWidth = pen.Width;
            try
            {
                var lineThick = pen.Width = pen.Width / 3;
                var difX = x2 - x1;
                var difY = y2 - y1;
                float thickX = 0, thickY = 0;
                // A vertical line is shifted only in x, and a horizontal one only in y.
                if (difX == 0)
                {
                    if (difY == 0)
                        return;
                    thickX = lineThick;
                }
                else if (difY == 0)
                    thickY = lineThick;
                else
                {
                    var len = (float)Math.Sqrt(difX * difX + difY * difY);
                    // The shift is perpendicular to the line. Example: (0,0) to (3,4) with
                    // lineThick 1 gives thickX 0.8 and thickY 0.6.
                    thickX = lineThick * difY / len;
                    thickY = lineThick * difX / len;
                }
                g.DrawLine(pen, x1 + thickX, y1 - thickY, x2 + thickX, y2 - thickY);
                g.DrawLine(pen, x1 - thickX, y1 + thickY, x2 - thickX, y2 + thickY);
            }
            finally
            {
                // The width is restored even on the early return.
                pen.Width = penWidth;
            }
        }
        public static void DrawRoundWithDoubleLine(this Graphics graphics, Rectangle rect,
            Pen pen, int style, int tl, int tr, int br, int bl)
        {
            if (style == 6)//engineLineStyle.Double:
            {
                int width = (int)pen.Width;
                // The width is split into thirds, rounded, with at least 1; penInner is what
                // remains after two strokes. Example: width 7 gives lineThik 2 and penInner 3.
                var lineThik = Math.Max((width + 1) / 3, 1);
                int penInner = Math.Max(width - 2 * lineThik, 0);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                pen.Width = lineThik;

                DrawRound(graphics, rect, pen, tl, tr, br, bl);
                // A pen of width 1 or less draws only the outer outline.
                if (width <= 1)
                {
                    return;
                }
                // The inner outline is inset by one stroke plus the gap. Example: width 7 insets
                // it by 5 on each side.
                rect.Inflate(-lineThik - penInner, -lineThik - penInner);
                DrawRound(graphics, rect, pen,
                    InnerEdge(tl, lineThik),
                    InnerEdge(tr, lineThik),
                    InnerEdge(br, lineThik),
                    InnerEdge(bl, lineThik));
            }
            else
            {
                // Example: style 1 maps to DashStyle.Solid.
                pen.DashStyle = (System.Drawing.Drawing2D.DashStyle)(style - 1);
                DrawRound(graphics, rect, pen, tl, tr, br, bl);
            }
        }

        public static void FillRound(this Graphics graphics, Rectangle rect, Brush brush, int tl, int tr, int br, int bl)
        {
            if (tl == 0 && tr == 0 && br == 0 && bl == 0)
            {
                graphics.FillRectangle(brush, rect);
                return;
            }
            using (System.Drawing.Drawing2D.GraphicsPath path = CreateRoundPath(rect, 0, tl, tr, br, bl))
            {
                graphics.FillPath(brush, path);
            }
        }

        public static void DrawEllipseDoubleLine(this Graphics graphics, Rectangle rect,
            Pen pen, int style)
        {
            // Sizes the two ellipses the same way DrawRoundWithDoubleLine sizes its two outlines.
            if (style == 6) //engineLineStyle.Double:
            {
                int width = (int)pen.Width;
                var lineThik = Math.Max((width + 1) / 3, 1);
                int penInner = Math.Max(width - 2 * lineThik, 0);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                pen.Width = lineThik;

                graphics.DrawEllipse(pen, rect);
                if (width <= 1)
                {
                    return;
                }
                rect.Inflate(-lineThik - penInner, -lineThik - penInner);
                graphics.DrawEllipse(pen, rect);
            }
            else
            {
                pen.DashStyle = (System.Drawing.Drawing2D.DashStyle)(style - 1);
                graphics.DrawEllipse(pen, rect);
            }
        }

        /// <summary>
        /// Returns null for any GradientStyle not listed below, and the caller owns any brush
        /// returned.
        /// </summary>
        public static Brush CreateGradientBrush(this Graphics graphics, RectangleF rect, GradientStyle gradientStyle, Color firstColor, Color secondColor)
        {
            System.Drawing.Drawing2D.LinearGradientBrush linearBrush;
            System.Drawing.Drawing2D.PathGradientBrush pathBrush;
            System.Drawing.Drawing2D.GraphicsPath path;
            PointF center;
            float radius;
            Brush brush = null;
            switch (gradientStyle)
            {
                case GradientStyle.DiagonalUp:
                    // DiagonalUp runs backward-diagonal with the colors swapped.
                    linearBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, secondColor, firstColor, System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal);
                    brush = linearBrush;
                    break;
                case GradientStyle.DiagonalDown:
                    linearBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, firstColor, secondColor, System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal);
                    brush = linearBrush;
                    break;
                case GradientStyle.FromCenter:
                case GradientStyle.FromCorner:
                    // The rectangle's diagonal is used as the diameter of a centred circle, so the
                    // circle covers the whole rectangle. Example: a 3 by 4 rectangle gives a
                    // circle 5 across.
                    radius = (float)Math.Sqrt(rect.Width * rect.Width + rect.Height * rect.Height);
                    path = new System.Drawing.Drawing2D.GraphicsPath();
                    center = new PointF(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
                    path.AddEllipse(center.X - radius / 2, center.Y - radius / 2, radius, radius);
                    pathBrush = new System.Drawing.Drawing2D.PathGradientBrush(path);
                    pathBrush.CenterPoint = center;
                    // FromCenter puts firstColor at the centre, and FromCorner swaps the two
                    // colors.
                    pathBrush.CenterColor = GradientStyle.FromCenter == gradientStyle ? firstColor : secondColor;
                    pathBrush.SurroundColors = new[] { GradientStyle.FromCenter == gradientStyle ? secondColor : firstColor };
                    brush = pathBrush;
                    break;
                case GradientStyle.Horizontal:
                    linearBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, firstColor, secondColor, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                    brush = linearBrush;
                    break;
                case GradientStyle.Vertical:
                    linearBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, firstColor, secondColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                    brush = linearBrush;
                    break;
            }
            return brush;
        }

        public static Brush CreateBrush(this Graphics graphics, BackgroundStyle backgroundStyle, System.Drawing.Drawing2D.HatchStyle hatchStyle, GradientStyle gradientStyle, RectangleF rect, Color firstColor, Color secondColor)
        {
            switch (backgroundStyle)
            {
                case BackgroundStyle.Gradient:
                    return CreateGradientBrush(graphics, rect, gradientStyle, firstColor, secondColor);
                case BackgroundStyle.Pattern:
                    // Uses firstColor as the hatch foreground and secondColor as its background;
                    // any other style gives a solid firstColor brush.
                    return new System.Drawing.Drawing2D.HatchBrush(hatchStyle, firstColor, secondColor);
                default:
                    return new SolidBrush(firstColor);
            }
        }

        private static void DrawRound(Graphics graphics, Rectangle rect, Pen pen, int tl, int tr, int br, int bl)
        {
            if (tl == 0 && tr == 0 && br == 0 && bl == 0)
            {
                graphics.DrawRectangle(pen, rect);
                return;
            }
            using (System.Drawing.Drawing2D.GraphicsPath path = CreateRoundPath(rect, (int)pen.Width, tl, tr, br, bl))
            {
                graphics.DrawPath(pen, path);
            }
        }

        private static int InnerEdge(int outEdge, int lineThink)
        {
            // A zero radius stays zero so square corners stay square. Otherwise the result is the
            // outer radius less two strokes, with at least half a stroke. Example: (10, 2) gives
            // 6, and (3, 2) gives 1.
            if (outEdge == 0)
                return 0;
            return Math.Max(outEdge - lineThink * 2, lineThink / 2);
        }

        private static System.Drawing.Drawing2D.GraphicsPath CreateRoundPath(Rectangle rect, int width, int tl, int tr, int br, int bl)
        {
            // Each radius is doubled to an arc diameter and capped at the shorter side. Example: a
            // 100 by 40 rectangle with tl 30 gives 40.
            int diametr = Math.Min(rect.Width, rect.Height);

            tl = Math.Min(2 * tl, diametr);
            tr = Math.Min(2 * tr, diametr);
            br = Math.Min(2 * br, diametr);
            bl = Math.Min(2 * bl, diametr);

            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            // The path runs clockwise from the top-right corner. A square corner adds a
            // zero-length line at its point so the straight edges meet there.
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

            path.CloseFigure();
            return path;
        }
    }
}

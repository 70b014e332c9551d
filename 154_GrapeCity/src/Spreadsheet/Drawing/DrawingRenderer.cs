/*
 * Static helpers that paint spreadsheet borders, raised or pressed buttons and triangular arrows
 * straight onto an IDrawingContext. DrawBorder takes its pens from the workbook's style table and
 * draws a uniform border as one rounded rectangle. Otherwise it draws each side as a line, adds a
 * second stroke for double lines and adds quarter arcs at rounded corners. DrawButton stacks two
 * DrawShadingBorder rings around a filled centre, while DrawArrow builds a triangle through
 * DrawClosedPath, scales it to fit and centres it. The class has no fields, so each call only
 * draws and keeps nothing between calls.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.FormControls;
using System;

namespace GrapeCity.Spreadsheet.Drawing
{
    static class DrawingRenderer
    {
        /// <summary>
        /// A radius of 0 gives square corners. The AllDisplay line decides which of two paths runs:
        /// a single stroke when its style is set, or side-by-side drawing when it is Unset.
        /// </summary>
        public static void DrawBorder(Workbook workbook, IDrawingContext context, ref Rectangle rect, ref Border border, double borderRadius = 0)
        {
            // The local Draw function below captures styles and context, so both must be set
            // before the first side is drawn.
            var styles = workbook._styles;
            var borderLine = border.AllDisplay;
            if (borderLine._style != BorderLineStyle.Unset)
            {
                var pen = styles.GetPen(ref borderLine);
                // When the uniform line has a style but no pen comes back, the else branch is
                // skipped and the method ends without drawing anything.
                if (pen != null)
                {
                    // With no rounding, a miter join makes the stroked corners meet as sharp,
                    // closed squares.
                    if (borderRadius == 0)
                        pen.LineJoin = LineJoin.Miter;
                    context.DrawRoundedRectangle(null, pen, rect, borderRadius, borderRadius);
                    return;
                }
            }
            else
            {
                // Read once so every corner shape below uses the context's anti-alias setting.
                var antiAlias = context.AntiAlias;
                // Each side is cut short by borderRadius at both ends so the corner arcs can fill
                // the gap; with a radius of 0 the lines run corner to corner.
                var startPoint = new Point(rect.left + borderRadius, rect.top);
                var endPoint = new Point(rect.right - borderRadius, rect.top);
                //上边框
                Draw(startPoint, endPoint, ref border._top);
                if (border._top._style == BorderLineStyle.Double)
                {
                    // The second stroke of a double line is moved 2 units inward and shortened by
                    // 1 at each end. For the top side that means down; the right side moves left,
                    // the bottom up and the left side right. A top line from (5,0) to (95,0) thus
                    // gets a twin from (6,2) to (94,2).
                    startPoint.Offset(1, 2);
                    endPoint.Offset(-1, 2);
                    Draw(startPoint, endPoint, ref border._top);
                }

                //右边框
                startPoint = new Point(rect.right, rect.top + borderRadius);
                endPoint = new Point(rect.right, rect.bottom - borderRadius);
                Draw(startPoint, endPoint, ref border._right);
                if (border._right._style == BorderLineStyle.Double)
                {
                    startPoint.Offset(-2, 1);
                    endPoint.Offset(-2, -1);
                    Draw(startPoint, endPoint, ref border._right);
                }


                //底边框
                startPoint = new Point(rect.left + borderRadius, rect.bottom);
                endPoint = new Point(rect.right - borderRadius, rect.bottom);
                Draw(startPoint, endPoint, ref border._bottom);
                if (border._bottom._style == BorderLineStyle.Double)
                {
                    startPoint.Offset(1, -2);
                    endPoint.Offset(-1, -2);
                    Draw(startPoint, endPoint, ref border._bottom);
                }

                //左边框
                startPoint = new Point(rect.left, rect.top + borderRadius);
                endPoint = new Point(rect.left, rect.bottom - borderRadius);
                Draw(startPoint, endPoint, ref border._left);
                if (border._left._style == BorderLineStyle.Double)
                {
                    startPoint.Offset(2, 1);
                    endPoint.Offset(2, -1);
                    Draw(startPoint, endPoint, ref border._left);
                }

                // A corner arc is drawn only when both sides meeting there have a numeric style
                // above zero, so a corner next to an unstyled side stays open.
                if (borderRadius > 0)
                {
                    if (border._top._style > 0 && border._right._style > 0)
                    {
                        // arcRect is the radius-sized square in this corner, and the shape's
                        // Bounds is set to it. Geometry points below are therefore relative to
                        // that square's top-left.
                        var arcRect = new Rectangle(rect.right - borderRadius, rect.top, rect.right, rect.top + borderRadius);

                        var drawing = context.CreateVisualShape(null, arcRect.Size);
                        drawing.Bounds = arcRect;
                        drawing.AntiAlias = antiAlias;

                        // The side whose style has the lower numeric value supplies the pen, and a
                        // tie goes to the second side (right here). The other corners use the same
                        // rule.
                        var pen = border._top._style < border._right._style
                                                        ? styles.GetPen(ref border._top)
                                                        : styles.GetPen(ref border._right);
                        drawing.Stroke = pen;

                        var geometry = drawing.CreateGeometry(true);
                        geometry.MoveTo(new Point());
                        // The four corners use start angles 270, 0, 90 and 180, each sweeping 90,
                        // so together they make one full turn.
                        geometry.ArcTo(borderRadius, borderRadius, 270, 90);

                        // The inner arc, with a radius smaller by 1, is added only when both
                        // adjacent sides are double, matching the inward shift of their second
                        // strokes.
                        if (border._top._style == BorderLineStyle.Double && border._right._style == BorderLineStyle.Double)
                        {
                            geometry.MoveTo(new Point(-1, 2));
                            geometry.ArcTo(borderRadius - 1, borderRadius - 1, 270, 90);
                        }

                        context.DrawVisualShape(drawing, arcRect);
                        // A fresh shape is created and disposed for each corner.
                        drawing.Dispose();
                    }

                    if (border._bottom._style > 0 && border._right._style > 0)
                    {
                        var arcRect = new Rectangle(rect.right - borderRadius, rect.bottom - borderRadius, rect.right, rect.bottom);

                        var drawing = context.CreateVisualShape(null, arcRect.Size);
                        drawing.Bounds = arcRect;
                        drawing.AntiAlias = antiAlias;

                        var pen = border._bottom._style < border._right._style
                                                        ? styles.GetPen(ref border._bottom)
                                                        : styles.GetPen(ref border._right);
                        drawing.Stroke = pen;
                        var geometry = drawing.CreateGeometry(true);
                        geometry.MoveTo(new Point(borderRadius, 0));
                        geometry.ArcTo(borderRadius, borderRadius, 0, 90);
                        if (border._bottom._style == BorderLineStyle.Double && border._right._style == BorderLineStyle.Double)
                        {
                            geometry.MoveTo(new Point(borderRadius - 2, -1));
                            geometry.ArcTo(borderRadius - 1, borderRadius - 1, 0, 90);
                        }
                        context.DrawVisualShape(drawing, drawing.Bounds);
                        drawing.Dispose();
                    }
                    if (border._bottom._style > 0 && border._left._style > 0)
                    {
                        var arcRect = new Rectangle(rect.left, rect.bottom - borderRadius, rect.left + borderRadius, rect.bottom);

                        var drawing = context.CreateVisualShape(null, arcRect.Size);
                        drawing.Bounds = arcRect;
                        drawing.AntiAlias = antiAlias;

                        var pen = border._bottom._style < border._left._style
                                                        ? styles.GetPen(ref border._bottom)
                                                        : styles.GetPen(ref border._left);
                        drawing.Stroke = pen;
                        var geometry = drawing.CreateGeometry(true);
                        geometry.MoveTo(new Point(borderRadius, borderRadius));
                        geometry.ArcTo(borderRadius, borderRadius, 90, 90);
                        if (border._bottom._style == BorderLineStyle.Double && border._left._style == BorderLineStyle.Double)
                        {
                            geometry.MoveTo(new Point(borderRadius + 1, borderRadius - 2));
                            geometry.ArcTo(borderRadius - 1, borderRadius - 1, 90, 90);
                        }
                        context.DrawVisualShape(drawing, drawing.Bounds);
                        drawing.Dispose();
                    }
                    if (border._top._style > 0 && border._left._style > 0)
                    {
                        var arcRect = new Rectangle(rect.left, rect.top, rect.left + borderRadius, rect.top + borderRadius);

                        var drawing = context.CreateVisualShape(null, arcRect.Size);
                        drawing.Bounds = arcRect;
                        drawing.AntiAlias = antiAlias;

                        var pen = border._top._style < border._left._style
                                                        ? styles.GetPen(ref border._top)
                                                        : styles.GetPen(ref border._left);
                        drawing.Stroke = pen;
                        var geometry = drawing.CreateGeometry(true);
                        geometry.MoveTo(new Point(0, borderRadius));
                        geometry.ArcTo(borderRadius, borderRadius, 180, 90);
                        if (border._top._style == BorderLineStyle.Double && border._left._style == BorderLineStyle.Double)
                        {
                            geometry.MoveTo(new Point(2, borderRadius + 1));
                            geometry.ArcTo(borderRadius - 1, borderRadius - 1, 180, 90);
                        }
                        context.DrawVisualShape(drawing, drawing.Bounds);
                        drawing.Dispose();
                    }
                }

            }

            // Sides styled None or Unset are skipped, and a side whose pen lookup returns null is
            // silently left out.
            void Draw(Point startPoint, Point endPoint, ref BorderLine line)
            {
                switch (line.Style)
                {
                    case BorderLineStyle.None:
                    case BorderLineStyle.Unset:
                        break;
                    default:
                        var pen = styles.GetPen(ref line);
                        if (pen != null)
                            context.DrawLine(pen, startPoint, endPoint);
                        break;
                }
            }
        }
        /// <summary>
        /// Uses the system control colours for the outer light and dark edges, the inner edges and
        /// the face.
        /// </summary>
        public static void DrawButton(IDrawingContext context, Rectangle r, ControlState state)
        {
            DrawButton(context, r, state, Brushes.Control, Brushes.WindowText, Brushes.Window, Brushes.ControlBorderLight, Brushes.Control);
        }
        /// <summary>
        /// A pressed button is drawn flat, while any other state gets two nested light/dark rings
        /// for a raised look.
        /// </summary>
        public static void DrawButton(IDrawingContext context, Rectangle r, ControlState state, Brush lightBrush, Brush darkBrush,
            Brush innerLightBrush, Brush innerDarkBrush, Brush background)
        {
            if (state == ControlState.Pressed)
            {
                // The pressed look is one 1-wide outline in innerDarkBrush, filled with
                // background; the outer brushes are not used.
                context.DrawRectangle(background, new Pen(innerDarkBrush, 1), r.Extend(-1, -1));
            }
            else
            {
                DrawShadingBorder(context, ref r, lightBrush, darkBrush);
                // Each Inflate(-1, -1) moves the next ring inward, so the inner ring and the face
                // sit inside the previous one.
                r.Inflate(-1, -1);
                DrawShadingBorder(context, ref r, innerLightBrush, innerDarkBrush);
                r.Inflate(-1, -1);
                context.DrawRectangle(background, null, r);
            }
        }

        /// <summary>
        /// Draws light top and left edges and dark bottom and right edges, each 1 wide. r is only
        /// read.
        /// </summary>
        private static void DrawShadingBorder(IDrawingContext context, ref Rectangle r, Brush lightColor, Brush darkColor)
        {
            var x = r.X;
            var y = r.Y;
            // width and height hold the right and bottom coordinates, not sizes.
            var width = r.Right;
            var height = r.Bottom;
            // dpiX is one device pixel in 96-dpi units: 1 at 96 dpi and 0.5 at 192 dpi.
            var dpiX = 96d / context.DpiX;
            var shadingHeight = dpiX + 1;
            var pen = new Pen(lightColor, 1);
            // The 0.5 offsets centre the 1-wide pen on a pixel row or column. At 96 dpi the top
            // line ends at Right - 1 and the left line at Bottom - 1.5, so the light edges stop
            // short of the dark ones drawn next.
            context.DrawLine(pen, new Point(x, y + 0.5), new Point(width - shadingHeight + 1, y + 0.5));
            context.DrawLine(pen, new Point(x + 0.5, y + 1), new Point(x + 0.5, height - shadingHeight + 0.5));
            // The same pen is reused with the dark brush; at 96 dpi the bottom line runs to Right
            // and the right line to Bottom - 0.5.
            pen.Brush = darkColor;
            context.DrawLine(pen, new Point(x, height - 0.5), new Point(width - dpiX + 1, height - 0.5));
            context.DrawLine(pen, new Point(width - 0.5, y), new Point(width - 0.5, height - dpiX + 0.5));
        }
        /// <summary>
        /// points is a flat list of x,y pairs, with the first pair as the start and each later pair
        /// joined by a line. The path is then closed back to the start, so the array needs at least
        /// one pair and an even length.
        /// </summary>
        internal static void DrawClosedPath(IVisualShape drawing, params double[] points)
        {
            var geometry = drawing.CreateGeometry(true);
            geometry.MoveTo(new Point(points[0], points[1]));
            for (int i = 2; i < points.Length; i += 2)
            {
                geometry.LineTo(new Point(points[i], points[i + 1]));
            }
            geometry.Close();
        }
        public static void DrawArrow(Factory factory, IDrawingContext context, Rectangle r, Direction direction, Brush brush, double arrowWidth = 13, double arrowHeight = 8, ControlState state = ControlState.Normal)
        {
            // The arrow may use the rectangle's width minus 6.
            var buttonWidth = r.Width - 6;
            if (state == ControlState.Pressed)
            {
                // Pressed arrows shrink further, to at most arrowWidth - 2. For a 30-wide
                // rectangle with defaults: min(22, 11) = 11.
                buttonWidth = Math.Min(buttonWidth - 2, arrowWidth - 2);
            }

            // When the room is narrower than the arrow, both sizes scale by the same ratio. With
            // width 11 and defaults: ratio 11/13, height round(6.77) = 7.
            if (buttonWidth < arrowWidth)
            {
                var ratio = buttonWidth / arrowWidth;
                arrowWidth = buttonWidth;
                arrowHeight = Math.Round(arrowHeight * ratio, MidpointRounding.AwayFromZero);
            }

            var drawing = context.CreateVisualShape(null, Size.Empty);
            // Anti-aliasing is turned off only when width equals 2 * height - 1, because then the
            // slanted edges run at exactly 45 degrees. Width 11 with height 6 qualifies, but the
            // defaults 13 and 8 keep it on.
            drawing.AntiAlias = arrowHeight * 2 - 1 != arrowWidth;
            drawing.Fill = brush;
            bool rotated;
            switch (direction)
            {
                case Direction.Down:
                    // Down points at (0,0.5), (w,0.5) and (w/2,h) form a triangle with a flat top
                    // edge. Left and Right swap the axes, so their shape is h wide and w tall.
                    DrawClosedPath(drawing, 0, 0.5, arrowWidth, 0.5, arrowWidth / 2, arrowHeight);
                    rotated = false;
                    break;
                case Direction.Left:
                    DrawClosedPath(drawing, 0, arrowWidth / 2, arrowHeight - 0.5, arrowWidth, arrowHeight - 0.5, 0);
                    rotated = true;
                    break;
                case Direction.Right:
                    DrawClosedPath(drawing, 0.5, 0, 0.5, arrowWidth, arrowHeight, arrowWidth / 2);
                    rotated = true;
                    break;
                case Direction.Up:
                    DrawClosedPath(drawing, 0, arrowHeight - 0.5, arrowWidth, arrowHeight - 0.5, arrowWidth / 2, 0);
                    rotated = false;
                    break;
                default:
                    return;
            }
            // For rotated arrows the width and height trade places when sizing the box.
            var horizontalSize = rotated ? arrowHeight : arrowWidth;
            var verticalSize = rotated ? arrowWidth : arrowHeight;
            // Centring rounds away from zero onto whole units: a 20-wide rectangle with a 13-wide
            // arrow gives an offset of round(3.5) = 4.
            var left = r.X + Math.Round((r.Width - horizontalSize) / 2, MidpointRounding.AwayFromZero);
            var top = r.Y + Math.Round((r.Height - verticalSize) / 2, MidpointRounding.AwayFromZero);
            var drawingRect = new Rectangle(left, top, left + horizontalSize, top + verticalSize);

            drawing.Bounds = drawingRect;
            context.DrawVisualShape(drawing, drawingRect);
        }
    }
}

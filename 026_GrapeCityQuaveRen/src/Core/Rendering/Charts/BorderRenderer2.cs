/*
 * Paints one side of a box border at a time onto an IDrawingCanvas, and also holds helpers for
 * layout-status queries and image loading. Each of the four Draw…Border methods creates a pen in
 * the border color, picks a branch by style, and passes one or two bands to its matching Draw…Line
 * helper. That helper offsets the stroke by half its width so the band lies on one side of the
 * given edge: below it for top, right of it for left, left of it for right, above it for bottom.
 * When asked, the helper also fills two triangles that cut the band's ends at 45 degrees. Two-band
 * styles take their shades from DarkenColor, and top/left use different shade pairs from
 * right/bottom. The layout helpers walk a LayoutBox tree in step with a BoxLayoutNode tree, and
 * GetImage resolves a source string from an inline base64 data URI or through an image locator
 * service, returning null on any failure.
 */
using System;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using BoxLayoutStatus = GrapeCity.QuaveRen.FormattedText.BoxLayoutStatus;
using ImageInfo = GrapeCity.QuaveRen.Extensibility.Rendering.ImageInfo;
using IImageLocatorService = GrapeCity.QuaveRen.Extensibility.Rendering.IImageLocatorService;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Groups static helpers that keep no state between calls, so they can be called in any order.
    /// PointF is a struct, so each method works on its own copies of start and end and never
    /// changes the caller's points.
    /// </summary>
    internal sealed class BorderRenderer2
    {
        /// <summary>
        /// Private so the type cannot be instantiated; every member is reached through the class
        /// name.
        /// </summary>
        private BorderRenderer2()
        {
        }

        /// <summary>
        /// Draws the top side along the horizontal segment from start to end, with the band
        /// reaching from start.Y downward by width. When draw45Cap is set, the outer edge keeps the
        /// full length and each inner band is shortened by its distance from the edge, which gives
        /// a diagonal corner. The pen is created here and disposed by the using block on every
        /// path, including the early return in the double branch.
        /// </summary>
        internal static void DrawTopBorder(PointF start, PointF end, float width, Color color, BorderStyle borderStyle, IDrawingCanvas canvas, bool draw45Cap)
        {
            using (PenEx penEx = canvas.CreatePen(color))
            {
                switch (borderStyle)
                {
                    case BorderStyle.Double:
                        penEx.DashStyle = PenStyleEx.Solid;
                        // A double border needs at least one unit each for two lines and a gap, so
                        // a width below 3 becomes one solid line of full width with no caps.
                        if (width < 3.0)
                        {
                            DrawTopLine(penEx, width, start, end, canvas);
                            return;
                        }
                        // Adding 0.5 before the int cast rounds 30% of the width to the nearest
                        // whole unit. Width 5 gives 1.5 + 0.5 = 2, width 10 gives 3.5 → 3, and
                        // width 3 gives 1.4 → 1.
                        float secondLineWidth = (int)(width * 0.3 + 0.5);
                        if (secondLineWidth < 1.0)
                        {
                            secondLineWidth = 1f;
                        }
                        // The gap uses the same formula, so it always equals the inner line's
                        // width. The outer line takes the remainder, so the three parts add up to
                        // width: for width 10 that is 4 + 3 + 3.
                        float gapWidth = (int)(width * 0.3 + 0.5);
                        if (gapWidth < 1.0)
                        {
                            gapWidth = 1f;
                        }
                        float firstLineWidth = width - secondLineWidth - gapWidth;
                        // The outer line is drawn flush with the edge without triangles. For a
                        // double border, caps show only as the shortening of the inner line below.
                        DrawTopLine(penEx, firstLineWidth, start, end, canvas);
                        // Steps down past the outer line and the gap so the inner band starts
                        // there. end.Y is copied from start.Y, which replaces whatever Y end came
                        // in with.
                        start.Y += firstLineWidth + gapWidth;
                        end.Y = start.Y;
                        // With caps, the inner line is pulled in at each end by its distance from
                        // the edge, so its ends sit on the 45-degree diagonal from the outer
                        // corners. The X comparison keeps the pull inward for either drawing
                        // direction. For start (0,0), end (100,0) and width 10, the inner band
                        // runs from x 7 to 93, covering y 7 to 10.
                        if (draw45Cap)
                        {
                            if (start.X < end.X)
                            {
                                start.X += firstLineWidth + gapWidth;
                                end.X -= firstLineWidth + gapWidth;
                            }
                            else
                            {
                                start.X -= firstLineWidth + gapWidth;
                                end.X += firstLineWidth + gapWidth;
                            }
                        }
                        // The inner line is also drawn without triangles, leaving the gap region
                        // at each end unfilled.
                        DrawTopLine(penEx, secondLineWidth, start, end, canvas);
                        break;
                    // Groove on the top side puts the color darkened by 75% on the outer half and
                    // the plain color on the inner half.
                    case BorderStyle.Groove:
                        {
                            Color shadedColor = DarkenColor(0.75, color);
                            penEx.Color = shadedColor;
                            // This is an exact float comparison. Width 1 draws only the dark shade
                            // as a single capless line, while a width such as 1.5 takes the split
                            // path as two 0.75-unit bands.
                            if (width == 1.0)
                            {
                                DrawTopLine(penEx, 1f, start, end, canvas);
                                break;
                            }
                            // The halves are not rounded: width 5 gives two 2.5-unit bands. The
                            // later call passes width - grooveWidth, which equals this half.
                            float grooveWidth = width / 2f;
                            DrawTopLine(penEx, grooveWidth, start, end, canvas, draw45Cap);
                            float grooveOffset = grooveWidth;
                            // The inner band starts one half-width from the edge, so with caps its
                            // ends move in by that amount first, and its own helper then moves
                            // them in again. Together the triangles form one unbroken diagonal.
                            // For start (0,0), end (100,0) and width 4, the outer stroke runs from
                            // x 2 to 98, with triangles reaching 0 and 100. The inner stroke runs
                            // from x 4 to 96, with triangles reaching back to 2 and 98 at y 2.
                            if (draw45Cap)
                            {
                                if (start.X < end.X)
                                {
                                    start.X += grooveWidth;
                                    end.X -= grooveWidth;
                                }
                                else
                                {
                                    start.X -= grooveWidth;
                                    end.X += grooveWidth;
                                }
                            }
                            // Plain color for the inner half. Shifting Y by exactly one half-width
                            // places it directly under the outer band with no gap.
                            penEx.Color = color;
                            start.Y += grooveOffset;
                            end.Y += grooveOffset;
                            DrawTopLine(penEx, width - grooveWidth, start, end, canvas, draw45Cap);
                            break;
                        }
                    // Ridge on the top side uses two shades: 25% darker outside and 50% darker
                    // inside. Width 1 draws only the 25% shade.
                    case BorderStyle.Ridge:
                        penEx.Color = DarkenColor(0.25, color);
                        if (width == 1.0)
                        {
                            DrawTopLine(penEx, 1f, start, end, canvas);
                            break;
                        }
                        float ridgeWidth = width / 2f;
                        DrawTopLine(penEx, ridgeWidth, start, end, canvas, draw45Cap);
                        // The offset equals the outer band's width, so the inner band touches it.
                        float ridgeOffset = ridgeWidth;
                        if (draw45Cap)
                        {
                            if (start.X < end.X)
                            {
                                start.X += ridgeWidth;
                                end.X -= ridgeWidth;
                            }
                            else
                            {
                                start.X -= ridgeWidth;
                                end.X += ridgeWidth;
                            }
                        }
                        penEx.Color = DarkenColor(0.5, color);
                        start.Y += ridgeOffset;
                        end.Y += ridgeOffset;
                        DrawTopLine(penEx, width - ridgeWidth, start, end, canvas, draw45Cap);
                        break;
                    // Inset on the top side darkens by 75% outside and 50% inside. That is darker
                    // than the same style on the right and bottom sides, which use the plain color
                    // and a 25% shade.
                    case BorderStyle.Inset:
                        {
                            Color shadedColor = DarkenColor(0.75, color);
                            penEx.Color = shadedColor;
                            if (width == 1.0)
                            {
                                DrawTopLine(penEx, 1f, start, end, canvas);
                                break;
                            }
                            float insetWidth = width / 2f;
                            DrawTopLine(penEx, insetWidth, start, end, canvas, draw45Cap);
                            float insetOffset = insetWidth;
                            if (draw45Cap)
                            {
                                if (start.X < end.X)
                                {
                                    start.X += insetWidth;
                                    end.X -= insetWidth;
                                }
                                else
                                {
                                    start.X -= insetWidth;
                                    end.X += insetWidth;
                                }
                            }
                            penEx.Color = DarkenColor(0.5, color);
                            start.Y += insetOffset;
                            end.Y += insetOffset;
                            DrawTopLine(penEx, width - insetWidth, start, end, canvas, draw45Cap);
                            break;
                        }
                    // Outset on the top side draws a 25% shade outside and the plain color inside.
                    // Width 1 keeps only the 25% shade.
                    case BorderStyle.Outset:
                        {
                            Color shadedColor = DarkenColor(0.25, color);
                            penEx.Color = shadedColor;
                            if (width == 1.0)
                            {
                                DrawTopLine(penEx, 1f, start, end, canvas);
                                break;
                            }
                            float outsetWidth = width / 2f;
                            DrawTopLine(penEx, outsetWidth, start, end, canvas, draw45Cap);
                            float outsetOffset = outsetWidth;
                            if (draw45Cap)
                            {
                                if (start.X < end.X)
                                {
                                    start.X += outsetWidth;
                                    end.X -= outsetWidth;
                                }
                                else
                                {
                                    start.X -= outsetWidth;
                                    end.X += outsetWidth;
                                }
                            }
                            penEx.Color = color;
                            start.Y += outsetOffset;
                            end.Y += outsetOffset;
                            DrawTopLine(penEx, width - outsetWidth, start, end, canvas, draw45Cap);
                            break;
                        }
                    // Dashed and dotted draw one full-width line with only the pen's dash pattern
                    // changed. draw45Cap has no effect for them.
                    case BorderStyle.Dashed:
                        penEx.DashStyle = PenStyleEx.Dash;
                        DrawTopLine(penEx, width, start, end, canvas);
                        break;
                    case BorderStyle.Dotted:
                        penEx.DashStyle = PenStyleEx.Dot;
                        DrawTopLine(penEx, width, start, end, canvas);
                        break;
                    // Any style not matched above is drawn as one solid full-width line, and caps
                    // are not applied.
                    default:
                        penEx.DashStyle = PenStyleEx.Solid;
                        DrawTopLine(penEx, width, start, end, canvas);
                        break;
                }
            }
        }

        /// <summary>
        /// Shorthand for a band without end triangles.
        /// </summary>
        private static void DrawTopLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas)
        {
            DrawTopLine(pen, width, start, end, canvas, draw45cap: false);
        }

        /// <summary>
        /// Draws a horizontal band whose top edge lies on start.Y by stroking through its center
        /// line. With draw45cap, the stroke is shortened by width at each end and the two cut
        /// corners are filled with right triangles, so the outer edge spans the full segment and
        /// the inner edge is 2 × width shorter. The shortening and triangles are built as if start
        /// is the left end.
        /// </summary>
        private static void DrawTopLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas, bool draw45cap)
        {
            if (draw45cap)
            {
                start.X += width;
                end.X -= width;
            }
            pen.Width = width;
            // Pen strokes are centered on the line, so moving down half the width puts the band
            // between start.Y and start.Y + width. end.Y is overwritten to keep the stroke
            // horizontal.
            start.Y += width / 2f;
            end.Y = start.Y;
            canvas.DrawLine(pen, start, end);
            if (!draw45cap)
            {
                return;
            }
            // Returns to the edge Y so the triangles begin on the outer boundary.
            start.Y -= width / 2f;
            end.Y = start.Y;
            // Filling with the pen's color makes the triangles match the band. The using block
            // disposes the brush after both fills.
            using (BrushEx brush = canvas.CreateSolidBrush(pen.Color))
            {
                // Four points, with the last repeating the first to close the outline. At the
                // start end the points are the outer corner (x - w, y), the top of the shortened
                // stroke (x, y) and its bottom (x, y + w). With width 4 and start shortened to
                // (4,0), they are (0,0), (4,0), (4,4).
                PointF[] triangle = new PointF[4];
                triangle[0].X = start.X - width;
                triangle[0].Y = start.Y;
                triangle[1].X = start.X;
                triangle[1].Y = start.Y;
                triangle[2].X = start.X;
                triangle[2].Y = start.Y + width;
                triangle[3] = triangle[0];
                canvas.FillPolygon(brush, triangle);
                // The array is reused for the far end, mirrored: (end.x, y), (end.x + w, y),
                // (end.x, y + w).
                triangle[0].X = end.X;
                triangle[0].Y = end.Y;
                triangle[1].X = end.X + width;
                triangle[1].Y = end.Y;
                triangle[2].X = end.X;
                triangle[2].Y = end.Y + width;
                triangle[3] = triangle[0];
                canvas.FillPolygon(brush, triangle);
            }
        }

        /// <summary>
        /// Left-side counterpart of DrawTopBorder with the axes swapped. The segment is vertical,
        /// the band grows from start.X to the right, inner lines step right, and caps shorten along
        /// Y. Each style uses the same shade pair as the top side.
        /// </summary>
        internal static void DrawLeftBorder(PointF start, PointF end, float width, Color color, BorderStyle borderStyle, IDrawingCanvas canvas, bool draw45Cap)
        {
            using (PenEx penEx = canvas.CreatePen(color))
            {
                switch (borderStyle)
                {
                    case BorderStyle.Double:
                        penEx.DashStyle = PenStyleEx.Solid;
                        if (width < 3.0)
                        {
                            DrawLeftLine(penEx, width, start, end, canvas);
                            return;
                        }
                        // Width 4 gives 1.2 + 0.5 = 1.7, truncated to 1. So the inner line is 1,
                        // the gap is 1, and the outer line is 2, and the inner band starts at
                        // start.X + 3.
                        float secondLineWidth = (int)(width * 0.3 + 0.5);
                        if (secondLineWidth < 1.0)
                        {
                            secondLineWidth = 1f;
                        }
                        float gapWidth = (int)(width * 0.3 + 0.5);
                        if (gapWidth < 1.0)
                        {
                            gapWidth = 1f;
                        }
                        float firstLineWidth = width - secondLineWidth - gapWidth;
                        DrawLeftLine(penEx, firstLineWidth, start, end, canvas);
                        // Steps right past the outer line and gap; end.X is replaced to keep the
                        // line vertical.
                        start.X += firstLineWidth + gapWidth;
                        end.X = start.X;
                        if (draw45Cap)
                        {
                            // Testing Y keeps the inner line shortened toward its middle whether
                            // the side is drawn top-down or bottom-up.
                            if (start.Y < end.Y)
                            {
                                start.Y += firstLineWidth + gapWidth;
                                end.Y -= firstLineWidth + gapWidth;
                            }
                            else
                            {
                                start.Y -= firstLineWidth + gapWidth;
                                end.Y += firstLineWidth + gapWidth;
                            }
                        }
                        DrawLeftLine(penEx, secondLineWidth, start, end, canvas);
                        break;
                    // Groove on the left matches the top side: a 75% shade outside and the plain
                    // color inside, with the inner half stepping right.
                    case BorderStyle.Groove:
                        {
                            Color shadedColor = DarkenColor(0.75, color);
                            penEx.Color = shadedColor;
                            if (width == 1.0)
                            {
                                DrawLeftLine(penEx, 1f, start, end, canvas);
                                break;
                            }
                            float grooveWidth = width / 2f;
                            DrawLeftLine(penEx, grooveWidth, start, end, canvas, draw45Cap);
                            float grooveOffset = grooveWidth;
                            if (draw45Cap)
                            {
                                if (start.Y < end.Y)
                                {
                                    start.Y += grooveWidth;
                                    end.Y -= grooveWidth;
                                }
                                else
                                {
                                    start.Y -= grooveWidth;
                                    end.Y += grooveWidth;
                                }
                            }
                            // The plain-colored inner half sits immediately right of the shaded
                            // half, since the X offset equals its width.
                            penEx.Color = color;
                            start.X += grooveOffset;
                            end.X += grooveOffset;
                            DrawLeftLine(penEx, width - grooveWidth, start, end, canvas, draw45Cap);
                            break;
                        }
                    // Ridge on the left: 25% shade outside, 50% inside, and width 1 keeps the 25%
                    // shade.
                    case BorderStyle.Ridge:
                        penEx.Color = DarkenColor(0.25, color);
                        if (width == 1.0)
                        {
                            DrawLeftLine(penEx, 1f, start, end, canvas);
                            break;
                        }
                        float ridgeWidth = width / 2f;
                        DrawLeftLine(penEx, ridgeWidth, start, end, canvas, draw45Cap);
                        float ridgeOffset = ridgeWidth;
                        if (draw45Cap)
                        {
                            if (start.Y < end.Y)
                            {
                                start.Y += ridgeWidth;
                                end.Y -= ridgeWidth;
                            }
                            else
                            {
                                start.Y -= ridgeWidth;
                                end.Y += ridgeWidth;
                            }
                        }
                        penEx.Color = DarkenColor(0.5, color);
                        start.X += ridgeOffset;
                        end.X += ridgeOffset;
                        DrawLeftLine(penEx, width - ridgeWidth, start, end, canvas, draw45Cap);
                        break;
                    // Inset on the left: 75% shade outside and 50% inside, the same as the top.
                    case BorderStyle.Inset:
                        {
                            Color shadedColor = DarkenColor(0.75, color);
                            penEx.Color = shadedColor;
                            if (width == 1.0)
                            {
                                DrawLeftLine(penEx, 1f, start, end, canvas);
                                break;
                            }
                            float insetWidth = width / 2f;
                            DrawLeftLine(penEx, insetWidth, start, end, canvas, draw45Cap);
                            float insetOffset = insetWidth;
                            if (draw45Cap)
                            {
                                if (start.Y < end.Y)
                                {
                                    start.Y += insetWidth;
                                    end.Y -= insetWidth;
                                }
                                else
                                {
                                    start.Y -= insetWidth;
                                    end.Y += insetWidth;
                                }
                            }
                            penEx.Color = DarkenColor(0.5, color);
                            start.X += insetOffset;
                            end.X += insetOffset;
                            DrawLeftLine(penEx, width - insetWidth, start, end, canvas, draw45Cap);
                            break;
                        }
                    // Outset on the left: 25% shade outside and the plain color inside.
                    case BorderStyle.Outset:
                        {
                            Color shadedColor = DarkenColor(0.25, color);
                            penEx.Color = shadedColor;
                            if (width == 1.0)
                            {
                                DrawLeftLine(penEx, 1f, start, end, canvas);
                                break;
                            }
                            float outsetWidth = width / 2f;
                            DrawLeftLine(penEx, outsetWidth, start, end, canvas, draw45Cap);
                            float outsetOffset = outsetWidth;
                            if (draw45Cap)
                            {
                                if (start.Y < end.Y)
                                {
                                    start.Y += outsetWidth;
                                    end.Y -= outsetWidth;
                                }
                                else
                                {
                                    start.Y -= outsetWidth;
                                    end.Y += outsetWidth;
                                }
                            }
                            penEx.Color = color;
                            start.X += outsetOffset;
                            end.X += outsetOffset;
                            DrawLeftLine(penEx, width - outsetWidth, start, end, canvas, draw45Cap);
                            break;
                        }
                    // Dashed, dotted and the fallback style draw one full-width line without caps,
                    // as on the top side.
                    case BorderStyle.Dashed:
                        penEx.DashStyle = PenStyleEx.Dash;
                        DrawLeftLine(penEx, width, start, end, canvas);
                        break;
                    case BorderStyle.Dotted:
                        penEx.DashStyle = PenStyleEx.Dot;
                        DrawLeftLine(penEx, width, start, end, canvas);
                        break;
                    default:
                        penEx.DashStyle = PenStyleEx.Solid;
                        DrawLeftLine(penEx, width, start, end, canvas);
                        break;
                }
            }
        }

        private static void DrawLeftLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas)
        {
            DrawLeftLine(pen, width, start, end, canvas, draw45cap: false);
        }

        /// <summary>
        /// Draws a vertical band whose left edge lies on start.X, stroked at start.X + width / 2.
        /// With caps, the stroke loses width at each Y end. For start (0,0), end (0,50) and width
        /// 3, the stroke runs from y 3 to 47 at x 1.5, and triangles (0,0), (0,3), (3,3) and
        /// (0,47), (0,50), (3,47) restore the full length on the outer edge. The shortening is
        /// built as if start is the upper end.
        /// </summary>
        private static void DrawLeftLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas, bool draw45cap)
        {
            if (draw45cap)
            {
                start.Y += width;
                end.Y -= width;
            }
            pen.Width = width;
            // Half-width shift to the right so the band covers start.X to start.X + width.
            start.X += width / 2f;
            end.X = start.X;
            canvas.DrawLine(pen, start, end);
            if (!draw45cap)
            {
                return;
            }
            // Back to the edge X, so each triangle's outer vertex lies on the border line.
            start.X -= width / 2f;
            end.X = start.X;
            using (BrushEx brush = canvas.CreateSolidBrush(pen.Color))
            {
                // The start triangle joins the original corner (x, y - w) to the top of the stroke
                // and to (x + w, y), which gives the 45-degree cut.
                PointF[] triangle = new PointF[4];
                triangle[0].X = start.X;
                triangle[0].Y = start.Y - width;
                triangle[1].X = start.X;
                triangle[1].Y = start.Y;
                triangle[2].X = start.X + width;
                triangle[2].Y = start.Y;
                triangle[3] = triangle[0];
                canvas.FillPolygon(brush, triangle);
                // The end triangle mirrors it below: (x, y), (x, y + w), (x + w, y).
                triangle[0].X = end.X;
                triangle[0].Y = end.Y;
                triangle[1].X = end.X;
                triangle[1].Y = end.Y + width;
                triangle[2].X = end.X + width;
                triangle[2].Y = end.Y;
                triangle[3] = triangle[0];
                canvas.FillPolygon(brush, triangle);
            }
        }

        /// <summary>
        /// Right side: the band lies left of start.X, so inner lines step toward smaller X. Its
        /// shade pairs differ from the top and left sides: groove draws plain outside and 75%
        /// inside, ridge 50% then 25%, inset plain then 25%, and outset 50% then 75%. As a result,
        /// opposite sides of one border are shaded in contrast.
        /// </summary>
        internal static void DrawRightBorder(PointF start, PointF end, float width, Color color, BorderStyle borderStyle, IDrawingCanvas canvas, bool draw45Cap)
        {
            using (PenEx penEx = canvas.CreatePen(color))
            {
                switch (borderStyle)
                {
                    case BorderStyle.Double:
                        penEx.DashStyle = PenStyleEx.Solid;
                        if (width < 3.0)
                        {
                            DrawRightLine(penEx, width, start, end, canvas);
                            return;
                        }
                        float secondLineWidth = (int)(width * 0.3 + 0.5);
                        if (secondLineWidth < 1.0)
                        {
                            secondLineWidth = 1f;
                        }
                        float gapWidth = (int)(width * 0.3 + 0.5);
                        if (gapWidth < 1.0)
                        {
                            gapWidth = 1f;
                        }
                        float firstLineWidth = width - secondLineWidth - gapWidth;
                        DrawRightLine(penEx, firstLineWidth, start, end, canvas);
                        // Width 6 gives 1.8 + 0.5 = 2.3 → 2, so the outer band covers x - 2 to x,
                        // the gap covers x - 4 to x - 2, and the inner band covers x - 6 to x - 4.
                        start.X -= firstLineWidth + gapWidth;
                        end.X = start.X;
                        if (draw45Cap)
                        {
                            // Y-direction test as on the left side, so the inner line shrinks
                            // toward its middle whichever end start is.
                            if (start.Y < end.Y)
                            {
                                start.Y += firstLineWidth + gapWidth;
                                end.Y -= firstLineWidth + gapWidth;
                            }
                            else
                            {
                                start.Y -= firstLineWidth + gapWidth;
                                end.Y += firstLineWidth + gapWidth;
                            }
                        }
                        DrawRightLine(penEx, secondLineWidth, start, end, canvas);
                        break;
                    // Groove on the right puts the plain color outside, so width 1 draws a single
                    // plain line.
                    case BorderStyle.Groove:
                        {
                            penEx.Color = color;
                            if (width == 1.0)
                            {
                                DrawRightLine(penEx, 1f, start, end, canvas);
                                break;
                            }
                            float grooveWidth = width / 2f;
                            DrawRightLine(penEx, grooveWidth, start, end, canvas, draw45Cap);
                            float grooveOffset = grooveWidth;
                            if (draw45Cap)
                            {
                                if (start.Y < end.Y)
                                {
                                    start.Y += grooveWidth;
                                    end.Y -= grooveWidth;
                                }
                                else
                                {
                                    start.Y -= grooveWidth;
                                    end.Y += grooveWidth;
                                }
                            }
                            // The darker shade goes on the inner half for this side, the reverse
                            // of the top and left groove.
                            Color shadedColor = DarkenColor(0.75, color);
                            penEx.Color = shadedColor;
                            // Moves left by one half-width so the inner band sits just inside the
                            // outer one.
                            start.X -= grooveOffset;
                            end.X -= grooveOffset;
                            DrawRightLine(penEx, width - grooveWidth, start, end, canvas, draw45Cap);
                            break;
                        }
                    // Ridge on the right: 50% shade outside and 25% inside, and width 1 keeps the
                    // 50% shade.
                    case BorderStyle.Ridge:
                        penEx.Color = DarkenColor(0.5, color);
                        if (width == 1.0)
                        {
                            DrawRightLine(penEx, 1f, start, end, canvas);
                            break;
                        }
                        float ridgeWidth = width / 2f;
                        DrawRightLine(penEx, ridgeWidth, start, end, canvas, draw45Cap);
                        float ridgeOffset = ridgeWidth;
                        if (draw45Cap)
                        {
                            if (start.Y < end.Y)
                            {
                                start.Y += ridgeWidth;
                                end.Y -= ridgeWidth;
                            }
                            else
                            {
                                start.Y -= ridgeWidth;
                                end.Y += ridgeWidth;
                            }
                        }
                        penEx.Color = DarkenColor(0.25, color);
                        start.X -= ridgeOffset;
                        end.X -= ridgeOffset;
                        DrawRightLine(penEx, width - ridgeWidth, start, end, canvas, draw45Cap);
                        break;
                    // Inset on the right: plain color outside and a 25% shade inside.
                    case BorderStyle.Inset:
                        penEx.Color = color;
                        if (width == 1.0)
                        {
                            DrawRightLine(penEx, 1f, start, end, canvas);
                            break;
                        }
                        float insetWidth = width / 2f;
                        DrawRightLine(penEx, insetWidth, start, end, canvas, draw45Cap);
                        float insetOffset = insetWidth;
                        if (draw45Cap)
                        {
                            if (start.Y < end.Y)
                            {
                                start.Y += insetWidth;
                                end.Y -= insetWidth;
                            }
                            else
                            {
                                start.Y -= insetWidth;
                                end.Y += insetWidth;
                            }
                        }
                        penEx.Color = DarkenColor(0.25, color);
                        start.X -= insetOffset;
                        end.X -= insetOffset;
                        DrawRightLine(penEx, width - insetWidth, start, end, canvas, draw45Cap);
                        break;
                    // Outset on the right: 50% shade outside, and the same variable is reassigned
                    // to the 75% shade for the inner half.
                    case BorderStyle.Outset:
                        {
                            Color shadedColor = DarkenColor(0.5, color);
                            penEx.Color = shadedColor;
                            if (width == 1.0)
                            {
                                DrawRightLine(penEx, 1f, start, end, canvas);
                                break;
                            }
                            float outsetWidth = width / 2f;
                            DrawRightLine(penEx, outsetWidth, start, end, canvas, draw45Cap);
                            float outsetOffset = outsetWidth;
                            if (draw45Cap)
                            {
                                if (start.Y < end.Y)
                                {
                                    start.Y += outsetWidth;
                                    end.Y -= outsetWidth;
                                }
                                else
                                {
                                    start.Y -= outsetWidth;
                                    end.Y += outsetWidth;
                                }
                            }
                            shadedColor = DarkenColor(0.75, color);
                            penEx.Color = shadedColor;
                            start.X -= outsetOffset;
                            end.X -= outsetOffset;
                            DrawRightLine(penEx, width - outsetWidth, start, end, canvas, draw45Cap);
                            break;
                        }
                    case BorderStyle.Dashed:
                        penEx.DashStyle = PenStyleEx.Dash;
                        DrawRightLine(penEx, width, start, end, canvas);
                        break;
                    case BorderStyle.Dotted:
                        penEx.DashStyle = PenStyleEx.Dot;
                        DrawRightLine(penEx, width, start, end, canvas);
                        break;
                    default:
                        penEx.DashStyle = PenStyleEx.Solid;
                        DrawRightLine(penEx, width, start, end, canvas);
                        break;
                }
            }
        }

        private static void DrawRightLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas)
        {
            DrawRightLine(pen, width, start, end, canvas, draw45cap: false);
        }

        /// <summary>
        /// Draws a vertical band whose right edge lies on start.X, stroked at start.X - width / 2.
        /// The cap triangles mirror DrawLeftLine across the edge and reach to x - w instead of x +
        /// w. They are built as if start is the upper end.
        /// </summary>
        private static void DrawRightLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas, bool draw45cap)
        {
            if (draw45cap)
            {
                start.Y += width;
                end.Y -= width;
            }
            pen.Width = width;
            // Half-width shift to the left so the band covers start.X - width to start.X.
            start.X -= width / 2f;
            end.X = start.X;
            canvas.DrawLine(pen, start, end);
            if (!draw45cap)
            {
                return;
            }
            // Back to the edge X so the triangles start on the outer boundary.
            start.X += width / 2f;
            end.X = start.X;
            using (BrushEx brush = canvas.CreateSolidBrush(pen.Color))
            {
                // Start triangle: the original corner (x, y - w), the stroke's top on the edge (x,
                // y), and its inner corner (x - w, y).
                PointF[] triangle = new PointF[4];
                triangle[0].X = start.X;
                triangle[0].Y = start.Y - width;
                triangle[1].X = start.X;
                triangle[1].Y = start.Y;
                triangle[2].X = start.X - width;
                triangle[2].Y = start.Y;
                triangle[3] = triangle[0];
                canvas.FillPolygon(brush, triangle);
                // End triangle: (x, y), the original end (x, y + w), and the inner corner (x - w,
                // y).
                triangle[0].X = end.X;
                triangle[0].Y = end.Y;
                triangle[1].X = end.X;
                triangle[1].Y = end.Y + width;
                triangle[2].X = end.X - width;
                triangle[2].Y = end.Y;
                triangle[3] = triangle[0];
                canvas.FillPolygon(brush, triangle);
            }
        }

        /// <summary>
        /// Bottom side: the band lies above start.Y, inner lines step upward, and caps shorten
        /// along X. Shade pairs match the right side. In the groove and ridge branches, the width-1
        /// case leaves with return instead of break, which ends the method the same way and still
        /// disposes the pen.
        /// </summary>
        internal static void DrawBottomBorder(PointF start, PointF end, float width, Color color, BorderStyle borderStyle, IDrawingCanvas canvas, bool draw45Cap)
        {
            using (PenEx penEx = canvas.CreatePen(color))
            {
                switch (borderStyle)
                {
                    case BorderStyle.Double:
                        penEx.DashStyle = PenStyleEx.Solid;
                        if (width < 3.0)
                        {
                            DrawBottomLine(penEx, width, start, end, canvas);
                            return;
                        }
                        float secondLineWidth = (int)(width * 0.3 + 0.5);
                        if (secondLineWidth < 1.0)
                        {
                            secondLineWidth = 1f;
                        }
                        float gapWidth = (int)(width * 0.3 + 0.5);
                        if (gapWidth < 1.0)
                        {
                            gapWidth = 1f;
                        }
                        float firstLineWidth = width - secondLineWidth - gapWidth;
                        DrawBottomLine(penEx, firstLineWidth, start, end, canvas);
                        // Moves up past the outer line and gap, the reverse of the top side's
                        // downward step.
                        start.Y -= firstLineWidth + gapWidth;
                        end.Y = start.Y;
                        if (draw45Cap)
                        {
                            if (start.X < end.X)
                            {
                                start.X += firstLineWidth + gapWidth;
                                end.X -= firstLineWidth + gapWidth;
                            }
                            else
                            {
                                start.X -= firstLineWidth + gapWidth;
                                end.X += firstLineWidth + gapWidth;
                            }
                        }
                        DrawBottomLine(penEx, secondLineWidth, start, end, canvas);
                        break;
                    // Groove on the bottom: plain color outside and a 75% shade inside.
                    case BorderStyle.Groove:
                        {
                            penEx.Color = color;
                            if (width == 1.0)
                            {
                                DrawBottomLine(penEx, 1f, start, end, canvas);
                                return;
                            }
                            float grooveWidth = width / 2f;
                            DrawBottomLine(penEx, grooveWidth, start, end, canvas, draw45Cap);
                            float grooveOffset = grooveWidth;
                            if (draw45Cap)
                            {
                                if (start.X < end.X)
                                {
                                    start.X += grooveWidth;
                                    end.X -= grooveWidth;
                                }
                                else
                                {
                                    start.X -= grooveWidth;
                                    end.X += grooveWidth;
                                }
                            }
                            Color shadedColor = DarkenColor(0.75, color);
                            penEx.Color = shadedColor;
                            // Moves up by one half-width for the inner band.
                            start.Y -= grooveOffset;
                            end.Y -= grooveOffset;
                            DrawBottomLine(penEx, width - grooveWidth, start, end, canvas, draw45Cap);
                            break;
                        }
                    // Ridge on the bottom: 50% shade outside and 25% inside.
                    case BorderStyle.Ridge:
                        penEx.Color = DarkenColor(0.5, color);
                        if (width == 1.0)
                        {
                            DrawBottomLine(penEx, 1f, start, end, canvas);
                            return;
                        }
                        float ridgeWidth = width / 2f;
                        DrawBottomLine(penEx, ridgeWidth, start, end, canvas, draw45Cap);
                        float ridgeOffset = ridgeWidth;
                        if (draw45Cap)
                        {
                            if (start.X < end.X)
                            {
                                start.X += ridgeWidth;
                                end.X -= ridgeWidth;
                            }
                            else
                            {
                                start.X -= ridgeWidth;
                                end.X += ridgeWidth;
                            }
                        }
                        penEx.Color = DarkenColor(0.25, color);
                        start.Y -= ridgeOffset;
                        end.Y -= ridgeOffset;
                        DrawBottomLine(penEx, width - ridgeWidth, start, end, canvas, draw45Cap);
                        break;
                    // Inset on the bottom: plain color outside and a 25% shade inside.
                    case BorderStyle.Inset:
                        penEx.Color = color;
                        if (width == 1.0)
                        {
                            DrawBottomLine(penEx, 1f, start, end, canvas);
                            break;
                        }
                        float insetWidth = width / 2f;
                        DrawBottomLine(penEx, insetWidth, start, end, canvas, draw45Cap);
                        float insetOffset = insetWidth;
                        if (draw45Cap)
                        {
                            if (start.X < end.X)
                            {
                                start.X += insetWidth;
                                end.X -= insetWidth;
                            }
                            else
                            {
                                start.X -= insetWidth;
                                end.X += insetWidth;
                            }
                        }
                        penEx.Color = DarkenColor(0.25, color);
                        start.Y -= insetOffset;
                        end.Y -= insetOffset;
                        DrawBottomLine(penEx, width - insetWidth, start, end, canvas, draw45Cap);
                        break;
                    // Outset on the bottom: 50% shade outside and 75% inside.
                    case BorderStyle.Outset:
                        {
                            Color shadedColor = DarkenColor(0.5, color);
                            penEx.Color = shadedColor;
                            if (width == 1.0)
                            {
                                DrawBottomLine(penEx, 1f, start, end, canvas);
                                break;
                            }
                            float outsetWidth = width / 2f;
                            DrawBottomLine(penEx, outsetWidth, start, end, canvas, draw45Cap);
                            float outsetOffset = outsetWidth;
                            if (draw45Cap)
                            {
                                if (start.X < end.X)
                                {
                                    start.X += outsetWidth;
                                    end.X -= outsetWidth;
                                }
                                else
                                {
                                    start.X -= outsetWidth;
                                    end.X += outsetWidth;
                                }
                            }
                            shadedColor = DarkenColor(0.75, color);
                            penEx.Color = shadedColor;
                            start.Y -= outsetOffset;
                            end.Y -= outsetOffset;
                            DrawBottomLine(penEx, width - outsetWidth, start, end, canvas, draw45Cap);
                            break;
                        }
                    case BorderStyle.Dashed:
                        penEx.DashStyle = PenStyleEx.Dash;
                        DrawBottomLine(penEx, width, start, end, canvas);
                        break;
                    case BorderStyle.Dotted:
                        penEx.DashStyle = PenStyleEx.Dot;
                        DrawBottomLine(penEx, width, start, end, canvas);
                        break;
                    default:
                        penEx.DashStyle = PenStyleEx.Solid;
                        DrawBottomLine(penEx, width, start, end, canvas);
                        break;
                }
            }
        }

        private static void DrawBottomLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas)
        {
            DrawBottomLine(pen, width, start, end, canvas, draw45cap: false);
        }

        /// <summary>
        /// Draws a horizontal band whose bottom edge lies on start.Y, stroked at start.Y - width /
        /// 2. Its cap triangles point upward: (x - w, y), (x, y), (x, y - w) at the start, and
        /// (end.x, y), (end.x + w, y), (end.x, y - w) at the end. The shortening assumes start is
        /// the left end.
        /// </summary>
        private static void DrawBottomLine(PenEx pen, float width, PointF start, PointF end, IDrawingCanvas canvas, bool draw45cap)
        {
            if (draw45cap)
            {
                start.X += width;
                end.X -= width;
            }
            pen.Width = width;
            // Half-width shift upward so the band covers start.Y - width to start.Y.
            start.Y -= width / 2f;
            end.Y = start.Y;
            canvas.DrawLine(pen, start, end);
            if (!draw45cap)
            {
                return;
            }
            // Back to the edge Y so the triangles' outer side runs along the border line.
            start.Y += width / 2f;
            end.Y = start.Y;
            using (BrushEx brush = canvas.CreateSolidBrush(pen.Color))
            {
                PointF[] triangle = new PointF[4];
                triangle[0].X = start.X - width;
                triangle[0].Y = start.Y;
                triangle[1].X = start.X;
                triangle[1].Y = start.Y;
                triangle[2].X = start.X;
                triangle[2].Y = start.Y - width;
                triangle[3] = triangle[0];
                canvas.FillPolygon(brush, triangle);
                triangle[0].X = end.X;
                triangle[0].Y = end.Y;
                triangle[1].X = end.X + width;
                triangle[1].Y = end.Y;
                triangle[2].X = end.X;
                triangle[2].Y = end.Y - width;
                triangle[3] = triangle[0];
                canvas.FillPolygon(brush, triangle);
            }
        }

        /// <summary>
        /// Darkens each RGB channel by the given fraction of its own value: the truncated product
        /// channel × factor is subtracted and the result is clamped at 0. A factor of 0.75 keeps
        /// about a quarter of each channel, and 0.25 keeps about three quarters. For (200, 100, 30)
        /// with 0.75, the deltas 150, 75 and 22 give (50, 25, 8). Color.FromArgb with three
        /// arguments builds an opaque color, so the input's alpha is not carried over.
        /// </summary>
        internal static Color DarkenColor(double factor, Color color)
        {
            int red = color.R;
            int green = color.G;
            int blue = color.B;
            // The int cast truncates toward zero, so small channels can stay unchanged: a channel
            // of 3 with factor 0.25 gives 0.75, a delta of 0, and keeps 3.
            int redDelta = (int)((double)red * factor);
            int greenDelta = (int)((double)green * factor);
            int blueDelta = (int)((double)blue * factor);
            if (red == 0 && redDelta > 0)
            {
                greenDelta += redDelta;
                blueDelta += redDelta;
            }
            if (green == 0 && greenDelta > 0)
            {
                redDelta += greenDelta;
                blueDelta += greenDelta;
            }
            if (blue == 0 && blueDelta > 0)
            {
                redDelta += blueDelta;
                greenDelta += blueDelta;
            }
            // The clamps at 0 matter when factor is above 1 and a delta exceeds its channel.
            red -= redDelta;
            if (red < 0)
            {
                red = 0;
            }
            green -= greenDelta;
            if (green < 0)
            {
                green = 0;
            }
            blue -= blueDelta;
            if (blue < 0)
            {
                blue = 0;
            }
            return Color.FromArgb(red, green, blue);
        }

        /// <summary>
        /// True only when the node's status is All; every other status, Complete included, gives
        /// false.
        /// </summary>
        internal static bool HasFullLayoutStatus(BoxLayoutNode boxStatus)
        {
            return boxStatus.Status == BoxLayoutStatus.All;
        }

        /// <summary>
        /// Follows the leading edge of the box and status trees. Empty and Complete nodes return
        /// false at once. A container whose status has children defers to its first child box
        /// paired with the first child status. At the bottom, the result is true when StartPosition
        /// is 0 or the status is All. For example, a leaf with StartPosition 3 and any status other
        /// than All, Empty or Complete gives false.
        /// </summary>
        internal static bool IsLayoutExhausted(LayoutBox box, BoxLayoutNode boxStatus)
        {
            switch (boxStatus.Status)
            {
                case BoxLayoutStatus.Empty:
                case BoxLayoutStatus.Complete:
                    return false;
            }
            // The as cast yields null for boxes that are not containers, so leaves skip the
            // recursion and go straight to the position checks.
            BoxContainer container = box as BoxContainer;
            if (container != null && container.SortedChildren.Count > 0 && boxStatus.HasChildren)
            {
                return IsLayoutExhausted(container.SortedChildren[0], boxStatus.Children[0]);
            }
            if (boxStatus.StartPosition == 0)
            {
                return true;
            }
            if (boxStatus.Status == BoxLayoutStatus.All)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the first child of block that the status tree marks as laid out. Children are
        /// walked in SortedChildren order while statusIndex walks boxStatus.Children separately.
        /// Only non-empty container children are paired with a status entry, and the index advances
        /// only when such a child is skipped. If no child qualifies, block itself is returned.
        /// </summary>
        internal static LayoutBox FindFirstVisibleChild(BoxContainer block, BoxLayoutNode boxStatus)
        {
            int statusIndex = 0;
            for (int i = 0; i < block.SortedChildren.Count; i++)
            {
                BoxContainer container = block.SortedChildren[i] as BoxContainer;
                // For children [container A with status Complete, leaf B] with StartPosition 1 and
                // EndPosition 1, A is skipped and statusIndex becomes 1. B at index 1 lies in
                // range and is returned.
                if (container != null && container.SortedChildren.Count > 0 && boxStatus.HasChildren && boxStatus.Children.Count > statusIndex)
                {
                    BoxLayoutNode childStatus = boxStatus.Children[statusIndex];
                    // A finished or empty container has nothing to show here, so the search moves
                    // to the next child without a position check.
                    if (childStatus.Status == BoxLayoutStatus.Complete || childStatus.Status == BoxLayoutStatus.Empty)
                    {
                        statusIndex++;
                        continue;
                    }
                    // Any other status means the container holds the first visible content, so the
                    // search continues inside it with its own status.
                    return FindFirstVisibleChild(container, childStatus);
                }
                // Leaves, and containers with no status entry left, are accepted when their index
                // is at least StartPosition and either at most EndPosition or under an All status,
                // which drops the upper bound.
                if (i >= boxStatus.StartPosition && (i <= boxStatus.EndPosition || boxStatus.Status == BoxLayoutStatus.All))
                {
                    return block.SortedChildren[i];
                }
            }
            return block as LayoutBox;
        }

        /// <summary>
        /// Walks backward from the last child, with statusIndex starting at the last status entry
        /// and moving down. Skip, descend and position rules are the same as in
        /// FindFirstVisibleChild. Children.Count is read before any HasChildren check, so
        /// boxStatus.Children must be non-null for every node passed in.
        /// </summary>
        internal static LayoutBox FindLastVisibleChild(BoxContainer block, BoxLayoutNode boxStatus)
        {
            int statusIndex = boxStatus.Children.Count - 1;
            for (int i = block.SortedChildren.Count - 1; i >= 0; i--)
            {
                BoxContainer container = block.SortedChildren[i] as BoxContainer;
                // The statusIndex >= 0 guard stops pairing once the status entries run out; after
                // that, containers fall through to the position test like leaves.
                if (container != null && container.SortedChildren.Count > 0 && boxStatus.HasChildren && statusIndex >= 0 && boxStatus.Children.Count > statusIndex)
                {
                    BoxLayoutNode childStatus = boxStatus.Children[statusIndex];
                    if (childStatus.Status == BoxLayoutStatus.Complete || childStatus.Status == BoxLayoutStatus.Empty)
                    {
                        statusIndex--;
                        continue;
                    }
                    return FindLastVisibleChild(container, childStatus);
                }
                if (i >= boxStatus.StartPosition && (i <= boxStatus.EndPosition || boxStatus.Status == BoxLayoutStatus.All))
                {
                    return block.SortedChildren[i];
                }
            }
            // If no child is in range, block itself is returned.
            return block as LayoutBox;
        }

        /// <summary>
        /// Resolves an image source string to an ImageInfo by trying, in order: an inline base64
        /// data URI; the service with src as an external reference; then the service with src
        /// reduced to a file name without extension as an embedded name. The first result with a
        /// non-null Stream is returned. If none has one, if the service is null, or if any step
        /// throws, the result is null.
        /// </summary>
        public static ImageInfo GetImage(IImageLocatorService imageService, string src)
        {
            try
            {
                // Only strings longer than 13 characters that start with data:, in any letter
                // case, take the inline path. The payload is everything after the first ;base64,
                // marker, which is 8 characters long. If the marker is missing, IndexOf returns -1
                // and the substring starts at index 7. Text that is not valid base64 makes
                // FromBase64String throw FormatException, which the catch below absorbs.
                if (src != null && src.Length > 13 && src.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
                {
                    byte[] bytes = Convert.FromBase64String(src.Substring(src.IndexOf(";base64,", StringComparison.OrdinalIgnoreCase) + 8));
                    // The MIME type is taken from the decoded bytes, not from the URI header. The
                    // MemoryStream is handed to the ImageInfo and is not disposed here.
                    return new ImageInfo(new System.IO.MemoryStream(bytes), GrapeCity.QuaveRen.Rendering.Image.ImageHelper.GetMimeType(bytes));
                }
                // Without a service, non-data sources go straight to the null return.
                if (imageService != null)
                {
                    // The first lookup passes the string unchanged as an external source; a result
                    // without a stream counts as not found.
                    ImageInfo imageData = imageService.GetImageData(new GrapeCity.QuaveRen.Rendering.Components.MemoryImage
                    {
                        Value = src,
                        Source = PageReportModel.ImageSource.External
                    }, false);
                    if (imageData != null && imageData.Stream != null)
                    {
                        return imageData;
                    }
                    // The fallback looks up an embedded image by the bare file name, so a src of
                    // images/logo.png is tried as logo.
                    imageData = imageService.GetImageData(new GrapeCity.QuaveRen.Rendering.Components.MemoryImage
                    {
                        Value = System.IO.Path.GetFileNameWithoutExtension(src),
                        Source = PageReportModel.ImageSource.Embedded
                    }, false);
                    if (imageData != null && imageData.Stream != null)
                    {
                        return imageData;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from decoding or the service calls is logged as a trace warning
                // with its message only, and control falls through to return null.
                System.Diagnostics.Trace.TraceWarning(ex.Message);
            }
            return null;
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using System;
using System.Windows;
using System.Windows.Media;

namespace C1.WPF.SpreadSheet.DorviRo
{
    /// <summary>
    /// Provides static methods for clipping line segments based on Cohen-Sutherland algorithm.
    /// </summary>
    internal class ClippingEngine
    {
        /// <summary>
        /// Creates clipped line figures for an array of points (line segments).
        /// </summary>
        /// <param name="pts">Array of points</param>
        /// <param name="r">Rectangle representing the bounds</param>
        /// <returns>Clipped line segments</returns>
        public static PathFigure[] CreateClippedLines(Point[] pts, Rect r)
        {
            // Each consecutive pair of points is clipped on its own, and every visible piece
            // becomes a separate open, unfilled figure. A line that leaves and re-enters the
            // bounds therefore shows a gap rather than a stroke along the edge. Fewer than two
            // points yield an empty array.
            var figs = new List<PathFigure>();
            int i, N = pts.Length;

            for (i = 1; i < N; i++)
            {
                Point[] npts =
                    ClippingEngine.ClipSegmentCS(r, new Point[] { pts[i - 1], pts[i] });

                if (npts != null)
                {
                    PathFigure f = new PathFigure() { StartPoint = npts[0], IsClosed = false, IsFilled = false, Segments = new PathSegmentCollection() };
                    LineSegment lp = new LineSegment() { Point = npts[1] };
                    f.Segments.Add(lp);
                    figs.Add(f);
                }
            }
            return figs.ToArray();
        }
        /// <summary>
        /// Clips a line segment to the bounds represented by a rectangle.
        /// </summary>
        /// <param name="rect">Bounds</param>
        /// <param name="pts">Start and end points of the segment</param>
        /// <returns>Clipped segment</returns>
        public static Point[] ClipSegmentCS(Rect rect, Point[] pts)
        {
            // Returns null when no part of the segment lies in the bounds; points on an edge count
            // as inside. For a rect spanning 0..10 on both axes, (-5,0)→(5,10) starts with outcode
            // 1 and slope 1, so the start moves to (0,5) and the result is (0,5),(5,10).
            int c0, c1, c, ci;
            double dx, dy;
            double m1, m2;
            double nx, ny;
            bool visible = false;

            Point p1 = pts[0], p2 = pts[1];

            // Outcodes for P1 and P2.
            c0 = CScode(rect, p1);
            c1 = CScode(rect, p2);

            // Now use deltas for calculations.
            dx = p2.X - p1.X;
            dy = p2.Y - p1.Y;

            // Calculate the gradients (slopes) of these two lines.
            if (dx != 0) m1 = (double)(dy / dx);
            else
            {
                // Both ends coincide, so the point is kept only when it is inside.
                if (dy == 0)
                {
                    if ((c0 == 0) && (c1 == 0))
                        return new Point[2] { p1, p2 };
                    else
                        return null;
                }
                else
                    m1 = 0;
            }
            // A vertical segment gets m1 = 0 and a horizontal one gets m2 = 0. This has no effect,
            // because both ends then share the left/right (or top/bottom) bits, so the loop never
            // moves a point along that slope. Both slopes are independent of direction, so the
            // swap below leaves them valid.
            if (dy != 0) m2 = (double)(dx / dy);
            else
                m2 = 0;

            // Try to exit the loop each time through. It runs at most five times;
            // we'll break out of it when we can.
            for (c = 4; c >= 0; c--)
            {
                // Both ends lie beyond the same edge, so nothing can be visible.
                if ((c0 & c1) > 0)
                {
                    visible = false;
                    break;
                }

                // If both have zero outcode, then the line has to be completely within
                // our bounds.
                if ((c0 == 0) && (c1 == 0))
                {
                    visible = true;
                    break;
                }

                // First, put points into a known state.
                if (c0 == 0)
                {
                    // Switch outcodes around now.
                    ci = c0; c0 = c1; c1 = ci;

                    // After the swap, p1 is always the end outside the bounds. The returned pair
                    // can therefore come back in the reverse order of the input.
                    nx = p1.X; p1.X = p2.X; p2.X = nx;
                    ny = p1.Y; p1.Y = p2.Y; p2.Y = ny;
                }
                // Int terms of our makeshift slopes, determine which of the four
                // lines the points can be found on.
                if ((c0 & 0x01) > 0)
                {
                    // Only one edge is handled per pass; if p1 is also beyond the top or bottom,
                    // the next pass handles it using the new outcode. Each end needs at most two
                    // moves, so four moves plus a final check fit in the five passes. If the loop
                    // ends undecided, visible stays false.
                    p1.Y = p1.Y + m1 * (rect.Left - p1.X);
                    p1.X = (double)rect.Left;
                }
                else
                    if ((c0 & 0x02) > 0)
                    {
                        p1.Y = p1.Y + m1 * (rect.Right - p1.X);
                        p1.X = (double)rect.Right;
                    }
                    else
                        if ((c0 & 0x04) > 0)
                        {
                            p1.X = p1.X + m2 * (rect.Bottom - p1.Y);
                            p1.Y = (double)rect.Bottom;
                        }
                        else
                            if ((c0 & 0x08) > 0)
                            {
                                p1.X = p1.X + m2 * (rect.Top - p1.Y);
                                p1.Y = (double)rect.Top;
                            }

                // Now update the outcode, and start the loop again
                c0 = CScode(rect, p1);
            }
            if (visible)
                return new Point[2] { p1, p2 };
            else return null;
        }
        // Calculates the outcode for a point, in terms of our little rectangle.
        // Each line of the bounding rectangle gets its own bit, 0 upwards.
        static int CScode(Rect rect, Point pt)
        {
           // Bits are 1 left of Left, 2 right of Right, 4 beyond Bottom (larger Y), and 8 beyond
           // Top. Comparisons are strict, so a point on an edge gets 0.
           int tmp = 0;
            if (pt.X < rect.Left) tmp++;
            else if (pt.X > rect.Right) tmp += 2;
            if (pt.Y > rect.Bottom) tmp += 4;
            else if (pt.Y < rect.Top) tmp += 8;
            return tmp;
        }

        // Calculates the outcode for a point given by its coordinates.
        static int CScode(Rect rect, double x, double y)
        {
            // Same bit layout as the Point overload, for callers holding bare coordinates.
            int tmp = 0;
            if (x < rect.Left) tmp++;
            else if (x > rect.Right) tmp += 2;
            if (y > rect.Bottom) tmp += 4;
            else if (y < rect.Top) tmp += 8;
            return tmp;
        }

        /// <summary>
        /// Clips a line segment to the bounds represented by a rectangle.
        /// </summary>
        /// <param name="rect">Bounds</param>
        /// <param name="x1">First point of the segment</param>
        /// <param name="y1">First point of the segment</param>
        /// <param name="x2">Last point of the segment</param>
        /// <param name="y2">Last point of the segment</param>
        /// <returns>True of the segment is visible</returns>
        public static bool ClipSegmentCS(Rect rect, ref double x1, ref double y1, ref double x2, ref double y2)
        {
            // Same algorithm as the array overload. The ref arguments are written only when it
            // returns true and are left untouched otherwise; the two ends may come back swapped.
            int c0, c1, c, ci;
            double dx, dy;
            double m1, m2;
            double nx, ny;
            bool visible = false;

            double px1=x1, py1=y1, px2=x2, py2=y2;

            // Outcodes for P1 and P2.
            c0 = CScode(rect, px1, py1);
            c1 = CScode(rect, px2, py2);

            // Now use deltas for calculations.
            dx = px2 - px1;
            dy = py2 - py1;

            // Calculate the gradients (slopes) of these two lines.
            if (dx != 0) m1 = (double)(dy / dx);
            else
            {
                if (dy == 0)
                {
                    if ((c0 == 0) && (c1 == 0))
                    {
                        x1 = px1; y1 = py1; x2 = px2; y2 = py2;
                        return true;
                    }
                    else
                        return false;
                }
                else
                    m1 = 0;
            }
            if (dy != 0) m2 = (double)(dx / dy);
            else
                m2 = 0;

            // Try to exit the loop each time through. It runs at most five times;
            // we'll break out of it when we can.
            for (c = 4; c >= 0; c--)
            {
                if ((c0 & c1) > 0)
                {
                    visible = false;
                    break;
                }

                // If both have zero outcode, then the line has to be completely within
                // our bounds.
                if ((c0 == 0) && (c1 == 0))
                {
                    visible = true;
                    break;
                }

                // First, put points into a known state.
                if (c0 == 0)
                {
                    // Switch outcodes around now.
                    ci = c0; c0 = c1; c1 = ci;

                    nx = px1; px1 = px2; px2 = nx;
                    ny = py1; py1 = py2; py2 = ny;
                }
                // Int terms of our makeshift slopes, determine which of the four
                // lines the points can be found on.
                if ((c0 & 0x01) > 0)
                {
                    py1 = py1 + m1 * (rect.Left - px1);
                    px1 = (double)rect.Left;
                }
                else
                    if ((c0 & 0x02) > 0)
                    {
                        py1 = py1 + m1 * (rect.Right - px1);
                        px1 = (double)rect.Right;
                    }
                    else
                        if ((c0 & 0x04) > 0)
                        {
                            px1 = px1 + m2 * (rect.Bottom - py1);
                            py1 = (double)rect.Bottom;
                        }
                        else
                            if ((c0 & 0x08) > 0)
                            {
                                px1 = px1 + m2 * (rect.Top - py1);
                                py1 = (double)rect.Top;
                            }

                // Now update the outcode, and start the loop again
                c0 = CScode(rect, px1, py1);
            }
            if (visible)
            {
                x1 = px1; y1 = py1; x2 = px2; y2 = py2;
                return true;
            }
            else return false;
        }
    }
}

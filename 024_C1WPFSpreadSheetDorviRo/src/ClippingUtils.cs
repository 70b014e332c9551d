/*
 * Clips polylines and filled strips against an axis-aligned rectangle. ClipRibbon cuts each
 * consecutive pair of points with the Cohen–Sutherland routine ClipSegmentCS, called through
 * ClipSegmentCS_SortedX, and collects the surviving pairs. ClipArea turns each consecutive pair
 * and its two origin values into a closed quadrilateral and intersects it with the rectangle using
 * WPF geometry. It emits the result as four-point quads through AddToList, which reads the outline
 * back through GetPointsFromGeometry. Clipping works in X and Y only, and Z is carried over from
 * the input points.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Controls;
using System.Collections.Generic;

namespace C1.WPF.SpreadSheet.DorviRo
{
    /// <summary>
    /// Pairs a point list with per-point origin values; ClipArea reads Origins[i] as the second Y
    /// bound of the strip at Points[i], or as the second X bound when inverted.
    /// </summary>
    internal struct AreaInfo
    {
        public Point3D[] Points;
        public double[] Origins;

        public AreaInfo(Point3D[] pts, double[] origins)
        {
            Points = pts;
            Origins = origins;
        }
    }

    internal class ClippingUtils
    {
        #region fix of dynamic thin long cylinder clipping

        /// <summary>
        /// Returns the visible part of each segment as its own two-point pair, lower X first, so
        /// the result is a run of separate pairs rather than a connected polyline. Hidden segments
        /// add nothing, null input gives null, and fewer than two points give an empty array.
        /// </summary>
        public static Point3D[] ClipRibbon(Point3D[] pts, Rect rect)
        {
            if (pts == null) return null;
            int len = pts.Length;
            List<Point3D> newPts = new List<Point3D>();
            for (int i = 0; i < len - 1; i++)
            {
                Point3D s = pts[i];
                Point3D e = pts[i + 1];
                Point3D[] clip = ClipSegmentCS_SortedX(rect, new Point3D[] { s, e });
                if (clip != null)
                    newPts.AddRange(clip);
            }
            return newPts.ToArray();
        }

        /// <summary>
        /// Reads only the first figure of a PathGeometry: its start point followed by the points of
        /// every segment. The foreach casts each segment to PolyLineSegment, so the figure must
        /// hold only that segment type. A geometry that is not a PathGeometry, or has no figures,
        /// gives null.
        /// </summary>
        private static Point[] GetPointsFromGeometry(Geometry g)
        {
            Point[] clipPts = null;
            PathGeometry path = g as PathGeometry;
            if (path != null)
            {
                if (path.Figures != null && path.Figures.Count > 0)
                {
                    PathFigure fig = path.Figures[0];
                    if (fig.Segments != null)
                    {
                        List<Point> list = new List<Point>();
                        list.Add(fig.StartPoint);
                        foreach (PolyLineSegment psg in fig.Segments)
                            list.AddRange(psg.Points);
                        clipPts = list.ToArray();
                    }
                }
            }
            return clipPts;
        }

        /// <summary>
        /// Appends an outline of four or five points as one quad at height z, using only the first
        /// four in the order 0, 1, 3, 2, so the last two corners are swapped. Any other count
        /// appends nothing, but the points are still returned so ClipArea can check their count.
        /// </summary>
        private static Point[] AddToList(List<Point3D> list, Geometry g, double z)
        {
            int count = 0;
            Point[] clipPts = GetPointsFromGeometry(g);
            if (clipPts != null)
            {
                count = clipPts.Length;
                if (count == 4 || count == 5)
                {
                    list.Add(new Point3D(clipPts[0].X, clipPts[0].Y, z));
                    list.Add(new Point3D(clipPts[1].X, clipPts[1].Y, z));
                    list.Add(new Point3D(clipPts[3].X, clipPts[3].Y, z));
                    list.Add(new Point3D(clipPts[2].X, clipPts[2].Y, z));
                }
            }
            return clipPts;
        }


        /// <summary>
        /// Builds one quad per segment, each taking the Z of its segment's start point. Both
        /// branches index origins[i] and origins[i + 1], so Origins must be non-null and at least
        /// as long as Points. Null Points returns the input unchanged.
        /// </summary>
        public static AreaInfo ClipArea(AreaInfo area, Rect rect, bool inv)
        {
            Point3D[] pts = area.Points;
            double[] origins = area.Origins;

            if (pts == null) return area;
            int len = pts.Length;
            List<Point3D> newPts = new List<Point3D>();
            List<double> newOrgins = null;
            if (origins != null) newOrgins = new List<double>();
            RectangleGeometry rg = new RectangleGeometry(rect);
            for (int i = 0; i < len - 1; i++)
            {
                Point3D s = pts[i];
                Point3D e = pts[i + 1];
                PathGeometry path = new PathGeometry();
                path.Figures = new PathFigureCollection();
                PathFigure fig = new PathFigure();
                fig.IsClosed = true;
                // Inverted, the band runs horizontally from each point to its origin X at the
                // point's own Y; otherwise it runs vertically from each point to its origin Y at
                // the point's own X. For example, non-inverted s=(0,4), e=(10,6) with origins 0
                // and 0 gives the corners (0,4), (10,6), (10,0), (0,0).
                if (inv)
                {
                    fig.StartPoint = new Point(origins[i + 1], e.Y);
                    fig.Segments.Add(new LineSegment(new Point(e.X, e.Y), true));
                    fig.Segments.Add(new LineSegment(new Point(s.X, s.Y), true));
                    fig.Segments.Add(new LineSegment(new Point(origins[i], s.Y), true));
                }
                else
                {
                    fig.StartPoint = new Point(s.X, s.Y);
                    fig.Segments.Add(new LineSegment(new Point(e.X, e.Y), true));
                    fig.Segments.Add(new LineSegment(new Point(e.X, origins[i + 1]), true));
                    fig.Segments.Add(new LineSegment(new Point(s.X, origins[i]), true));
                }
                path.Figures.Add(fig);

                // The intersection with the rectangle does the actual clipping; AddToList stores
                // the result only when it comes back as a four- or five-point outline.
                Geometry g = Geometry.Combine(rg, path, GeometryCombineMode.Intersect, null);
                Point[] clipPts = AddToList(newPts, g, s.Z);

                int count = clipPts == null ? 0 : clipPts.Length;
                // A six-point outline is not stored by AddToList above. When its points have
                // exactly three distinct X values (compared by exact equality), it is split at the
                // middle X into two pieces. For example, X values 0, 5 and 10 give rc the bounds'
                // left edge and a width of 5, so Intersect keeps the part from 0 to 5 and Exclude
                // keeps the part from 5 to 10.
                if (count == 6)
                {
                    List<double> xlist = new List<double>();
                    for (int j = 0; j < count; j ++)
                    {
                        if (!xlist.Contains(clipPts[j].X))
                            xlist.Add(clipPts[j].X);
                    }
                    xlist.Sort ();
                    if (xlist.Count == 3)
                    {
                        Rect rc = g.Bounds;
                        rc.Width = xlist[1] - xlist[0];
                        RectangleGeometry tempRG = new RectangleGeometry(rc);
                        Geometry tempG = Geometry.Combine(g, tempRG, GeometryCombineMode.Intersect, null);
                        AddToList(newPts, tempG, s.Z);

                        Geometry tempG2 = Geometry.Combine(g, tempRG, GeometryCombineMode.Exclude, null);
                        AddToList(newPts, tempG2, s.Z);
                    }
                }
            }
            if (newOrgins != null)
                return new AreaInfo(newPts.ToArray(), newOrgins.ToArray());
            else
                return new AreaInfo(newPts.ToArray(), area.Origins);
        }
#endregion
        #region Cohen_Sutherland Line Clipping

        /// <summary>
        /// Builds the region code: 1 for left, 2 for right, 4 for Y past Bottom and 8 for Y before
        /// Top. A code of 0 means inside, and a point exactly on an edge counts as inside. Left and
        /// right exclude each other, as do below and above, so a corner region combines two bits
        /// (left and below gives 5).
        /// </summary>
        private static int CScode(Rect rect, Point3D pt)
        {
            int code = 0;
            if (pt.X < rect.Left) // to the left of clip window
                code++;
            else if (pt.X > rect.Right) // to the right of clip window
                code += 2;
            if (pt.Y > rect.Bottom) // below the clip window
                code += 4;
            else if (pt.Y < rect.Top) // above the clip window
                code += 8;
            return code;
        }

        /// <summary>
        /// Orders the clipped pair by ascending X, because ClipSegmentCS may return the endpoints
        /// in swapped order. The swap touches only the new array that ClipSegmentCS returns.
        /// </summary>
        public static Point3D[] ClipSegmentCS_SortedX(Rect rect, Point3D[] points)
        {
            Point3D[] clip = ClipSegmentCS(rect, points);
            if (clip != null)
            {
                if (clip[0].X > clip[1].X)
                {
                    Point3D temp = clip[0];
                    clip[0] = clip[1];
                    clip[1] = temp;
                }
            }
            return clip;
        }

        /// <summary>
        /// Clips pts[0]–pts[1] against rect; pts must hold at least two points. Each pass moves the
        /// outside endpoint onto one rectangle edge and recomputes its code. The loop accepts when
        /// both codes are 0 and rejects when they share a bit, which means both ends lie outside on
        /// the same side. Example: rect (0,0,10,10), p1=(-5,5), p2=(5,5) gives code1 1 and slope 0,
        /// p1 moves to (0,5), and the next pass accepts (0,5)–(5,5).
        /// </summary>
        public static Point3D[] ClipSegmentCS(Rect rect, Point3D[] pts)
        {
            int tempCode;
            int code1, code2; // codes for P1, P2
            int codeOut; // remaining clipping passes
            double tempVal;
            double x = 0.0;
            double slope_xy = 0;// used to calculate slope

            bool accept = false;
            Point3D p1 = pts[0];
            Point3D p2 = pts[1];

            code1 = CScode(rect, p1);
            code2 = CScode(rect, p2);

            // slope_xy (dy/dx) moves a point along X to the left or right edge, and x (dx/dy)
            // moves it along Y to the top or bottom edge. A vertical line leaves slope_xy at 0,
            // but both of its ends share the same left or right bit, so it is rejected before that
            // slope is used. The same holds for a horizontal line and x.
            double deltaX = p2.X - p1.X;
            double deltaY = p2.Y - p1.Y;
            if (deltaX != 0) slope_xy = deltaY / deltaX;
            else//vert line
            {
                // A zero-length segment is kept only when its single point lies inside the
                // rectangle.
                if (deltaY == 0)//2 points are the same
                {
                    if (code1 == 0 && code2 == 0)
                        return new Point3D[] { p1, p2 };
                    else
                        return null;
                }
            }
            if (deltaY != 0) x = deltaX / deltaY;
            // Caps the loop at five passes; a segment that has not been accepted by then is
            // returned as null.
            codeOut = 4;
            do
            {
                if ((code1 & code2) > 0) break; // q1, p2 are in same outside
                else
                {
                    if (code1 == 0 && code2 == 0) //both p1, p2 in window, accept the line
                    {
                        accept = true;
                        break; // exit while.
                    }
                }


                // The clipping step below always moves p1, so when p1 is already inside, the
                // endpoints and their codes are swapped to make p1 the outside one.
                if (code1 == 0)//p1 is in the window, swap p1, p2
                {
                    tempCode = code1;
                    code1 = code2;
                    code2 = tempCode;

                    tempVal = p1.X;
                    p1.X = p2.X;
                    p2.X = tempVal;

                    tempVal = p1.Y;
                    p1.Y = p2.Y;
                    p2.Y = tempVal;
                }// if

                // one/two of p1/p2 is outside clip window,adjust p1
                if ((code1 & 0x1) > 0) // p1 is in left, 0001
                {	// x = left edge rect.Left
                    p1.Y += slope_xy * (rect.Left - p1.X);
                    p1.X = rect.Left;
                }
                else if ((code1 & 0x2) > 0) // p1 is in right, 0010
                {	// x(right edge) = rect.Right
                    p1.Y += slope_xy * (rect.Right - p1.X);
                    p1.X = rect.Right;
                }
                else if ((code1 & 0x4) > 0) // p1 is in below,0100
                {   // y = rect.bottom
                    p1.X += x * (rect.Bottom - p1.Y);
                    p1.Y = rect.Bottom;
                }
                else if ((code1 & 0x8) > 0) // p1 is in up,1000
                {   // y = rect.top
                    p1.X += x * (rect.Top - p1.Y);
                    p1.Y = rect.Top;
                }
                code1 = CScode(rect, p1);
            } // do
            while (--codeOut >= 0);

            if (accept)
                return new Point3D[] { p1, p2 }; // accept P1, P2 ,we have got them all
            else
                return null; // missed clip window, p1, p2 fall beside same side.

        }

        #endregion
    }
}

/*
 * Turns a data point's 2D outline into a 3D prism for a 3D line chart. Build3DShape reads the
 * shape's MoveTo/LineTo paths as polylines. CreateSegments splits each polyline into a top edge
 * and a bottom edge, clips both to the plot rectangle, resamples them to shared X positions and
 * extrudes the polygon from the series' Z position through its depth. Side walls and front and
 * back faces are triangulated into one ThreeDGeometryShape child, with an optional gridline child
 * tracing the edges. The front outline is kept for GetSelectionGeometries, which projects it back
 * to 2D and so needs Build3DShape to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    /// <summary>
    /// Its _parent is expected to be a Line3DSeriesShape and its grandparent a Line3DChartShape, as
    /// Build3DShape and GetSelectionGeometries cast them.
    /// </summary>
    internal class Line3DDataPointShape : DataPointShape
    {
        /// <summary>
        /// Always tags itself as ChartElement.DataPoint; the other arguments pass through to
        /// DataPointShape.
        /// </summary>
        internal Line3DDataPointShape(ShapeProperties shapeProperties, AutoShapeType type, int chartIndex, int seriesIndex, int dataPointIndex)
            : base(shapeProperties, type, chartIndex, seriesIndex, dataPointIndex, ChartElement.DataPoint)
        {

        }

        /// <summary>
        /// Evaluates the shape's path segments inside shapeRect and splits them into polylines:
        /// each MoveTo begins a new one, LineTo extends the current one, and other segment types
        /// are skipped. Points that are not finite are dropped, a polyline is flushed at the end of
        /// each geometry, and null is returned when there are no shape properties.
        /// </summary>
        private List<Point[]> Get2DPoints(Rectangle shapeRect, bool fillable)
        {
            if (_shapeProperties == null) return null;

            List<Point[]> pointsList = new List<Point[]>();
            DynamicArray<Point> points = new DynamicArray<Point>(0);
            // Only the first _size entries of the backing arrays are valid, hence the explicit
            // counts.
            Geometry[] geometries = _shapeProperties._paths._innerArray;
            int geometryCount = _shapeProperties._paths._size;
            for (int g = 0; g < geometryCount; g++)
            {
                ref Geometry geometry = ref geometries[g];
                GeometrySegment[] segments = geometry._segments._innerArray;
                int segmentCount = geometry._segments._size;
                for (int s = 0; s < segmentCount; s++)
                {
                    ref GeometrySegment segment = ref segments[s];
                    switch (segment._type)
                    {
                        case GeometrySegmentType.MoveTo:
                            // A MoveTo closes the polyline built so far, so separate subpaths
                            // never join.
                            if (points.Length > 0)
                            {
                                pointsList.Add(points.ToArray());
                                points = new DynamicArray<Point>(0);
                            }
                            Point newPoint = segment.EvaluatePoint(this, ref shapeRect, ref geometry, 0);
                            if (newPoint.IsFinite())
                                points.Add(newPoint);
                            break;
                        case GeometrySegmentType.LineTo:
                            newPoint = segment.EvaluatePoint(this, ref shapeRect, ref geometry, 0);
                            if (newPoint.IsFinite())
                                points.Add(newPoint);
                            break;
                    }
                }
                if (points.Length > 0)
                {
                    pointsList.Add(points.ToArray());
                    points = new DynamicArray<Point>(0);
                }
            }

            List<Point[]> toReturn = new List<Point[]>();
            for (int i = 0; i < pointsList.Count; i++)
            {
                var item = pointsList[i];
                // An odd-length polyline whose last point repeats the first is treated as closed
                // and the repeat is dropped; e.g. A,B,C,D,A becomes A,B,C,D, the even count
                // CreateSegments splits into two halves.
                if (item.Length % 2 == 1 && item[0].Equals(item[item.Length - 1]))
                    Array.Resize(ref item, item.Length - 1);
                toReturn.Add(item);
            }
            return toReturn;
        }

        /// <summary>
        /// Clips a polyline to clipRect segment by segment and returns the visible runs. A segment
        /// with both ends inside is appended whole; one crossing the border adds its inside end
        /// plus the crossing point; one with both ends outside adds whatever crossings
        /// FindIntersections reports. Outside fillable mode a run is closed after a single-crossing
        /// segment and after an outside segment that crosses, so a line that leaves and comes back
        /// yields separate pieces.
        /// </summary>
        private List<Point[]> Intersections(Point[] points, Rectangle clipRect, bool fillable)
        {
            // The polyline's direction by its end points; it only sets the sort order of crossing
            // points in fillable mode.
            bool isxAscending = points[0].X < points[points.Length - 1].X;
            List<Point[]> pointsList = new List<Point[]>();
            List<Point> list = new List<Point>();
            for (int i = 0; i < points.Length - 1; i++)
            {
                Point p1 = points[i];
                Point p2 = points[i + 1];
                bool isP1Inside = IsPointInsideBounds(p1, clipRect);
                bool isP2Inside = IsPointInsideBounds(p2, clipRect);
                if (isP1Inside && isP2Inside)
                {
                    // A run starts with p1 only when empty, since otherwise p1 was already added
                    // as the previous segment's p2.
                    if (list.Count == 0)
                        list.Add(p1);
                    list.Add(p2);
                }
                else if (isP1Inside || isP2Inside)
                {
                    var intersections = FindIntersections(p1, p2, clipRect);
                    if (intersections != null)
                    {
                        // With two crossings, index 1 is used as the exit point when p1 is inside
                        // and index 0 as the entry point when p2 is inside; in fillable mode they
                        // are first sorted with PointXComparer keyed on the polyline's X
                        // direction.
                        if (intersections.Length == 2)
                        {
                            // fillable type line chart
                            if (fillable)
                            {
                                var comparer = new PointXComparer(!isxAscending);
                                Array.Sort(intersections, comparer);
                            }

                            if (isP1Inside)
                            {
                                if (list.Count == 0)
                                    list.Add(p1);
                                // A crossing within 1e-10 of an endpoint is skipped so no
                                // near-duplicate vertex is emitted.
                                if (!IsSamePosition(intersections[1], p2))
                                    list.Add(intersections[1]);
                            }
                            else
                            {
                                if (!IsSamePosition(intersections[0], p1))
                                    list.Add(intersections[0]);
                                list.Add(p2);
                            }
                        }
                        else
                        {
                            // One crossing: it is the exit point when p1 is inside and the entry
                            // point when p2 is inside, and is not repeated if it coincides with
                            // the inside end.
                            Point intersection = intersections[0];
                            if (isP1Inside)
                            {
                                if (list.Count == 0)
                                    list.Add(p1);
                                if (!IsSamePosition(intersection, p1))
                                    list.Add(intersection);
                            }
                            else
                            {
                                if (IsSamePosition(intersection, p2))
                                {
                                    list.Add(p2);
                                }
                                else
                                {
                                    list.Add(intersection);
                                    list.Add(p2);
                                }

                            }

                            // Outside fillable mode the run ends here, so the next inside segment
                            // starts a new run with its own p1.
                            if (!fillable)
                            {
                                pointsList.Add(list.ToArray());
                                list = new List<Point>();
                            }
                        }
                    }
                }
                else
                {
                    // Both ends outside: the segment may still pass through the rectangle, and any
                    // crossings reported are added, sorted first in fillable mode.
                    var intersections = FindIntersections(p1, p2, clipRect);
                    if (intersections != null)
                    {
                        if (fillable)
                        {
                            var comparer = new PointXComparer(!isxAscending);
                            Array.Sort(intersections, comparer);
                        }
                        for (int j = 0; j < intersections.Length; j++)
                        {
                            list.Add(intersections[j]);
                        }

                        if (!fillable)
                        {
                            pointsList.Add(list.ToArray());
                            list = new List<Point>();
                        }
                    }
                }

            }

            // Flush the last open run.
            if (list.Count > 0)
                pointsList.Add(list.ToArray());
            return pointsList;
        }

        /// <summary>
        /// Inclusive containment test, retried on a rectangle grown by 1e-10 each way so a crossing
        /// computed on an edge, which may land a rounding error outside, still counts as inside.
        /// </summary>
        private bool IsPointInsideBounds(Point point, Rectangle rect)
        {
            if (rect.ContainsInclusivePoint(point))
                return true;
            rect.Inflate(1e-10, 1e-10);
            if (rect.ContainsInclusivePoint(point))
                return true;
            return false;

        }

        /// <summary>
        /// Tolerance-based equality, so a recomputed crossing that differs only by rounding is not
        /// taken as a new point.
        /// </summary>
        private bool IsSamePosition(Point p1, Point p2)
        {
            return (Math.Abs(p1.X - p2.X) < 1e-10) && (Math.Abs(p1.Y - p2.Y) < 1e-10);
        }

        /// <summary>
        /// Returns where segment p1–p2 meets the rectangle's edges as reported by
        /// GeometryHelper.IntersectLines, checked top, right, bottom, left, or null when there are
        /// none. The result follows that edge order, not position along the segment, so callers
        /// needing X order sort it. A corner point shared by two edges is kept once through the
        /// exact Contains check.
        /// </summary>
        private Point[] FindIntersections(Point p1, Point p2, Rectangle rectangle)
        {
            // Define the corners of the rectangle
            Point topLeft = new Point(rectangle.X, rectangle.Y);
            Point topRight = new Point(rectangle.Right, rectangle.Y);
            Point bottomRight = new Point(rectangle.Right, rectangle.Bottom);
            Point bottomLeft = new Point(rectangle.X, rectangle.Bottom);

            DynamicArray<Point> intersections = new DynamicArray<Point>(0);

            // Check both points are inside the bound
            if (IsPointInsideBounds(p1, rectangle) && IsPointInsideBounds(p2, rectangle))
            {
                // A segment lying inside and along the top edge has no single crossing with it, so
                // its own end points are returned instead.
                if (PointsIsInLine(p1, p2, topLeft, topRight))
                    return new Point[] { p1, p2 };
            }

            // Check intersections with top edge
            Point topIntersection = GeometryHelper.IntersectLines(ref p1, ref p2, ref topLeft, ref topRight);
            // A NaN X marks that the two lines do not meet.
            if (!double.IsNaN(topIntersection.X) && !intersections.Contains(topIntersection))
            {
                intersections.Add(topIntersection);
            }

            // Check intersections with right edge
            Point rightIntersection = GeometryHelper.IntersectLines(ref p1, ref p2, ref topRight, ref bottomRight);
            if (!double.IsNaN(rightIntersection.X) && !intersections.Contains(rightIntersection))
            {
                intersections.Add(rightIntersection);
            }

            // Check both points are inside the bound
            if (IsPointInsideBounds(p1, rectangle) && IsPointInsideBounds(p2, rectangle))
            {
                // Same shortcut for a segment lying along the bottom edge.
                if (PointsIsInLine(p1, p2, bottomLeft, bottomRight))
                    return new Point[] { p1, p2 };
            }

            // Check intersections with bottom edge
            Point bottomIntersection = GeometryHelper.IntersectLines(ref p1, ref p2, ref bottomLeft, ref bottomRight);
            if (!double.IsNaN(bottomIntersection.X) && !intersections.Contains(bottomIntersection))
            {
                intersections.Add(bottomIntersection);
            }

            // Check intersections with left edge
            Point leftIntersection = GeometryHelper.IntersectLines(ref p1, ref p2, ref topLeft, ref bottomLeft);
            if (!double.IsNaN(leftIntersection.X) && !intersections.Contains(leftIntersection))
            {
                intersections.Add(leftIntersection);
            }

            return intersections.Length > 0 ? intersections.ToArray() : null;
        }

        /// <summary>
        /// Treats each point pair as a line a·x + b·y + c = 0 with a = y2 − y1, b = x1 − x2, c =
        /// x2·y1 − x1·y2, and reports whether the lines coincide: a near-zero determinant means
        /// parallel, and both other points fitting the first equation means the same line. E.g.
        /// (0,0)–(5,0) against (0,0)–(10,0) gives a1 = 0, b1 = −5, c1 = 0, a zero determinant and
        /// zero residuals, so true.
        /// </summary>
        private bool PointsIsInLine(Point p1, Point p2, Point otherP1, Point otherP2)
        {
            double A1 = p1.X, B1 = p1.Y,
                   A2 = p2.X, B2 = p2.Y,
                   A3 = otherP1.X, B3 = otherP1.Y,
                   A4 = otherP2.X, B4 = otherP2.Y;

            double a1 = B2 - B1;
            double b1 = A1 - A2;
            double c1 = A2 * B1 - A1 * B2;

            double a2 = B4 - B3;
            double b2 = A3 - A4;
            double c2 = A4 * B3 - A3 * B4;

            double determinant = a1 * b2 - a2 * b1;

            // Check that both segments lie on the same line
            if (Math.Abs(determinant) < 1e-10 &&
                Math.Abs(a1 * A3 + b1 * B3 + c1) < 1e-10 &&
                Math.Abs(a1 * A4 + b1 * B4 + c1) < 1e-10)
            {
                return true;
            }


            return false;
        }

        /// <summary>
        /// Reads the series' Z position and depth from the parent, which must be a
        /// Line3DSeriesShape or the property read throws a NullReferenceException, and turns each
        /// polyline from the shape's paths into its own prism through CreateSegments, each adding
        /// at most one child shape.
        /// </summary>
        internal void Build3DShape(Rectangle bounds, Point parentLocation, bool fillable)
        {
            Line3DSeriesShape series = _parent as Line3DSeriesShape;

            double z = series.ZPosition, depth = series._depthSize;

            List<Point[]> points2DList = Get2DPoints(bounds, fillable);
            for (int i = 0; i < points2DList.Count; i++)
            {
                CreateSegments(points2DList[i], fillable, parentLocation, z, depth, bounds);
            }
        }

        /// <summary>
        /// Expects point2Ds as a closed outline whose first half runs along the top edge and whose
        /// second half comes back along the bottom, so index k pairs with index Length − 1 − k. A
        /// fillable outline of more than two points gets the crossings of its two edges inserted;
        /// any other input becomes a ribbon one unit tall by appending a reversed copy shifted down
        /// by 1. Both edges are then clipped, resampled to shared X positions and extruded from z
        /// to z + depth.
        /// </summary>
        internal void CreateSegments(Point[] point2Ds, bool fillable, Point parentLocation, double z, double depth, Rectangle clipRect)
        {
            if (fillable && point2Ds.Length > 2)
            {
                // Drop a repeated closing point so the count is even and the halves line up.
                if (point2Ds.Length % 2 == 1 && point2Ds[0].Equals(point2Ds[point2Ds.Length - 1])) Array.Resize(ref point2Ds, point2Ds.Length - 1);
                point2Ds = FindIntersectionPoints(point2Ds);
            }
            else
            {
                int originalCount = point2Ds.Length;
                Point[] lowPoints = new Point[originalCount];
                for (int i = 0; i < originalCount; i++)
                {
                    var p = point2Ds[i];
                    // A point within 1 of the bottom (clipRect.Height) is moved up by 1 so its
                    // lower copy stays at the original Y; with Height 100, Y 99.5 becomes 98.5
                    // with a copy at 99.5, while Y 50 stays 50 with a copy at 51.
                    if (Math.Abs(p.Y - clipRect.Height) < 1) { p.Y -= 1; point2Ds[i] = p; p = point2Ds[i]; }
                    p.Y += 1;
                    // Stored back to front so the appended half walks the line in reverse, closing
                    // the outline.
                    lowPoints[originalCount - i - 1] = p;
                }

                Array.Resize(ref point2Ds, originalCount * 2);
                for (int i = originalCount; i < originalCount * 2; i++)
                {
                    point2Ds[i] = lowPoints[i - originalCount];
                }
            }

            // Compares the first and last top-edge points; this direction sets the triangle
            // winding and the resampling order below.
            bool isxAscending = point2Ds[0].X < point2Ds[(point2Ds.Length / 2) - 1].X;

            var points = point2Ds.Length;
            int pointCount = points / 2;
            Point[] topPoints = new Point[pointCount];
            Point[] botPoints = new Point[pointCount];

            // Splits the outline into matching top and bottom arrays, pairing top index i with
            // bottom index points − 1 − i; for 6 points the pairs are (0,5), (1,4), (2,3).
            // SwapIndexsIfNeed swaps a pair with equal X whose top point has the larger Y, so the
            // top array holds the upper point.
            for (int i = 0; i < pointCount - 1; i++)
            {
                int topTrailIndex = i;
                int topLeadIndex = i + 1;
                int botTrailIndex = points - i - 1;
                int botLeadIndex = points - i - 2;

                SwapIndexsIfNeed(point2Ds, ref topTrailIndex, ref botTrailIndex);
                SwapIndexsIfNeed(point2Ds, ref topLeadIndex, ref botLeadIndex);

                topPoints[i] = point2Ds[topTrailIndex];
                botPoints[i] = point2Ds[botTrailIndex];

                // For i = 0 only the trail pair is stored, since iteration 1 stores index 1 as its
                // trail pair anyway; with exactly two pairs there is no iteration 1, so the lead
                // pair is stored here.
                if (i == 0 && pointCount != 2)
                    continue;

                topPoints[i + 1] = point2Ds[topLeadIndex];
                botPoints[i + 1] = point2Ds[botLeadIndex];
            }

            // Each edge is clipped separately, so the two lists can hold different numbers of runs
            // and points.
            List<Point[]> topList = ClipBounds(topPoints, botPoints, clipRect, fillable, true);
            List<Point[]> botList = ClipBounds(topPoints, botPoints, clipRect, fillable, false);
            // Edge Case - Fill series covers y axis fully
            if (topList.Count == 0)
            {
                // With neither edge visible, nothing is built and no child is added.
                if (botList.Count == 0)
                    return;
                else
                {
                    // Only the bottom edge is visible: a flat top edge at y = 0 is made at the
                    // same X positions, one run per bottom run.
                    for (int i = 0; i < botList.Count; i++)
                    {
                        Point[] _topPoints = new Point[botList[i].Length];
                        for (int j = 0; j < botList[i].Length; j++)
                        {
                            _topPoints[j] = new Point(botList[i][j].X, 0);
                        }
                        topList.Add(_topPoints);
                    }
                }
            }
            else if (botList.Count == 0)
            {
                // Only the top edge is visible: a flat bottom edge at clipRect.Height is made the
                // same way.
                for (int i = 0; i < topList.Count; i++)
                {
                    Point[] _botPoints = new Point[topList[i].Length];
                    for (int j = 0; j < topList[i].Length; j++)
                    {
                        _botPoints[j] = new Point(topList[i][j].X, clipRect.Height);
                    }
                    botList.Add(_botPoints);
                }
            }

            // Runs are matched by position, so botList needs at least as many runs as topList.
            int count = topList.Count;

            // One geometry shape gathers the triangles of every run; GenerateSide and
            // GenerateSurface offset their indices by the current position count, so all runs
            // share one vertex list.
            ThreeDGeometryShape dataPoint3DShape = new ThreeDGeometryShape(this._shapeProperties, (AutoShapeType)255);
            dataPoint3DShape.Geometry3DPositions = new List<Point3D>();
            dataPoint3DShape.Selection3DPositions = new List<Point3D>();
            List<int> triangleIndices = new List<int>(0);
            for (int z_Index = 0; z_Index < count; z_Index++)
            {
                topPoints = topList[z_Index];
                botPoints = botList[z_Index];

                int topCount = topPoints.Length;
                int botCount = botPoints.Length;

                // Each side gains points at the other side's X positions so both end with the same
                // X set for GenerateSurface to pair, the side with fewer points being filled
                // first. E.g. top X 0, 10 and bottom X 0, 5, 10 give top X 0, 5, 10 with the Y at
                // 5 interpolated.
                if (topCount > botCount)
                {
                    botPoints = ResamplePoints(botPoints, topPoints, clipRect, isxAscending);
                    topPoints = ResamplePoints(topPoints, botPoints, clipRect, isxAscending);
                }
                else
                {
                    topPoints = ResamplePoints(topPoints, botPoints, clipRect, isxAscending);
                    botPoints = ResamplePoints(botPoints, topPoints, clipRect, isxAscending);
                }

                // Front outline at z and back outline at z + depth: the top edge forward, then the
                // bottom edge reversed, forming a closed polygon whose first half is the top edge.
                List<Point3D> points3dTop = new List<Point3D>();
                List<Point3D> points3dBot = new List<Point3D>();
                for (int i = 0; i < topPoints.Length; i++)
                {
                    points3dTop.Add(new Point3D(topPoints[i].X + parentLocation.X, topPoints[i].Y + parentLocation.Y, z));
                    points3dBot.Add(new Point3D(topPoints[i].X + parentLocation.X, topPoints[i].Y + parentLocation.Y, z + depth));
                }

                int botPolygonPoints = botPoints.Length;
                for (int i = 0; i < botPolygonPoints; i++)
                {
                    points3dTop.Add(new Point3D(botPoints[botPolygonPoints - i - 1].X + parentLocation.X, botPoints[botPolygonPoints - i - 1].Y + parentLocation.Y, z));
                    points3dBot.Add(new Point3D(botPoints[botPolygonPoints - i - 1].X + parentLocation.X, botPoints[botPolygonPoints - i - 1].Y + parentLocation.Y, z + depth));
                }

                // isxAscending picks the winding, flipping triangle order for lines that run right
                // to left.
                GenerateSide(dataPoint3DShape, triangleIndices, points3dTop, depth, isxAscending);
                // Only the front outline is kept for selection; GetSelectionGeometries projects
                // these points.
                dataPoint3DShape.Selection3DPositions.AddRange(points3dTop);
                // pointCount now counts the whole front polygon, top and bottom together.
                pointCount = points3dTop.Count;
                GenerateSurface(dataPoint3DShape, triangleIndices, points3dTop, pointCount, true, isxAscending);
                GenerateSurface(dataPoint3DShape, triangleIndices, points3dBot, pointCount, false, isxAscending);

                ShapeProperties p = this.ShapeProperties;
                // With outline line properties set, a separate line shape traces the prism's
                // edges.
                if (p._lineProperties != null && !p._lineProperties.IsEmpty())
                {
                    ThreeDGeometryShape gridlineShape = new GridlineGeometryShape(p, (AutoShapeType)0);
                    gridlineShape.BoundsCore = Rectangle.UnitSquare;

                    gridlineShape.Geometry3DPositions = new List<Point3D>();

                    // Positions go in pairs, one segment each: the front edge from i to the next
                    // point, the matching back edge, and the side edge joining them; the modulo
                    // closes the loop back to point 0.
                    for (int i = 0; i < pointCount; i++)
                    {
                        // TOP
                        gridlineShape.Geometry3DPositions.Add(points3dTop[i]);
                        gridlineShape.Geometry3DPositions.Add(points3dTop[(i + 1) % pointCount]);

                        // BOT
                        gridlineShape.Geometry3DPositions.Add(points3dBot[i]);
                        gridlineShape.Geometry3DPositions.Add(points3dBot[(i + 1) % pointCount]);

                        // SIDE
                        gridlineShape.Geometry3DPositions.Add(points3dTop[i]);
                        gridlineShape.Geometry3DPositions.Add(points3dBot[i]);
                    }
                    dataPoint3DShape.AddChild(gridlineShape, -1);
                }
            }
            // Indices are assigned once, after every run has been appended.
            dataPoint3DShape.TriangleIndices = triangleIndices.ToArray();
            AddChild(dataPoint3DShape, -1);
        }

        /// <summary>
        /// Returns original plus a point at each X of reference that original lacks (matched within
        /// 1e-6), kept in order for the given X direction. A missing X between two neighbours gets
        /// a linearly interpolated Y clamped to 0..clipRect.Height; one beyond either end copies
        /// that end point's Y; a single-point original grows a horizontal line. An empty original
        /// stays empty.
        /// </summary>
        private Point[] ResamplePoints(Point[] original, Point[] reference, Rectangle clipRect, bool ascending)
        {
            List<Point> resampled = new List<Point>(original);

            var count = reference.Length;
            for (int i = 0; i < count; i++)
            {
                var refX = reference[i].X;
                var isExist = resampled.Any(p => Math.Abs(p.X - refX) < 1e-6);
                if (isExist) continue;

                if (resampled.Count == 1)
                {
                    var y = resampled[0].Y;
                    if ((ascending && resampled[0].X < refX) || (!ascending && resampled[0].X > refX))
                        resampled.Add(new Point(refX, y));
                    else
                        resampled.Insert(0, new Point(refX, y));

                    continue;
                }

                // the point is inbetween two points
                for (int j = 0; j < resampled.Count - 1; j++)
                {
                    Point curr = resampled[j];
                    Point next = resampled[j + 1];
                    // E.g. ascending, curr (0,10), next (10,20), refX 4: t = 0.4 and y = 10·0.6 +
                    // 20·0.4 = 14, inserted between them.
                    if ((ascending && curr.X < refX && refX < next.X) || (!ascending && curr.X > refX && refX > next.X))
                    {
                        double y;
                        if (next.X == curr.X)
                            y = (curr.Y + next.Y) / 2;
                        else
                        {
                            double t = (refX - curr.X) / (next.X - curr.X);
                            y = Math.Min(clipRect.Height, Math.Max(0, curr.Y * (1 - t) + next.Y * t));
                        }


                        resampled.Insert(j + 1, new Point(refX, y));
                        break;
                    }
                    else if ((ascending && curr.X > refX) || (!ascending && curr.X < refX))
                    {
                        var y = curr.Y;
                        resampled.Insert(0, new Point(refX, y));
                        break;
                    }
                    else if (j == resampled.Count - 2)
                    {

                        // Only at the last pair: a refX beyond the final point is appended with
                        // that point's Y.
                        if ((ascending && next.X < refX) || (!ascending && next.X > refX))
                        {
                            var y = next.Y;
                            resampled.Add(new Point(refX, y));
                            break;
                        }

                    }
                }
            }

            return resampled.ToArray();
        }

        /// <summary>
        /// Clips the top (isTop) or bottom edge to clipRect and returns its visible runs, each
        /// sorted by X in topPoints' direction. When an edge end lies outside (top above 0, bottom
        /// below clipRect.Height) while the vertical end segment from topPoints to botPoints
        /// crosses the rectangle, that crossing is added at the start of the first run or the end
        /// of the last, so the edge meets the end wall. If nothing of the edge is visible, a flat
        /// edge along the boundary is built instead.
        /// </summary>
        private List<Point[]> ClipBounds(Point[] topPoints, Point[] botPoints, Rectangle clipRect, bool fillable,bool isTop)
        {
            bool isxAscending = topPoints[0].X < topPoints[topPoints.Length - 1].X;
            var list = Intersections(isTop? topPoints: botPoints, clipRect, fillable);
            if (list.Count > 0)
            {
                var comparer = new PointXComparer(!isxAscending);
                for (int i = 0; i < list.Count; i++)
                {
                    var item = list[i];
                    Array.Sort(item, comparer);
                    list[i] = item;
                }

                var intersections = FindIntersections(topPoints[0], botPoints[0], clipRect);
                if (intersections != null && intersections.Length >= 1)
                {
                    if ((isTop && topPoints[0].Y < 0)
                    || (!isTop && botPoints[0].Y > clipRect.Height))
                    {
                        Point[] point = list[0];
                        Point[] intersected = new Point[point.Length + 1];

                        Point p = intersections[0];
                        // For the bottom edge with two crossings, the one with larger Y, lower on
                        // screen, is used.
                        if (!isTop && intersections.Length > 1)
                        {
                            if (intersections[0].Y < intersections[1].Y)
                                p = intersections[1];
                        }

                        intersected[0] = p;

                        Array.Copy(point, 0, intersected, 1, point.Length);
                        list[0] = intersected;
                    }
                }

                var intersections2 = FindIntersections(topPoints[topPoints.Length - 1],
                    botPoints[botPoints.Length - 1], clipRect);
                if (intersections2 != null && intersections2.Length >= 1)
                {
                    if ((isTop && topPoints[topPoints.Length - 1].Y < 0)
                        || (!isTop && botPoints[botPoints.Length - 1].Y > clipRect.Height))
                    {
                        Point[] point = list[list.Count - 1];
                        int oldLength = point.Length;
                        Array.Resize(ref point, oldLength + 1);
                        Point p = intersections2[0];
                        // Same choice of the lower crossing at the far end.
                        if (!isTop && intersections2.Length > 1)
                        {
                            if (intersections2[0].Y < intersections2[1].Y)
                                p = intersections2[1];
                        }
                        point[oldLength] = p;
                        list[list.Count - 1] = point;
                    }
                }

            }
            else
            {
                // For each column whose top and bottom straddle the boundary (top ≤ 0 ≤ bottom for
                // the top edge, top ≤ Height ≤ bottom for the bottom edge) a boundary point is
                // added with X clamped to 0..clipRect.Width; e.g. a column from Y −5 to 30 gives a
                // top point at (x, 0). Exact duplicates are skipped.
                DynamicArray<Point> linearPoints = new DynamicArray<Point>(0);

                for (int i = 0; i < topPoints.Length; i++)
                {
                    double xPosition = Math.Max(0, Math.Min(topPoints[i].X, clipRect.Width));
                    Point linearPoint = new Point(xPosition, 0);
                    if (isTop)
                    {
                        if (topPoints[i].Y <= 0 && botPoints[i].Y >= 0 && !linearPoints.Contains(linearPoint))
                            linearPoints.Add(linearPoint);
                    }
                    else
                    {
                        linearPoint.Y = clipRect.Height;
                        if (topPoints[i].Y <= clipRect.Height && botPoints[i].Y >= clipRect.Height && !linearPoints.Contains(linearPoint))
                            linearPoints.Add(linearPoint);
                    }

                }


                // If no column straddles the boundary the list stays empty, which CreateSegments
                // handles.
                if (linearPoints.Length > 0)
                    list.Add(linearPoints.ToArray());
            }

            return list;
        }

        /// <summary>
        /// Extrudes each edge of the closed polygon by depth into a quad: four new positions per
        /// edge (start, end, start moved back, end moved back) and two triangles, (0,1,2) and
        /// (2,1,3) relative to the quad when isClockWise, reversed otherwise. For 4 points that is
        /// 16 positions and 24 indices; the modulo joins the last point back to the first.
        /// </summary>
        private void GenerateSide(ThreeDGeometryShape dataPoint3DShape, List<int> indices, List<Point3D> points, double depth, bool isClockWise)
        {
            // New vertices start after the positions already present, so indices stay valid when
            // several runs share the shape.
            int index = dataPoint3DShape.Geometry3DPositions.Count;

            var count = points.Count;
            for (int i = 0; i < count; i++)
            {
                var p1 = points[i];
                p1.Z += depth;

                var p2 = points[(i + 1) % (count)];
                p2.Z += depth;

                dataPoint3DShape.Geometry3DPositions.Add(points[i]);
                dataPoint3DShape.Geometry3DPositions.Add(points[(i + 1) % (count)]);
                dataPoint3DShape.Geometry3DPositions.Add(p1);
                dataPoint3DShape.Geometry3DPositions.Add(p2);

                indices.Add(index + (i * 4));
                if (isClockWise)
                {
                    indices.Add(index + (i * 4) + 1);
                    indices.Add(index + (i * 4) + 2);
                }
                else
                {
                    indices.Add(index + (i * 4) + 2);
                    indices.Add(index + (i * 4) + 1);
                }

                indices.Add(index + (i * 4) + 2);
                if (isClockWise)
                {
                    indices.Add(index + (i * 4) + 1);
                    indices.Add(index + (i * 4) + 3);
                }
                else
                {
                    indices.Add(index + (i * 4) + 3);
                    indices.Add(index + (i * 4) + 1);
                }
            }
        }

        /// <summary>
        /// Appends the polygon's positions and triangulates it as a strip between its halves:
        /// column i joins top points i and i+1 with bottom points pointCount − 1 − i and pointCount
        /// − 2 − i in two triangles. With 6 points the columns use (0,1,5,4) and (1,2,4,3). Front
        /// and back use opposite windings, and the halves must be equal in length for the pairing
        /// to line up.
        /// </summary>
        private void GenerateSurface(ThreeDGeometryShape dataPoint3DShape, List<int> indices, List<Point3D> points, int pointCount, bool isFront, bool isClockWise)
        {
            int index = dataPoint3DShape.Geometry3DPositions.Count;
            int count = pointCount / 2;
            dataPoint3DShape.Geometry3DPositions.AddRange(points);

            for (int i = 0; i < count - 1; i++)
            {
                int topTrailIndex = i;
                int topLeadIndex = i + 1;
                int botTrailIndex = pointCount - i - 1;
                int botLeadIndex = pointCount - i - 2;

                // Swaps are decided on local indices, before the base offset is added.
                SwapIndexsIfNeed(points, ref topTrailIndex, ref botTrailIndex);
                SwapIndexsIfNeed(points, ref topLeadIndex, ref botLeadIndex);

                topTrailIndex += index;
                topLeadIndex += index;
                botTrailIndex += index;
                botLeadIndex += index;

                if (isFront)
                {
                    indices.Add(topTrailIndex);
                    if (isClockWise)
                    {
                        indices.Add(botTrailIndex);
                        indices.Add(botLeadIndex);
                    }
                    else
                    {
                        indices.Add(botLeadIndex);
                        indices.Add(botTrailIndex);
                    }

                    indices.Add(topTrailIndex);
                    if (isClockWise)
                    {
                        indices.Add(botLeadIndex);
                        indices.Add(topLeadIndex);
                    }
                    else
                    {
                        indices.Add(topLeadIndex);
                        indices.Add(botLeadIndex);
                    }

                }
                else
                {
                    indices.Add(topTrailIndex);
                    if (isClockWise)
                    {
                        indices.Add(botLeadIndex);
                        indices.Add(botTrailIndex);
                    }
                    else
                    {
                        indices.Add(botTrailIndex);
                        indices.Add(botLeadIndex);
                    }
                    
                    indices.Add(topTrailIndex);
                    if (isClockWise)
                    {
                        indices.Add(topLeadIndex);
                        indices.Add(botLeadIndex);
                    }
                    else
                    {
                        indices.Add(botLeadIndex);
                        indices.Add(topLeadIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Swaps the indices when the top point has a larger Y than the bottom point at exactly the
        /// same X, so the top index names the upper point of a vertical pair; points at different X
        /// are left alone.
        /// </summary>
        private void SwapIndexsIfNeed(List<Point3D> points, ref int topIndex, ref int botIndex)
        {
            if (points[topIndex].Y > points[botIndex].Y)
            {
                if (points[topIndex].X == points[botIndex].X)
                {
                    int tmp = topIndex;
                    topIndex = botIndex;
                    botIndex = tmp;
                }
            }
        }

        /// <summary>
        /// Same rule for 2D points, used while splitting the outline in CreateSegments.
        /// </summary>
        private void SwapIndexsIfNeed(Point[] points, ref int topIndex, ref int botIndex)
        {
            if (points[topIndex].Y > points[botIndex].Y)
            {
                if (points[topIndex].X == points[botIndex].X)
                {
                    int tmp = topIndex;
                    topIndex = botIndex;
                    botIndex = tmp;
                }
            }
        }

        /// <summary>
        /// Inserts where the top edge crosses the bottom edge: for each i below half the length it
        /// intersects top segment i→i+1 with mirrored bottom segment (Length − 1 − i)→(Length − 2 −
        /// i) and, when IntersectLines returns a point, adds it to both halves, so they stay equal
        /// in length. E.g. top (0,10)→(10,30) against bottom (0,20)→(10,20) meet at (5,20), giving
        /// top (0,10),(5,20) and bottom (0,20),(5,20).
        /// </summary>
        private Point[] FindIntersectionPoints(Point[] points)
        {
            List<Point> retPoints = new List<Point>();
            List<Point> intersectedPoints = new List<Point>();


            var count = points.Length;
            int halfCount = points.Length / 2;
            for (int i = 0; i < halfCount; i++)
            {
                Point point1 = points[i];
                Point point2 = points[i + 1];
                Point point3 = points[count - i - 1];
                Point point4 = points[count - i - 2];

                Point intersection = GeometryHelper.IntersectLines(ref point1, ref point2, ref point3, ref point4);
                if (!double.IsNaN(intersection.X))
                {
                    retPoints.Add(points[i]);
                    retPoints.Add(intersection);
                    intersectedPoints.Add(point3);
                    intersectedPoints.Add(intersection);
                }
                else
                {
                    retPoints.Add(points[i]);
                    intersectedPoints.Add(point3);
                }
            }
            // The bottom half was gathered left to right along the pairing, so it is reversed to
            // restore the outline's return direction.
            intersectedPoints.Reverse();
            retPoints.AddRange(intersectedPoints);

            return retPoints.ToArray();
        }

        /// <summary>
        /// Projects the front outline stored by CreateSegments back to 2D through the grandparent
        /// Line3DChartShape and returns it with indicator size 3. It reads the first child, so
        /// Build3DShape must have added one; only that child's positions are used.
        /// </summary>
        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 3;

            IVisualShape shape = drawingContext.CreateVisualShape(null, shapeRect.Size);
            IGeometry geo = shape.CreateGeometry(true);

            ChartObject co = FindChartObject();
            Line3DChartShape cs = _parent._parent as Line3DChartShape;

            // Scale from the shape's bounds to shapeRect; e.g. shapeRect 200×100 over BoundsCore
            // 2×1 gives 100×100.
            Rectangle convertRect = new Rectangle(0, 0, shapeRect.Width / BoundsCore.Width, shapeRect.Height / BoundsCore.Height);

            ThreeDGeometryShape geoShape = _childShapes._innerArray[0] as ThreeDGeometryShape;
            var selection3DPoints = geoShape.Selection3DPositions;

            var points = cs.ConvertFrom3DTo2D(co, convertRect, shapeRect, selection3DPoints.ToArray());

            // Each projected point is a separate MoveTo, with no LineTo joining them.
            for (int i = 0; i < points.Length; i++)
            {
                geo.MoveTo(points[i]);
            }

            return shape.GetGeometries();
        }
    }
}

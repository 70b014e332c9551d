/*
 * Turns one 3D triangle into depth-tagged 2D projections for a surface chart. Render transforms
 * the three vertices through the view matrix, optionally flattened onto ZPlane, and builds an open
 * path through them. It picks front or back brushes from the angle between the view's Eye and the
 * face normal. Surface, SurfaceWireframe and SurfaceZone go through RenderSimple; every other type
 * goes through RenderComplex, which adds contour lines where the vertices' _c values cross each
 * level and, except for the contour-only types, band polygons between levels. DataSeries must be
 * set before rendering, because it supplies the chart type, mesh mode, contour levels and brush
 * converter.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
    internal class Triangle3D : IElement3D
    {
        private Point4D _point1;

        private Point4D _point2;

        private Point4D _point3;

        private Brush _fill;

        private Brush _backFill;

        private Brush _stroke;

        private Brush _backStroke;

        /// <summary>
        /// Base depth for this triangle's projections. Lines and band polygons add small offsets to
        /// it (0.0001, 0.002, 0.01) so mesh and contour lines sort above the fill.
        /// </summary>
        private double _zIndex;

        /// <summary>
        /// When not NaN, every vertex and contour point is placed at this Z instead of its own
        /// before transforming, giving a flat projection of the triangle.
        /// </summary>
        private double _zPlane;

        /// <summary>
        /// Used only by the SurfaceZone path, to pick a single fill brush through the series'
        /// converter.
        /// </summary>
        private double _zCommon;

        /// <summary>
        /// Supplies chart type, mesh mode, contour levels and value converter. Render dereferences
        /// it, so it must be non-null.
        /// </summary>
        private GridDataSeries _dataSeries;

        public Point4D Point1
        {
            get
            {
                return _point1;
            }
            set
            {
                _point1 = value;
            }
        }

        public Point4D Point2
        {
            get
            {
                return _point2;
            }
            set
            {
                _point2 = value;
            }
        }

        public Point4D Point3
        {
            get
            {
                return _point3;
            }
            set
            {
                _point3 = value;
            }
        }

        public Brush Fill
        {
            get
            {
                return _fill;
            }
            set
            {
                _fill = value;
            }
        }

        public Brush BackFill
        {
            get
            {
                return _backFill;
            }
            set
            {
                _backFill = value;
            }
        }

        public Brush Stroke
        {
            get
            {
                return _stroke;
            }
            set
            {
                _stroke = value;
            }
        }

        public Brush BackStroke
        {
            get
            {
                return _backStroke;
            }
            set
            {
                _backStroke = value;
            }
        }

        public double ZIndex
        {
            get
            {
                return _zIndex;
            }
            set
            {
                _zIndex = value;
            }
        }

        public double ZPlane
        {
            get
            {
                return _zPlane;
            }
            set
            {
                _zPlane = value;
            }
        }

        internal double ZCommon
        {
            get
            {
                return _zCommon;
            }
            set
            {
                _zCommon = value;
            }
        }

        internal GridDataSeries DataSeries
        {
            get
            {
                return _dataSeries;
            }
            set
            {
                _dataSeries = value;
            }
        }
        /// <summary>
        /// Creates a Triangle3D instance.
        /// </summary>
        public Triangle3D()
        {
            // NaN marks the triangle as not flattened, so Render uses each vertex's own Z.
            ZPlane = double.NaN;
        }

        /// <summary>
        /// Returns the vertex with the lowest Z, paired with X and Y from the matching projected
        /// point. When two vertices share Z, their projected points are first replaced by their
        /// midpoint. So for Z values 1, 1, 5 the result is the midpoint of pt1 and pt2 with Z 1. If
        /// no comparison holds, as with NaN values, the default (0,0,0) is returned.
        /// </summary>
        private Point3D GetMin(Point3D pt1, Point3D pt2, Point3D pt3)
        {
            Point3D result = default(Point3D);
            if (Point1.Z == Point2.Z)
            {
                pt2 = new Point3D(0.5 * (pt1.X + pt2.X), 0.5 * (pt1.Y + pt2.Y), 0.0);
                pt1 = pt2;
            }
            if (Point2.Z == Point3.Z)
            {
                pt3 = new Point3D(0.5 * (pt2.X + pt3.X), 0.5 * (pt2.Y + pt3.Y), 0.0);
                pt2 = pt3;
            }
            if (Point1.Z == Point3.Z)
            {
                pt3 = new Point3D(0.5 * (pt1.X + pt3.X), 0.5 * (pt1.Y + pt3.Y), 0.0);
                pt1 = pt3;
            }
            return (!(Point1.Z <= Point2.Z) || Point1.Z > Point3.Z) ? ((!(Point2.Z <= Point1.Z) || Point2.Z > Point3.Z) ? ((!(Point3.Z <= Point1.Z) || Point3.Z > Point2.Z) ? result : new Point3D(pt3.X, pt3.Y, Point3.Z)) : new Point3D(pt2.X, pt2.Y, Point2.Z)) : new Point3D(pt1.X, pt1.Y, Point1.Z);
        }

        /// <summary>
        /// Mirror of GetMin for the highest Z, with the same midpoint merging. For Z values 2, 7, 7
        /// the result is the midpoint of pt2 and pt3 with Z 7.
        /// </summary>
        private Point3D GetMax(Point3D pt1, Point3D pt2, Point3D pt3)
        {
            Point3D result = default(Point3D);
            if (Point1.Z == Point2.Z)
            {
                pt2 = new Point3D(0.5 * (pt1.X + pt2.X), 0.5 * (pt1.Y + pt2.Y), 0.0);
                pt1 = pt2;
            }
            if (Point2.Z == Point3.Z)
            {
                pt3 = new Point3D(0.5 * (pt2.X + pt3.X), 0.5 * (pt2.Y + pt3.Y), 0.0);
                pt2 = pt3;
            }
            if (Point1.Z == Point3.Z)
            {
                pt3 = new Point3D(0.5 * (pt1.X + pt3.X), 0.5 * (pt1.Y + pt3.Y), 0.0);
                pt1 = pt3;
            }
            return (!(Point1.Z >= Point2.Z) || Point1.Z < Point3.Z) ? ((!(Point2.Z >= Point1.Z) || Point2.Z < Point3.Z) ? ((!(Point3.Z >= Point1.Z) || Point3.Z < Point2.Z) ? result : new Point3D(pt3.X, pt3.Y, Point3.Z)) : new Point3D(pt2.X, pt2.Y, Point2.Z)) : new Point3D(pt1.X, pt1.Y, Point1.Z);
        }

        /// <summary>
        /// Draws the triangle as one filled path plus its mesh lines. The lines go at ZIndex +
        /// 0.0001 so they sort just above the fill.
        /// </summary>
        private IList<Element3DProjection> RenderSimple(Point3D pt1, Point3D pt2, Point3D pt3, PathGeometry data, Brush stroke, Brush fill, Chart3DType ct)
        {
            List<Element3DProjection> list = new List<Element3DProjection>();
            double zIndex = ZIndex;
            double zorder = zIndex + 0.0001;
            // SurfaceZone colours the whole triangle by ZCommon when the series has a converter;
            // otherwise the brush picked by Render is kept.
            if (ct == Chart3DType.SurfaceZone)
            {
                IValueToBrush valueConverter = DataSeries._valueConverter;
                if (valueConverter != null)
                {
                    fill = valueConverter.ValueToBrush(ZCommon);
                }
            }
            list.Add(new PathProjection(data, null, fill, zIndex));
            // The path figure is left open, so the pt3-to-pt1 edge is drawn separately here in the
            // fill brush.
            list.Add(new LineProjection(pt3.X, pt3.Y, pt1.X, pt1.Y, zorder, fill));
            AddMesh(list, pt1, pt2, pt3, stroke, fill, zorder);
            return list;
        }

        /// <summary>
        /// Draws the fill and mesh first. Then, for each contour level, it adds the line where the
        /// vertices' _c values cross that level and, for filled types, a polygon for the band
        /// between that level and the previous one. The line's ID decides which triangle corners
        /// close the band.
        /// </summary>
        private IList<Element3DProjection> RenderComplex(Point3D pt1, Point3D pt2, Point3D pt3, PathGeometry data, Brush stroke, Brush fill, Matrix3D mat, Chart3DType ct)
        {
            double[] contourLevels = DataSeries._contourLevels;
            IValueToBrush valueConverter = DataSeries._valueConverter;
            List<Element3DProjection> list = new List<Element3DProjection>();
            double zIndex = ZIndex;
            double zorder = zIndex + 0.0001;
            // The mesh sits at zorder + 0.002: above the fill and band polygons at zorder, but
            // below the contour lines that AddLevelLine places at zorder + 0.01.
            AddMesh(list, pt1, pt2, pt3, stroke, fill, zorder + 0.002);
            if (ct != Chart3DType.SurfaceWireframeContour)
            {
                list.Add(new PathProjection(data, stroke, fill, zIndex));
            }
            double value1 = Point1._c;
            double value2 = Point2._c;
            double value3 = Point3._c;
            int levelCount = contourLevels.Length;
            // One entry per level, left null when that level draws no line on this triangle. The
            // next iteration compares against it to decide which band to fill.
            List<Line2D>[] levelLines = new List<Line2D>[levelCount];
            for (int i = 0; i < levelCount; i++)
            {
                double level = contourLevels[i];
                // Levels below all three values are skipped, and their levelLines entry stays
                // null.
                if (!(level < value1 && level < value2 && level < value3))
                {
                    Brush levelBrush = null;
                    // fill is reassigned here and carries over to later levels. Without a
                    // converter, bands keep Render's brush and contour lines get a null stroke.
                    if (valueConverter != null)
                    {
                        fill = valueConverter.ValueToBrushStep(level + double.Epsilon);
                        levelBrush = valueConverter.ValueToBrush(level);
                    }
                    if (i > 0 && ct != Chart3DType.SurfaceWireframeContour && ct != Chart3DType.SurfaceContour)
                    {
                        double prevLevel = contourLevels[i - 1];
                        // When this level is at or above all values and the previous one is at or
                        // below all of them, the whole triangle lies in this band. It is filled,
                        // and its pt3-pt1 edge is drawn separately.
                        if (level >= value1 && level >= value2 && level >= value3 && prevLevel <= value1 && prevLevel <= value2 && prevLevel <= value3)
                        {
                            list.Add(new PolygonProjection(new PointCollection
                            {
                                new Point(pt1.X, pt1.Y),
                                new Point(pt2.X, pt2.Y),
                                new Point(pt3.X, pt3.Y),
                                new Point(pt1.X, pt1.Y)
                            }, null, fill, zorder));
                            list.Add(new LineProjection(pt3.X, pt3.Y, pt1.X, pt1.Y, zorder, fill));
                        }
                    }
                    List<Point> points = new List<Point>();
                    // Each branch finds the one vertex on its own side of the level and passes it
                    // first, so the line crosses that vertex's two edges. IDs 1, 3 and 5 mean
                    // Point1, Point2 or Point3 is alone at or below the level; IDs 2, 4 and 6 mean
                    // it is alone at or above. With values 1, 4, 6 and level 2, the case is ID 1.
                    if (level >= value1 && level <= value2 && level <= value3)
                    {
                        levelLines[i] = AddLevelLine(list, mat, levelBrush, Point1, Point2, Point3, level, zorder, 1);
                        // This is the first line on the triangle after a level with none. The band
                        // below it is the line's endpoints plus the corners at or below the level,
                        // here pt1.
                        if (i > 0 && levelLines[i - 1] == null && levelLines[i] != null)
                        {
                            foreach (Line2D line in levelLines[i])
                            {
                                points.Add(line.Point1);
                                points.Add(line.Point2);
                            }
                            points.Add(pt1.To2D());
                            AddLevelPolygon(ct, list, fill, zorder, points.ToArray());
                        }
                    }
                    else if (level <= value1 && level >= value2 && level >= value3)
                    {
                        levelLines[i] = AddLevelLine(list, mat, levelBrush, Point1, Point2, Point3, level, zorder, 2);
                        if (i > 0 && levelLines[i - 1] == null && levelLines[i] != null)
                        {
                            foreach (Line2D line in levelLines[i])
                            {
                                points.Add(line.Point1);
                                points.Add(line.Point2);
                            }
                            // For ID 2, the corners below this level are pt2 and pt3.
                            points.Add(pt2.To2D());
                            points.Add(pt3.To2D());
                            AddLevelPolygon(ct, list, fill, zorder, points.ToArray());
                        }
                    }
                    else if (level >= value2 && level <= value1 && level <= value3)
                    {
                        levelLines[i] = AddLevelLine(list, mat, levelBrush, Point2, Point1, Point3, level, zorder, 3);
                        if (i > 0 && levelLines[i - 1] == null && levelLines[i] != null)
                        {
                            foreach (Line2D line in levelLines[i])
                            {
                                points.Add(line.Point1);
                                points.Add(line.Point2);
                            }
                            points.Add(pt2.To2D());
                            AddLevelPolygon(ct, list, fill, zorder, points.ToArray());
                        }
                    }
                    else if (level <= value2 && level >= value1 && level >= value3)
                    {
                        levelLines[i] = AddLevelLine(list, mat, levelBrush, Point2, Point1, Point3, level, zorder, 4);
                        if (i > 0 && levelLines[i - 1] == null && levelLines[i] != null)
                        {
                            foreach (Line2D line in levelLines[i])
                            {
                                points.Add(line.Point1);
                                points.Add(line.Point2);
                            }
                            points.Add(pt1.To2D());
                            points.Add(pt3.To2D());
                            AddLevelPolygon(ct, list, fill, zorder, points.ToArray());
                        }
                    }
                    else if (level >= value3 && level <= value1 && level <= value2)
                    {
                        levelLines[i] = AddLevelLine(list, mat, levelBrush, Point3, Point1, Point2, level, zorder, 5);
                        if (i > 0 && levelLines[i - 1] == null && levelLines[i] != null)
                        {
                            foreach (Line2D line in levelLines[i])
                            {
                                points.Add(line.Point1);
                                points.Add(line.Point2);
                            }
                            points.Add(pt3.To2D());
                            AddLevelPolygon(ct, list, fill, zorder, points.ToArray());
                        }
                    }
                    else if (level <= value3 && level >= value1 && level >= value2)
                    {
                        levelLines[i] = AddLevelLine(list, mat, levelBrush, Point3, Point1, Point2, level, zorder, 6);
                        if (i > 0 && levelLines[i - 1] == null && levelLines[i] != null)
                        {
                            foreach (Line2D line in levelLines[i])
                            {
                                points.Add(line.Point1);
                                points.Add(line.Point2);
                            }
                            points.Add(pt1.To2D());
                            points.Add(pt2.To2D());
                            AddLevelPolygon(ct, list, fill, zorder, points.ToArray());
                        }
                    }
                    // Both this level and the previous one drew lines. The band is the four
                    // endpoints plus any corner lying between the two levels, chosen from the pair
                    // of IDs.
                    if (i > 0 && levelLines[i] != null && levelLines[i - 1] != null)
                    {
                        points.Clear();
                        foreach (Line2D line in levelLines[i - 1])
                        {
                            points.Add(line.Point1);
                            points.Add(line.Point2);
                        }
                        foreach (Line2D line in levelLines[i])
                        {
                            points.Add(line.Point1);
                            points.Add(line.Point2);
                        }
                        // Example: ID 2 now (Point1 alone above) after ID 3 (Point2 alone below)
                        // leaves Point3 between the levels, so pt3 is added.
                        if (levelLines[i][0].ID == 2 && levelLines[i - 1][0].ID == 3)
                        {
                            points.Add(pt3.To2D());
                            AddLevelPolygon(ct, list, fill, zorder, points.ToArray());
                        }
                        else if (levelLines[i][0].ID == 2 && levelLines[i - 1][0].ID == 5)
                        {
                            points.Add(pt2.To2D());
                            AddLevelPolygon(ct, list, fill, zorder, points.ToArray());
                        }
                        else if (levelLines[i][0].ID == 4 && levelLines[i - 1][0].ID == 1)
                        {
                            points.Add(pt3.To2D());
                            AddLevelPolygon(ct, list, fill, zorder, points.ToArray());
                        }
                        else if (levelLines[i][0].ID == 4 && levelLines[i - 1][0].ID == 5)
                        {
                            points.Add(pt1.To2D());
                            AddLevelPolygon(ct, list, fill, zorder, points.ToArray());
                        }
                        else if (levelLines[i][0].ID == 6 && levelLines[i - 1][0].ID == 1)
                        {
                            points.Add(pt2.To2D());
                            AddLevelPolygon(ct, list, fill, zorder, points.ToArray());
                        }
                        else if (levelLines[i][0].ID == 6 && levelLines[i - 1][0].ID == 3)
                        {
                            points.Add(pt1.To2D());
                            AddLevelPolygon(ct, list, fill, zorder, points.ToArray());
                        }
                        else
                        {
                            // All other ID pairs add no corner and use the four endpoints alone.
                            AddLevelPolygon(ct, list, fill, zorder, points.ToArray());
                        }
                    }
                    // This level draws no line but the previous one did. The band above the
                    // previous line is closed with the corners that lay above it, for example pt2
                    // and pt3 after ID 1.
                    if (i > 0 && levelLines[i] == null && levelLines[i - 1] != null)
                    {
                        points.Clear();
                        foreach (Line2D line in levelLines[i - 1])
                        {
                            points.Add(line.Point1);
                            points.Add(line.Point2);
                        }
                        switch (levelLines[i - 1][0].ID)
                        {
                            case 1:
                                points.Add(pt2.To2D());
                                points.Add(pt3.To2D());
                                AddLevelPolygon(ct, list, fill, zorder, points.ToArray());
                                break;
                            case 2:
                                points.Add(pt1.To2D());
                                AddLevelPolygon(ct, list, fill, zorder, points.ToArray());
                                break;
                            case 3:
                                points.Add(pt1.To2D());
                                points.Add(pt3.To2D());
                                AddLevelPolygon(ct, list, fill, zorder, points.ToArray());
                                break;
                            case 4:
                                points.Add(pt2.To2D());
                                AddLevelPolygon(ct, list, fill, zorder, points.ToArray());
                                break;
                            case 5:
                                points.Add(pt1.To2D());
                                points.Add(pt2.To2D());
                                AddLevelPolygon(ct, list, fill, zorder, points.ToArray());
                                break;
                            case 6:
                                points.Add(pt3.To2D());
                                AddLevelPolygon(ct, list, fill, zorder, points.ToArray());
                                break;
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Uses the chart type stored on DataSeries.
        /// </summary>
        public virtual IList<Element3DProjection> Render(IView3D view)
        {
            return Render(view, DataSeries._charttype);
        }

        internal IList<Element3DProjection> Render(IView3D view, Chart3DType ct)
        {
            Point3D pt1;
            Point3D pt2;
            Point3D pt3;
            if (double.IsNaN(ZPlane))
            {
                pt1 = Matrix3DHelper.Transform(view.Matrix, Point1);
                pt2 = Matrix3DHelper.Transform(view.Matrix, Point2);
                pt3 = Matrix3DHelper.Transform(view.Matrix, Point3);
            }
            else
            {
                double zPlane = ZPlane;
                pt1 = Matrix3DHelper.Transform(view.Matrix, new Point4D(Point1.X, Point1.Y, zPlane, 0.0));
                pt2 = Matrix3DHelper.Transform(view.Matrix, new Point4D(Point2.X, Point2.Y, zPlane, 0.0));
                pt3 = Matrix3DHelper.Transform(view.Matrix, new Point4D(Point3.X, Point3.Y, zPlane, 0.0));
            }
            // Only two segments are added and the figure stays open, so this path does not stroke
            // the pt3-to-pt1 edge; RenderSimple draws that edge as a separate line.
            PathFigure pathFigure = new PathFigure();
            pathFigure.IsClosed = false;
            pathFigure.IsFilled = true;
            pathFigure.StartPoint = new Point(pt1.X, pt1.Y);
            pathFigure.Segments.Add(new LineSegment
            {
                Point = new Point(pt2.X, pt2.Y)
            });
            pathFigure.Segments.Add(new LineSegment
            {
                Point = new Point(pt3.X, pt3.Y)
            });
            pathFigure.Freeze();
            Vector3D v1 = new Vector3D(pt1.X, pt1.Y, pt1.Z);
            Vector3D v2 = new Vector3D(pt2.X, pt2.Y, pt2.Z);
            Vector3D v3 = new Vector3D(pt3.X, pt3.Y, pt3.Z);
            // Face normal from the transformed vertices. Its direction follows vertex order, so
            // swapping two vertices swaps front and back.
            Vector3D up = Vector3D.CrossProduct(v2 - v1, v3 - v1);
            double angle = Math.Abs(Vector3D.AngleBetween(view.Eye, up));
            PathGeometry pathData = new PathGeometry
            {
                Figures = { pathFigure }
            };
            // AngleBetween gives degrees. An angle above 90, such as 120, means the normal faces
            // away from Eye, so the back brushes are used.
            Brush fill = (angle > 90.0) ? BackFill : Fill;
            Brush stroke = (angle > 90.0) ? BackStroke : Stroke;
            // Surface, SurfaceWireframe and SurfaceZone take the simple path; every other type
            // gets contour processing.
            return (ct != Chart3DType.Surface && ct != Chart3DType.SurfaceWireframe) ? ((ct == Chart3DType.SurfaceZone) ? RenderSimple(pt1, pt2, pt3, pathData, stroke, fill, ct) : RenderComplex(pt1, pt2, pt3, pathData, stroke, fill, view.Matrix, ct)) : RenderSimple(pt1, pt2, pt3, pathData, stroke, fill, ct);
        }

        /// <summary>
        /// Adds the pt1-pt2 and pt2-pt3 edges as lines at depth z. In XY mode both use stroke. In X
        /// or Y mode, only an edge whose model vertices share Y or X respectively uses stroke, and
        /// its neighbour uses fill; if neither pair matches, no line is added. Any other mode draws
        /// both edges in fill. The pt3-pt1 edge is never added here.
        /// </summary>
        private void AddMesh(List<Element3DProjection> list, Point3D pt1, Point3D pt2, Point3D pt3, Brush stroke, Brush fill, double z)
        {
            SurfaceMeshAppearance mesh = DataSeries._mesh;
            if (mesh == SurfaceMeshAppearance.XY)
            {
                list.Add(new LineProjection(pt1.X, pt1.Y, pt2.X, pt2.Y, z, stroke));
                list.Add(new LineProjection(pt2.X, pt2.Y, pt3.X, pt3.Y, z, stroke));
            }
            else if (mesh == SurfaceMeshAppearance.X)
            {
                if (Point1.Y == Point2.Y)
                {
                    list.Add(new LineProjection(pt1.X, pt1.Y, pt2.X, pt2.Y, z, stroke));
                    list.Add(new LineProjection(pt2.X, pt2.Y, pt3.X, pt3.Y, z, fill));
                }
                if (Point2.Y == Point3.Y)
                {
                    list.Add(new LineProjection(pt2.X, pt2.Y, pt3.X, pt3.Y, z, stroke));
                    list.Add(new LineProjection(pt1.X, pt1.Y, pt2.X, pt2.Y, z, fill));
                }
            }
            else if (mesh == SurfaceMeshAppearance.Y)
            {
                if (Point1.X == Point2.X)
                {
                    list.Add(new LineProjection(pt1.X, pt1.Y, pt2.X, pt2.Y, z, stroke));
                    list.Add(new LineProjection(pt2.X, pt2.Y, pt3.X, pt3.Y, z, fill));
                }
                if (Point2.X == Point3.X)
                {
                    list.Add(new LineProjection(pt2.X, pt2.Y, pt3.X, pt3.Y, z, stroke));
                    list.Add(new LineProjection(pt1.X, pt1.Y, pt2.X, pt2.Y, z, fill));
                }
            }
            else
            {
                list.Add(new LineProjection(pt1.X, pt1.Y, pt2.X, pt2.Y, z, fill));
                list.Add(new LineProjection(pt2.X, pt2.Y, pt3.X, pt3.Y, z, fill));
            }
        }

        /// <summary>
        /// Linear interpolation along p1 to p2 by Z, with t = (p1.Z - z) / (p1.Z - p2.Z). With p1.Z
        /// 0, p2.Z 10 and z 2.5, t is 0.25. AddLevelLine replaces the result when the edge's _z
        /// values are equal.
        /// </summary>
        private Point3D Intersect(Point4D p1, Point4D p2, double z)
        {
            double t = (p1.Z - z) / (p1.Z - p2.Z);
            return new Point3D(p1.X + t * (p2.X - p1.X), p1.Y + t * (p2.Y - p1.Y), z);
        }

        /// <summary>
        /// Finds where the level crosses the edges pt1-pt2 and pt1-pt3 by interpolating _c to a
        /// target Z on each edge. For example, _c 1 and 5 with _z 0 and 8 give Z 2 for level 2.
        /// Intersect then finds the edge point at that Z.
        /// </summary>
        private List<Line2D> AddLevelLine(List<Element3DProjection> list, Matrix3D m, Brush stroke, Point4D pt1, Point4D pt2, Point4D pt3, double z, double zorder, int id)
        {
            List<Line2D> lines = new List<Line2D>();
            Point3D a = Intersect(pt1, pt2, pt1._z + (z - pt1._c) / (pt2._c - pt1._c) * (pt2._z - pt1._z));
            // A flat edge can't be split by Z, so the far vertex is used instead.
            if (pt1._z == pt2._z)
            {
                a = new Point3D(pt2._x, pt2._y, pt2.Z);
            }
            Point3D a2 = Intersect(pt1, pt3, pt1._z + (z - pt1._c) / (pt3._c - pt1._c) * (pt3._z - pt1._z));
            if (pt1._z == pt3._z)
            {
                a2 = new Point3D(pt3._x, pt3._y, pt3.Z);
            }
            // Keeps contour lines on the same flattened plane as the triangle when ZPlane is set.
            if (!double.IsNaN(ZPlane))
            {
                a.Z = (a2.Z = ZPlane);
            }
            a = Matrix3DHelper.Transform(m, a);
            a2 = Matrix3DHelper.Transform(m, a2);
            // A NaN point yields no line and a null result, which RenderComplex treats as no line
            // at this level.
            if (!a.IsNaN() && !a2.IsNaN())
            {
                // zorder + 0.01 puts contour lines above the mesh and band polygons.
                list.Add(new LineProjection(a.X, a.Y, a2.X, a2.Y, zorder + 0.01, stroke));
                lines.Add(new Line2D
                {
                    Point1 = a.To2D(),
                    Point2 = a2.To2D(),
                    ID = id
                });
                return lines;
            }
            return null;
        }

        /// <summary>
        /// Band polygons are skipped for the contour-only types. For other types, the collected
        /// points come in no fixed winding order, so they are reduced to their convex hull to form
        /// an outline, then drawn with the fill brush for both stroke and fill.
        /// </summary>
        private void AddLevelPolygon(Chart3DType ct, List<Element3DProjection> list, Brush fill, double zorder, params Point[] pts)
        {
            if (ct != Chart3DType.SurfaceWireframeContour && ct != Chart3DType.SurfaceContour)
            {
                List<Point> hull = GrahamConvexHull.FindHull(pts);
                PointCollection pointCollection = new PointCollection();
                foreach (Point item in hull)
                {
                    pointCollection.Add(item);
                }
                pointCollection.Freeze();
                list.Add(new PolygonProjection(pointCollection, fill, fill, zorder));
            }
        }
    }
}

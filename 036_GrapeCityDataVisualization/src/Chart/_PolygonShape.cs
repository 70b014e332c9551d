/*
 * Represents a closed polygon from a list of points and answers hit and overlap queries on it.
 * _contains first rejects points outside the vertices' bounding box, then runs an even-odd
 * ray-crossing test. _intersectsWith runs a separating-axis test on the edge normals of both
 * polygons. Equality compares point lists, and clone copies every vertex.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Collections.Generic;
    using static GrapeCity.DataVisualization.TypeScript.ArrayExtension;

    public class _PolygonShape : _BaseShape, IPolygonShape
    {
        /// <summary>
        /// The constructor stores the caller's list reference as is, and the points getter returns
        /// that same list, so outside changes to the list change this shape.
        /// </summary>
        private readonly List<IPoint> _points;

        public List<IPoint> points
        {
            get { return this._points; }
        }

        public _PolygonShape(List<IPoint> points)
        {
            this._points = points;
        }

        public override bool _contains(IPoint point)
        {
            // The extremes start at the opposite limits, so with an empty point list x0 > x1 and
            // every point fails the bounding-box check below.
            double x0 = double.MaxValue;
            double x1 = double.MinValue;
            double y0 = double.MaxValue;
            double y1 = double.MinValue;

            foreach (var p in this.points)
            {
                x0 = (p.x < x0) ? p.x : x0;
                x1 = (p.x > x1) ? p.x : x1;
                y0 = (p.y < y0) ? p.y : y0;
                y1 = (p.y > y1) ? p.y : y1;
            }
            // The box test is inclusive, so points on the box edge go on to the exact test.
            if ((point.x < x0 || point.x > x1) || (point.y < y0 || point.y > y1))
            {
                return false;
            }
            bool IsInside = false;
            List<IPoint> PointList = this.points;
            int i, j = 0;
            // j trails i by one and starts at the last vertex, so the pair (j, i) visits every
            // edge once, including the closing edge from last to first.
            for (i = 0, j = PointList.Count - 1; i < PointList.Count; j = i++)
            {
                // The edge counts only when it straddles the horizontal line through the point and
                // its crossing x lies right of the point. Each such crossing flips the result.
                // Because of the straddle condition, horizontal edges never count, and the
                // division by a zero y difference is never reached.
                if ((PointList[i].y > point.y) != (PointList[j].y > point.y) &&
                    point.x < (PointList[j].x - PointList[i].x) * (point.y - PointList[i].y) / (PointList[j].y - PointList[i].y) + PointList[i].x)
                {
                    IsInside = !IsInside;
                }
            }
            return IsInside;
        }

        public override bool _intersectsWith(IShape other)
        {
            if (other is _PolygonShape)
            {
                var o = other as _PolygonShape;
                // Both polygons' edges are tried as candidate separating axes.
                List<_PolygonShape> polygons = new List<_PolygonShape>();
                polygons.Add(this);
                polygons.Add(o);
                foreach (var item in polygons)
                {
                    var points = item.points;
                    for (int p = 0; p < points.Count; p++)
                    {
                        //Get edge equation
                        IPoint point1 = points[p];
                        IPoint point2 = points[(p + 1) % points.Count];
                        // The normal of edge (x1,y1)->(x2,y2) is (y2-y1, x1-x2). For the edge
                        // (0,0)->(2,0) this gives (0,-2), so each projection below equals -2y.
                        double vectorx = point2.y - point1.y;
                        double vectory = point1.x - point2.x;

                        //Project shape points on axis
                        double? pMin = null;
                        double? pMax = null;

                        foreach (var item2 in this.points)
                        {
                            double value = vectorx * item2.x + vectory * item2.y;
                            if (pMin == null || value < pMin)
                            {
                                pMin = value;
                            }
                            if (pMax == null || value > pMax)
                            {
                                pMax = value;
                            }
                        }
                        double? oMin = null;
                        double? oMax = null;
                        foreach (var item2 in o.points)
                        {
                            double value = vectorx * item2.x + vectory * item2.y;
                            if (oMin == null || value < oMin)
                            {
                                oMin = value;
                            }
                            if (oMax == null || value > oMax)
                            {
                                oMax = value;
                            }
                        }

                        //If there is no intersection return false
                        if ((pMax ?? 0) < (oMin ?? 0) || (oMax ?? 0) < (pMin ?? 0))
                        {
                            return false;
                        }
                    }
                }
                // If both point lists are empty, no edge is tested and this is reached.
                return true;
            }
            else
            {
                // Overlap is only computed between two polygons. Any other shape type reports no
                // intersection.
                return false;
            }
        }

        public override string type
        {
            get { return "polygon"; }
        }

        public override IQueryInterface queryInterface(string name)
        {
            if (name == "IPolygonShape")
            {
                return this as IPolygonShape;
            }
            else
            {
                return base.queryInterface(name);
            }
        }

        public override bool equalsWith(IShape other)
        {
            if (other == null)
            {
                return false;
            }

            if (this == other)
            {
                return true;
            }

            if (other is _PolygonShape)
            {
                var o = other as _PolygonShape;
                var comparer = _PointEqualityComparer._pointArrayEqualityComparer;
                // Reaching here means a different polygon instance, so equality is decided by the
                // point-list comparer alone.
                return comparer._equalsWith(o.points, this.points);
            }

            return false;
        }

        public override IShape clone()
        {
            // Each vertex is cloned into a new list, so the copy does not share point objects with
            // this shape.
            return new _PolygonShape(this.points.map(a => a.clone()));
        }
    }
}

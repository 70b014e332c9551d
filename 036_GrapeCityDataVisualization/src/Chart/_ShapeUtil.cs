using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart {
    public static partial class _ShapeUtil {
        public const double PRECISION = 1e-08;

        /// <summary>
        /// Gets segments intersect.
        /// </summary>
        /// <param name="a">Define 1st point.</param>
        /// <param name="b">Define 2nd point.</param>
        /// <param name="c">Define 3rd point.</param>
        /// <param name="d">Define 4th point.</param>
        ///<returns>the intersect boolean value.</returns>
        public static bool segmentsIntersect(IPoint a, IPoint b, IPoint c, IPoint d) {
            if (System.Math.Min(a.x, b.x) > System.Math.Max(c.x, d.x)) {
                return false;
            }
            if (System.Math.Min(c.x, d.x) > System.Math.Max(a.x, b.x)) {
                return false;
            }
            if (System.Math.Min(a.y, b.y) > System.Math.Max(c.y, d.y)) {
                return false;
            }
            if (System.Math.Min(c.y, d.y) > System.Math.Max(a.y, b.y)) {
                return false;
            }

            var d1 = ((c.x - a.x) * (b.y - a.y)) - ((b.x - a.x) * (c.y - a.y));
            var d2 = ((d.x - a.x) * (b.y - a.y)) - ((b.x - a.x) * (d.y - a.y));

            var d3 = ((a.x - c.x) * (d.y - c.y)) - ((d.x - c.x) * (a.y - c.y));
            var d4 = ((b.x - c.x) * (d.y - c.y)) - ((d.x - c.x) * (b.y - c.y));

            if (d1 * d2 <= cy.d(67) && d3 * d4 <= cy.d(67)) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets segments intersection.
        /// </summary>
        /// <param name="a">Define 1st point.</param>
        /// <param name="b">Define 2nd point.</param>
        /// <param name="c">Define 3rd point.</param>
        /// <param name="d">Define 4th point.</param>
        ///<returns>The interection point.</returns>
        public static IPoint getSegmentsIntersection(IPoint a, IPoint b, IPoint c, IPoint d) {

            var A1 = b.y - a.y;
            var B1 = a.x - b.x;

            var A2 = d.y - c.y;
            var B2 = c.x - d.x;

            var n = A1 * B2 - B1 * A2;
            if (n == 0) {
                return null;
            }

            var C2 = A2 * c.x + B2 * c.y;
            var u = A2 * a.x + B2 * a.y - C2;
            var u1 = A2 * b.x + B2 * b.y - C2;
            if (u * u1 >= 0) {
                return null;
            }

            var C1 = A1 * a.x + B1 * a.y;
            var u2 = A1 * c.x + B1 * c.y - C1;
            var u3 = A1 * d.x + B1 * d.y - C1;
            if (u2 * u3 >= 0) {
                return null;
            }

            var t = u / n;
            var xt = t * B1;
            var yt = -t * A1;
            return new _Point(a.x + xt, a.y + yt);
        }

        /// <summary>
        /// Gets lines intersection.
        /// </summary>
        /// <param name="a">Define 1st point.</param>
        /// <param name="b">Define 2nd point.</param>
        /// <param name="c">Define 3rd point.</param>
        /// <param name="d">Define 4th point.</param>
        ///<returns>the interection point.</returns>
        public static IPoint getLinesIntersection(IPoint a, IPoint b, IPoint c, IPoint d) {
            var tmp = (b.y - a.y) * (d.x - c.x) - (a.x - b.x) * (c.y - d.y);
            if (tmp == 0) {
                return null;
            }
            var x = ((b.x - a.x) * (d.x - c.x) * (c.y - a.y) + (b.y - a.y) * (d.x - c.x) * a.x - (d.y - c.y) * (b.x - a.x) * c.x) / tmp;
            var y = -((b.y - a.y) * (d.y - c.y) * (c.x - a.x) + (b.x - a.x) * (d.y - c.y) * a.y - (d.x - c.x) * (b.y - a.y) * c.y) / tmp;
            return new _Point(x, y);
        }

        /// <summary>
        /// Gets sweep value.
        /// </summary>
        /// <param name="A">Define 1st point.</param>
        /// <param name="B">Define 2nd point.</param>
        ///<returns>the sweep angle.</returns>
        public static double sweep(IPoint A, IPoint B) {
            var vAB = Vector2d.pointSub(A, B);
            var vX = Vector2d.horizon();
            double sweep = Math.acos(vAB.dot(vX) / vAB.moudule());
            if (vAB.cross(vX) > 0) {
                sweep = _Utility._PI2 - sweep;
            }
            return sweep;
        }

        /// <summary>
        /// Gets Distance from p to line ab.
        /// </summary>
        /// <param name="p">Define point P.</param>
        /// <param name="a">Define point A.</param>
        /// <param name="b">Define point B.</param>
        ///<returns>Distance from p to line ab.</returns>
        public static double DisPointToLine(IPoint p, IPoint a, IPoint b) {
            var ab = new Vector2d(b.x - a.x, b.y - a.y);
            var ap = new Vector2d(p.x - a.x, p.y - a.y);
            return Math.abs(ab.cross(ap)) / ab.moudule();
        }

        /// <summary>
        /// Gets Distance from p to line segment ab.
        /// </summary>
        /// <param name="p">Define point P.</param>
        /// <param name="a">Define point A.</param>
        /// <param name="b">Define point B.</param>
        ///<returns>Distance from p to line ab.</returns>
        public static double DisPointToSegement(IPoint p, IPoint a, IPoint b) {
            var ax = a.x;
            var ay = a.y;
            var bx = b.x;
            var by = b.y;
            var px = p.x;
            var py = p.y;
            var r_number = (bx - ax) * (px - ax) + (by - ay) * (py - ay);
            if (r_number <= 0) {
                var px_a = (px - ax) * (px - ax);
                var py_a = (py - ay) * (py - ay);
                return Math.sqrt(px_a + py_a);
            }
            var a_b_sq = (ax - bx) * (ax - bx) + (ay - by) * (ay - by);
            if (r_number >= a_b_sq) {
                var px_b = (px - bx) * (px - bx);
                var py_b = (py - by) * (py - by);
                return Math.sqrt(px_b + py_b);
            }
            var s = r_number / a_b_sq;
            var pp_x = ax + (bx - ax) * s;
            var pp_y = ay + (by - ay) * s;
            var ret = (px - pp_x) * (px - pp_x) + (pp_y - py) * (pp_y - py);
            return Math.sqrt(ret);
        }

        /// <summary>
        /// Gets Distance from point a to point b.
        /// </summary>
        /// <param name="a">Define point A.</param>
        /// <param name="b">Define point B.</param>
        ///<returns>Distance from a to b.</returns>
        public static double DisPointToPoint(IPoint a, IPoint b) {

            return Math.sqrt(Math.pow(b.x - a.x, 2) + Math.pow(b.y - a.y, 2));
        }

        /// <summary>
        /// Gets the square of Distance from point a to point b, it is more quick..
        /// </summary>
        /// <param name="a">Define point A.</param>
        /// <param name="b">Define point B.</param>
        ///<returns>The square of the distance from a to b.</returns>
        public static double DisPointToPointSquare(IPoint a, IPoint b) {

            return Math.pow(b.x - a.x, 2) + Math.pow(b.y - a.y, 2);
        }

        /// <summary>
        /// Gets an end point fromm a start point and a direction with a distance. 
        /// </summary>
        /// <param name="start">Define start point.</param>
        /// <param name="direction">Define shooting direction.</param>
        /// <param name="distance">Define distance.</param>
        ///<returns>The end point.</returns>
        public static IPoint endPoint(IPoint start, Vector2d direction, double distance) {
            var dr = direction.scalar(distance / direction.moudule());
            return new _Point(dr.x + start.x, dr.y + start.y);
        }

        /// <summary>
        /// Gets the farthest point from a point to a point array.. 
        /// </summary>
        /// <param name="from">Define from point.</param>
        /// <param name="to">Define to points.</param>
        ///<returns>the result point.</returns>
        public static IPoint farthestPoint(IPoint from, List<IPoint> to) {
            var maxDistance = cy.d(31);
            IPoint ret = null;
            foreach (var item in to) {
                var distance = DisPointToPointSquare(from, item);
                if (distance > maxDistance) {
                    maxDistance = distance;
                    ret = item;
                }
            }
            return ret;
        }

        /// <summary>
        /// Gets the nearest point from a point to a point array.. 
        /// </summary>
        /// <param name="from">Define from point.</param>
        /// <param name="to">Define to points.</param>
        ///<returns>the result point.</returns>
        public static IPoint nearestPoint(IPoint from, List<IPoint> to) {
            var minDistance = cy.d(38);
            IPoint ret = null;
            foreach (var item in to) {
                var distance = DisPointToPointSquare(from, item);
                if (distance < minDistance) {
                    minDistance = distance;
                    ret = item;
                }
            }
            return ret;
        }

        /// <summary>
        /// Gets an appropriate hit test padding by the stroke width of a shape. 
        /// </summary>
        /// <param name="strokeWidth">Define stroke width.</param>
        ///<returns>the result.</returns>
        public static double _getAppropriateHitestPaddingBy(double? strokeWidth) {

            if (strokeWidth == null) {
                strokeWidth = 1;
            }
            if (strokeWidth < cy.a(6)) {
                return cy.d(29);
            }
            return strokeWidth.Value / cy.d(16);
        }

        /// <summary>
        /// Gets collection of points of a shape. 
        /// </summary>
        /// <param name="shape">Define shape.</param>
        ///<returns>the result list.</returns>
        public static List<IPoint> _getShapePoints(IShape shape) {
            if (shape != null) {
                var ret = shape.queryInterface("ApComponentAccesser");
                if (ret != null) {
                    return (ret as IShapePointsAccesser)._getPoints();
                }
            }
            return null;
        }

        /// <summary>
        /// Gets true if the shape contains a point. 
        /// </summary>
        /// <param name="shape">Define shape.</param>
        /// <param name="point">Define point.</param>
        ///<returns>true if the shape contains a point.</returns>
        public static bool _shapeContainsPoint(this IShape shape, IPoint point) {
            if (shape != null && point != null) {
                var accesser = shape.queryInterface("");
                if (accesser != null) {
                    return (accesser as IShapeBehavior)._contains(point);
                }
            }
            return false;
        }

        /// <summary>
        /// Gets true if the shape contains a point on stroke. 
        /// </summary>
        /// <param name="shape">Define shape.</param>
        /// <param name="point">Define point.</param>
        ///<returns>true if the shape contains a point on stroke.</returns>
        public static bool _shapeStrokeContainsPoint(IShape shape, IPoint point) {
            if (shape != null && point != null) {
                var accesser = shape.queryInterface("");
                if (accesser != null) {
                    return (accesser as IShapeBehavior)._containsInStroke(point);
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether the shape intersects with the given shape.
        /// </summary>
        /// <param name="a">Define shape a.</param>
        /// <param name="b">Define shape b.</param>
        public static bool _whetherIntersect(IShape a, IShape b) {
            if (a != null && b != null) {
                var accesser = a.queryInterface("");
                if (accesser != null) {
                    return (accesser as IShapeBehavior)._intersectsWith(b);
                }
            }
            return false;
        }
    }
}

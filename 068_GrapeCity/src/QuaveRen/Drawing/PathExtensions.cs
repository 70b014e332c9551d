/*
 * Lets PathEx be fed System.Drawing PointF values. Each path method converts its points to Vector2
 * and passes them to the PathEx member of the same name. ToPoint, ToVector, ToVectors and ToPoints
 * convert single points and arrays in either direction. The array conversions build new arrays of
 * the same length and order, so the caller's array is left as it was.
 */
using System.Drawing;
using System.Linq;
using System.Numerics;

namespace GrapeCity.QuaveRen.Drawing
{
    public static class PathExtensions
    {
        public static bool IsVisible(this PathEx path, PointF pt)
        {
            return path.IsVisible(new Vector2(pt.X, pt.Y));
        }

        public static void AddLines(this PathEx path, PointF[] linePoints)
        {
            path.AddLines(ToVectors(linePoints));
        }

        public static void AddCurve(this PathEx path, PointF[] points, float tension)
        {
            path.AddCurve(ToVectors(points), tension);
        }

        public static PointF ToPoint(this Vector2 pt)
        {
            return new PointF(pt.X, pt.Y);
        }
        public static Vector2 ToVector(this PointF pt)
        {
            return new Vector2(pt.X, pt.Y);
        }
        public static Vector2[] ToVectors(this PointF[] pts)
        {
            // Each component converts exactly, since both types hold two floats; a null array
            // throws from Select before PathEx is reached.
            return pts.Select(p => new Vector2(p.X, p.Y)).ToArray();
        }
        public static PointF[] ToPoints(this Vector2[] pts)
        {
            return pts.Select(p => new PointF(p.X, p.Y)).ToArray();
        }

        public static void AddBeziers(this PathEx path, PointF[] points)
        {
            path.AddBeziers(ToVectors(points));
        }

        public static void AddPolygon(this PathEx path, PointF[] pointData)
        {
            path.AddPolygon(ToVectors(pointData));
        }

        public static void AddLineTo(this PathEx path, PointF point)
        {
            path.AddLineTo(new Vector2(point.X, point.Y));
        }

        public static void AddLine(this PathEx path, PointF point1, PointF point2)
        {
            path.AddLine(new Vector2(point1.X, point1.Y), new Vector2(point2.X, point2.Y));
        }
    }
}

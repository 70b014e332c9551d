/*
 * Adapts System.Drawing point types to the Vector2-based PathEx API and converts points and point
 * arrays between PointF and Vector2. Each PathEx overload copies the X and Y values into new
 * Vector2 values, then calls the PathEx method of the same name.
 */
using System.Drawing;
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

		/// <summary>
		/// Builds a new array of the same length and copies X and Y element by element. An empty
		/// input gives an empty array, and a null input throws at pts.Length.
		/// </summary>
		public static Vector2[] ToVectors(this PointF[] pts)
		{
			var result = new Vector2[pts.Length];
			for (int i = 0; i < result.Length; i++)
			{
				var pt = pts[i];
				result[i] = new Vector2(pt.X, pt.Y);
			}
			return result;
		}

		/// <summary>
		/// Mirrors ToVectors in the other direction. Both types hold two floats, so values survive
		/// a round trip unchanged.
		/// </summary>
		public static PointF[] ToPoints(this Vector2[] pts)
		{
			var result = new PointF[pts.Length];
			for (int i = 0; i < result.Length; i++)
			{
				var pt = pts[i];
				result[i] = new PointF(pt.X, pt.Y);
			}
			return result;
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

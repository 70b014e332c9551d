/*
 * Holds a closed polygon built from a flat list of x,y coordinate pairs. It answers whether a
 * point lies inside the polygon and which axis-aligned rectangle encloses it. Contains uses an
 * even-odd crossing count over every edge, including the edge that closes the shape from the last
 * point back to the first. Empty has no points, so it contains nothing and its bounding rectangle
 * is zero-sized at the origin.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	/// <summary>
	/// Polyline Region
	/// </summary>
	internal sealed class PolylineRegion
	{
		private readonly IList<PointF> _points;

		private PolylineRegion()
		{
			_points = new List<PointF>();
		}

		public PolylineRegion(IList<float> coordinates)
		{
			// Values are read as (x, y) pairs, and an odd count drops the last value, so 7 floats
			// give 3 points.
			var pointCount = coordinates.Count / 2;

			_points = new List<PointF>(pointCount);

			for (var pointIndex = 0; pointIndex < pointCount; pointIndex++)
				_points.Add(new PointF(coordinates[2 * pointIndex], coordinates[2 * pointIndex + 1]));
		}
			
		public bool Contains(float x, float y)
		{
			if (_points.Count < 3)
				return false;

			var testPoint = new PointF(x, y);

			var crossings = 0;

			// Starting from the last point makes the first edge checked the closing edge.
			var previousPoint = _points[_points.Count - 1];

			foreach (var currentPoint in _points)
			{
				PointF point1;
				PointF point2;

				if (currentPoint.X > previousPoint.X)
				{
					point1 = previousPoint;
					point2 = currentPoint;
				}
				else
				{
					point1 = currentPoint;
					point2 = previousPoint;
				}

				// An edge counts when the test X falls between its end X values and the point has
				// a smaller Y than the edge at that X. Ordering the ends by X keeps the sign of
				// this test consistent.
				if ((currentPoint.X < testPoint.X) == (testPoint.X <= previousPoint.X) && ((testPoint.Y - point1.Y) * (point2.X - point1.X) < ((point2.Y - point1.Y) * (testPoint.X - point1.X))))
				{
					// Bitwise NOT flips the count between 0 and -1, so -1 means an odd number of
					// crossings.
					crossings = ~crossings;
				}

				previousPoint = currentPoint;
			}

			return crossings == -1;
		}

		public Rect GetBoundingRect()
		{
			float xMin = _points.Count > 0 ? _points[0].X : 0;
			float yMin = _points.Count > 0 ? _points[0].Y : 0;
			var xMax = xMin;
			var yMax = yMin;

			foreach (var point in _points)
			{
				xMin = (float) System.Math.Min(xMin, point.X);
				yMin = (float) System.Math.Min(yMin, point.Y);
				xMax = (float) System.Math.Max(xMax, point.X);
				yMax = (float) System.Math.Max(yMax, point.Y);
			}

			return new Rect(xMin, yMin, (xMax - xMin), (yMax - yMin));
		}

		public static readonly PolylineRegion Empty = new PolylineRegion();
	}
}

/*
 * Stores a polygon as an ordered vertex array and answers geometric questions about it: whether a
 * point lies inside, whether two polygons overlap, and whether two polygons share the same
 * vertices in the same order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
namespace DataVisualization.models
{
	internal class _Polygon
	{
		private PointF[] __points;
		public PointF[] points {  get { return __points; } }
		public _Polygon(PointF[] points)
		{
			__points = points;
		}

		public _Polygon clone()
		{
			List<PointF> result = new List<PointF>();
			foreach(PointF point in points)
			{
				result.Add(point);
			}
			return new _Polygon(result.ToArray());
		}
		public bool contains(PointF point)
		{
			var points = this.points;
			float minx = float.NaN, maxx = float.NaN, miny = float.NaN, maxy = float.NaN;
			foreach (PointF item in points)
			{
				minx = item.X < minx ? item.X : minx;
				maxx = item.X > maxx ? item.X : maxx;
				miny = item.Y < miny ? item.Y : miny;
				maxy = item.Y > maxy ? item.Y : maxy;
			}
			if (point.X < minx || point.X > maxx || point.Y < miny || point.Y > maxy) { return false; }
			var result = false;
			// Even-odd ray test: each edge that straddles the point's y and crosses that
			// horizontal line to the right of the point flips the result. The straddle check also
			// keeps the division away from zero. For the square (0,0),(2,0),(2,2),(0,2) and the
			// point (1,1), only the edge at x = 2 counts, so the point is inside.
			var length = points.Length;
			for (var i = 0; i < length; i++)
			{
				var j = (i + length - 1) % length;
				if ((points[i].Y > point.Y) != (points[j].Y > point.Y))
				{
					if ((point.X < (points[j].X - points[i].X) * (point.Y - points[i].Y) / (points[j].Y - points[i].Y) + points[i].X))
					{
						result = !result;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Separating axis test: each edge normal of either polygon is an axis, and the polygons
		/// are apart as soon as their projections onto one axis do not overlap. The result is exact
		/// for convex polygons, and projections that only touch count as intersecting.
		/// </summary>
		public bool intersectsWith(_Polygon polygon)
		{
			var set = new _Polygon[] { this, polygon };
			for (var obj = 0; obj < set.Length; obj++)
			{
				var pts = set[obj].points;
				for (var j = 0; j < pts.Length; j++)
				{
					var p1 = pts[j];
					var p2 = pts[(j + 1) % pts.Length];
					var nd = new PointF(p2.Y - p1.Y, p1.X - p2.X);
					var minr1 = float.NaN;
					var maxr1 = float.NaN;
					for (var k = 0; k < points.Length; k++)
					{
						var rval = nd.X * points[k].X + nd.Y * points[k].Y;
						if (float.IsNaN(minr1) || rval < minr1) { minr1 = rval; }
						if (float.IsNaN(maxr1) || rval > maxr1) { maxr1 = rval; }

					}
					var minr2 = float.NaN;
					var maxr2 = float.NaN;
					for(var k =0; k< polygon.points.Length; k++)
					{
						var rval = nd.X * polygon.points[k].X + nd.Y * polygon.points[k].Y;
						if (float.IsNaN(minr2) || rval < minr2) { minr2 = rval; }
						if (float.IsNaN(maxr2) || rval > maxr2) { maxr2 = rval; }
					}
					if (maxr1 < minr2 || maxr2 < minr1) { return false; }
				}
			}
			return true;
		}

		/// <summary>
		/// Order and starting vertex matter, so the same shape listed from another corner is not
		/// equal.
		/// </summary>
		public bool equals(_Polygon polygon)
        {
			if (this == polygon) { return true; }
			if (this.points.Length == polygon.points.Length)
            {
				for(var i=0; i<points.Length; i++)
                {
					if(!points[i].Equals(polygon.points[i])) { return false; }
				}
				return true;
            }
			return false;
        }
	}
}

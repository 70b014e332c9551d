/*
 * Adds a centroid to a line string treated as a closed ring; the centroid is computed on the first
 * read of Center and then cached.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	using System;
	using System.Collections.Generic;
	using GrapeCity.QuaveRen.Extensibility.Drawing;
	using System.Linq;

	public sealed class GeoLinearRing : GeoLineString
	{
		#region Fields (1) 

		private PointFEx? _center;
		#endregion Fields 

		#region Constructors (1) 

		public GeoLinearRing(IEnumerable<GeoPoint> points) : base(points) {}

		#endregion Constructors 

		#region Properties (1) 

		public override PointFEx Center
		{
			// Points returns the base list, so the IList cast normally succeeds and no second copy
			// is made.
			get { return _center ?? (_center = PolygonCentroid(Points as IList<GeoPoint> ?? Points.ToList())).Value; }
		}

		#endregion Properties 

		#region Methods (1) 

		/// <summary>
		/// Uses the shoelace sums: accumulatedArea is twice the signed area, and the coordinate
		/// sums are scaled by 1/(3 × that), which is 1/(6A). For the square
		/// (0,0),(2,0),(2,2),(0,2), the area sum is 8 and both coordinate sums are 24, giving
		/// (1,1). Clockwise order flips every sign, and the signs cancel.
		/// </summary>
		PointFEx PolygonCentroid(IList<GeoPoint> points)
		{
			if (points == null)
				throw new ArgumentNullException("points");

			double accumulatedArea = 0.0f;
			double centerX = 0.0f;
			double centerY = 0.0f;
			int count = points.Count;
			// Zero or one point encloses no area, so the result falls back to the middle of the
			// points' bounds.
			if (count <= 1)
			{
				var bounds = GetPointsBounds(points);
				return new PointFEx(bounds.X + bounds.Width / 2.0f, bounds.Y + bounds.Height / 2.0f);
			}
			for (int i = 0; i < count; i++)
			{
				int j = (i + 1) % count;
				accumulatedArea += points[i].X * points[j].Y - points[j].X * points[i].Y;
				double f = points[i].X * points[j].Y - points[j].X * points[i].Y;
				centerX += (points[i].X + points[j].X) * f;
				centerY += (points[i].Y + points[j].Y) * f;
			}
			// Collinear rings give zero area, so the first point is returned instead of dividing
			// by zero.
			if (accumulatedArea == 0.0f)
				return new PointFEx((float)points[0].X, (float)points[0].Y);
			double sixAn = 1 / (accumulatedArea * 3);
			centerX *= sixAn;
			centerY *= sixAn;

			return new PointFEx((float)centerX, (float)centerY);
		}
		#endregion Methods 
	}
}

/*
 * Represents a line string that copies its points into a list when built. It works out the 3D
 * flag, the measured flag, the point count and the bounds on first read, then caches each one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	public class GeoLineString : GeoCurve
	{
		private readonly List<GeoPoint> _points;
		private bool? _is3D;
		private bool? _isMeasured;
		private int? _pointsCount;
		private RectangleF? _bounds;

		public GeoLineString(IEnumerable<GeoPoint> points) : base(GeometryType.LineString)
		{
			if (points == null)
				throw new ArgumentNullException(nameof(points));
			
			// ToList takes a snapshot of the input, so later changes to the caller's sequence
			// cannot make the cached values stale.
			_points = points.ToList();
		}

		public IEnumerable<GeoPoint> Points => _points;

		public override bool IsEmpty => _points.Count == 0;

		/// <summary>
		/// The nullable field doubles as the cache flag: the first read runs the Any scan, and
		/// later reads return the stored value.
		/// </summary>
		public override bool Is3D => _is3D ?? (_is3D = Points.Any(p => p.Is3D)).Value;

		public override bool IsMeasured => _isMeasured ?? (_isMeasured = Points.Any(p => p.IsMeasured)).Value;

		public override int PointsCount => _pointsCount ?? (_pointsCount = Points.Count()).Value;

		public override RectangleF Bounds => _bounds ?? (_bounds = GetPointsBounds(Points)).Value;
	}
}

/*
 * Holds an ordered run of GeoPoints, copied into a private list when constructed, and answers
 * shape queries over it. Is3D, IsMeasured, PointsCount and Bounds are each computed on first read
 * and kept in a nullable field, so later reads skip the scan.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	using System;
	using System.Collections.Generic;
	using GrapeCity.QuaveRen.Extensibility.Drawing;
	using System.Linq;

	public class GeoLineString : GeoCurve
	{
		#region Fields (5) 

		private readonly List<GeoPoint> _points;
		private bool? _is3D;
		private bool? _isMeasured;
		private int? _pointsCount;
		private RectangleFEx? _bounds;
		#endregion Fields 

		#region Constructors (1) 

		public GeoLineString(IEnumerable<GeoPoint> points) : base(GeometryType.LineString)
		{
			if (points == null) throw new ArgumentNullException("points");

			// ToList copies the input, so later changes to the caller's sequence reach neither the
			// shape nor its cached values.
			_points = points.ToList();
		}

		#endregion Constructors 

		#region Properties (6) 

		public IEnumerable<GeoPoint> Points
		{
			get { return _points; }
		}

		public override bool IsEmpty
		{
			get { return _points.Count == 0; }
		}

		public override bool Is3D
		{
			get { return _is3D ?? (_is3D = Points.Any(p => p.Is3D)).Value; }
		}

		public override bool IsMeasured
		{
			get { return _isMeasured ?? (_isMeasured = Points.Any(p => p.IsMeasured)).Value; }
		}

		public override int PointsCount
		{
			get { return _pointsCount ?? (_pointsCount = Points.Count()).Value; }
		}

		public override RectangleFEx Bounds
		{
			get { return _bounds ?? (_bounds = GetPointsBounds(Points)).Value; }
		}

		#endregion Properties 

	}
}

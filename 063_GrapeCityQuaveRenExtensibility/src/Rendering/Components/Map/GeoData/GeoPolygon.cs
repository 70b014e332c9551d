/*
 * Models a polygon as a list of linear rings copied at construction: the first ring is the
 * exterior boundary and every later ring is interior. Emptiness, the 3D and measured flags, the
 * point count and the bounds are computed on first read and cached, while Center relies on the
 * exterior ring's own cached centroid.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	using System;
	using System.Collections.Generic;
	using GrapeCity.QuaveRen.Extensibility.Drawing;
	using System.Linq;

	public class GeoPolygon : GeoSurface
	{
		#region Fields (6) 

		private readonly IList<GeoLinearRing> _rings;
		private bool? _isEmpty;
		private bool? _is3D;
		private bool? _isMeasured;
		private int? _pointsCount;
		private RectangleFEx? _bounds;
		#endregion Fields 

		#region Constructors (2) 

		/// <summary>
		/// Protected so that subclasses such as GeoTriangle can pass their own geometry type while
		/// sharing this ring storage.
		/// </summary>
		protected GeoPolygon(GeometryType type, IEnumerable<GeoLinearRing> rings) : base(type)
		{
			if (rings == null) throw new ArgumentNullException("rings");

			_rings = rings.ToList();
		}

		public GeoPolygon(IEnumerable<GeoLinearRing> rings) : this(GeometryType.Polygon, rings) { }

		#endregion Constructors 

		#region Properties (9) 

		public IEnumerable<GeoLinearRing> Rings
		{
			get { return _rings; }
		}

		public GeoLinearRing ExteriorRing
		{
			get { return Rings.FirstOrDefault(); }
		}

		public IEnumerable<GeoLinearRing> InteriorRings
		{
			get { return Rings.Skip(1); }
		}

		public override bool IsEmpty
		{
			// A polygon that has rings counts as empty when its exterior ring has no points,
			// whatever its interior rings hold.
			get { return _isEmpty ?? (_isEmpty = ExteriorRing == null || ExteriorRing.IsEmpty).Value; }
		}

		public override bool Is3D
		{
			get { return _is3D ?? (_is3D = Rings.Any(r => r.Is3D)).Value; }
		}

		public override bool IsMeasured
		{
			get { return _isMeasured ?? (_isMeasured = Rings.Any(r => r.IsMeasured)).Value; }
		}

		public override int PointsCount
		{
			// Counts the points of the exterior ring and of every interior ring alike.
			get { return _pointsCount ?? (_pointsCount = Rings.Sum(x => x.PointsCount)).Value; }
		}

		public override RectangleFEx Bounds
		{
			// Only the exterior ring contributes; interior rings are ignored.
			get { return _bounds ?? (_bounds = ExteriorRing != null ? ExteriorRing.Bounds : RectangleFEx.Empty).Value; }
		}

		public override PointFEx Center
		{
			get
			{
				// Falls back to the default point when there are no rings, as Bounds falls back to Empty.
				return ExteriorRing != null ? ExteriorRing.Center : default(PointFEx);
			}
		}

		#endregion Properties 
	}
}

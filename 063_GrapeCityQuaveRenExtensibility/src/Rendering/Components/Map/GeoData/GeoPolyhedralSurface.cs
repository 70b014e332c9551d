/*
 * Models a surface built from polygons copied into a private list, with the geometry type chosen
 * by the caller or defaulting to PolyhedralSurface. Its emptiness, 3D and measured flags, point
 * count and bounds are gathered from the member polygons on first read and cached in nullable
 * fields.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	using System;
	using System.Collections.Generic;
	using GrapeCity.QuaveRen.Extensibility.Drawing;
	using System.Linq;

	public class GeoPolyhedralSurface : GeoSurface
	{
		#region Fields (6) 

		private readonly IList<GeoPolygon> _polygons;
		private bool? _isEmpty;
		private bool? _is3D;
		private bool? _isMeasured;
		private int? _pointsCount;
		private RectangleFEx? _bounds;
		#endregion Fields 

		#region Constructors (2) 

		public GeoPolyhedralSurface(GeometryType type, IEnumerable<GeoPolygon> polygons) : base(type)
		{
			if (polygons == null) throw new ArgumentNullException("polygons");

			_polygons = polygons.ToList();
		}

		public GeoPolyhedralSurface(IEnumerable<GeoPolygon> polygons)
			: this(GeometryType.PolyhedralSurface, polygons) {}

		#endregion Constructors 

		#region Properties (6) 

		public IEnumerable<GeoPolygon> Polygons
		{
			get { return _polygons; }
		}

		public override bool IsEmpty
		{
			// Empty when there are no polygons or when every polygon is itself empty, for example
			// when each exterior ring has no points.
			get { return _isEmpty ?? (_isEmpty = _polygons.Count == 0 || _polygons.All(x => x.IsEmpty)).Value; }
		}

		public override bool Is3D
		{
			get { return _is3D ?? (_is3D = Polygons.Any(r => r.Is3D)).Value; }
		}

		public override bool IsMeasured
		{
			get { return _isMeasured ?? (_isMeasured = Polygons.Any(r => r.IsMeasured)).Value; }
		}

		public override int PointsCount
		{
			get { return _pointsCount ?? (_pointsCount = Polygons.Sum(x => x.PointsCount)).Value; }
		}

		/// <summary>
		/// Because IsEmpty is checked first, RectangleFEx.Empty is returned before GetPointsBounds
		/// could receive no usable points.
		/// </summary>
		public override RectangleFEx Bounds
		{
			// Uses exterior rings only; polygons with no rings are skipped.
			get { return _bounds ?? (_bounds = IsEmpty ? RectangleFEx.Empty : GetPointsBounds(Polygons.Where(x => x.ExteriorRing != null).SelectMany(x => x.ExteriorRing.Points))).Value; }
		}

		#endregion Properties 
	}
}

/*
 * Represents a surface of polygons that are copied into a list when it is built. Emptiness, the 3D
 * flag, the measured flag, the point count and the bounds are cached after their first read. The
 * surface is empty when it has no polygons or when every polygon is empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	public class GeoPolyhedralSurface : GeoSurface
	{
		private readonly IList<GeoPolygon> _polygons;
		private bool? _isEmpty;
		private bool? _is3D;
		private bool? _isMeasured;
		private int? _pointsCount;
		private RectangleF? _bounds;

		public GeoPolyhedralSurface(GeometryType type, IEnumerable<GeoPolygon> polygons) : base(type)
		{
			if (polygons == null)
				throw new ArgumentNullException(nameof(polygons));
			
			_polygons = polygons.ToList();
		}

		public GeoPolyhedralSurface(IEnumerable<GeoPolygon> polygons) : this(GeometryType.PolyhedralSurface, polygons)
		{
		}

		public IEnumerable<GeoPolygon> Polygons => _polygons;

		public override bool IsEmpty => _isEmpty ?? (_isEmpty = _polygons.Count == 0 || _polygons.All(x => x.IsEmpty)).Value;

		public override bool Is3D => _is3D ?? (_is3D = Polygons.Any(r => r.Is3D)).Value;

		public override bool IsMeasured => _isMeasured ?? (_isMeasured = Polygons.Any(r => r.IsMeasured)).Value;

		/// <summary>
		/// Sums each polygon's own count, so two polygons of 4 points each give 8.
		/// </summary>
		public override int PointsCount => _pointsCount ?? (_pointsCount = Polygons.Sum(x => x.PointsCount)).Value;

		/// <summary>
		/// Only exterior-ring points are gathered, so interior rings never widen the bounds.
		/// </summary>
		public override RectangleF Bounds => _bounds ?? (_bounds = GetPointsBounds(Polygons.SelectMany(x => x.ExteriorRing.Points))).Value;
	}
}

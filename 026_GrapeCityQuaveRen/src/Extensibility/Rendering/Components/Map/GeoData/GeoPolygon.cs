/*
 * Represents a polygon built from a ring list, where the first ring is the exterior and any others
 * are interior rings. Emptiness, the 3D flag, the measured flag, the point count and the bounds
 * are each computed on first read and cached. Bounds and center come from the exterior ring alone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	public class GeoPolygon : GeoSurface
	{
		private readonly IList<GeoLinearRing> _rings;
		private bool? _isEmpty;
		private bool? _is3D;
		private bool? _isMeasured;
		private int? _pointsCount;
		private RectangleF? _bounds;

		/// <summary>
		/// Protected so that subtypes can pass their own geometry type while reusing the ring
		/// handling.
		/// </summary>
		protected GeoPolygon(GeometryType type, IEnumerable<GeoLinearRing> rings) : base(type)
		{
			if (rings == null)
				throw new ArgumentNullException(nameof(rings));
			
			_rings = rings.ToList();
		}

		public GeoPolygon(IEnumerable<GeoLinearRing> rings) : this(GeometryType.Polygon, rings)
		{
		}

		public IEnumerable<GeoLinearRing> Rings => _rings;

		public GeoLinearRing ExteriorRing => _rings.FirstOrDefault();

		public IEnumerable<GeoLinearRing> InteriorRings => _rings.Skip(1);

		public override bool IsEmpty => _isEmpty ?? (_isEmpty = ExteriorRing == null || ExteriorRing.IsEmpty).Value;

		public override bool Is3D => _is3D ?? (_is3D = Rings.Any(r => r.Is3D)).Value;

		public override bool IsMeasured => _isMeasured ?? (_isMeasured = Rings.Any(r => r.IsMeasured)).Value;

		/// <summary>
		/// The count includes interior rings, so rings of 5 and 4 points give 9.
		/// </summary>
		public override int PointsCount => _pointsCount ?? (_pointsCount = Rings.Sum(x => x.PointsCount)).Value;

		public override RectangleF Bounds => _bounds ?? (_bounds = ExteriorRing != null ? ExteriorRing.Bounds : RectangleF.Empty).Value;

		public override PointF Center => ExteriorRing.Center;
	}
}

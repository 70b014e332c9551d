/*
 * Represents a collection of points that is empty only when it holds none; its bounds enclose them
 * all and are cached.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	public sealed class GeoMultiPoint : GeoGeometryCollection
	{
		private RectangleF? _bounds;

		public GeoMultiPoint(IEnumerable<GeoPoint> points) : base(GeometryType.MultiPoint, points.Cast<GeoShape>())
		{
		}

		public IEnumerable<GeoPoint> Points => Shapes.Cast<GeoPoint>();

		public override bool IsEmpty => !Points.Any();

		/// <summary>
		/// A single point yields a zero-size rectangle at that point.
		/// </summary>
		public override RectangleF Bounds => _bounds ?? (_bounds = GetPointsBounds(Points)).Value;
	}
}

/*
 * Represents a collection of line strings whose bounds span every point of every line and are
 * cached after the first read.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	public sealed class GeoMultiLineString : GeoGeometryCollection
	{
		private RectangleF? _bounds;

		public GeoMultiLineString(IEnumerable<GeoLineString> lines) : base(GeometryType.MultiLineString, lines.Cast<GeoShape>())
		{
		}

		public IEnumerable<GeoLineString> Lines => Shapes.Cast<GeoLineString>();

		/// <summary>
		/// SelectMany flattens all lines, so one min/max pass covers them.
		/// </summary>
		public override RectangleF Bounds => _bounds ?? (_bounds = GetPointsBounds(Lines.SelectMany(x => x.Points))).Value;
	}
}

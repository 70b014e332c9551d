/*
 * Represents a polygon tagged with the Triangle geometry type; ring handling is inherited
 * unchanged.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	public sealed class GeoTriangle : GeoPolygon
	{
		public GeoTriangle(IEnumerable<GeoLinearRing> rings) : base(GeometryType.Triangle, rings)
		{
		}
	}
}

/*
 * Represents a triangulated surface stored as the base polygon list and tagged Tin; Triangles
 * casts the entries back.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	public sealed class GeoTin : GeoPolyhedralSurface
	{
		public GeoTin(IEnumerable<GeoTriangle> triangles) : base(GeometryType.Tin, triangles.Cast<GeoPolygon>())
		{
		}

		public IEnumerable<GeoTriangle> Triangles => Polygons.Cast<GeoTriangle>();
	}
}

/*
 * A polyhedral surface of triangles tagged with the Tin type. Triangles are stored as GeoPolygons
 * and cast back to GeoTriangle when Triangles is read.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	using System.Collections.Generic;
	using System.Linq;

	public sealed class GeoTin : GeoPolyhedralSurface
	{
		#region Constructors (1) 

		public GeoTin(IEnumerable<GeoTriangle> triangles) : base(GeometryType.Tin, triangles.Cast<GeoPolygon>()) {}

		#endregion Constructors 

		#region Properties (1) 

		public IEnumerable<GeoTriangle> Triangles
		{
			get { return Polygons.Cast<GeoTriangle>(); }
		}

		#endregion Properties 
	}
}

/*
 * A polygon tagged with the Triangle type; its rings are stored and queried exactly as in
 * GeoPolygon.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	using System.Collections.Generic;

	public sealed class GeoTriangle : GeoPolygon
	{
		#region Constructors (1) 

		public GeoTriangle(IEnumerable<GeoLinearRing> rings)
			: base(GeometryType.Triangle, rings) {}

		#endregion Constructors 
	}
}

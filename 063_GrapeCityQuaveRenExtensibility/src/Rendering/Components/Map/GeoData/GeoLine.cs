/*
 * A line string under its own type that reuses GeoLineString's storage and cached properties
 * unchanged.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	using System.Collections.Generic;
	
	public sealed class GeoLine : GeoLineString
	{
		#region Constructors (1) 

		public GeoLine(IEnumerable<GeoPoint> points) : base (points) {}

		#endregion Constructors 
	}
}

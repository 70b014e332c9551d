/*
 * Abstract base for polygon-based shapes; it only passes the geometry type on to GeoShape.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	public abstract class GeoSurface : GeoShape
	{
		#region Constructors (1) 

		protected GeoSurface(GeometryType type) : base(type) {}

		#endregion Constructors 
	}
}

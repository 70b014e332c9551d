/*
 * Abstract base for curve shapes; it only forwards its geometry type to GeoShape.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
    public abstract class GeoCurve : GeoShape
    {
        protected GeoCurve(GeometryType type)
            : base(type)
        {
        }
    }
}

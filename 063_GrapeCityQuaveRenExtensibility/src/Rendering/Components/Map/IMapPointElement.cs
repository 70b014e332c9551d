/*
 * Spatial point element that carries one map marker.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    public interface IMapPointElement : IMapSpatialElement
    {
        IMapMarker Marker { get; }
    }
}

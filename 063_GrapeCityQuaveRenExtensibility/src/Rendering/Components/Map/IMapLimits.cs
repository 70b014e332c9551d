/*
 * Minimum and maximum X and Y bounds of a map, as doubles.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    public interface IMapLimits
    {
        double MaximumY { get; }
        double MinimumY { get; }
        double MaximumX { get; }
        double MinimumX { get; }
    }
}

/*
 * Overlay item model that records a series name.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITrendlineOverlayItemModel : IOverlayItemModel
    {
        string seriesName { get; }
    }
}

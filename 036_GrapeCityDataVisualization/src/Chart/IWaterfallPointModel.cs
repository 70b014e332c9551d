/*
 * Point model with a settable waterfall type string.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IWaterfallPointModel : IPointModel
    {
        string waterfallType { get; set; }
    }
}

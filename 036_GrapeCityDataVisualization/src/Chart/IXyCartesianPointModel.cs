/*
 * Cartesian point model with optional x and y offsets.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IXyCartesianPointModel : ICartesianPointModel
    {
        double? xOffset { get; set; }
        double? yOffset { get; set; }
    }
}

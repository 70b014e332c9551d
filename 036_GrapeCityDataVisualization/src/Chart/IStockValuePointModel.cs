/*
 * The public cartesian model of a stock point, with nullable high, low, open and close values.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IStockValuePointModel:ICartesianPointModel
    {
        double? high { get; }

        double? low { get; }

        double? open { get; }

        double? close { get; }
    }
}

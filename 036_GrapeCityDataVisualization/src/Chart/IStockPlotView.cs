/*
 * A cartesian stock plot view that reports a bar width.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IStockPlotView : ICartesianPlotView, IIdentityView
    {
        double _barWidth();
    }
}

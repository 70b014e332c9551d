/*
 * Cartesian series view for bars that reports the bar index within its cluster.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IBarCartesianSeriesView : ICartesianSeriesView
    {
        double _getBarIndexInCluster();
    }
}

/*
 * Bar cartesian plot definition that also exposes its waterfall option.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IWaterfallPlotDefinition : IBarCartesianPlotDefinition
    {
        IWaterfallOption _getWaterfallOption();
    }
}

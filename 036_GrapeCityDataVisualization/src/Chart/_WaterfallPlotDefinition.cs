/*
 * Bar cartesian plot definition for waterfall charts that also exposes the waterfall settings
 * stored under the plot option's bar config.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public partial class _WaterfallPlotDefinition<TLayoutDefinition> : _BarCartesianPlotDefinition<TLayoutDefinition>, IWaterfallPlotDefinition, IBarCartesianPlotDefinition, ICartesianPlotDefinition, IPlotDefinition where TLayoutDefinition: ILayoutDefinition
    {
        public GrapeCity.DataVisualization.Options.IWaterfallOption _getWaterfallOption()
        {
            return this._plotOption.config.bar.waterfall;
        }
    }
}

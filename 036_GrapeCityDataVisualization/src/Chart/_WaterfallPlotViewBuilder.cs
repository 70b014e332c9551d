/*
 * Builds a waterfall plot view only when the definition is a waterfall definition and the data is
 * a cartesian plot data model; any other combination gives null.
 */
namespace GrapeCity.DataVisualization.Chart
{
    internal class _WaterfallPlotViewBuilder : IPlotViewBuilder
    {
        public IPlotView _buildPlotView(IPlotListLayoutView layoutView, IPlotDefinition plotDefinition, IPlotDataModel plotData)
        {
            if (plotDefinition as IWaterfallPlotDefinition != null)
            {
                if (plotData as ICartesianPlotDataModel != null)
                {
                    return new _WaterfallPlotView<IPlotListLayoutView>(layoutView, plotDefinition as IWaterfallPlotDefinition, plotData as ICartesianPlotDataModel);
                }
            }
            return null;
        }

        public _WaterfallPlotViewBuilder()
        {
        }
    }
}

/*
 * Creates XY Sankey plot views for a plot list layout, returning null for any definition that is
 * not an XY Sankey definition.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyXyPlotViewBuilder : IPlotViewBuilder
    {
        /// <summary>
        /// Shared instance; the builder holds no state.
        /// </summary>
        public static readonly _SankeyXyPlotViewBuilder _defaultBuilder = new _SankeyXyPlotViewBuilder();

        public IPlotView _buildPlotView(IPlotListLayoutView layoutView, IPlotDefinition plotDefinition, IPlotDataModel plotData)
        {
            // Both type checks must pass before a view is created.
            if (plotDefinition is ISankeyPlotDefinition && plotDefinition is ISankeyXyPlotDefinition)
            {
                ISankeyXyPlotDefinition sankeyPlotDefine = plotDefinition as ISankeyXyPlotDefinition;
                return new _SankeyXyPlotView<IPlotListLayoutView>(layoutView, sankeyPlotDefine, plotData as ISankeyPlotDataModel);
            }
            return null;
        }
    }
}

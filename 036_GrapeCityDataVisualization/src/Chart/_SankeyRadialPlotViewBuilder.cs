/*
 * Picks the radial Sankey plot view for a definition that is a radial Sankey plot definition, and
 * returns null for any other definition.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart {
    public class _SankeyRadialPlotViewBuilder : IPlotViewBuilder {
        public static readonly _SankeyRadialPlotViewBuilder _defaultBuilder = new _SankeyRadialPlotViewBuilder();

        public IPlotView _buildPlotView(IPlotListLayoutView layoutView, IPlotDefinition plotDefinition,
            IPlotDataModel plotData) {
            if (plotDefinition is ISankeyPlotDefinition && plotDefinition is ISankeyRadialPlotDefinition) {
                var definition = plotDefinition as ISankeyRadialPlotDefinition;

                // The data is cast with `as`, so data that is not an `ISankeyPlotDataModel`
                // reaches the view as null.
                return new _SankeyRadialPlotView<IPlotListLayoutView>(layoutView, definition, plotData as ISankeyPlotDataModel);
            }

            return null;
        }
    }
}

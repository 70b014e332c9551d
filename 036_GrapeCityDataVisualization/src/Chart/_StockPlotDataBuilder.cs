/*
 * Supplies stock-specific plot data models to the cartesian data builder. Category and xy
 * encodings each get their stock model, built from the same data source and plot definition.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _StockPlotDataBuilder : _CartesianPlotDataBuilder
    {
        protected override IPlotDataModel _createCategoryData(ICartesianPlotDefinition plotDefinition, ICartesianCategoryEncodingDefinition categoryEncodingDefinition, IDataSource dataSource)
        {
            return new _StockCartesianCategoryPlotDataModel(dataSource, plotDefinition, categoryEncodingDefinition);
        }

        protected override IPlotDataModel _createSingleValueData(ICartesianPlotDefinition plotDefinition, IDataSource dataSource)
        {
            // Single-value encodings produce no data model for stock plots, so callers receive
            // null instead of a model.
            return null;
        }

        protected override IPlotDataModel _createXyData(ICartesianPlotDefinition plotDefinition, IDataSource dataSource)
        {
            return new _StockCartesianXyPlotDataModel(dataSource, plotDefinition);
        }
    }
}

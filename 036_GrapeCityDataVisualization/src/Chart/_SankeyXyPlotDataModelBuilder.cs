/*
 * Builder that creates XY Sankey data models; _defaultBuilder is a shared instance, and the base
 * _buildPlotData initializes each model it creates.
 */
using GrapeCity.DataVisualization.TypeScript;
using Object = System.Object;
using N16C=GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
public class _SankeyXyPlotDataModelBuilder : _SankeyPlotDataModelBuilder
{
    public static readonly _SankeyXyPlotDataModelBuilder _defaultBuilder = new _SankeyXyPlotDataModelBuilder();
    protected override IPlotDataModel _createData(IPlotDefinition plotDefinition, IDataSource dataSource)
    {
        return new _SankeyXyPlotDataModel(dataSource, plotDefinition);
    }
}
}

/*
 * Builds a Sankey plot data model: _buildPlotData accepts only Sankey plot definitions, asks the
 * subclass's _createData for a concrete model, then runs _initialize so the returned model already
 * holds its flows. Any other definition yields null.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using Object = System.Object;
using N16C=GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
public abstract class _SankeyPlotDataModelBuilder : IPlotDataBuilder
{
    public IPlotDataModel _buildPlotData(IPlotDefinition plotDefinition, IDataSource dataSource)
    {
        if (plotDefinition is ISankeyPlotDefinition)
        {
            IPlotDataModel data = this._createData(plotDefinition, dataSource);
            data._initialize();
            return data;
        }
        return null;
    }
    protected abstract IPlotDataModel _createData(IPlotDefinition plotDefinition, IDataSource dataSource);
}
}

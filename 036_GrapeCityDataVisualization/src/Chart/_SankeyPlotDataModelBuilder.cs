using GrapeCity.DataVisualization.Options;
using static GrapeCity.DataVisualization.TypeScript.Booleans;
using static GrapeCity.DataVisualization.TypeScript.Numbers;
using static GrapeCity.DataVisualization.TypeScript.Strings;
using GrapeCity.DataVisualization.TypeScript;
using static GrapeCity.DataVisualization.TypeScript.Globals;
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

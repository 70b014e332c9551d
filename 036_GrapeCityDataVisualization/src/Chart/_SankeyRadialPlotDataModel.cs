/*
 * Sankey data model for the radial layout, whose node test accepts a flow only when both source
 * and target are present and neither is NaN.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using Object = System.Object;
using N16C=GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
public class _SankeyRadialPlotDataModel : _SankeyPlotDataModel
{
    public _SankeyRadialPlotDataModel(IDataSource dataSource, IPlotDefinition definition) : base(dataSource, definition)
    {
    }
    protected override bool _checkNodes(DataValueType source, DataValueType target)
    {
        // A null on either end drops the flow, whereas the XY model checks the source alone.
        if (source == null || target == null)
        {
            return false;
        }

        if (_DataValueTypeUtility._isNaN(source) || _DataValueTypeUtility._isNaN(target))
        {
            return false;
        }

        return true;
    }
}
}

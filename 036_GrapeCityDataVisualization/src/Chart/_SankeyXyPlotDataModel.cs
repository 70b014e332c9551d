/*
 * Sankey data model for the XY layout, whose node test checks only the source: a null or NaN
 * source drops the flow, while the target may be null or NaN.
 */
using System;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using Object = System.Object;
using N16C=GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
public class _SankeyXyPlotDataModel : _SankeyPlotDataModel
{
    public _SankeyXyPlotDataModel(IDataSource dataSource, IPlotDefinition definition) : base(dataSource, definition)
    {
    }
    protected override bool _checkNodes(DataValueType source, DataValueType target)
    {
        if (source == null)
        {
            return false;
        }

        if (_DataValueTypeUtility._isNaN(source))
        {
            return false;
        }

        // The target is not examined, so a flow with a missing target still passes this check.
        return true;
    }
}
}

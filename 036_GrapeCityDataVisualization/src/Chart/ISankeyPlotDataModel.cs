/*
 * The plot data model of a Sankey chart, which holds its list of flow data models.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISankeyPlotDataModel : IPlotDataModel
    {
        List<ISankeyFlowDataModel> _flows { get; }
    }
}

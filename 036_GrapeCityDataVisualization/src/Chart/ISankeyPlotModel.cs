/*
 * The public model of a Sankey plot, which lists its node models and its flow models.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISankeyPlotModel : IPlotModel
    {
        List<ISankeyNodeModel> nodes { get; }

        List<ISankeyFlowModel> flows { get; }
    }
}

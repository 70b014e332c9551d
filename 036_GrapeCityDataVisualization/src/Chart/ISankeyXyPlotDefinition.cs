/*
 * Adds x/y layout settings to a Sankey definition: the gap between nodes and the width of each
 * node.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISankeyXyPlotDefinition : ISankeyPlotDefinition, IPlotDefinition
    {
        double _nodeGap { get; }

        double _nodeWidth { get; }
    }
}

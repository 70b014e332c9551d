/*
 * Adds radial layout settings to a Sankey definition: the node height as a percentage of the
 * radius, and the gap between nodes in radians.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISankeyRadialPlotDefinition : ISankeyPlotDefinition, IPlotDefinition
    {
        double _nodeHeightInPercentageOfRadius { get; }

        double _nodeGapInRadian { get; }
    }
}

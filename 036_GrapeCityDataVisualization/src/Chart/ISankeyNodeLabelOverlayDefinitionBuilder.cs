/*
 * Builds the definition of the Sankey node label overlay from a plot definition and a text option.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISankeyNodeLabelOverlayDefinitionBuilder
    {
        ISankeyNodeLabelOverlayDefinition _buildNodeLabelOverlayDefinition(IPlotDefinition plotDefinition, IPlotConfigTextOption option);
    }
}

/*
 * Builds a value encoding definition from a plot definition and a value encoding option.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IValueEncodingDefinitionBuilder
    {
        IValueEncodingDefinition _buildValueEncodingDefinition(IPlotDefinition plotDefinition, IValueEncodingOption option);
    }
}

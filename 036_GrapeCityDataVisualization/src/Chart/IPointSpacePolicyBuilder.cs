/*
 * Builds an IPointSpacePolicy from a plot view and a plugin option, and answers queryInterface
 * lookups by name.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IPointSpacePolicyBuilder : IQueryInterface
    {
        IPointSpacePolicy _buildPointSpacePolicy(IPlotView plotView, IConfigPluginOption option);
    }
}

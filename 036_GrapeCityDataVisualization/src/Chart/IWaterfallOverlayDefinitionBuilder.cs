/*
 * Builds a waterfall overlay definition for a given plot definition.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IWaterfallOverlayDefinitionBuilder : IQueryInterface
    {
        IOverlayDefinition _buildWaterfallOverlayDefinition(IPlotDefinition plotDefinition);
    }
}

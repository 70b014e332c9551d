/*
 * Builds the point visibility policy for a given plot view and supports queryInterface lookups.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IPointVisibilityPolicyBuilder : IQueryInterface
    {
        IPointVisibilityPolicy _buildPointVisibilityPolicy(IPlotView plotView);
    }
}

/*
 * Queryable factory for the trendline expression text style policy.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITrendlineExpressionTextStylePolicyBuilder : IQueryInterface
    {
        ITrendlineExpressionTextStylePolicy _buildTrendlineExpressionTextStylePolicy();
    }
}

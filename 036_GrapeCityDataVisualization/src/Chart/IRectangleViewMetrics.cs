/*
 * Measures a view with a render against a suggested size and returns a metrics result.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRectangleViewMetrics
    {
        IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize);
    }
}

/*
 * The result of measuring a rectangle view, which carries only the measured size.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRectangleViewMetricsResult
    {
        ISize _size { get; }
    }
}

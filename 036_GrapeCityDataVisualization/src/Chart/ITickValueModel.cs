/*
 * Exposes a single tick position as a double.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITickValueModel
    {
        double tick { get; }
    }
}

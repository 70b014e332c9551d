/*
 * Percentile calculation: Exclusive, which is 0 and the default, or Inclusive.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum PercentileType
    {
        Exclusive,
        Inclusive,
    }
}

/*
 * Aggregates for reference lines, starting at Sum = 1, so the default value 0 matches no member;
 * each lowercase name is an alias.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum ReferenceLineAggregate
    {
        Sum = 1,
        Count,
        Average,
        Max,
        Min,
        Median,
        Percentile,
        average = Average,
        count = Count,
        max = Max,
        median = Median,
        min = Min,
        percentile = Percentile,
        sum = Sum
    }
}

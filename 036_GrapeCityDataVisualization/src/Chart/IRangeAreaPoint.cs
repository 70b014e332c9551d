/*
 * An x and y location that also reports, through _hasNegativeRange, whether its range is negative.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRangeAreaPoint : IXyLocation
    {
        bool _hasNegativeRange { get; }
    }
}

/*
 * Placement values used by trendline text: start, end, center, or outside, optionally reversed.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum LinePlacement
    {
        Start,
        End,
        Center,
        Outside,
        OutsideReverse
    }
}

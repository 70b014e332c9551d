/*
 * Declares an empty interface over IAxisView that adds no members.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IOrdinalAxisView : IAxisView
    {

    }
}

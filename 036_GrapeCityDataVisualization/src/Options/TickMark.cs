/*
 * Tick mark styles; lowercase none is an alias of None.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum TickMark
    {
        None,
        Outside,
        Inside,
        Cross,
        none = None
    }
}

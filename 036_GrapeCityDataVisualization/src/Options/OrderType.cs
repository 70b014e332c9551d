/*
 * Sort directions; lowercase ascending and none are aliases of Ascending and None.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum OrderType
    {
        Ascending,
        Descending,
        None,
        ascending = Ascending,
        none = None
    }
}

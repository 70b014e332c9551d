/*
 * Sort orders; Asc and Desc are short aliases of Ascending and Descending, which have values 2 and
 * 3.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum SortOrder
    {
        None,
        Reversed,
        Ascending,
        Descending,
        Custom,
        DescCartesianCoordinateSystem,
        Natural,
        Asc = Ascending,
        Desc = Descending
    }
}

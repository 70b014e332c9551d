/*
 * Map projection kinds, with Meractor at 0 as the default.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum ProjectionType
    {
        Meractor,
        Albers,
        AlbersUsa
    }
}

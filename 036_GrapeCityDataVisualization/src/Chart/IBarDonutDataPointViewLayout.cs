/*
 * Queryable layout step that maps a donut shape to another, given a swap flag.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface */
    public interface IBarDonutDataPointViewLayout : IQueryInterface
    {
        IDonutShape layout(IDonutShape donut, bool swap);
    }
}

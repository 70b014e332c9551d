/*
 * Queryable layout step that maps a rectangle to another, given a swap flag.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface */
    public interface IBarRectangleDataPointViewLayout : IQueryInterface
    {
        IRectangle layout(IRectangle rectangle, bool swap);
    }
}

/*
 * Queryable tooltip data that renders itself as an HTML string.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITooltipInfo:IQueryInterface
    {
        string html();
    }
}

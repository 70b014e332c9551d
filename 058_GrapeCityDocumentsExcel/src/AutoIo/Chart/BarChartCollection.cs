/*
 * Derives from SingleOrListContainer over SeriesGroupAccessor items and adds no members.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class BarChartCollection : SingleOrListContainer<SeriesGroupAccessor>
    {
    }
}

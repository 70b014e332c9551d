/*
 * Derives from SingleOrListContainer over DataAccessor items and adds no members.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class OfPieChartCollection : SingleOrListContainer<DataAccessor>
    {
    }
}

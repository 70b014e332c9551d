/*
 * Derives from SingleOrListContainer over ChartAreaData items and adds no members.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class StockChartCollection : SingleOrListContainer<ChartAreaData>
    {
    }
}

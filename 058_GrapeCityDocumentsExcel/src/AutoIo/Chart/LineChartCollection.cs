/*
 * Derives from SingleOrListContainer over ChartPlotView items and adds no members.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class LineChartCollection : SingleOrListContainer<ChartPlotView>
    {
    }
}

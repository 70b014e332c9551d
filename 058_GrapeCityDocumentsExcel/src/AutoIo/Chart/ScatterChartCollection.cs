/*
 * Derives from SingleOrListContainer over ChartLayoutData items and adds no members.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ScatterChartCollection : SingleOrListContainer<ChartLayoutData>
    {
    }
}

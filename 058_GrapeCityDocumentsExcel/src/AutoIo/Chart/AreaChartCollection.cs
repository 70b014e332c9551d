/*
 * Derives from SingleOrListContainer over ChartWrapperData items and adds no members.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class AreaChartCollection : SingleOrListContainer<ChartWrapperData>
    {
    }
}

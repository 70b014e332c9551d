/*
 * Derives from SingleOrListContainer over PlotAreaAccessor items and adds no members.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class DoughnutChartCollection : SingleOrListContainer<PlotAreaAccessor>
    {
    }
}

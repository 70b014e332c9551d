/*
 * Derives from SingleOrListContainer over AxisModelAccessor items and adds no members.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class PieChartCollection : SingleOrListContainer<AxisModelAccessor>
    {
    }
}

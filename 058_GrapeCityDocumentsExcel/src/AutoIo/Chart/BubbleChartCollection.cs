/*
 * Derives from SingleOrListContainer over ChartExtendedSettings items and adds no members.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class BubbleChartCollection : SingleOrListContainer<ChartExtendedSettings>
    {
    }
}

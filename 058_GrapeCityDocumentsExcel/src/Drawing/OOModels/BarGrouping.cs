/*
 * Four groupings; percentStacked comes first, so it is value 0 and the default.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum BarGrouping
    {
        percentStacked,
        clustered,
        standard,
        stacked
    }
}

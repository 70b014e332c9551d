/*
 * pie is 0 and the default; bar is 1.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum OfPieChartType
    {
        pie,
        bar
    }
}

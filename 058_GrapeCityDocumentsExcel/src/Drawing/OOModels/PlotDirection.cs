/*
 * col is 0 and the default; row is 1.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum PlotDirection
    {
        col,
        row
    }
}

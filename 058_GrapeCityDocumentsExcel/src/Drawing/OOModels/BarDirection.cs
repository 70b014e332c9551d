/*
 * bar is 0 and col is 1, so the default is bar.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum BarDirection
    {
        bar,
        col
    }
}

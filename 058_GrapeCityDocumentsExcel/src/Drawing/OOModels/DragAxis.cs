/*
 * No Flags attribute, but xy is 3, which equals x | y numerically.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum DragAxis
    {
        none,
        x,
        y,
        xy
    }
}

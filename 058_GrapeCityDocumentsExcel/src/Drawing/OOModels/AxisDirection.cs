/*
 * Two axis directions; x is 0 and y is 1.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum AxisDirection
    {
        x,
        y
    }
}

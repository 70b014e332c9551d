/*
 * Five positions, b, tr, l, r and t; values differ from LegendPosition2, where l is 1 rather than
 * 2.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum LegendLayoutPosition
    {
        b,
        tr,
        l,
        r,
        t
    }
}

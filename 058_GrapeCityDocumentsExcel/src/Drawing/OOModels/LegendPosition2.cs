/*
 * Four positions, b, l, r and t, valued 0 to 3, with no tr member.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum LegendPosition2
    {
        b,
        l,
        r,
        t
    }
}

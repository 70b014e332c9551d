/*
 * area is 0 and the default; w is 1.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum SizeTarget
    {
        area,
        w
    }
}

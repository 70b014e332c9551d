/*
 * ctr is 0 and the default; l is 1 and r is 2.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum TextAlignment2
    {
        ctr,
        l,
        r
    }
}

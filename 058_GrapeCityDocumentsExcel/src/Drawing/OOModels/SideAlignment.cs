/*
 * l is 0 and the default; r is 1.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum SideAlignment
    {
        l,
        r
    }
}

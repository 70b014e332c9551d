/*
 * none is 0 and the default; overlapping is 2.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum TitleOverlayMode
    {
        none,
        banner,
        overlapping
    }
}

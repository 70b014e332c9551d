/*
 * inner is 0 and the default; outer is 1.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum LayoutTarget
    {
        inner,
        outer
    }
}

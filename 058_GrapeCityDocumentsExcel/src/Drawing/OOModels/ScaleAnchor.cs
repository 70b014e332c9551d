/*
 * min is 0 and the default, ctr is 1, and max is 2.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum ScaleAnchor
    {
        min,
        ctr,
        max
    }
}

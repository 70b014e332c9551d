/*
 * edge is 0 and the default; factor is 1.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum DimensionMode
    {
        edge,
        factor
    }
}

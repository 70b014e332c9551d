/*
 * Color-scale parts; Position 1 and Color 2 sum to All, 3, even without a Flags attribute.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum ColorScaleParts
    {
        None = 0,
        Position = 1,
        Color = 2,
        All = 3
    }
}

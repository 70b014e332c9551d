/*
 * standard is 0 and the default, marker is 1, and filled is 2.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum RadarStyle
    {
        standard,
        marker,
        filled
    }
}

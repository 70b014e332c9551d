/*
 * mercator is 0 and the default; albers is 3.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum MapProjection
    {
        mercator,
        miller,
        robinson,
        albers
    }
}

/*
 * inclusive is 0 and the default; exclusive is 1.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum RangeBoundary
    {
        inclusive,
        exclusive
    }
}

/*
 * Five data fields, from val at 0 through colorVal at 4.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum BubbleDataField
    {
        val,
        x,
        y,
        size,
        colorVal
    }
}

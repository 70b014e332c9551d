/*
 * Three axis kinds: Category is 0, Value 1 and SeriesAxis 2.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum AxisType2
    {
        Category,
        Value,
        SeriesAxis
    }
}

/*
 * Same numbering as RangeUnit: Cell is 0, Row is 1 and Column is 2.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum ResizeUnit
    {
        Cell = 0,
        Row = 1,
        Column = 2
    }
}

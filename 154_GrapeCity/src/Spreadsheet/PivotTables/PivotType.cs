/*
 * Byte-sized pivot kinds, running from None (0) through All, Row and Column.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    internal enum PivotType : byte
    {
        None=0,
        All=1,
        Row=2,
        Column=3
    }
}

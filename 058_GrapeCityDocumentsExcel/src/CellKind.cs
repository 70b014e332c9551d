/*
 * Tells grid cells apart from row headers, column headers and the corner cell.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum CellKind
    {
        Cell,
        RowHeader,
        ColumnHeader,
        Corner,
    }
}

/*
 * Print-related defined names: the print area plus title and tail rows and columns.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum DefinedNameKind2
    {
        PrintArea,
        PrintTitleRows,
        PrintTitleColumns,
        PrintTailRows,
        PrintTailColumns,
    }
}

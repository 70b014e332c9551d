/*
 * Mutable value type locating one cell on a sheet with its formula index and array flag, copied on
 * assignment.
 */
namespace GrapeCity.Documents.Excel
{
    internal struct SheetRange
    {
        public IWorksheet3 Sheet;
        public int Row;
        public int Column;
        public int FormulaIndex;
        public bool IsArray;
    }
}

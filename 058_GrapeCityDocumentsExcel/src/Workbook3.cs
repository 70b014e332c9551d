/*
 * Workbook contract for formula references. It exposes the name and full name, culture, read-only
 * state, active sheet, two SheetList views (Worksheets and AllSheets) with a count, and the
 * Uses1904Dates and DateSystem settings. Its resolve methods turn a sheet index, book name and
 * reference text into a CellReference. The area and table forms also return a row and column, or a
 * sheet index and table id, through out parameters.
 */
using GrapeCity.Documents.Excel;

namespace GrapeCity.Documents.Excel
{
    internal interface Workbook3
    {
        string Name { get; set; }
        string FullName { get; set; }
        IViewProvider HostInfo { get; }
        InvariantFormats Culture { get; }
        bool IsReadOnlyBook { get; }
        Worksheet5 ActiveSheet { get; }
        SheetList Worksheets { get; }
        SheetList AllSheets { get; }
        int SheetCount { get; }
        bool Uses1904Dates { get; }
        int RegisterObject(int index, object value);
        CellReference ResolveReference(int sheetIndex, string bookName, string reference);
        CellReference ResolveAreaRef(int sheetIndex, string bookName, TableRegion2 region, string sheetName, string reference, out int row, out int column);
        string GetSheetNameAt(int sheetIndex, string bookName);
        IWorksheet3 GetSheetAt(int sheetIndex, string bookName);
        int GetSheetIndex(string sheetName);
        IFormatter GetFontByName(string name);
        int DateSystem { get; }
        bool HasSheet(string name);
        bool ContainsTable(string name);
        int CompareBookOrder(int index, Workbook3 other);
        void ApplyNumberFormats(int sheetIndex, RunList<string> formats);
        int MapExternalId(int id, Workbook2 target);
        CellReference ResolveTableReference(string name, TableRegion2 region, string externSheetName, string sheetName, out int sheetIndex, out int tableId);
    }
}

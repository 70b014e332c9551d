/*
 * Workbook model as seen by calculation code: names, culture, sheets, string and object tables,
 * and cache. It also resolves sheet, table and book references into CellReference or
 * CalcReferenceBase results.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    interface IWorkbookModel
    {
        string BookName { get; }
        string BookFullName { get; }
        bool IsCalcDirty { get; set; }
        bool HasPendingOps { get; set; }
        InvariantFormats Culture { get; }
        bool IsReadOnlyBook { get; }
        IWorksheet3 ActiveSheet { get; }
        SharedStringSink StringTable { get; }
        IWorksheet3 GetSheet(string name, bool create);
        IEnumerable<IWorksheet3> GetSheets(bool includeHidden);
        IWorksheetCollection Sheets { get; }
        /// <summary>
        /// CalcEngine is typed ISheetViewState, the workbook-level state, not a per-sheet
        /// ICalcEngine.
        /// </summary>
        ISheetViewState CalcEngine { get; }
        UserTable ObjectTable { get; }
        UserTable LazyObjectTable { get; }
        ICache Cache { get; }
        bool HasSheet(string name);
        bool ContainsTable(string name);
        /// <summary>
        /// ResolveRange and ResolveAreaRef share one parameter list and return the sheet index and
        /// table id through out parameters.
        /// </summary>
        CellReference ResolveRange(string tableName, TableRegion2 region, string firstColumn, string lastColumn, out int sheetIndex, out int tableId);
        CalcContextBase CreateEvaluator();
        CalcReferenceBase CreateFormula(CellReference reference, bool flag = false);
        CalcReferenceBase ResolveFormulaResult(int index, string tableName, TableRegion2 region, string firstColumn, string lastColumn);
        void CommitAll();
        /// <summary>
        /// GetSheetAt, GetSheetNameAt, BuildBookRef and ResolveReference each take a sheet index
        /// together with a book name.
        /// </summary>
        IWorksheet3 GetSheetAt(int index, string bookName);
        string GetSheetNameAt(int index, string bookName);
        string BuildBookRef(int index, string bookName);
        CellReference ResolveReference(int index, string bookName, string name);
        CellReference ResolveAreaRef(int index, string tableName, TableRegion2 region, string firstColumn, string lastColumn, out int sheetIndex, out int tableId);
        int GetSheetIndex(string name);

        Dictionary<int, int> IndexRemap { get; set; }
        bool IsCalculating { get; set; }
        /// <summary>
        /// DateSystem is exposed as an int and Uses1904Dates as a bool, side by side.
        /// </summary>
        int DateSystem { get; }
        bool Uses1904Dates { get; }

        void ReleaseResult(CalcReferenceBase result);
        int CompareBookOrder(int index, IWorkbookModel other);
        IWebRequestHandler RequestHandler { get; }
    }
}

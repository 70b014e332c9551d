/*
 * Per-sheet formula engine contract extending IFormulaValues. It parses formulas into int indexes,
 * keeps a cell index of formula ids, responds to row, column and cell inserts and deletes, tracks
 * dirty cells and recalculates, and formats formula text. The move and copy methods take another
 * ICalcEngine as target, so ranges can go to a second sheet's engine.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    // Formula engine interface
    internal interface ICalcEngine : IFormulaValues
    {

        bool HasDynamicReferences { get; }
        bool IsDirty { get; }
        bool di { get; }
        void jm();
        bool ContainsHyperlinks { get; }
        /// <summary>
        /// Print settings are held as formula text; SetPrintTitleRows and SetPrintTitleColumns
        /// below add a validate switch that the property setters do not take.
        /// </summary>
        string PrintArea { get; set; }
        string PrintTitleColumns { get; set; }
        string PrintTitleRows { get; set; }
        string PrintTailColumns { get; set; }
        string PrintTailRows { get; set; }

        void SetPrintTitleRows(string value, bool validate);
        void SetPrintTitleColumns(string value, bool validate);
        int GetRowIndex(int row, bool flag);
        IWorksheet3 Sheet { get; set; }
        /// <summary>
        /// Workbook returns the defined-name collection, not a workbook model.
        /// </summary>
        INameCollection Workbook { get; }
        ViewState2 FindSheet(string name);

        // Get the value corresponding to the cell.
        CalcValue GetCellCalcValue(int id, int row, int column, CellRange4 range, out bool isArray, bool flag = false, object state = null);
        /// <summary>
        /// Returns a CellMatrix where GetCellCalcValue returns a CalcValue; both report isArray
        /// through an out parameter and accept an optional state object.
        /// </summary>
        CellMatrix GetCellMatrix(int id, int row, int column, out bool isArray, bool flag = false, object state = null);

        IEnumerable<CellReference> GetFormulaRanges(string name, EvalContext context, bool flag);

        /// <summary>
        /// UpdateIndex writes an id for a range, and the two Invalidate members take either a
        /// rectangle or a cell set.
        /// </summary>
        RunList<int> CellIndex { get; }

        void InvalidateIndexRect(CellRange4 range);
        void InvalidateIndexSet(IntervalList cells);
        void UpdateIndex(CellRange4 range, int id);
        void EnsureCellIndex();
        void ExecuteWatches();

        /// <summary>
        /// strict is nullable, so callers can leave it unset; error and text are out parameters and
        /// so are always assigned on normal return.
        /// </summary>
        RunList<int> ParseFormula(string formula, IntPair cell, IntervalList cells, bool isR1C1, bool localized, bool isArray, bool validate, bool? strict, out string error, out string text);
        /// <summary>
        /// Returns a single int index rather than a list, and exposes no error text.
        /// </summary>
        int ParseFormulaIntoIndex(string formula, IntPair cell, bool isR1C1, bool localized, bool isArray, bool validate, FormulaContext3 context = FormulaContext3.General);
        /// <summary>
        /// Parses one formula for a whole CellRange4 and reports problems through error.
        /// </summary>
        int ParseArrayFormula(string formula, CellRange4 range, bool isR1C1, bool localized, bool isArray, bool validate, out string error);
        int GetCachedIndex(string formula, int id, IntPair cell, bool isR1C1);

        /// <summary>
        /// Structural edits return bool; InsertCells and DeleteCells add a flag for the shift
        /// direction.
        /// </summary>
        bool InsertRows(int row, int count);
        bool DeleteRows(int row, int count);

        bool InsertColumns(int column, int count);
        bool DeleteColumns(int column, int count);
        bool InsertCells(int row, int column, int rowCount, int columnCount, bool shiftDown);
        bool DeleteCells(int row, int column, int rowCount, int columnCount, bool shiftUp);
        /// <summary>
        /// These two redeclare IFormulaValues members with identical signatures, so one public
        /// method in an implementing class serves both.
        /// </summary>
        void NotifyRectChanged(CellRange4 range);
        void NotifyRangesChanged(IntervalList cells, bool recalc = true);
        void NotifyDirty(IntervalList cells);

        void ResetDirtyState();

        void Recalculate(bool force);
        void BeginInteractive();
        void EndInteractive();
        void RefreshInteractiveCells();

        void RecalcCells(IEnumerable<CellRange4> ranges, bool force);

        object GetCellValue(int id);

        string GetFormattedTextAt(SheetRange cell, bool? isR1C1 = null, FormulaFormat format = FormulaFormat.General, bool localized = true, bool raw = false);
        string GetFormattedText(int id, int row, int column, bool? isR1C1 = null, FormulaFormat format = FormulaFormat.General, bool localized = true, bool raw = false, bool full = false);
        void ClearRowIndexCache();

        string GetSingleCellFormula(int id, int row, int column, bool localized = true);

        bool TryGetFormulaAt(int id, int row, int column, out string formula, out int firstRow, out int firstColumn, out int lastRow, out int lastColumn);

        EntryList BuildDependencyGraph(bool force);

        /// <summary>
        /// MoveRangesTo and CopyRangesTo take a top-left row and column, while CopyRanges takes a
        /// full destination range.
        /// </summary>
        bool MoveRangesTo(CellRange4 source, int row, int column, ICalcEngine target);

        bool CopyRangesTo(CellRange4 source, int row, int column, ICalcEngine target);
        bool CopyRanges(CellRange4 source, CellRange4 destination, ICalcEngine target);

        void RenameTableColumnInRanges(CellRange4 range, string oldName, string newName);
        object RenameTableColumn(object table, string oldName, string newName);
        ICalcEngine CloneFor(IWorksheet3 sheet);

        string GetRangeText(string name);
        string ReadPrintSetting(DefinedNameKind2 kind, string value, bool isR1C1, bool localized);
        IEnumerable<CellReference> EvaluateRanges(string formula);
        List<string> GetUsedFieldNames(CellRange4 range);
    }
}

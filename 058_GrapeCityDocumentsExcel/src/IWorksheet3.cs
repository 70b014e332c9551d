/*
 * Worksheet contract used by the formula engine: cell values and formulas, and formula ids and
 * calculation states per cell. It also exposes dirty and awaiting cell sets, spill ranges, the
 * array formula map, formats and column widths.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    interface IWorksheet3
    {
        string Name { get; }
        int Index { get; }
        IWorkbookModel Workbook { get; }
        IntPair ActiveCell { get; }
        int RowCount { get; }
        int ColumnCount { get; }
        CellRange4 UsedRange { get; }
        ICalcEngine Calculator { get; }
        IDictionary<int, List<CellRange4>> ArrayFormulaMap { get; }
        IWorksheet3 GetSheetFor(CellKind kind);
        void ReplaceFormulaIds(IList<TextSpan> spans, int oldId, int newId);
        void MarkSpillDirty(IntervalList cells);
        void MarkUsedFormulas(bool[] used);

        /// <summary>
        /// The ref parameter lets the callee update ScanState across calls, and the bool result
        /// tells a calling loop whether to continue.
        /// </summary>
        bool MoveToNextDirty(IntervalList cells, ref ScanState state);
        bool TryConvertValue(string text, object value, out string result);
        SheetRange GetCellReference(int row, int column);
        CellValue4 GetFormulaAt(int row, int column);
        object GetCellValue(int row, int column, bool calculate = true);
        void SetFormulaAt(int row, int column, CellValue4 value);
        void SetDynamicFormula(int row, int column, int id, CellValue4 value, CellMatrix values);
        string GetCellText(int row, int column);
        CellRange4 ParseRange(string address);
        void SetFormatRun(string text, int index, string format);
        IList<CellRange4> GetMergedRanges();
        int GetFormulaIdAt(SheetRange cell);
        /// <summary>
        /// SetFormulaId has a single-cell overload and an IntervalList overload, each taking one
        /// id.
        /// </summary>
        void SetFormulaId(SheetRange cell, int id);
        void SetFormulaId(IntervalList cells, int id);
        void SetFormulaState(SheetRange cell, CalcState state);
        /// <summary>
        /// SetFormulaValue sets a state and a double value together, while SetFormulaState sets
        /// only the state.
        /// </summary>
        void SetFormulaValue(SheetRange cell, CalcState state, double value);
        RunList<int> GetDirtyCells();
        /// <summary>
        /// Takes any CalcState, so Dirty, Valid, Calculating and the other states share one query.
        /// </summary>
        IntervalList GetCellsInState(CalcState state);
        IntervalList GetAwaitingCells();
        ValueTypeFlags GetValueType(int row, int column);
        string GetFormula(int row, int column);
        /// <summary>The name of the table the cell is in (formulas write references to it shorter).</summary>
        string GetCellFormulaText(int row, int column);
        RunList<string> GetFormulas(CellRange4 range);
        RangeSet GetDirtyRows();
        bool HasPendingCells();
        IntervalList GetFormulaCellsIn(CellRange4 range);
        IntervalList GetDependentCellsIn(CellRange4 range);
        IntervalList GetValueCellsIn(CellRange4 range);
        /// <summary>
        /// GetArea by index yields many ranges, while GetArea by row and column returns one
        /// CellRange4.
        /// </summary>
        IEnumerable<CellRange4> GetArea(int index);
        CellRange4 GetArea(int row, int column); //!< Never returns null
        IntervalList ExpandCells(IntervalList cells, bool includeSpills);
        CellRange4 GetSpillRange(int row, int column);
        ItemSet GetSpillInfo();
        IEnumerable<double> EnumerateNumbers(IEnumerable<CellRange4> ranges);
        double GetFirstNumber(int row, int column);
        string GetDisplayText(int row, int column, bool useFormat = false, bool localized = false, bool raw = false);
        CalcValue GetCellValueData(int row, int column);
        /// <summary>
        /// error is ref, so the caller passes a value in and may receive a changed one back.
        /// </summary>
        List<CellRange4> ResolveRanges(string formula, CellReference reference, Dictionary<string, string> names, ref CalcError error);
        bool GetProtected(int row, int column);
        bool GetNegativeFormat(int row, int column);
        bool GetNegativeFormatWithParenthesis(int row, int column);
        string GetNumberFormat(int row, int column);
        string GetHAlignment(int row, int column);
        /// <summary>
        /// Item1 is the width as a double and Item2 is the bool flag.
        /// </summary>
        Tuple<double, bool> GetColWidthAndIsUserDefined(int row, int column);
        /// <summary>
        /// error is an out string, so it is always assigned when the call returns normally.
        /// </summary>
        object EvaluateName(string name, out string error);
        void Refresh();
    }
}

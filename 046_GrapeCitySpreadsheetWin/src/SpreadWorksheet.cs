using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The worksheet of one sheet of the grid control.
    /// </summary>
    public class SpreadWorksheet : Worksheet
    {
        protected internal SpreadWorksheet(string name, WorksheetType sheetType, Factory factory)
            : base(name, sheetType, factory)
        {
        }

        // The grid sorts and moves rows and columns by moving its cells, and its worksheet holds
        // them where the grid has them: no view order is kept apart, view and model indexes are
        // the same.

        /// <summary>The number of rows kept in a view order of their own (none).</summary>
        internal int RowViewDataLength => 0;

        /// <summary>The number of columns kept in a view order of their own (none).</summary>
        internal int ColumnViewDataLength => 0;

        internal int GetViewColumnFromModelColumn(int column) => column;

        internal int GetViewRowFromModelRow(int row) => row;

        /// <summary>True when rows or columns are kept in a view order of their own (never).</summary>
        internal bool HasViewIndexes => false;

        /// <summary>True when the rows are kept in a view order of their own (never).</summary>
        internal bool ContainRowViewIndexes() => false;

        /// <summary>True when the columns are kept in a view order of their own (never).</summary>
        internal bool ContainColumnViewIndexes() => false;

        // The grid has no filtered-row styles and no alternating row styles (SheetView styles cells,
        // rows and columns only), so its worksheet has none either.

        internal bool HasFilterStyle() => false;

        /// <summary>The style of a filtered row, or int.MinValue for none.</summary>
        internal int GetFilteredStyleId(int row) => int.MinValue;

        internal bool HasAlternatingStyles() => false;

        internal int AlternatingRowCount => 0;

        /// <summary>The style of the index-th alternating row, or int.MinValue for none.</summary>
        internal int GetAlternatingRowStyleId(int index) => int.MinValue;

        // The grid's formulas are cell formulas only (SheetView has no row or column formulas),
        // so the worksheet holds no row or column formulas for the name manager to adjust.

        internal void AdjustRowColumnFormulas(ref AdjustExpressionData adjustData, CalculationEngine engine)
        {
        }

        internal void FinishAdjustRowColumnFormula()
        {
        }

        /// <summary>
        /// True when the sheet's rows are those of a grouped data view, which keeps its own hidden
        /// rows; the grid shows no grouped data view.
        /// </summary>
        internal bool IsTargetOfGroupDataModel() => false;

        /// <summary>
        /// The id of the style data of the workbook's named style of that name, or int.MinValue when
        /// there is none.
        /// </summary>
        internal int FindStyleIdByName(string styleName) => ((SpreadWorkbook)_workbook).FindNamedStyleId(styleName);

        /// <summary>The manager of the grid's own tables (none: see SpreadTableManager).</summary>
        internal SpreadTableManager TableManager => null;

        /// <summary>True when the sheet holds tables.</summary>
        internal bool ContainsTables() => Tables.Count > 0;

        /// <summary>
        /// Applies the sheet's own auto filter again (its columns moved) and passes the rows' change of
        /// visibility on; the two flags are NotifyRowVisibilityChange's last two (the caller's false, true
        /// are their defaults there).
        /// </summary>
        internal void InvalidateRowFilter(bool fireEvent, bool triggerDependencyTree)
        {
            _layoutManager._autoFilter?.ApplyFilter(-1, fireEvent);
            NotifyRowVisibilityChange(-1, -1, true, fireEvent, triggerDependencyTree);
        }

        // Set while the grid pastes from the clipboard or reads a saved sheet (no part of it sets
        // them yet); the table observer then leaves changed values alone.
        internal bool performingClipboardOperation;
        internal bool deserializing;

        // The message and kind of exception of the last edit an observer refused.
        internal string exceptionString;
        internal System.Type exceptionType;

        /// <summary>Removes the sheet's notes (its comments).</summary>
        internal void CleanNotes()
        {
            GetCommentStorage()?.Clear(0, 0, RowCount, ColumnCount);
        }
    }
}

/*
 * Represents a rectangular block of worksheet cells by its corner coordinates, where -1 on an axis
 * stands for the entire extent of that axis, and exposes the block through IRange. Getters turn -1
 * into concrete sheet indexes, while the indexers and Offset build new Range objects relative to
 * this one and return null when the result falls outside. Row height, column width, visibility,
 * merge policy and resizability are passed to the worksheet's layout manager, redirected to the
 * owner sheet for header or footer SubWorksheets, and several setters then invalidate an attached
 * UI manager. Formula setters parse text with the workbook's formula engine inside an
 * EnterContext/ExitContext pair anchored at the top-left cell, store the result through the
 * worksheet, update intersecting table columns and trigger volatile cells. Formula and spill
 * queries walk the column data storage and return a tri-state value when the range mixes kinds of
 * cells.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Storages;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Diagnostics;

namespace GrapeCity.Spreadsheet.API
{
    [DebuggerDisplay("{Worksheet.Name, nq}!{GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(new GrapeCity.CalcEngine.RangeReference(_row, _column, GrapeCity.CalcEngine.CellRelation.Relative, _row2, _column2, GrapeCity.CalcEngine.CellRelation.Relative)), nq}")]
    internal partial class Range : IRange, IValidation, IAreas
    {
        /// <summary>
        /// Result codes of SetFormula. PERMANENT_FAILED means a syntax error, which no other
        /// reference style can fix. FAILED lets the Formula setters retry the text in the other
        /// reference style.
        /// </summary>
        private const int PERMANENT_FAILED = -2;
        private const int FAILED = -1;
        private const int SUCCESS = 1;

        //-------------------------------------- Runtime Constants --------------------------------------| 
        internal const SpecialCellsValue SpecialCellsValue_Others = (SpecialCellsValue)8;

        /// <summary>
        /// Inclusive sheet coordinates. After construction with a worksheet, _row &lt;= _row2 and
        /// _column &lt;= _column2 hold. A value of -1 means the whole axis, so (-1, c, -1, c2) is a
        /// set of whole columns and (r, -1, r2, -1) is a set of whole rows.
        /// </summary>
        internal int _row;
        internal int _row2;
        internal int _column;
        internal int _column2;
        internal Worksheet _worksheet;
        /// <summary>
        /// Style storages are taken from the worksheet once, in the constructor, so style lookups
        /// such as ContainsQuotePrefix need no extra navigation later.
        /// </summary>
        internal WorkbookStyleStorage _workbookStyleStorage;
        internal WorksheetStyleStorage _worksheetStyleStorage;

        private IFont _font;
        private CellStyleImpl _cellStyleImpl;
        private IInterior _interior;
        private IBorders _borders;
        private Search _search;
        private bool _notifyUI;

        #region private_definitions
        /// <summary>
        /// Single-cell constructor. Both corners are the given cell, so no reordering is needed.
        /// This overload reads the workbook styles without a null check, so it requires a
        /// worksheet.
        /// </summary>
        public Range(Worksheet worksheet, int row, int column, bool notifyUI = true)
        {
            _notifyUI = notifyUI;
            _worksheet = worksheet;
            _workbookStyleStorage = worksheet._workbook._styles._workbookStyleStorage;
            _worksheetStyleStorage = worksheet._styleStorage;
            _row = _row2 = row;
            _column = _column2 = column;
        }
        /// <summary>
        /// Corners may be given in any order and are swapped into ascending order. For example, (5,
        /// 3, 2, 1) becomes rows 2..5 and columns 1..3. The style storages and coordinates are set
        /// only when a worksheet is supplied.
        /// </summary>
        internal Range(Worksheet worksheet, int row, int column, int row2, int column2, bool notifyUI = true)
        {
            _notifyUI = notifyUI;
            _worksheet = worksheet;
            if (worksheet != null)
            {
                _workbookStyleStorage = worksheet._workbook._styles._workbookStyleStorage;
                _worksheetStyleStorage = worksheet._styleStorage;
                if (row > row2)
                {
                    _row = row2;
                    _row2 = row;
                }
                else
                {
                    _row = row;
                    _row2 = row2;
                }
                if (column > column2)
                {
                    _column = column2;
                    _column2 = column;
                }
                else
                {
                    _column = column;
                    _column2 = column2;
                }
            }
        }
        public Range(Worksheet worksheet, Reference range) : this(worksheet, range.Row, range.Column, range.Row2, range.Column2)
        {

        }
        public Range(Worksheet worksheet, RangeReference range) : this(worksheet, range.Row, range.Column, range.Row2, range.Column2)
        {

        }

        IWorksheet IRange.Worksheet
        {
            get
            {
                return _worksheet;
            }
        }

        public Worksheet Worksheet
        {
            get
            {
                return _worksheet;
            }
        }

        /// <summary>
        /// Maps the whole-axis marker -1 to column 0 when the sheet has columns. If the sheet has
        /// none, -1 is returned unchanged.
        /// </summary>
        public int Column
        {
            get
            {
                if (_column == -1 && _worksheet.ColumnCount > 0)
                {
                    return 0;
                }
                return _column;
            }
        }
        public int Row
        {
            get
            {
                if (_row == -1 && _worksheet._rowCount > 0)
                {
                    return 0;
                }
                return _row;
            }
        }
        /// <summary>
        /// For whole-row ranges, -1 resolves to the sheet's last column index. For example, with
        /// 16384 columns the result is 16383.
        /// </summary>
        public int Column2
        {
            get
            {
                if (_column2 == -1)
                {
                    return _worksheet._columnCount - 1;
                }
                return _column2;
            }
        }
        public int Row2
        {
            get
            {
                if (_row2 == -1)
                {
                    return _worksheet._rowCount - 1;
                }
                return _row2;
            }
        }
        /// <summary>
        /// Counts columns inclusively, so columns 2..5 give 4. A whole-axis range (_column &lt; 0)
        /// reports the worksheet's column count instead.
        /// </summary>
        public int ColumnCount
        {
            get
            {
                if (_column >= 0)
                {
                    return _column2 - _column + 1;
                }
                return _worksheet.ColumnCount;
            }
        }
        /// <summary>
        /// Counts rows inclusively in the same way. When _row is -1, the sheet's full row count is
        /// used.
        /// </summary>
        public int RowCount
        {
            get
            {
                if (_row >= 0)
                {
                    return _row2 - _row + 1;
                }
                return _worksheet.RowCount;
            }
        }

        /// <summary>
        /// Passes the raw coordinates, -1 markers included, so the worksheet receives whole-row or
        /// whole-column ranges in their marker form.
        /// </summary>
        internal virtual void NotifyPaintingChange2CalcEngine(bool layout)
        {
            this.Worksheet.NotifyPaintingChange2CalcEngine(_row, _column, _row2, _column2, layout);
        }

        /// <summary>
        /// A whole-row-axis range is expanded to the concrete rows 0..rowCount-1 before wrapping,
        /// so RowsRange always gets real row indexes. The columns are passed through unchanged.
        /// </summary>
        IRange IRange.Rows
        {
            get
            {
                int r1 = _row;
                int r2 = _row2;
                if (r1 < 0)
                {
                    r1 = 0;
                    r2 = _worksheet._rowCount - 1;
                }
                return new RowsRange(_worksheet, r1, _column, r2, _column2);
            }
        }
        /// <summary>
        /// The column counterpart of Rows. A -1 column axis becomes 0..columnCount-1, and the rows
        /// stay as they are.
        /// </summary>
        IRange IRange.Columns
        {
            get
            {
                int c1 = _column;
                int c2 = _column2;
                if (c1 < 0)
                {
                    c1 = 0;
                    c2 = _worksheet._columnCount - 1;
                }
                return new ColumnsRange(_worksheet, _row, c1, _row2, c2);
            }
        }
        /// <summary>
        /// If both axes are concrete, the rows are replaced by -1 and the column span is kept. If
        /// only the columns are -1 (whole rows), the entire sheet is returned. If the rows are
        /// already -1, this range already spans entire columns.
        /// </summary>
        public IRange EntireColumn
        {
            get
            {
                if (_row >= 0)
                {
                    if (_column >= 0)
                    {
                        return new Range(_worksheet, -1, _column, -1, _column2);
                    }
                    return _worksheet.Cells;
                }
                return this;
            }
        }
        /// <summary>
        /// Mirror of EntireColumn. Concrete rows and columns become whole rows. A range already
        /// spanning all rows returns the whole sheet, and a range whose columns are already -1
        /// returns itself.
        /// </summary>
        public IRange EntireRow
        {
            get
            {
                if (_column >= 0)
                {
                    if (_row >= 0)
                    {
                        return new Range(_worksheet, _row, -1, _row2, -1);
                    }
                    return _worksheet.Cells;
                }
                return this;
            }
        }

        IAreas IRange.Areas
        {
            get
            {
                return this;
            }
        }

        IRange IRange.Cells
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Multiplies in long because a full sheet can exceed int range. For example, 1048576 rows
        /// times 16384 columns is 17179869184, above int.MaxValue.
        /// </summary>
        long IRange.Count
        {
            get
            {
                var range = GetAccessibleRangeRef();
                return (long)range.RowCount * range.ColumnCount;
            }
        }

        /// <summary>
        /// Shifts both corners by the offsets. An axis held as -1 cannot move, so any non-zero
        /// offset on it yields null. Only the new start indexes are checked against the sheet. For
        /// example, B2:C3 (rows 1..2, columns 1..2) with Offset(1, -1) gives rows 2..3 and columns
        /// 0..1, while Offset(0, -2) gives column -1 and returns null.
        /// </summary>
        public IRange Offset(int rowOffset = 0, int columnOffset = 0)
        {
            var row_1 = _row;
            int row_2;

            if (row_1 >= 0)
            {
                row_1 += rowOffset;
                row_2 = _row2 + rowOffset;
            }
            else
            {
                if (rowOffset != 0)
                {
                    return null;
                }
                row_2 = _row2;
            }


            var column_1 = _column;
            int column_2;

            if (column_1 >= 0)
            {
                column_1 += columnOffset;
                column_2 = _column2 + columnOffset;
            }
            else
            {
                if (columnOffset != 0)
                {
                    return null;
                }
                column_2 = _column2;
            }

            var worksheet = _worksheet;
            // A start below zero is allowed only when the original axis was the -1 marker. That
            // case is the unshifted whole-axis value, not an underflow.
            if ((row_1 >= 0 || _row < 0) && row_1 < worksheet.RowCount && (column_1 >= 0 || _column < 0) && column_1 < worksheet.ColumnCount)
            {
                return new Range(worksheet, row_1, column_1, row_2, column_2);
            }

            return null;
        }

        /// <summary>
        /// Resolves cell1 and cell2 relative to this range's accessible top-left corner rather than
        /// the sheet origin.
        /// </summary>
        IRange IRange.Range(string cell1, string cell2)
        {
            return _worksheet.Range(AccessibleRow, AccessibleColumn, cell1, cell2);
        }

        public IRange this[string reference]
        {
            get
            {
                return _worksheet.Range(AccessibleRow, AccessibleColumn, reference, null);
            }
        }

        /// <summary>
        /// Treats the range as row-major. The quotient by ColumnCount is the row and the remainder
        /// is the column. For example, with 3 columns, index 7 gives row 2 and column 1, and the
        /// result goes through the two-index indexer's bounds check.
        /// </summary>
        public IRange this[int index]
        {
            get
            {
                int row, column;
                row = GrapeCity.CalcEngine.MathOptimizer.DivRem(index, ColumnCount, out column);
                return this[row, column];
            }
        }

        /// <summary>
        /// The row and column are offsets from the accessible top-left corner, not sheet indexes.
        /// Values outside 0..RowCount-1 or 0..ColumnCount-1 return null.
        /// </summary>
        public IRange this[int row, int column]
        {
            get
            {
                if (row >= 0 && row < RowCount && column >= 0 && column < ColumnCount)
                {
                    Reference refRange = GetAccessibleRangeRef();
                    return new Range(_worksheet, row + refRange.Row, column + refRange.Column);
                }
                return null;
            }
        }

        public IRange this[Reference range]
        {
            get
            {
                return this[range.Row, range.Column, range.Row2, range.Column2];
            }
        }

        /// <summary>
        /// The arguments are offsets within this range. A -1 row or column keeps this range's full
        /// extent on that axis, and both -1 returns this range itself. For example, with this range
        /// on columns 3..6, column 1 and column2 2 become sheet columns 4..5. These are accepted
        /// because both are below 3 + 4 = 7.
        /// </summary>
        public IRange this[int row, int column, int row2, int column2]
        {
            get
            {
                int num;
                if (row == -1)
                {
                    if (column == -1)
                    {
                        return this;
                    }
                    else
                    {
                        // A whole-axis start of -1 is treated as origin 0, so offsets on a
                        // whole-column range are measured from the sheet's first column.
                        num = _column;
                        if (num < 0)
                        {
                            num = 0;
                        }

                        column += num;
                        column2 += num;
                        // The bounds check compares the already-offset sheet indexes with the
                        // end of this range, its start plus ColumnCount.
                        if (column < 0 || column >= num + ColumnCount || column2 < 0 || column2 >= num + ColumnCount)
                        {
                            return null;
                        }

                        return new Range(_worksheet, _row, column, _row2, column2);
                    }
                }
                else
                {

                    int num2;
                    if (column == -1)
                    {
                        num2 = _row;
                        if (num2 < 0)
                        {
                            num2 = 0;
                        }

                        row += num2;
                        row2 += num2;
                        if (row < 0 || row >= num2 + RowCount || row2 < 0 || row2 >= num2 + RowCount)
                        {
                            return null;
                        }

                        return new Range(_worksheet, row, _column, row2, _column2);
                    }
                    else
                    {
                        // With both axes given, the offsets are applied to rows and columns and
                        // checked against this range's extent. The result is built by the
                        // worksheet's GetAccessibleRange, not by a direct constructor call.
                        num = _column;
                        if (num < 0)
                        {
                            num = 0;
                        }
                        num2 = _row;
                        if (num2 < 0)
                        {
                            num2 = 0;
                        }
                        column += num;
                        column2 += num;
                        row += num2;
                        row2 += num2;
                        if (column < 0 || column >= num + ColumnCount || column2 < 0 || column2 >= num + ColumnCount || row < 0 || row >= num2 + RowCount || row2 < 0 || row2 >= num2 + RowCount)
                        {
                            return null;
                        }
                        return _worksheet.GetAccessibleRange(row, column, row2, column2);
                    }
                }
            }
        }

        /// <summary>
        /// Only whole rows or whole columns carry a hidden state. A block of ordinary cells reports
        /// false.
        /// </summary>
        public bool Hidden
        {
            get
            {
                Worksheet worksheet = _worksheet;

                // Header and footer SubWorksheets read whole-axis visibility from the owner sheet.
                // For column headers and footers this applies to whole columns; for row headers it
                // applies to whole rows.
                if (worksheet is SubWorksheet s)
                {
                    switch (s.SubType)
                    {
                        case WorksheetSubType.ColumnFooter:
                        case WorksheetSubType.ColumnHeader:
                            if (_row < 0)
                            {
                                worksheet = s._ownerWorksheet;
                            }
                            break;
                        case WorksheetSubType.RowHeader:
                            if (_column < 0)
                            {
                                worksheet = s._ownerWorksheet;
                            }
                            break;
                    }
                }

                // For whole rows, only the first row's visibility bit is read. When both axes are
                // -1, the sheet's default row hidden flag answers instead.
                if (_column < 0)
                {
                    if (_row >= 0)
                    {
                        return worksheet._layoutManager.GetRowAxisVisibility().Get(_row);
                    }
                    return worksheet._layoutManager.DefaultRowHidden;
                }
                else
                {
                    return _row < 0 && worksheet._layoutManager.GetColumnAxisVisibility().Get(_column);
                }
            }
            // Writes visibility for whole rows, whole columns or the whole sheet. A range of
            // ordinary cells is left unchanged.
            set
            {
                Worksheet worksheet = _worksheet;

                // Whole-axis requests on header or footer SubWorksheets return without doing
                // anything.
                if (worksheet is SubWorksheet s)
                {
                    switch (s.SubType)
                    {
                        case WorksheetSubType.ColumnFooter:
                        case WorksheetSubType.ColumnHeader:
                            if (_row < 0)
                                return;//行見出し全体は取得できないので、
                            break;
                        case WorksheetSubType.RowHeader:
                            if (_column < 0)
                                return;//列見出し全体は取得できないので、                                            
                            break;
                    }
                }

                if (_column < 0)
                {
                    if (_row < 0)
                    {
                        // Hiding is abandoned when the shape engine feature is off and a comment
                        // shape lies in the affected area. Showing is never blocked this way.
                        if (value) // 追加 : 行非表示の際、コメントの存在をチェック 
                        {
                            if (!worksheet.Workbook.CompatibleFeatures.ShapeEngine && (worksheet._drawing?.IsContainsShape(0, 0, worksheet._rowCount - 1, _worksheet._columnCount - 1, QueryShapeType.Comment) ?? false))
                            {
                                return;
                            }
                        }

                        // Whole-sheet case. The default flag is updated first, so rows added later
                        // match, and then every existing row 0..rowCount-1 is set.
                        worksheet._layoutManager.DefaultRowHidden = value;
                        worksheet._layoutManager.SetRowHidden(0, worksheet._rowCount - 1, value, true);

                    }
                    else
                    {
                        if (value) // 追加 : 行非表示の際、コメントの存在をチェック 
                        {
                            if (!worksheet.Workbook.CompatibleFeatures.ShapeEngine && (worksheet._drawing?.IsContainsShape(_row, 0, _row2, _worksheet._columnCount - 1, QueryShapeType.Comment) ?? false))
                            {
                                return;
                            }
                        }

                        worksheet._layoutManager.SetRowHidden(_row, _row2, value, true);
                    }
                }
                else
                {
                    if (_row < 0)
                    {
                        if (value) // 追加 : 列非表示の際、コメントの存在をチェック 
                        {
                            if (!worksheet.Workbook.CompatibleFeatures.ShapeEngine && (worksheet._drawing?.IsContainsShape(0, _column, worksheet._rowCount - 1, _column2, QueryShapeType.Comment) ?? false))
                            {
                                return;
                            }
                        }

                        // Whole-column case. After the layout change, columns _column.._column2
                        // are invalidated in an attached UI manager with row -1, which means all
                        // rows.
                        worksheet._layoutManager.SetColumnHidden(_column, _column2, value, true);
                        var workbook = worksheet._workbookSet;
                        if (workbook._isUIManagerAttached)
                        {
                            workbook._uiManager.Invalidate(worksheet, -1, _column, -1, _column2, ActionCategory.Layout);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the first row's height from the owner sheet when this is a row-header
        /// SubWorksheet. A hidden row reports 0. A whole-axis range reports the default height, or
        /// 0 when rows are hidden by default.
        /// </summary>
        public int RowHeight
        {
            get
            {
                int r1 = _row;
                Worksheet worksheet = _worksheet;
                if (worksheet is SubWorksheet s && s.SubType == WorksheetSubType.RowHeader)
                {
                    worksheet = s._ownerWorksheet;
                }
                if (r1 < 0)
                {
                    if (!worksheet._layoutManager.DefaultRowHidden)
                    {
                        return worksheet._layoutManager.DefaultRowHeight;
                    }
                    return 0;
                }

                if (!worksheet._layoutManager.GetRowAxisVisibility().Get(_row))
                {
                    return worksheet._layoutManager.GetRowHeight(r1);
                }
                return 0;
            }
            set
            {
                SetRowHeight(_worksheet, _row, _row2, value, true);
            }
        }
        /// <summary>
        /// Applies a height to rows row..row2. A value of -1 on a column header or footer resets
        /// the row sizes. Any other value &lt;= 0, including -1 elsewhere, hides the rows. A
        /// positive value sets the height, except on row-header SubWorksheets, which return before
        /// any UI notification. The invalidation then uses the possibly widened row bounds.
        /// </summary>
        internal static void SetRowHeight(Worksheet worksheet, int row, int row2, int value, bool notifyUI)
        {
            if (value <= 0)
            {
                if (value == -1)
                {
                    if (worksheet is SubWorksheet s && (s.SubType == WorksheetSubType.ColumnFooter || s.SubType == WorksheetSubType.ColumnHeader))
                    {
                        int lastrow = worksheet._rowCount - 1;
                        // A -1 row start, or a span that is exactly 0..last, counts as the whole
                        // sheet. The default size is reset with ResetSize(-1) and the span is
                        // widened to every row before resetting the individual sizes.
                        if (row < 0 || (row == 0 && row2 == lastrow))
                        {
                            row = 0;
                            row2 = lastrow;
                            worksheet._layoutManager._rowAxis.ResetSize(-1);
                        }
                        worksheet._layoutManager._rowAxis.ResetSize(row, row2, true, true, out _);
                    }
                    else
                    {
                        worksheet._layoutManager.SetRowHidden(row, row2, true, true);
                    }
                }
                else
                {
                    worksheet._layoutManager.SetRowHidden(row, row2, true, true);
                }
            }
            else
            {
                int num2;
                if (worksheet is SubWorksheet s && s.SubType == WorksheetSubType.RowHeader)
                {
                    return;
                }
                else
                {
                    num2 = worksheet._rowCount - 1;
                    // Whole-sheet heights also become the new default and clear the default hidden
                    // flag. For example, with 100 rows, row 0 and row2 99 is treated like row -1.
                    if (row < 0 || (row == 0 && row2 == num2))
                    {
                        worksheet._layoutManager.DefaultRowHidden = false;
                        worksheet._layoutManager.DefaultRowHeight = value;

                        row = 0;
                        row2 = num2;
                    }
                    worksheet._layoutManager.SetRowHeight(row, row2, value, true);
                }
            }
            if (notifyUI)
            {
                WorkbookSet workbook = worksheet._workbookSet;
                if (workbook._isUIManagerAttached)
                {
                    workbook._uiManager.Invalidate(worksheet, row, -1, row2, -1, ActionCategory.Layout);
                }
            }
        }

        /// <summary>
        /// Column headers and footers return the owner sheet. Other sheets, including row headers,
        /// return themselves. MergePolicy and Resizable use this to choose whose layout manager to
        /// touch.
        /// </summary>
        private protected Worksheet GetAffectedAxisWorksheet()
        {
            var ws = _worksheet;
            if (ws is SubWorksheet s && (s.SubType == WorksheetSubType.ColumnHeader || s.SubType == WorksheetSubType.ColumnFooter))
            {
                return s._ownerWorksheet;
            }

            return ws;
        }

        /// <summary>
        /// Only whole rows (column -1) or whole columns (row -1) have a merge policy, taken from
        /// their first index. Other shapes report None, and the setter ignores them.
        /// </summary>
        public MergePolicy MergePolicy
        {
            get
            {
                var ws = GetAffectedAxisWorksheet();
                int column = _column;
                if (column < 0)
                {
                    if (_row >= 0)
                    {
                        return ws._layoutManager.GetRowMergePolicy(_row);
                    }
                    return MergePolicy.None;
                }
                else
                {
                    if (_row < 0)
                    {
                        return ws._layoutManager.GetColumnMergePolicy(column);
                    }
                    return MergePolicy.None;
                }
            }
            set
            {
                var ws = GetAffectedAxisWorksheet();
                if (_column < 0)
                {
                    if (_row >= 0)
                    {
                        ws._layoutManager.SetRowMergePolicy(_row, _row2, value);
                        ws.NotifyUIManager(_row, -1, _row2, -1, ActionCategory.Layout);
                        return;
                    }
                }
                else if (_row < 0)
                {
                    ws._layoutManager.SetColumnMergePolicy(_column, _column2, value);
                    ws.NotifyUIManager(-1, _column, -1, _column2, ActionCategory.Layout);
                }
            }
        }
        /// <summary>
        /// Resizability likewise exists only for whole rows or whole columns. A concrete cell block
        /// is never resizable.
        /// </summary>
        public bool Resizable
        {
            get
            {
                var ws = GetAffectedAxisWorksheet();
                int column = _column;
                if (column >= 0)
                {
                    if (_row >= 0)
                    {
                        return false;
                    }
                    return ws._layoutManager.GetColumnResizable(column);
                }
                return _row >= 0 && ws._layoutManager.GetRowResizable(_row);
            }
            set
            {
                var ws = GetAffectedAxisWorksheet();
                if (_column < 0)
                {
                    if (_row >= 0)
                    {
                        ws._layoutManager.SetRowResizable(_row, _row2, value);
                        ws.NotifyUIManager(_row, -1, _row2, -1, ActionCategory.Layout);
                        return;
                    }
                }
                else if (_row < 0)
                {
                    ws._layoutManager.SetColumnResizable(_column, _column2, value);
                    ws.NotifyUIManager(-1, _column, -1, _column2, ActionCategory.Layout);
                }
            }
        }


        /// <summary>
        /// A range whose column axis is -1 reports the default column width. Otherwise the first
        /// column's width is used, or 0 if it is hidden. Column headers and footers read from the
        /// owner sheet.
        /// </summary>
        public int ColumnWidth
        {
            get
            {
                int num = _column;
                Worksheet worksheet = _worksheet;
                if (worksheet is SubWorksheet s)
                {
                    switch (s.SubType)
                    {
                        case WorksheetSubType.ColumnFooter:
                        case WorksheetSubType.ColumnHeader:
                            worksheet = s._ownerWorksheet;
                            break;
                    }
                }
                if (num < 0)
                {
                    return worksheet._layoutManager.DefaultColumnWidth;
                }
                else if (!worksheet._layoutManager.GetColumnAxisVisibility().Get(num))
                {
                    return worksheet._layoutManager.GetColumnWidth(num);
                }
                return 0;
            }
            set
            {
                SetColumnWidth(_worksheet, _column, _column2, value, true);
            }
        }

        /// <summary>
        /// Mirror of SetRowHeight for columns. -1 resets the sizes on row-header SubWorksheets, and
        /// any other non-positive value hides the columns. A positive width is ignored on column
        /// headers and footers; otherwise it sets the width and, for the whole sheet, the default
        /// width too. The invalidation uses the possibly widened column bounds.
        /// </summary>
        internal static void SetColumnWidth(Worksheet worksheet, int column, int column2, int value, bool notifyUI)
        {
            if (value <= 0)
            {
                if (value == -1)
                {
                    if (worksheet is SubWorksheet s && s.SubType == WorksheetSubType.RowHeader)
                    {
                        var lastColumn = worksheet._columnCount - 1;
                        if (column < 0 || (column == 0 && column2 == lastColumn))
                        {
                            column = 0;
                            column2 = lastColumn;
                            worksheet._layoutManager._columnAxis.ResetSize(-1);
                        }
                        worksheet._layoutManager._columnAxis.ResetSize(column, column2, true, true, out _);
                    }
                    else
                    {
                        worksheet._layoutManager.SetColumnHidden(column, column2, true, true);
                    }
                }
                else
                {
                    worksheet._layoutManager.SetColumnHidden(column, column2, true, true);
                }
            }
            else
            {
                if (worksheet is SubWorksheet s && (s.SubType == WorksheetSubType.ColumnHeader || s.SubType == WorksheetSubType.ColumnFooter))
                {
                    return;
                }
                int lastColumn2 = worksheet._columnCount - 1;
                // Spanning exactly 0..last is treated like the -1 marker. The default width is
                // updated, and the span becomes every column.
                if (column < 0 || (column == 0 && column2 == lastColumn2))
                {
                    worksheet._layoutManager.DefaultColumnWidth = value;
                    column = 0;
                    column2 = lastColumn2;
                }

                worksheet._layoutManager.SetColumnWidth(column, column2, value, true);
            }

            if (notifyUI)
            {
                var workbookset = worksheet._workbookSet;
                if (workbookset._isUIManagerAttached)
                {
                    workbookset._uiManager.Invalidate(worksheet, -1, column, -1, column2, ActionCategory.Layout);
                }
            }
        }
        /// <summary>
        /// Returns false whenever the layout manager reports merging unavailable. A range covering
        /// the whole sheet then reports true without a lookup. Whole-axis ranges are expanded to
        /// concrete bounds before ContainsMergedCell is asked.
        /// </summary>
        public bool MergeCells
        {
            get
            {
                if (_worksheet._layoutManager.IsMergedCellAvailable())
                {
                    if (_row == -1)
                    {
                        if (_column == -1)
                        {
                            return true;
                        }
                        else
                        {
                            var worksheet = _worksheet;
                            var mergedCells = worksheet._layoutManager.MergedCells;
                            return mergedCells.ContainsMergedCell(0, _column, worksheet._rowCount - 1, _column2);
                        }
                    }
                    if (_column == -1)
                    {
                        var worksheet = _worksheet;
                        var mergedCells = worksheet._layoutManager.MergedCells;
                        return mergedCells.ContainsMergedCell(_row, 0, _row2, worksheet._columnCount - 1);
                    }
                    var mergedCells2 = _worksheet._layoutManager.MergedCells;
                    return mergedCells2.ContainsMergedCell(_row, _column, _row2, _column2);
                }
                return false;
            }
            set
            {
                if (value)
                {
                    Merge(false, true, false);
                }
                else
                {
                    UnMerge();
                }
            }
        }
        /// <summary>
        /// Reads the formula of the top-left cell only. Any -1 coordinate is clamped to 0.
        /// </summary>
        private string GetFormula(bool isA1)
        {
            var row = Math.Max(0, this._row);
            var column = Math.Max(0, this._column);
            return this._worksheet.GetFormula(row, column, isA1, false);
        }
        /// <summary>
        /// int.MinValue from the style lookup means the cell has no manual style. In that case
        /// there is no quote prefix.
        /// </summary>
        private bool ContainsQuotePrefix(int row, int column)
        {
            var styleId = _worksheet._styleStorage.GetManualFlattenStyleDataId(row, column);
            if (styleId != int.MinValue)
                return (_workbookStyleStorage._styleDatas._valueLookup[styleId]._state & StyleDataState.QuotePrefix) != 0;
            return false;
        }
        /// <summary>
        /// Converts the range to concrete accessible bounds, then writes the formula once for the
        /// whole block anchored at the top-left cell. It returns SUCCESS, PERMANENT_FAILED for a
        /// syntax error, or FAILED when parsing or storing fails for any other reason.
        /// </summary>
        private int SetFormula(string formula, bool isA1, bool implicitIntersection)
        {
            int row1 = _row, column1 = _column, row2 = _row2, column2 = _column2;
            var worksheet = _worksheet;

            worksheet.RefineAccessibleRangeReference(ref row1, ref column1, ref row2, ref column2);

            // Null or empty text clears cell contents instead of parsing. Volatile cells are
            // recalculated, and intersecting table column formulas are cleared by passing a null
            // expression.
            if (string.IsNullOrEmpty(formula))
            {
                worksheet.Clear(row1, column1, RowCount, ColumnCount, ManipulationOptions.Contents);
                var calcEngine = worksheet._workbookSet._calcEngine;
                if (calcEngine.IsVolatileCellsAvailable())
                {
                    calcEngine.TriggerVolatileCells();
                }
                ApplyIntersectedTables(worksheet, row1, column1, row2, column2, null);
                return SUCCESS;
            }

            // A multi-cell target always clears the prefix character. A single cell clears it only
            // if it currently carries a quote prefix.
            var inputPrefixQuote = (row1 == row2 && column1 == column2) ? ContainsQuotePrefix(row1, column1) : true;
            if (inputPrefixQuote)
                CellStyle.ClearPrefixCharacter(true);

            var workbook = worksheet._workbook;
            var fe = workbook._formulaEngine;
            // The context fixes the anchor cell and reference style for parsing. ExitContext is
            // called on both the success and failure paths so the engine's context is balanced.
            fe.EnterContext(worksheet, row1, column1, isA1);

            Expression tx;
            if (fe.Parse(formula, out tx, true))
            {

                fe.ExitContext();

                // Only the Formula and FormulaR1C1 setters ask for implicit intersection. The
                // operator is added only when dynamic arrays are enabled.
                if (implicitIntersection && fe._enableDynamicArray)
                {
                    tx = Expression.AddImplicitIntersectionOperatorIfNeeded(fe, tx);
                }

                var calcEngine = worksheet._workbookSet._calcEngine;
                // Volatile cells are triggered after the write if the new expression is volatile
                // or the engine already has volatile cells. An attached UI is then told the data
                // changed.
                var containsVolatile = tx.ContainsVolatile() || calcEngine.IsVolatileCellsAvailable();
                var result = worksheet.SetExpressionInternal(row1, column1, row2, column2, ref tx, workbook._featuresData.AutoFormatting, true, containsVolatile);
                if (result.Success)
                {
                    ApplyIntersectedTables(worksheet, row1, column1, row2, column2, tx);
                    if (containsVolatile)
                    {
                        calcEngine.TriggerVolatileCells();
                        if (containsVolatile && workbook._workbookSet._isUIManagerAttached)
                        {
                            workbook._workbookSet._uiManager.NotifyDataChanged();
                        }
                    }
                    return SUCCESS;
                }
            }
            else
            {
                fe.ExitContext();
                // Only an explicit syntax error is final. Other parse failures return FAILED so
                // that the caller may retry with the other reference style.
                if (tx == Expression.SyntaxError)
                {
                    return PERMANENT_FAILED;
                }
            }
            return FAILED;
        }

        /// <summary>
        /// 交差するテーブルの式を更新します。
        /// </summary>
        private void ApplyIntersectedTables(Worksheet worksheet, int row, int column, int row2, int column2, Expression expression)
        {
            // For each table overlapping the written block, the overlapping columns' formulas are
            // updated. The data formula is set only when the write covers the table's entire data
            // rows. The totals formula is set when totals are shown and the write extends below
            // the data. A null expression clears them.
            var tables = worksheet._listTables;

            if (tables == null) return;

            var intersectedTables = tables.Query(row, column, row2, column2, true);

            foreach (var table in intersectedTables)
            {
                var dataStartRow = table.DataRow;
                var dataEndRow = table.DataRow2;
                var rangeRef = table._rangeRef;
                var refColumn = rangeRef.Column;
                var column2ref = rangeRef.Column2;

                var intersectColumnStart = Math.Max(refColumn, column);
                var intersectColumnEnd = Math.Min(column2ref, column2);

                var hasFormula = row <= dataStartRow && row2 >= dataEndRow;
                var hasTotalFormula = table.ShowTotals && row2 > dataEndRow;

                var tableColumns = table._tableColumns;

                for (var c = intersectColumnStart; c <= intersectColumnEnd; c++)
                {
                    // Converts the sheet column to the table column index. For example, a table
                    // starting at column 4 maps column 6 to index 2.
                    var idx = c - refColumn;
                    if (hasFormula)
                    {
                        // 名前式は複製しないと列の振る舞いが変化してしまうので、
                        // ここで自分自身への参照をテーブルIDに変換する
                        if (expression != null && ((long)expression._exprFlags & 0x1000L) != 0L)
                        {
                            // The mapped expression replaces the local variable, so later columns
                            // and tables receive the mapped form too.
                            expression = CalculationEngine.MapTableObjectToId(expression, this._worksheet.Workbook);
                        }
                        tableColumns[idx]._expression = expression;
                    }
                    if (hasTotalFormula)
                    {
                        tableColumns[idx]._totalsRowExpression = expression;
                    }
                }
            }
        }

        public string Formula
        {
            get
            {
                return GetFormula(true);
            }
            // First tries the engine's current reference style. Only FAILED, not PERMANENT_FAILED,
            // triggers a second attempt with the other style, so text in either A1 or R1C1 form is
            // accepted.
            set
            {
                var useA1Reference = _worksheet._workbookSet._calcEngine.IsA1Reference;
                if (SetFormula(value, useA1Reference, true) == FAILED)
                {
                    SetFormula(value, !useA1Reference, true);
                }
            }
        }

        public string Formula2
        {
            get
            {
                return GetFormula(true);
            }
            // Same as Formula, but without adding implicit intersection operators.
            set
            {
                var useA1Reference = _worksheet._workbookSet._calcEngine.IsA1Reference;
                if (SetFormula(value, useA1Reference, false) == FAILED)
                {
                    SetFormula(value, !useA1Reference, false);
                }
            }
        }

        public string FormulaR1C1
        {
            get
            {
                return GetFormula(false);
            }
            // R1C1 text only, without fallback. Any failure code is ignored.
            set
            {
                SetFormula(value, false, true);
            }
        }

        public string Formula2R1C1
        {
            get
            {
                return GetFormula(false);
            }
            set
            {
                SetFormula(value, false, false);
            }
        }

        /// <summary>
        /// Returns the array or dynamic-array formula containing the top-left cell, or an empty
        /// string when there is none.
        /// </summary>
        public string FormulaArray
        {
            get
            {
                var worksheet = _worksheet;

                {
                    var calcEngine = worksheet._workbookSet._calcEngine;
                    // With dynamic arrays on, pending untouched expression ranges are processed
                    // first, so the array data read below reflects current formulas.
                    if ((calcEngine.CalcFeatures & CalcFeatures.DynamicArray) != CalcFeatures.None)
                    {
                        if (calcEngine._untouchedCalcNode.HeadExpressionRangeIndex != 0)
                        {
                            calcEngine.ProcessUntouchedExpressionRanges(true, true, false);
                        }
                    }
                }

                var row = Math.Max(0, _row);
                var column = Math.Max(0, _column);
                var columnArray = worksheet._dataStorage[column];
                if (columnArray != null)
                {
                    var expression = columnArray.GetDynamicArrayExpression(row, out var column2, out var row2);
                    if (expression != null)
                    {
                        string formula;
                        var fe = worksheet._workbook._formulaEngine;
                        if (expression.IsArrayFormula())
                        {
                            // Legacy array formulas are unparsed relative to the array's own
                            // top-left corner, so relative references print as they were entered.
                            var arrayFormulaExpression = (ArrayFormulaExpression)expression;
                            fe.EnterContext(worksheet, arrayFormulaExpression.Range.Row, arrayFormulaExpression.Range.Column, true);
                            formula = fe.Unparse(arrayFormulaExpression._expression);
                        }
                        else
                        {
                            fe.EnterContext(worksheet, column2, row2, true);
                            formula = fe.Unparse(expression);
                        }
                        fe.ExitContext();
                        return formula;
                    }
                }
                return "";
            }
            // Ignored on anything but a plain worksheet.
            set
            {
                if (this._worksheet.Type != _WorksheetType.Worksheet) return;

                var row = _row;
                var column = _column;
                var row2 = _row2;
                var column2 = _column2;
                var worksheet = this._worksheet;

                worksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);

                // When the target is a single cell inside an existing array formula, the whole
                // array's range is rewritten instead of just that cell.
                if (row == row2 && column == column2
                    && worksheet.GetExpression(row, column) is ArrayFormulaExpression arrayFormulaRange)
                {
                    worksheet.SetFormulaArray(arrayFormulaRange.Range.Row, arrayFormulaRange.Range.Column, arrayFormulaRange.Range.Row2, arrayFormulaRange.Range.Column2, value, worksheet._workbook._featuresData.AutoFormatting);
                }
                else
                {
                    worksheet.SetFormulaArray(row, column, row2, column2, value, worksheet._workbook._featuresData.AutoFormatting);
                }
            }
        }

        /// <summary>
        /// Tri-state: true when every cell in the accessible range holds an actual formula, false
        /// when none does, and null for a mix. The walk returns null as soon as both kinds have
        /// been seen.
        /// </summary>
        public bool? HasFormula
        {
            get
            {
                var range = GetAccessibleRangeRef();
                var jumper = new ColumnDataJumper();

                var col1 = range.Column;
                var col2 = range.Column2;
                // A null result means no column in the span has data, so no cell can hold a
                // formula.
                var data = jumper.Init(_worksheet, col1, col2, range.Row, range.Row2, false, true);
                if (data == null)
                    return false;

                // A first data column to the right of col1 means empty columns lead the range, and
                // those count as non-formula cells.
                var hasOther = col1 != data.ColumnIndex;
                var hasFormula = false;
                var beforeIndex = col1;
                while (true)
                {
                    // Each block within the current column is either formula storage, checked cell
                    // by cell, or some other data type, which counts wholly as non-formula.
                    if (jumper.MoveNextBlock())
                    {
                        if (jumper.DataType == ColumnData.DataType.Formula)
                        {
                            var array = jumper.GetFormulaDataArray();
                            for (int i = jumper.ArrayIndex, n = jumper.ArrayIndex + jumper.Length; i < n; i++)
                            {
                                if (array[i].IsActualFormula())
                                {
                                    if (hasOther)
                                        return null;
                                    hasFormula = true;
                                }
                                else
                                {
                                    if (hasFormula)
                                        return null;
                                    hasOther = true;
                                }
                            }
                        }
                        else
                        {
                            if (hasFormula)
                                return null;
                            hasOther = true;
                        }
                        continue;
                    }

                    // When the current column's blocks are used up, the jumper moves to the next
                    // non-empty column. Running out before reaching col2 means trailing empty
                    // columns.
                    data = jumper.MoveNextNonEmptyColumn();
                    if (data == null)
                    {
                        if (beforeIndex != col2)
                        {
                            if (hasFormula)
                                return null;
                            hasOther = true;
                        }
                        break;
                    }
                    // A skipped column index, for example moving from column 3 to column 5,
                    // implies an empty column in between, which counts as a non-formula cell.
                    if (beforeIndex + 1 != data.ColumnIndex)
                    {
                        hasOther = true;
                        if (hasFormula)
                            return null;
                    }
                    beforeIndex = data.ColumnIndex;
                }

                return hasFormula ? (hasOther ? (bool?)null : true) : false;
            }
        }

        /// <summary>
        /// Tri-state like HasFormula: true when all cells are spill cells, false when none are, and
        /// null for a mix. Each formula block is judged by the column data's HasSpill over the
        /// block's rows, and a null from that call already means a mix.
        /// </summary>
        public bool? HasSpill
        {
            get
            {
                var range = GetAccessibleRangeRef();
                var jumper = new ColumnDataJumper();

                var col1 = range.Column;
                var col2 = range.Column2;
                var data = jumper.Init(_worksheet, col1, col2, range.Row, range.Row2, false, true);
                if (data == null)
                    return false;

                var hasOther = col1 != data.ColumnIndex;
                var hasSpill = false;
                var beforeIndex = col1;
                while (true)
                {
                    if (jumper.MoveNextBlock())
                    {
                        if (jumper.DataType == ColumnData.DataType.Formula)
                        {
                            var result = data.HasSpill(jumper.RowIndex, jumper.RowIndex2);
                            if (result.HasValue)
                            {
                                if (result.Value)
                                    hasSpill = true;
                                else
                                    hasOther = true;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            if (hasSpill)
                                return null;
                            hasOther = true;
                        }
                        continue;
                    }

                    data = jumper.MoveNextNonEmptyColumn();
                    if (data == null)
                    {
                        if (beforeIndex != col2)
                        {
                            if (hasSpill)
                                return null;
                            hasOther = true;
                        }
                        break;
                    }
                    if (beforeIndex + 1 != data.ColumnIndex)
                    {
                        if (hasSpill)
                            return null;
                        hasOther = true;
                    }
                    beforeIndex = data.ColumnIndex;
                }

                return hasSpill ? (hasOther ? (bool?)null : true) : false;
            }
        }

        /// <summary>
        /// Only the accessible top-left cell is examined. The range counts as having an array if
        /// that cell's expression is an array formula.
        /// </summary>
        public bool HasArray
        {
            get
            {
                var range = GetAccessibleRangeRef();
                var expression = _worksheet.GetExpression(range.Row, range.Column);
                return expression != null && expression.IsArrayFormula();
            }
        }

        /// <summary>
        /// Returns the full array formula range containing the top-left cell. This same instance is
        /// returned when its bounds already match exactly, and null when the cell is not part of an
        /// array.
        /// </summary>
        public IRange CurrentArray
        {
            get
            {
                var range = GetAccessibleRangeRef();
                var expression = _worksheet.GetExpression(range.Row, range.Column);
                if (expression != null && expression.IsArrayFormula())
                {
                    var current_range = ((ArrayFormulaExpression)expression).Range;
                    if (current_range.Row == range.Row && current_range.Column == range.Column && current_range.Row2 == range.Row2 && current_range.Column2 == range.Column2)
                    {
                        return this;
                    }
                    else
                    {
                        return new Range(_worksheet, current_range);
                    }
                }
                return null;
            }
        }

        #endregion
    }
}

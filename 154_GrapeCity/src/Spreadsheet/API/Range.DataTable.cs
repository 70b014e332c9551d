/*
 * Implements range operations on the partial Range class: removing duplicate rows by compacting
 * the kept rows upward, building what-if data table formulas, region-end navigation, paste-special
 * from the workbook set's copy state, in-cell pictures, and creating or toggling autofilters. Each
 * operation first resolves the range's bounds, usually through GetAccessibleRangeRef, and then
 * drives Worksheet, layout manager and table calls rather than editing cells directly. The three
 * DataTable overloads all end in the CellReference overload, which shares
 * IsInvalidDataTableParameters with the IRange overload. The four directions of End follow one
 * pattern and finish in EndWithTable, which adjusts the target cell for list tables.
 */
namespace GrapeCity.Spreadsheet.API
{
    using GrapeCity.Spreadsheet.CalcEngine;
    using GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions;
    using GrapeCity.Spreadsheet.Commands;
    using GrapeCity.Spreadsheet.IO.OpenXml;
    using GrapeCity.Spreadsheet.UI;
    using System;
    using System.IO;

    internal partial class Range : IRange, IValidation, IAreas
    {
        #region Copy Static Member

        /// <summary>
        /// Remove all rows of data that contain duplicate values.
        /// </summary>
        /// <param name="worksheet">Target worksheet.</param> 
        /// <param name="row">Start row's index,The origin position is 0(It must contain a header row).</param>
        /// <param name="column">Start column's index, the origin position is 0.</param>
        /// <param name="row2">End row's index, the origin position is 0(It must contain a header row).</param>
        /// <param name="column2">End column's index, the origin position is 0.</param>
        /// <param name="columns">Specified column indices, the duplicate values is base on these specified column(s).</param>
        /// <returns>The number of removed rows.</returns>
        internal int RemoveDuplicates(Worksheet worksheet, int row, int column, int row2, int column2, int[] columns, ref GrapeCity.CalcEngine.AdjustExpressionData adjustData)
        {
            // The evaluation context is passed to the uniqueness scan. A single-column block uses
            // the column-only overload; a wider block uses the multi-column overload, which
            // compares rows by the columns listed in columns.
            var dicUseData = worksheet._workbook.EvaluationContext;
            IntervalBitmap uniqueRowsBitmap;
            if (column == column2)
                uniqueRowsBitmap = UniqueFunctionExpression.GetUniqueByRows(dicUseData, worksheet, column, row, row2, false, true, null);
            else
                uniqueRowsBitmap = UniqueFunctionExpression.GetUniqueByRows(dicUseData, worksheet, row, column, row2, column2, false, true, null, columns);
            // The bitmap's intervals are treated as the row blocks to drop. The loop below indexes
            // _startIndexes and _endIndexes up to this count, so it counts intervals, not rows.
            // With no interval nothing is touched and 0 is returned without notifying the
            // worksheet.
            int removedRowsCount = uniqueRowsBitmap._elementCount;
            if (removedRowsCount == 0)
            {
                return 0;
            }

            // Set only when re-merging below reports a change; it selects the action category
            // passed to NotifyDataChanged.
            bool changed = false;

            int copyRow;
            int copyCount;
            int deleteRow;
            int deleteCount;

            // Only a table found at the block's top-left cell is considered, and only if its range
            // overlaps the block. Such a table is resized later instead of having its merges
            // rebuilt.
            var table = worksheet.Tables.Find(row, column);
            bool hasTable = (table != null && table._rangeRef.Overlaps(row, column, row2, column2));
            var width = column2 - column + 1;
            bool existsMergeCell;
            Reference mergeCellRange;
            // Merges are looked for only outside tables. A merge at the top-left is kept as the
            // tile size, and the whole block is unmerged so rows can be copied freely; tiles are
            // re-merged after compaction.
            if (hasTable)
            {
                existsMergeCell = false;
                mergeCellRange = Reference.Empty;
            }
            else
            {
                existsMergeCell = worksheet._layoutManager.FindMergedCell(row, column, out mergeCellRange);
                if (existsMergeCell)
                {
                    worksheet.Range(row, column, row2, column2, true).UnMerge();
                }
            }
            // The do/while(false) body runs exactly once.
            do
            {
                // Compaction walks the intervals in order. copyRow is the next row to overwrite,
                // remainUpper is the first kept row after the current dropped block, and copyCount
                // is the number of kept rows before the next dropped block or row2. Example with
                // rows 0 to 9 and dropped blocks [3,3] and [6,7]: rows 4-5 move to rows 3-4.
                copyRow = uniqueRowsBitmap._startIndexes[0];
                var remainUpper = uniqueRowsBitmap._endIndexes[0] + 1;        // 削除せずに残す分
                // A single interval's kept run extends to row2; otherwise it stops where the next
                // interval starts.
                copyCount = removedRowsCount > 1 ? uniqueRowsBitmap._startIndexes[1] - remainUpper : row2 - remainUpper + 1;

                // Values, formulas, formatting and conditional formatting move with each kept run,
                // across the full width from column to column2.
                worksheet.CopyInternal(remainUpper, column, copyRow, column, copyCount, width,
                    ManipulationOptions.Values | ManipulationOptions.Formulas | ManipulationOptions.Formatting | ManipulationOptions.ConditionalFormatting,
                    worksheet, false, Worksheet.CopyType.Normal, PasteType.All);

                // Each later run lands directly below the previous one, so copyRow grows by the
                // previous copyCount and kept rows keep their original order. In the example, rows
                // 8-9 move to rows 5-6.
                for (int i = 1; i < removedRowsCount; i++)
                {
                    copyRow += copyCount;
                    remainUpper = uniqueRowsBitmap._endIndexes[i] + 1;             // 削除せずに残す分
                    // Only the last interval's run reaches row2; earlier runs end just before the
                    // next interval's start.
                    copyCount = (i == removedRowsCount - 1) ? row2 - remainUpper + 1 : uniqueRowsBitmap._startIndexes[i + 1] - remainUpper;
                    worksheet.CopyInternal(remainUpper, column, copyRow, column, copyCount, width,
                        ManipulationOptions.Values | ManipulationOptions.Formulas | ManipulationOptions.Formatting | ManipulationOptions.ConditionalFormatting,
                        worksheet, false, Worksheet.CopyType.Normal, PasteType.All);
                }

                // After the last copy, every row from deleteRow to row2 is stale. In the example
                // deleteRow is 5 + 2 = 7 and deleteCount is 9 - 7 + 1 = 3, matching the three
                // dropped rows 3, 6 and 7.
                deleteRow = copyRow + copyCount;
                deleteCount = row2 - deleteRow + 1;

                // The stale tail is cleared inside the block's columns rather than deleted, so
                // cells outside column..column2 do not shift.
                worksheet.Clear(deleteRow, column, deleteCount, width, ManipulationOptions.All);

                // In the example this is 10 - 3 = 7 rows that still hold data.
                int remainCount = row2 - row + 1 - deleteCount; // 残る行数

                // Merges are rebuilt only if at least one whole tile fits. The original merge size
                // is repeated from the top-left across the block in steps of its column count, and
                // down in whole tiles only. With a 2-row by 1-column merge and 7 remaining rows,
                // each column step gets 3 merges over rows row to row+5, and the seventh row stays
                // unmerged.
                if (existsMergeCell && remainCount >= mergeCellRange.RowCount)
                {
                    var mergeColumnCount = mergeCellRange.ColumnCount;
                    var mergeRowCount = remainCount / mergeCellRange.RowCount;
                    for (var c = column; c <= column2; c += mergeColumnCount)
                    {
                        int r = row;
                        for (int i = 0; i < mergeRowCount; i++)
                        {
                            var mergeCell = worksheet.Range(r, c, r + mergeCellRange.RowCount - 1, c + mergeCellRange.ColumnCount - 1, true);
                            // A true result from any MergeInternal call switches the notification
                            // below to the DataValidation category.
                            changed |= MergeInternal(
                                mergeCell._worksheet, mergeCell.GetAccessibleRangeRef(),
                                false, true, false, false, false, true, false);
                            r += mergeCellRange.RowCount;
                        }
                    }
                }

                // A table overlapping the block loses exactly deleteCount rows and keeps the
                // columns column..column2.
                if (hasTable)
                    table.Resize(column, column2, table._rangeRef.RowCount - deleteCount, true);

            } while (false);

            // The whole original block, including the cleared tail, is reported as changed.
            worksheet.NotifyDataChanged(row, column, row2, column2, true,
                 changed ? ActionCategory.DataValidation : ActionCategory.None, false, true);

            // deleteCount equals the total number of dropped rows, unlike removedRowsCount, which
            // counts intervals.
            return deleteCount;
        }
        #endregion


        #region Misc

        /// <summary>
        /// Selects the current region.
        /// </summary>
        /// <returns>
        /// A reference to an IRange object that represents the range.
        /// </returns>
        public IRange CurrentRegion
        {
            get
            {
                // Only the range's top-left cell seeds the search. SelectNeighborNonEmptyCells
                // grows the region from that cell, and the resulting reference becomes a new range
                // on the same worksheet.
                var range = GetAccessibleRangeRef();
                Worksheet ws = _worksheet;
                var selection = ws.SelectNeighborNonEmptyCells(range.Row, range.Column, false);
                return ws.Range(ref selection);
            }
        }

        /// <summary>
        /// Applies a data table formula that is based on one or two formula input values.
        /// </summary>
        /// <param name="rowInput">The cell in whose row input values are inserted into the input cell.</param>
        /// <param name="columnInput">The cell in whose column input values are inserted into the input cell.</param>
        /// <returns>
        /// <b>true</b> if the formula is applied; otherwise, <b>false</b>.
        /// </returns>
        public bool DataTable(string rowInput, string columnInput)
        {
            // The position checks below compare against the whole table range, including its
            // header row and column.
            var range = GetAccessibleRangeRef();

            var rowRangeRef = GrapeCity.CalcEngine.RangeReference.EmptyInternal;
            // A null or empty string means the input is unused and leaves rowRangeRef empty. A
            // string of only whitespace makes the call fail instead.
            if (!string.IsNullOrEmpty(rowInput))
            {
                if (string.IsNullOrWhiteSpace(rowInput))
                    return false;

                // The text is parsed relative to cell (0,0). It must be valid, on this worksheet
                // and a single cell, and the assignment inside the condition keeps the cast
                // reference in rowRangeRef.
                var row = UIHelper.ParseReference(_worksheet, 0, 0, rowInput, true);
                if (!row.IsValid(false) || row.WorksheetInternal != _worksheet || !(rowRangeRef = (GrapeCity.CalcEngine.RangeReference)row._range).IsOneCell())
                    return false;

                // An input cell may not sit in the range's first column below the top row, or in
                // its first row to the right of the top-left cell; the top-left cell itself is
                // allowed. For a range over rows 0-4 and columns 0-3, cells (2,0) and (0,2) are
                // rejected, while (0,0) and (6,6) pass these checks.
                if (rowRangeRef.Column == range.Column && rowRangeRef.Row > range.Row && rowRangeRef.Row <= range.Row2)
                    return false;
                if (rowRangeRef.Row == range.Row && rowRangeRef.Column > range.Column && rowRangeRef.Column <= range.Column2)
                    return false;
            }

            var columnRangeRef = GrapeCity.CalcEngine.RangeReference.EmptyInternal;
            // The column input follows the same empty, whitespace, parsing and position rules as
            // the row input.
            if (!string.IsNullOrEmpty(columnInput))
            {
                if (string.IsNullOrWhiteSpace(columnInput))
                    return false;

                var column = UIHelper.ParseReference(_worksheet, 0, 0, columnInput, true);
                if (!column.IsValid(false) || column.WorksheetInternal != _worksheet || !(columnRangeRef = (GrapeCity.CalcEngine.RangeReference)column._range).IsOneCell())
                    return false;

                if (columnRangeRef.Column == range.Column && columnRangeRef.Row > range.Row && columnRangeRef.Row <= range.Row2)
                    return false;
                if (columnRangeRef.Row == range.Row && columnRangeRef.Column > range.Column && columnRangeRef.Column <= range.Column2)
                    return false;

                if (!rowRangeRef.IsEmpty() && rowRangeRef.Row == range.Row && rowRangeRef.Column == range.Column && columnRangeRef.Row == columnRangeRef.Row && columnRangeRef.Column == columnRangeRef.Column)
                    return false;
            }

            // Only the top-left cell of each parsed reference is forwarded. The CellReference
            // overload performs the size and containment checks.
            return DataTable((CellReference)rowRangeRef._topLeft, (CellReference)columnRangeRef._topLeft);
        }


        /// <summary>
        /// Applies a data table formula that is based on one or two formula input values.
        /// </summary>
        /// <param name="rowInput">The cell in whose row input values are inserted into the input cell.</param>
        /// <param name="columnInput">The cell in whose column input values are inserted into the input cell.</param>
        /// <returns>
        /// <b>true</b> if the formula is applied; otherwise, <b>false</b>.
        /// </returns>
        public bool DataTable(CellReference rowInput, CellReference columnInput)
        {
            // Identical row and column inputs are rejected before any bounds work.
            if (rowInput.Equals(columnInput))
                return false;

            var range = GetAccessibleRangeRef();
            // A data table needs a header row, a header column and at least one result cell, so
            // anything smaller than 2 by 2 returns false.
            if (range.RowCount >= 2 && range.ColumnCount >= 2)
            {
                // Moving the top-left by one row and one column turns range into the result body
                // only. For example, rows 0-4 and columns 0-3 become rows 1-4 and columns 1-3; the
                // input checks and the formula below use this body.
                range.Row++;
                range.Column++;

                FormulaFlags option;
                // With only a column input, that input is moved into rowInput so the shared offset
                // code below handles it, and FormulaFlags.None marks this form.
                if (rowInput.IsEmpty())
                {
                    if (IsInvalidDataTableParameters(ref range, -1, -1, columnInput.Row, columnInput.Column))
                        return false;

                    rowInput = columnInput;
                    option = FormulaFlags.None;
                }
                else if (columnInput.IsEmpty())
                {
                    // With only a row input, the DataTableRow flag marks the form, and columnInput
                    // stays as passed.
                    if (IsInvalidDataTableParameters(ref range, rowInput.Row, rowInput.Column, -1, -1))
                        return false;

                    option = FormulaFlags.DataTableRow;
                }
                else
                {
                    if (IsInvalidDataTableParameters(ref range, rowInput.Row, rowInput.Column, columnInput.Row, columnInput.Column))
                        return false;

                    // With both inputs, the formula is two-dimensional, and the column input is
                    // also stored relative to the body's top-left.
                    option = FormulaFlags.DataTable2D | FormulaFlags.DataTableRow;

                    columnInput.Offset(-range.Row, -range.Column);
                }

                // Inputs are stored as offsets from the body's top-left cell. For a body starting
                // at (1,1), an input at (4,4) becomes (3,3), held with relative relation.
                rowInput.Offset(-range.Row, -range.Column);

                var cell = new GrapeCity.CalcEngine.CellReference(rowInput.Row, rowInput.Column, GrapeCity.CalcEngine.CellRelation.Relative);
                // Only the FormulaFlags.None form gets EmptyInternal as the second reference. The
                // other forms copy columnInput's row and column, which are not offset in the
                // row-only form.
                var cell2 = option == FormulaFlags.None ? GrapeCity.CalcEngine.CellReference.EmptyInternal : new GrapeCity.CalcEngine.CellReference(columnInput.Row, columnInput.Column, GrapeCity.CalcEngine.CellRelation.Relative);

                Worksheet ws = _worksheet;
                // One TableFormulaExpression built over the body is applied to every body cell
                // through SetExpressionInternal.
                GrapeCity.CalcEngine.Expression formula = new TableFormulaExpression(ws, (GrapeCity.CalcEngine.RangeReference)range, cell, cell2, option);
                ws.SetExpressionInternal(range.Row, range.Column, range.Row2, range.Column2, ref formula, false, true, false);
                ws.TriggerVolatileCells();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies a data table formula that is based on one or two formula input values.
        /// </summary>
        /// <param name="rowInput">The cell in whose row input values are inserted into the input cell.</param>
        /// <param name="columnInput">The cell in whose column input values are inserted into the input cell.</param>
        /// <returns>
        /// <b>true</b> if the formula is applied; otherwise, <b>false</b>.
        /// </returns>
        public bool DataTable(IRange rowInput, IRange columnInput)
        {
            // A null input is unused. A non-null input must be exactly one cell, or the call
            // returns false.
            if (rowInput != null)
            {
                if (rowInput.RowCount > 1 || rowInput.ColumnCount > 1)
                    return false;
            }
            if (columnInput != null)
            {
                if (columnInput.RowCount > 1 || columnInput.ColumnCount > 1)
                    return false;
            }

            // Unlike the CellReference overload, this check runs on the unshifted range, including
            // the header row and column. The delegated call then checks again against the body.
            var range = GetAccessibleRangeRef();
            if (rowInput != null)
            {
                // A missing column input is passed as -1 coordinates, which
                // IsInvalidDataTableParameters reads as absent.
                if (IsInvalidDataTableParameters(ref range, rowInput.Row, rowInput.Column, (columnInput != null) ? columnInput.Row : -1, (columnInput != null) ? columnInput.Column : -1))
                    return false;

                return DataTable(new CellReference(rowInput.Row, rowInput.Column), (columnInput != null) ? new CellReference(columnInput.Row, columnInput.Column) : CellReference.Empty);
            }
            else if (columnInput != null)
            {
                if (IsInvalidDataTableParameters(ref range, -1, -1, columnInput.Row, columnInput.Column))
                    return false;

                return DataTable(CellReference.Empty, new CellReference(columnInput.Row, columnInput.Column));
            }
            // With neither input given, no formula is set.
            return false;
        }

        /// <summary>
        /// A negative row marks a missing input. With both inputs present, either one lying
        /// anywhere inside range makes the call invalid. With one input, lying inside range is
        /// invalid unless it is exactly range's top-left cell. Example for a range over rows 1-4
        /// and columns 1-3: a lone input at (1,1) passes, (2,2) fails and (6,6) passes. range is
        /// only read.
        /// </summary>
        private bool IsInvalidDataTableParameters(ref Reference range, int rowInputRow, int rowInputColumn, int columnInputRow, int columnInputColumn)
        {
            if (rowInputRow >= 0)
            {
                if (columnInputRow >= 0)
                    return range.Contains(rowInputRow, rowInputColumn) || range.Contains(columnInputRow, columnInputColumn);

                return range.Contains(rowInputRow, rowInputColumn) && (range.Row != rowInputRow || range.Column != rowInputColumn);
            }

            return range.Contains(columnInputRow, columnInputColumn) && (range.Row != columnInputRow || range.Column != columnInputColumn);
        }

        /// <summary>
        /// Returns a Range object that represents the cell at the end of the region that contains the source range.
        /// </summary>
        /// <param name="direction">A <see cref="Direction"/> value indicating end range direction.</param>
        /// <param name="includeHidden">A boolean value indicating hidden rows and columns are included.</param>
        /// <returns>
        /// A Range object that represents the cell at the end of the region that contains the source range.
        /// </returns>
        public IRange End(Direction direction, bool includeHidden)
        {
            // A worksheet with zero rows or zero columns yields null. Otherwise the start is the
            // range's top-left cell, and the result is a single-cell range from EndWithTable, or
            // this range when no move is possible.
            var ws = this.Worksheet;
            var maxRowCount = ws._rowCount;
            var maxColumnCount = ws._columnCount;

            if (maxRowCount == 0 || maxColumnCount == 0)
                return null;

            var currentRange = GetAccessibleRangeRef();
            var row = currentRange.Row;
            var column = currentRange.Column;
            var layout = ws._layoutManager;
            // Every direction branches on this: from an empty start the search heads for a
            // non-empty cell, and from a filled start it follows the run of filled cells.
            bool isEmptyCell = ws.IsEmpty(row, column);

            switch (direction)
            {
                case Direction.Up:
                    {
                        // The code treats a set bit as a row to step around: every branch that
                        // sees one falls back to NextVisibleRow or PreviousVisibleRow.
                        // includeHidden skips those checks.
                        var rowsVisibility = ws._layoutManager.GetRowAxisVisibility();
                        // nextRow is the nearest non-empty row above the start according to
                        // PreviousNonEmptyRowInColumn. A negative result means none exists and is
                        // handled after the loop as reaching the top.
                        int nextRow = ws.PreviousNonEmptyRowInColumn(column, row, true);
                        bool reachedTop = nextRow < 0;

                        while (!reachedTop)
                        {
                            // The candidate is accepted as it is when hidden rows count or when
                            // the candidate is visible.
                            if (includeHidden || !rowsVisibility.Get(nextRow))
                                break;

                            // From an empty start onto a hidden candidate, the visible row above
                            // it decides: if that row is empty the search resumes further up, and
                            // if it is filled it becomes the result.
                            if (isEmptyCell)
                            {
                                int prevRow = layout.PreviousVisibleRow(nextRow);
                                if (prevRow >= 0)
                                {
                                    if (ws.IsEmpty(prevRow, column))
                                    {
                                        nextRow = ws.PreviousNonEmptyRowInColumn(column, nextRow, true);
                                        // Reaching row 0 here also counts as the top, so the
                                        // top-edge handling below takes over.
                                        reachedTop = nextRow <= 0;
                                        continue;
                                    }

                                    nextRow = prevRow;
                                    return EndWithTable(row, column, nextRow, column, Direction.Up);
                                }

                                // With no visible row above the candidate, the first visible row
                                // of the sheet is used if it lies above the start; otherwise the
                                // range stays where it is.
                                nextRow = layout.NextVisibleRow(0);
                                if (nextRow < row)
                                    return EndWithTable(row, column, nextRow, column, Direction.Up);
                                return this;
                            }

                            // For a filled start, a hidden candidate directly above it is left to
                            // the run walk after the loop.
                            if (nextRow >= row - 1)
                                break;

                            // A visible row after the hidden candidate that is still above the
                            // start becomes the result, so the move stops on a visible row.
                            int nextVisibleRow = layout.NextVisibleRow(nextRow);
                            if (nextVisibleRow < row)
                            {
                                nextRow = nextVisibleRow;
                                break;
                            }

                            // With no visible row above the candidate there is nowhere to move.
                            int beforeVisibleRow = layout.PreviousVisibleRow(nextRow);
                            if (beforeVisibleRow < 0)
                                return this;

                            nextRow = ws.PreviousNonEmptyRowInColumn(column, nextRow, true);
                        }

                        // Running off the top lands on row 0. When row 0 is hidden and hidden rows
                        // are excluded, it lands on the first visible row instead, or stays on
                        // this range if that row is not above the start.
                        if (reachedTop)
                        {
                            if (!includeHidden && rowsVisibility.Get(0))
                            {
                                var visibleRow = layout.NextVisibleRow(0);
                                if (visibleRow >= 0 && visibleRow < row)
                                {
                                    nextRow = visibleRow;
                                    return EndWithTable(row, column, nextRow, column, Direction.Up);
                                }
                                return this;
                            }
                            nextRow = 0;
                            return EndWithTable(row, column, nextRow, column, Direction.Up);
                        }

                        // For a filled start with hidden rows excluded, the target is refined
                        // through visible rows. It stays at nextRow once the visible row above is
                        // empty or missing, and stops on that visible row when the row just above
                        // it is empty or it is row 0. It keeps going only while the next non-empty
                        // row above is hidden.
                        if (!isEmptyCell && !includeHidden && nextRow > 0)
                        {
                            int currentVisibleRow;
                            for (; ; )
                            {
                                currentVisibleRow = layout.PreviousVisibleRow(nextRow);
                                if (currentVisibleRow < 0 || ws.IsEmpty(currentVisibleRow, column))
                                    return EndWithTable(row, column, nextRow, column, Direction.Up);

                                if (currentVisibleRow <= 0 || ws.IsEmpty(currentVisibleRow - 1, column))
                                    break;

                                currentVisibleRow = ws.PreviousNonEmptyRowInColumn(column, currentVisibleRow, true);
                                if (rowsVisibility.Get(currentVisibleRow))
                                    nextRow = layout.NextVisibleRow(currentVisibleRow);
                                else
                                    break;
                            }

                            nextRow = currentVisibleRow;
                        }

                        return EndWithTable(row, column, nextRow, column, Direction.Up);
                    }

                // Mirrors the Up case along the row, using column visibility,
                // PreviousVisibleColumn and PreviousNonEmptyColumnInRow with the same flags on
                // every call.
                case Direction.Left:
                    {
                        var colsVisibility = ws._layoutManager.GetColumnAxisVisibility();
                        int nextColumn = ws.PreviousNonEmptyColumnInRow(row, column, true, false, true);
                        bool reachedLeft = nextColumn < 0;

                        while (!reachedLeft)
                        {
                            if (includeHidden || !colsVisibility.Get(nextColumn))
                                break;

                            if (isEmptyCell)
                            {
                                int prevCol = layout.PreviousVisibleColumn(nextColumn);
                                if (prevCol >= 0)
                                {
                                    if (ws.IsEmpty(row, prevCol))
                                    {
                                        nextColumn = ws.PreviousNonEmptyColumnInRow(row, nextColumn, true, false, true);
                                        reachedLeft = nextColumn <= 0;
                                        continue;
                                    }

                                    nextColumn = prevCol;
                                    return EndWithTable(row, column, row, nextColumn, Direction.Left);
                                }

                                nextColumn = layout.NextVisibleColumn(0);
                                if (nextColumn < column)
                                    return EndWithTable(row, column, row, nextColumn, Direction.Left);
                                return this;
                            }

                            if (nextColumn >= column - 1)
                                break;

                            int nextVisibleColumn = layout.NextVisibleColumn(nextColumn);
                            if (nextVisibleColumn < column)
                            {
                                nextColumn = nextVisibleColumn;
                                break;
                            }

                            int beforeVisibleColumn = layout.PreviousVisibleColumn(nextColumn);
                            if (beforeVisibleColumn < 0)
                                return this;

                            nextColumn = ws.PreviousNonEmptyColumnInRow(row, nextColumn, true, false, true);
                        }

                        // Running off the left edge lands on column 0, or on the first visible
                        // column when column 0 is hidden and hidden columns are excluded.
                        if (reachedLeft)
                        {
                            if (!includeHidden && colsVisibility.Get(0))
                            {
                                var visibleCol = layout.NextVisibleColumn(0);
                                if (visibleCol >= 0 && visibleCol < column)
                                {
                                    nextColumn = visibleCol;
                                    return EndWithTable(row, column, row, nextColumn, Direction.Left);
                                }
                                return this;
                            }
                            nextColumn = 0;
                            return EndWithTable(row, column, row, nextColumn, Direction.Left);
                        }

                        // Run walk for a filled start, mirroring the Up case column by column.
                        if (!isEmptyCell && !includeHidden && nextColumn > 0)
                        {
                            int currentVisibleColumn;
                            for (; ; )
                            {
                                currentVisibleColumn = layout.PreviousVisibleColumn(nextColumn);
                                if (currentVisibleColumn < 0 || ws.IsEmpty(row, currentVisibleColumn))
                                    return EndWithTable(row, column, row, nextColumn, Direction.Left);

                                if (currentVisibleColumn <= 0 || ws.IsEmpty(row, currentVisibleColumn - 1))
                                    break;

                                currentVisibleColumn = ws.PreviousNonEmptyColumnInRow(row, currentVisibleColumn, true, false, true);
                                if (colsVisibility.Get(currentVisibleColumn))
                                    nextColumn = layout.NextVisibleColumn(currentVisibleColumn);
                                else
                                    break;
                            }

                            nextColumn = currentVisibleColumn;
                        }

                        return EndWithTable(row, column, row, nextColumn, Direction.Left);
                    }

                case Direction.Down:
                    {
                        // Mirrors Up going downward, but the loop is arranged differently. A
                        // hidden candidate is handled in the first block, a visible candidate from
                        // an empty start is accepted at once, and the other filled-start cases
                        // reach the run walk below.
                        var rowsVisibility = ws._layoutManager.GetRowAxisVisibility();
                        int nextRow = ws.NextNonEmptyRowInColumn(column, row, true);
                        bool reachedBottom = nextRow < 0;

                        while (!reachedBottom)
                        {
                            if (!includeHidden && rowsVisibility.Get(nextRow))
                            {
                                if (isEmptyCell)
                                {
                                    int nextVisibleRow = layout.NextVisibleRow(nextRow);
                                    if (nextVisibleRow >= 0 && nextVisibleRow < ws.RowCount)
                                    {
                                        if (ws.IsEmpty(nextVisibleRow, column))
                                        {
                                            nextRow = ws.NextNonEmptyRowInColumn(column, nextRow, true);
                                            // Landing on the sheet's last row also counts as
                                            // reaching the bottom.
                                            reachedBottom = nextRow < 0 || nextRow >= ws.RowCount - 1;
                                            continue;
                                        }
                                        nextRow = nextVisibleRow;
                                        break;
                                    }

                                    // With no visible row after the candidate, the last visible
                                    // row is used if it lies below the start.
                                    nextRow = layout.PreviousVisibleRow(ws.RowCount);
                                    if (nextRow > row)
                                        break;
                                    return this;
                                }

                                if (nextRow > row + 1)
                                {
                                    int beforeVisibleRow = layout.PreviousVisibleRow(nextRow);
                                    if (beforeVisibleRow > row)//対象範囲があることになるので、非表示行も含めて選択する
                                    {
                                        nextRow = beforeVisibleRow;
                                        break;
                                    }

                                    // Otherwise the search moves past the hidden candidate to the
                                    // next non-empty row, as long as some visible row still
                                    // follows it.
                                    int nextVisibleRow = layout.NextVisibleRow(nextRow);
                                    if (nextVisibleRow >= 0 && nextVisibleRow < ws.RowCount)
                                    {
                                        nextRow = ws.NextNonEmptyRowInColumn(column, nextRow, true);
                                        continue;
                                    }
                                    return this;
                                }
                            }
                            else if (isEmptyCell)
                            {
                                break;
                            }

                            // Run walk going down. The walk ends at nextRow when the following
                            // visible row is empty or absent, and it breaks at the last row or
                            // when no non-empty row follows.
                            if (!includeHidden && nextRow > 0)
                            {
                                bool restart = false;
                                int nextVisibleRow;
                                for (; ; )
                                {
                                    nextVisibleRow = layout.NextVisibleRow(nextRow);
                                    if (nextVisibleRow < 0 || ws.IsEmpty(nextVisibleRow, column))
                                        return EndWithTable(row, column, nextRow, column, Direction.Down);

                                    if (nextVisibleRow >= ws.RowCount - 1)
                                        break;

                                    int nextNonEmpty = ws.NextNonEmptyRowInColumn(column, nextVisibleRow, true);
                                    if (nextNonEmpty < 0)
                                        break;

                                    // An empty row just before the next visible row means that
                                    // visible row starts a new run. The origin row moves there and
                                    // the outer loop restarts from the next non-empty row after
                                    // it, unless the next visible row lies past that non-empty
                                    // row. Because row is reassigned, EndWithTable later sees the
                                    // new origin.
                                    if (ws.IsEmpty(nextVisibleRow - 1, column))
                                    {
                                        int nextNonEmptyVisibleRow = layout.NextVisibleRow(nextVisibleRow);
                                        if (nextNonEmptyVisibleRow > nextNonEmpty)
                                            break;

                                        row = nextVisibleRow;
                                        nextRow = ws.NextNonEmptyRowInColumn(column, nextVisibleRow, true);
                                        restart = true;
                                        break;
                                    }

                                    // A visible non-empty row ends the walk. A hidden one moves
                                    // nextRow to the visible row before it, and the walk
                                    // continues.
                                    if (!rowsVisibility.Get(nextNonEmpty))
                                        break;

                                    nextRow = layout.PreviousVisibleRow(nextNonEmpty);
                                }

                                if (restart)
                                    continue;

                                nextRow = nextVisibleRow;
                            }
                            break;
                        }

                        // Past the last non-empty row, the target is the sheet's last row. When
                        // that row is hidden and hidden rows are excluded, the target is the last
                        // visible row instead, if it lies below the start.
                        if (reachedBottom)
                        {
                            if (!includeHidden && rowsVisibility.Get(ws.RowCount - 1))
                            {
                                var visibleRow = layout.PreviousVisibleRow(ws.RowCount - 1);
                                if (visibleRow > row)
                                {
                                    nextRow = visibleRow;
                                    return EndWithTable(row, column, nextRow, column, Direction.Down);
                                }
                                return this;
                            }
                            nextRow = ws.RowCount - 1;
                        }

                        return EndWithTable(row, column, nextRow, column, Direction.Down);
                    }

                case Direction.Right:
                    {
                        // Mirrors the Down case along the row with column visibility, including
                        // the reassignment of column in the run walk that feeds EndWithTable.
                        var colsVisibility = ws._layoutManager.GetColumnAxisVisibility();
                        int nextColumn = ws.NextNonEmptyColumnInRow(row, column, true, true);
                        bool reachedRight = nextColumn < 0;

                        while (!reachedRight)
                        {
                            if (!includeHidden && colsVisibility.Get(nextColumn))
                            {
                                if (isEmptyCell)
                                {
                                    int nextVisibleColumn = layout.NextVisibleColumn(nextColumn);
                                    if (nextVisibleColumn >= 0 && nextVisibleColumn < ws.ColumnCount)
                                    {
                                        if (ws.IsEmpty(row, nextVisibleColumn))
                                        {
                                            nextColumn = ws.NextNonEmptyColumnInRow(row, nextColumn, true, true);
                                            reachedRight = nextColumn < 0 || nextColumn >= ws.ColumnCount - 1;
                                            continue;
                                        }
                                        nextColumn = nextVisibleColumn;
                                        break;
                                    }

                                    // With no visible column after the candidate, the last visible
                                    // column is used if it lies right of the start.
                                    nextColumn = layout.PreviousVisibleColumn(ws.ColumnCount - 1);
                                    if (nextColumn > column)
                                        break;
                                    return this;
                                }

                                if (nextColumn > column + 1)
                                {
                                    int beforeVisibleColumn = layout.PreviousVisibleColumn(nextColumn);
                                    if (beforeVisibleColumn > column)//対象範囲があることになるので、非表示列も含めて選択する
                                    {
                                        nextColumn = beforeVisibleColumn;
                                        break;
                                    }

                                    int nextVisibleColumn = layout.NextVisibleColumn(nextColumn);
                                    if (nextVisibleColumn >= 0 && nextVisibleColumn < ws.ColumnCount)
                                    {
                                        nextColumn = ws.NextNonEmptyColumnInRow(row, nextColumn, true, true);
                                        continue;
                                    }
                                    return this;
                                }
                            }
                            else if (isEmptyCell)
                            {
                                break;
                            }

                            if (!includeHidden && nextColumn > 0)
                            {
                                bool restart = false;
                                int nextVisibleColumn;
                                for (; ; )
                                {
                                    nextVisibleColumn = layout.NextVisibleColumn(nextColumn);
                                    if (nextVisibleColumn < 0 || ws.IsEmpty(row, nextVisibleColumn))
                                        return EndWithTable(row, column, row, nextColumn, Direction.Right);

                                    if (nextVisibleColumn >= ws.ColumnCount - 1)
                                        break;

                                    int nextNonEmpty = ws.NextNonEmptyColumnInRow(row, nextVisibleColumn, true, true);
                                    if (nextNonEmpty < 0)
                                        break;

                                    if (ws.IsEmpty(row, nextVisibleColumn - 1))
                                    {
                                        int nextNonEmptyVisibleColumn = layout.NextVisibleColumn(nextVisibleColumn);
                                        if (nextNonEmptyVisibleColumn > nextNonEmpty)
                                            break;

                                        column = nextVisibleColumn;
                                        nextColumn = ws.NextNonEmptyColumnInRow(row, nextVisibleColumn, true, true);
                                        restart = true;
                                        break;
                                    }

                                    if (!colsVisibility.Get(nextNonEmpty))
                                        break;

                                    nextColumn = layout.PreviousVisibleColumn(nextNonEmpty);
                                }

                                if (restart)
                                    continue;

                                nextColumn = nextVisibleColumn;
                            }
                            break;
                        }

                        // Running off the right edge lands on the last column, or on the last
                        // visible column when that column is hidden and hidden columns are
                        // excluded.
                        if (reachedRight)
                        {
                            if (!includeHidden && colsVisibility.Get(ws.ColumnCount - 1))
                            {
                                var visibleColumn = layout.PreviousVisibleColumn(ws.ColumnCount - 1);
                                if (visibleColumn > column)
                                {
                                    nextColumn = visibleColumn;
                                    return EndWithTable(row, column, row, nextColumn, Direction.Right);
                                }
                                return this;
                            }
                            nextColumn = ws.ColumnCount - 1;
                        }

                        return EndWithTable(row, column, row, nextColumn, Direction.Right);
                    }
            }

            // Any other Direction value yields null.
            return null;
        }

        /// <summary>
        /// Adjusts a navigation target for list tables. When the start cell lies in a table and is
        /// not already on the edge the direction faces, the target is clamped to that edge: moving
        /// down from row 3 in a table over rows 2-8 with a target of 20 ends at row 8. Otherwise
        /// tables between the start and the target on the same line are found, and the target stops
        /// at the nearest edge among them. The loop runs at most twice.
        /// </summary>
        private Range EndWithTable(int row, int column, int newRow, int newColumn, Direction direction)
        {
            var ws = this.Worksheet;
            var tables = ws._listTables;
            // Without a table collection, the target is returned unchanged.
            if (tables != null)
            {
                // table starts as the table holding the start cell, or null if there is none.
                var table = tables.Find(row, column);
                for (; ; )
                {
                    if (table == null)
                    {
                        Table[] tableArray;

                        switch (direction)
                        {
                            case Direction.Up:
                                // Going up, the tables crossing the column between the target and
                                // the row above the start are found, and the largest Row2 among
                                // them, the bottom edge nearest the start, becomes the target.
                                if (null != (tableArray = tables.Query(newRow, column, row - 1, column, true)) && tableArray.Length > 0)
                                {
                                    newRow = tableArray[0]._rangeRef.Row2;
                                    for (int i = 1; i < tableArray.Length; i++)
                                    {
                                        newRow = Math.Max(newRow, tableArray[i]._rangeRef.Row2);
                                    }
                                }
                                break;

                            case Direction.Left:
                                // The argument order matches the Right case: (row, newColumn,
                                // row, column - 1). Query's parameter order decides what is
                                // searched.
                                if (null != (tableArray = tables.Query(row, newColumn, row, column - 1, true)) && tableArray.Length > 0)
                                {
                                    newColumn = tableArray[0]._rangeRef.Column2;
                                    for (int i = 1; i < tableArray.Length; i++)
                                    {
                                        newColumn = Math.Max(newColumn, tableArray[i]._rangeRef.Column2);
                                    }
                                }
                                break;

                            case Direction.Down:
                                // Going down, the smallest top row among the tables crossed, the
                                // edge nearest the start, becomes the target.
                                if (null != (tableArray = tables.Query(row + 1, column, newRow, column, true)) && tableArray.Length > 0)
                                {
                                    newRow = tableArray[0]._rangeRef.Row;
                                    for (int i = 1; i < tableArray.Length; i++)
                                    {
                                        newRow = Math.Min(newRow, tableArray[i]._rangeRef.Row);
                                    }
                                }
                                break;

                            case Direction.Right:
                                // Going right, the smallest left column among the tables crossed
                                // becomes the target.
                                if (null != (tableArray = tables.Query(row, column + 1, row, newColumn, true)) && tableArray.Length > 0)
                                {
                                    newColumn = tableArray[0]._rangeRef.Column;
                                    for (int i = 1; i < tableArray.Length; i++)
                                    {
                                        newColumn = Math.Min(newColumn, tableArray[i]._rangeRef.Column);
                                    }
                                }
                                break;
                        }
                        // Once tables in the path have been checked, the loop ends.
                        break;
                    }
                    else
                    {
                        // insideTable stays false when the start already sits on the table's edge
                        // in that direction. The code then retries with no table, so the move can
                        // stop on another table's edge.
                        bool insideTable = false;
                        switch (direction)
                        {
                            case Direction.Up:
                                if (row > table._rangeRef.Row)
                                {
                                    if (newRow < table._rangeRef.Row)
                                        newRow = table._rangeRef.Row;
                                    insideTable = true;
                                }
                                break;

                            case Direction.Left:
                                if (column > table._rangeRef.Column)
                                {
                                    if (newColumn < table._rangeRef.Column)
                                        newColumn = table._rangeRef.Column;
                                    insideTable = true;
                                }
                                break;

                            case Direction.Down:
                                if (row < table._rangeRef.Row2)
                                {
                                    if (newRow > table._rangeRef.Row2)
                                        newRow = table._rangeRef.Row2;
                                    insideTable = true;
                                }
                                break;

                            case Direction.Right:
                                if (column < table._rangeRef.Column2)
                                {
                                    if (newColumn > table._rangeRef.Column2)
                                        newColumn = table._rangeRef.Column2;
                                    insideTable = true;
                                }
                                break;

                            // Any other direction keeps the start's table and leaves the target
                            // unchanged.
                            default:
                                insideTable = true;
                                break;
                        }

                        if (insideTable)
                            break;
                    }

                    // Reached only when the start's table did not apply, so the next pass runs the
                    // path search.
                    table = null;
                }
            }

            // The result is a new single-cell range on the same worksheet.
            return new Range(ws, newRow, newColumn, true);
        }

        /// <summary>
        /// Pastes cell contents with specific type.
        /// </summary>
        /// <param name="paste">The <see cref="PasteType"/> of paste.</param>
        /// <param name="operation">The <see cref="PasteSpecialOperation"/> of paste.</param>
        /// <param name="skipBlanks">Skip Blanks</param>
        /// <param name="transpose">Transpose rows and columns</param>
        public void PasteSpecial(PasteType paste, PasteSpecialOperation operation, bool skipBlanks, bool transpose)
        {
            // Nothing happens unless the workbook set's CutCopyMode is Copy; any other mode leaves
            // the sheet untouched.
            Worksheet thisSheet = _worksheet;
            WorkbookSet ws = thisSheet._workbookSet;
            if (ws.CutCopyMode == CutCopyMode.Copy)
            {
                var result = CommandResult.Succeed;
                // The skipBlanks and transpose arguments are folded into operation as flags before
                // the paste runs.
                if (skipBlanks)
                {
                    operation |= PasteSpecialOperation.SkipBlanks;
                }
                if (transpose)
                {
                    operation |= PasteSpecialOperation.Transpose;
                }

                // Only the first copied range is used, and this range's top-left cell is the paste
                // anchor regardless of its size.
                var copyward = ws.CopyingWorkbook.CopyingRanges[0];
                var sourceRegion = copyward.Range;
                // For ColumnWidths, only widths are copied instead of cell content. When
                // transposing, the source row count is passed as the source width.
                if (paste == PasteType.ColumnWidths)
                {
                    int width = sourceRegion.ColumnCount;
                    int sourceWidth = transpose ? sourceRegion.RowCount : width;
                    int destinationColumn = this.Column;
                    int sourceColumn = sourceRegion.Column;
                    copyward.WorksheetInternal.CopyColumnWidths(sourceColumn, width, sourceWidth, _worksheet, destinationColumn);
                }
                else
                {
                    int rowCount = sourceRegion.RowCount, columnCount = sourceRegion.ColumnCount;
                    var manipulationOptions = ClipboardPasteCommand.GetManipulationOptions(paste);
                    // When the paste carries any ManipulationOptions.All bit and
                    // PasteToDifferentMergeCell returns true for this source and anchor, the paste
                    // shrinks to the single source top-left cell and carries values only.
                    if ((manipulationOptions & ManipulationOptions.All) != 0)
                    {
                        if (ClipboardPasteCommand.PasteToDifferentMergeCell(
                            copyward.WorksheetInternal, thisSheet,
                            sourceRegion.Row, sourceRegion.Column, this.Row, this.Column,
                            sourceRegion.RowCount, sourceRegion.ColumnCount, 1, 1))
                        {
                            rowCount = columnCount = 1;
                            manipulationOptions = ManipulationOptions.Values;
                        }
                    }

                    // The CommandResult and the three out values are discarded, so the caller
                    // receives nothing back.
                    RangeActionsCommand.PasteWorksheet(
                        copyward.WorksheetInternal,
                        sourceRegion.Row,
                        sourceRegion.Column,
                        thisSheet,
                        this.Row,
                        this.Column,
                        rowCount,
                        columnCount,
                        manipulationOptions,
                        false,
                        ref result,
                        out _,
                        out _,
                        out _,
                        false,
                        null,
                        null,
                        paste,
                        operation,
                        null);
                }
            }
        }

        #endregion


        #region IRange (Picture)

        /// <summary>
        /// Inserts a picture from the specified file path.
        /// </summary>
        /// <returns>Inserted image.</returns>
        public GrapeCity.CalcEngine.CellImage InsertPictureInCell(string imagePath)
        {
            // The image is loaded from the path and stored as the value of the range's top-left
            // cell, and the same object is returned. A negative row or column index is clamped to
            // 0.
            GrapeCity.CalcEngine.LocalImage localImage = GrapeCity.CalcEngine.LocalImage.FromFile(imagePath);
            _worksheet.SetValue(_row < 0 ? 0 : _row, _column < 0 ? 0 : _column, (object)localImage);
            return localImage;
        }

        /// <summary>
        /// Inserts a picture from the specified stream.
        /// </summary>
        /// <param name="imageStream">The stream of the image to insert.</param>
        /// <returns>Inserted image.</returns>
        public GrapeCity.CalcEngine.CellImage InsertPictureInCell(Stream imageStream)
        {
            // Same placement as the path overload, but the image is read from the stream.
            GrapeCity.CalcEngine.LocalImage localImage = GrapeCity.CalcEngine.LocalImage.FromStream(imageStream);
            _worksheet.SetValue(_row < 0 ? 0 : _row, _column < 0 ? 0 : _column, (object)localImage);
            return localImage;
        }

        /// <summary>
        /// Pastes the image in the clipboard.
        /// </summary>
        public void PastePictureInCell()
        {
            string xaml;
            // Only an image stream taken from the clipboard is used; when there is none, the call
            // does nothing.
            var stream = Clipboard.GetImageStream(_worksheet, out xaml);
            if (stream != null)
            {
                InsertPictureInCell(stream);
            }
        }


        #endregion


        #region Autofilter

        private AutoFilter GetAutoFilter(bool create, out IAutoFilterOwner owner)
        {
            // The raw bounds of the range are passed through, including any negative indices.
            // create chooses whether a new filter may be made, and owner receives the object that
            // holds or would hold it.
            return _worksheet.GetAutoFilter(_row, _column, _row2, _column2, create, out owner);
        }

        /// <summary>
        /// Adds or removes manual filtering of a list.
        /// </summary>
        /// <param name="columnFilter">A boolean value indicating column filter.</param>
        /// <param name="initColumns">A boolean value, if true initialize the columns, if false, default initialize..</param>
        /// <returns>
        /// <b>true</b> if a filter is set; otherwise, <b>false</b>.
        /// </returns>
        public bool AutoFilter(bool columnFilter, bool initColumns = true)
        {
            // Toggle: an existing filter is deleted, otherwise one is created. A null owner
            // returns false without changes.
            var autoFilter = GetAutoFilter(false, out var owner);
            if (owner != null)
            {
                if (autoFilter == null)
                {
                    if (columnFilter)
                    {
                        // A column filter passes -1 for both rows. A range with a negative column
                        // index is widened to every column of the sheet.
                        int col = _column, col2 = _column2;
                        if (col < 0)
                        {
                            col = 0;
                            col2 = _worksheet.ColumnCount - 1;
                        }

                        autoFilter = owner.CreateAutoFilter(_worksheet, -1, col, -1, col2);
                        owner.Worksheet?.OnColumnFilterCreated(autoFilter, initColumns);
                    }
                    else
                    {
                        // For a table owner without headers, headers are switched on first. If the
                        // setter leaves them off, the call fails without creating a filter.
                        if (owner is Table table && !table.ShowHeaders)
                        {
                            table.ShowHeaders = true;
                            if (!table.ShowHeaders)
                                return false;
                        }

                        var range = this.GetAccessibleRangeRef();
                        autoFilter = owner.CreateAutoFilter(_worksheet, range.Row, range.Column, range.Row2, range.Column2);
                        // Only a worksheet owner is told through OnAutoFilterCreated; a table
                        // owner is not.
                        if (owner is Worksheet worksheet)
                        {
                            worksheet.OnAutoFilterCreated(autoFilter);
                        }
                    }

                    this.RefreshUI(ActionCategory.AutoFilter, autoFilter);
                    return true;
                }
                else
                {
                    // Deletion happens whatever columnFilter says, and the UI is refreshed with
                    // the deleted filter.
                    autoFilter.Delete();
                    this.RefreshUI(ActionCategory.AutoFilter, autoFilter);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds an automatic filter that is based on color.
        /// </summary>
        /// <param name="columnIndex">An integer indicating the index of the column for the filter.</param>
        /// <param name="fillColor">A Fill value indicating the background color.</param>
        /// <returns>
        /// <b>true</b> if a filter is created; otherwise, <b>false</b>.
        /// </returns>
        public bool AutoFilter(int columnIndex, Fill fillColor)
        {
            // The colour, dynamic and icon overloads follow one pattern: get or create the filter,
            // add a filter at columnIndex, apply it, refresh the UI, and return false only when no
            // filter is available.
            var autoFilter = GetAutoFilter(true, out var owner);
            if (autoFilter != null)
            {
                // Automatic colours on the fill are generated before the filter is built from it
                // together with the workbook.
                fillColor.GenerateAutoColors();
                var filter = new ColorFilter(_worksheet._workbook, fillColor);
                autoFilter.AddFilter(columnIndex, filter, true, true, false, false);
                autoFilter.ApplyFilter();
                this.RefreshUI(ActionCategory.AutoFilter, autoFilter);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds an automatic filter that is based on color.
        /// </summary>
        /// <param name="columnIndex">An integer indicating the index of the column for the filter.</param>
        /// <param name="color">A Color value indicating the color.</param>
        /// <returns>
        /// <b>true</b> if a filter is created; otherwise, <b>false</b>.
        /// </returns>
        public bool AutoFilter(int columnIndex, Color color)
        {
            var autoFilter = GetAutoFilter(true, out var owner);
            if (autoFilter != null)
            {
                // A plain colour builds the filter without the workbook, with false as its second
                // argument.
                var filter = new ColorFilter(color, false);
                autoFilter.AddFilter(columnIndex, filter, true, true, false, false);
                autoFilter.ApplyFilter();
                this.RefreshUI(ActionCategory.AutoFilter, autoFilter);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds an automatic filter that is based on dynamic filter criteria.
        /// </summary>
        /// <param name="columnIndex">An integer indicating the index of the column for the filter.</param>
        /// <param name="dynamicType">A DynamicFilterType value indicating the dynamic filter criteria.</param>
        /// <returns>
        /// <b>true</b> if a filter is created; otherwise, <b>false</b>.
        /// </returns>
        public bool AutoFilter(int columnIndex, DynamicFilterType dynamicType)
        {
            var autoFilter = GetAutoFilter(true, out var owner);
            if (autoFilter != null)
            {
                // The dynamic criterion alone defines the filter added to the column.
                var filter = new DynamicFilter(dynamicType);
                autoFilter.AddFilter(columnIndex, filter, true, true, false, false);
                autoFilter.ApplyFilter();
                this.RefreshUI(ActionCategory.AutoFilter, autoFilter);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds an automatic filter that is based on an icon.
        /// </summary>
        /// <param name="columnIndex">An integer value indicating the index of the column for the filter.</param>
        /// <param name="icon">A CfIcon value indicating the icon.</param>
        /// <returns>
        /// <b>true</b> if a filter is created; otherwise, <b>false</b>.
        /// </returns>
        public bool AutoFilter(int columnIndex, CfIcon icon)
        {
            var autoFilter = GetAutoFilter(true, out var owner);
            if (autoFilter != null)
            {
                // The icon alone defines the filter added to the column.
                var filter = new IconFilter(icon);
                autoFilter.AddFilter(columnIndex, filter, true, true, false, false);
                autoFilter.ApplyFilter();
                this.RefreshUI(ActionCategory.AutoFilter, autoFilter);
                return true;
            }
            return false;
        }
        #endregion
    }
}

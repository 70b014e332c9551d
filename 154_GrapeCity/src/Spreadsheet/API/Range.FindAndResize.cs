/*
 * Implements the search, geometry, insert, fill and pivot-lookup members of a worksheet range,
 * mostly by translating the range's bounds into calls on its worksheet, the worksheet's layout
 * manager, the calculation engine or the pivot layout. Most members first read the bounds through
 * GetAccessibleRangeRef, while Find and Resize work from the stored bounds. Find builds a Search
 * object and keeps it in _search, and FindNext and FindPrevious reuse that object, so they return
 * null on an instance where Find has not run. GetDependents walks dependency nodes picked out by
 * an R-tree query and merges each dependent reference into a per-worksheet R-tree. The pivot
 * lookups test a cell against the layout's regions in a fixed order, and the first match decides
 * the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.UI;
using SD = System.Drawing;

using SB = System.Text.StringBuilder;
using SW = System.IO.StringWriter;
using system = System;
using global::GrapeCity.Spreadsheet.PivotTables;
using global::GrapeCity.Spreadsheet.PivotTables.API;

namespace GrapeCity.Spreadsheet.API
{
    internal partial class Range : IRange, IValidation, IAreas
    {
        #region Implementation Detail

        /// <summary>
        /// Resolves the first `length` entries of `indexes` (positions in `nodes`) into the cell
        /// references of the formulas they point to. Nodes whose precedent is a whole row, a whole
        /// column or an external range are skipped. So are formulas on a deleted sheet and, unless
        /// includeExternal is set, formulas on other sheets. Each reference is merged into the
        /// R-tree kept for its sheet in rTrees, and a tree is created the first time a sheet is
        /// seen. A reference is added to `dependents` only when TryMergeReference returns true and
        /// `direct` is false, so a direct call only fills the trees.
        /// </summary>
        private void GetDependents(Dictionary<WorksheetBase, RTree<string>> rTrees,
            RTree<CellBasedDependencyNode>.RTreeNode[] nodes, CellBasedDependencyNode[] dependencyNodes, int[] indexes, int length,
            ref DynamicArray<WorksheetReference> dependents, int cellRow, int cellRow2, bool direct, bool includeExternal = false)
        {
            var worksheet = _worksheet;
            // The calculation engine's expression-range table, indexed by each dependency node's
            // ExpressionRangeIndex.
            var dereferenceExpressionData = worksheet._workbookSet._calcEngine._expressionRanges;
            for (var n = 0; n < length; n++)
            {
                var index = indexes[n];
                var dependencyNodeIndex = nodes[index].Index;
                // Whole-row, whole-column and external precedents are left out of the per-cell
                // walk.
                if ((dependencyNodes[dependencyNodeIndex].PrecedentFlags
                     & (PrecedentFlags.RowAllColumnRange | PrecedentFlags.ColumnAllRowRange | PrecedentFlags.ExternalRange)) != 0) continue;
                var expressionRangeIndex = dependencyNodes[dependencyNodeIndex].ExpressionRangeIndex;
                var di = dereferenceExpressionData[expressionRangeIndex];
                var containerSet = di.Container;
                var worksheetSet = containerSet.GetWorksheet();
                if (worksheetSet == null) continue; // referenced sheet was deleted
                // By default only formulas on this range's own worksheet are collected.
                if (!includeExternal && worksheetSet != worksheet) continue;
                Reference reference;
                // An array formula's dependent area is its whole array range, whatever row the
                // node records.
                if (di.Expression.IsArrayFormula())
                {
                    reference = ((ArrayFormulaExpression)di.Expression).Range;
                }
                else
                {
                    var column = containerSet.GetColumnIndex();
                    var row = dependencyNodes[dependencyNodeIndex].RowIndex;
                    // A negative RowIndex marks a node that stands for a span of rows in one
                    // column rather than a single cell.
                    if (row < 0)
                    {
                        if ((dereferenceExpressionData[expressionRangeIndex].State & ExpressionRangeState.SpilledArray) != 0)
                        {
                            // For a spilled dynamic array, the current spill range starting at the
                            // expression's start row is used.
                            reference = worksheetSet.GetDynamicArrayRange(dereferenceExpressionData[expressionRangeIndex]._startRow, column, false, false);
                        }
                        else
                        {
                            reference = new Reference(di._startRow, column, di._endRow, column);
                            // For a multi-row span, the rows are trimmed using the node's Top and
                            // the cellRow..cellRow2 window. Example: rows 10..19 (10 rows) with
                            // Top 0 give last = 9. A cellRow of 12 moves Row up by 3 to 13, and a
                            // cellRow2 of 5 moves Row2 down by 4 to 15.
                            if (!reference.IsOneCell() && (dependencyNodes[dependencyNodeIndex].PrecedentFlags & PrecedentFlags.MultiRow) != 0)
                            {
                                var top = nodes[index].Top;
                                var last = top + reference.RowCount - 1;
                                if (cellRow > last) reference.Row += cellRow - last;
                                if (cellRow2 < last) reference.Row2 -= last - cellRow2;
                            }
                        }
                    }
                    else
                    {
                        // A non-negative RowIndex gives a single-cell dependent at that row and
                        // the container's column.
                        reference = new Reference(row, column, row, column);
                    }
                }
                // The tree for each worksheet is created lazily and shared by every node that
                // lands on that sheet.
                if (!rTrees.TryGetValue(worksheetSet, out var tree))
                {
                    rTrees.Add(worksheetSet, tree = new RTree<string>(16));
                }
                if (TryMergeReference(tree, reference) && !direct)
                {
                    dependents.Add(new WorksheetReference(worksheetSet, reference));
                }
            }
        }

        /// <summary>
        /// True when the given reference lies entirely inside this range's accessible bounds, with
        /// all four edges inclusive.
        /// </summary>
        internal bool Contains(ref RangeReference reference)
        {
            var range = GetAccessibleRangeRef();
            return range.Row <= reference.Row && range.Row2 >= reference.Row2 && range.Column <= reference.Column &&
                   range.Column2 >= reference.Column2;
        }

        /// <summary>
        /// Inclusive point test against the accessible bounds.
        /// </summary>
        internal bool Contains(int row, int column)
        {
            var range = GetAccessibleRangeRef();

            return range.Row <= row && row <= range.Row2 && range.Column <= column && column <= range.Column2;
        }

        /// <summary>
        /// The inverse of Contains: true when the given reference fully covers this range, not
        /// merely when the two intersect.
        /// </summary>
        internal bool IsOverlapped(ref RangeReference reference)
        {
            var range = GetAccessibleRangeRef();

            return reference.Row <= range.Row && reference.Row2 >= range.Row2 && reference.Column <= range.Column &&
                   reference.Column2 >= range.Column2;
        }

        #endregion

        /// <summary>
        /// Recalculates only the cells inside the accessible bounds, then refreshes the UI so the
        /// new values show.
        /// </summary>
        public void Calculate()
        {
            var range = GetAccessibleRangeRef();
            _worksheet.CalculateInternal(range.Row, range.Column, range.Row2, range.Column2);
            RefreshUI();
        }
        /// <summary>
        /// Reduces an `after` or `before` argument to one cell. It accepts an A1 reference string,
        /// parsed relative to cell 0,0, or an IRange. Either must cover exactly one row and one
        /// column, so "A1:B2" or a two-cell IRange returns false, as does any other argument type.
        /// Row and column are left at 0 whenever it fails.
        /// </summary>
        bool GetSingleCell(object after, out int row, out int column)
        {
            row = column = 0;
            {
                switch (after)
                {
                    case string afterFormula:
                        var reference = default(RangeReference);
                        if (FormulaEngine.TryParseA1ReferenceInternal(afterFormula, 0, 0, ref reference) && reference.RowCount == 1 && reference.ColumnCount == 1)
                        {
                            row = reference.Row;
                            column = reference.Column;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    case IRange afterRange:
                        if (afterRange.RowCount == 1 && afterRange.ColumnCount == 1)
                        {
                            row = afterRange.Row;
                            column = afterRange.Column;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    default:
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Starts a new search over this range and returns the first matching cell, or null when
        /// nothing matches. A null `what` returns null, and so does an `after` that is not a single
        /// cell. Without `after`, the search starts from the range's top-left cell. `what` is
        /// compared through its ToString text.
        /// </summary>
        public IRange Find(object what, object after = null, FindLookIn lookIn = FindLookIn.Values, LookAt lookAt = LookAt.Part, SearchOrder searchOrder = SearchOrder.Rows, SearchDirection searchDirection = SearchDirection.Next, bool matchCase = false)
        {
            if (what == null) return null;

            int row, column;
            if (after != null)
            {
                if (!GetSingleCell(after, out row, out column))
                {
                    return null;
                }
            }
            else
            {
                row = Row;
                column = Column;
            }
            var findWhat = what.ToString();
            // The search covers the stored bounds, and it is kept in _search so that later
            // FindNext and FindPrevious calls on this instance continue it.
            var search = new Search(_worksheet, this.Row, this.Column, this.Row2, this.Column2, findWhat, lookIn, lookAt, searchOrder, matchCase);
            _search = search;
            // When this instance is the worksheet's cells object, the worksheet recreates that
            // object. The step runs after _search is assigned here, so this instance keeps its
            // search.
            if (this == _worksheet._cells)
            {
                _worksheet.RecreateCellsApi();
            }
            bool result;
            if (searchDirection == SearchDirection.Next)
            {
                // The same locals serve as both the start cell and the out result.
                result = search.Find(row, column, out row, out column);
            }
            else
            {
                result = search.FindPrevious(row, column, out row, out column);
            }
            if (result)
            {
                return new Range(_worksheet, row, column, true);
            }
            return null;
        }

        /// <summary>
        /// Continues the search stored by the last Find on this instance. It returns null when Find
        /// never ran, when the start argument is not a single cell, or when no match is found.
        /// </summary>
        public IRange FindNext(object after = null)
        {
            var search = _search;
            if (search != null)
            {
                int row, column;
                if (after != null)
                {
                    if (!GetSingleCell(after, out row, out column))
                    {
                        return null;
                    }
                }
                else
                {
                    row = Row;
                    column = Column;
                }
                if (search.Find(row, column, out var foundRow, out var foundColumn))
                {
                    // When the search comes back to the start cell and the caller passed an
                    // IRange, that same object is returned instead of a new Range.
                    if (foundRow == row && foundColumn == column && after is IRange started)
                    {
                        return started;
                    }
                    return new Range(_worksheet, foundRow, foundColumn, true);
                }
            }
            return null;
        }

        /// <summary>
        /// Mirrors FindNext, scanning backwards with the stored search.
        /// </summary>
        public IRange FindPrevious(object before = null)
        {
            var search = _search;
            if (search != null)
            {
                int row, column;
                if (before != null)
                {
                    if (!GetSingleCell(before, out row, out column))
                    {
                        return null;
                    }
                }
                else
                {
                    row = Row;
                    column = Column;
                }
                if (search.FindPrevious(row, column, out var foundRow, out var foundColumn))
                {
                    // As in FindNext, reaching the start cell again returns the caller's own
                    // IRange.
                    if (foundRow == row && foundColumn == column && before is IRange started)
                    {
                        return started;
                    }
                    return new Range(_worksheet, foundRow, foundColumn, true);
                }
            }
            return null;
        }

        /// <summary>
        /// Opens blank space at this range by moving the existing content, then copies formatting
        /// into the gap from the side chosen by `origin`.
        /// </summary>
        public void Insert(InsertShiftDirection shift = InsertShiftDirection.Default, InsertFormatOrigin origin = InsertFormatOrigin.LeftOrAbove)
        {
            switch (shift)
            {
                case InsertShiftDirection.ShiftDown:
                    // Moves the block from this range's top row to the bottom of the sheet down by
                    // RowCount rows, across this range's columns only. Example: on a 100-row sheet
                    // with rows 2..4 selected, 100 - 4 - 1 = 95 rows move from row 2 to row 5.
                    _worksheet.Move(Row, Column, Row2 + 1, Column, _worksheet.RowCount - Row2 - 1, ColumnCount, ManipulationOptions.All, null);
                    _worksheet.DuplicateStyle(Row, Column, RowCount, ColumnCount, true, origin, true);
                    break;
                case InsertShiftDirection.ShiftToRight:
                    // The column counterpart: shifts the block right by ColumnCount columns,
                    // limited to this range's rows.
                    _worksheet.Move(Row, Column, Row, Column2 + 1, RowCount, _worksheet.ColumnCount - Column2 - 1, ManipulationOptions.All, null);
                    _worksheet.DuplicateStyle(Row, Column, RowCount, ColumnCount, false, origin, true);
                    break;
                case InsertShiftDirection.EntireRow:
                    // Inserts whole rows, then styles them across every column of the sheet.
                    _worksheet.InsertRows(Row, RowCount);
                    _worksheet.DuplicateStyle(Row, 0, RowCount, _worksheet.ColumnCount, true, origin, true);
                    break;
                case InsertShiftDirection.EntireColumn:
                    _worksheet.InsertColumns(Column, ColumnCount);
                    _worksheet.DuplicateStyle(0, Column, _worksheet.RowCount, ColumnCount, false, origin, true);
                    break;
                default:
                    // Default only acts on whole rows (_column == -1) or whole columns (_row ==
                    // -1). For any other range it does nothing.
                    if (_column == -1) Insert(InsertShiftDirection.EntireRow, origin);
                    else if (_row == -1) Insert(InsertShiftDirection.EntireColumn, origin);
                    break;
            }
        }

        /// <summary>
        /// Returns true when every cell of the range holds an IRichValue, false when none does, and
        /// null for a mix. It walks only the non-empty columns that ColumnDataJumper yields, block
        /// by block. A column skipped before the next non-empty one counts as a non-rich cell, so
        /// the result turns null as soon as both kinds have been seen.
        /// </summary>
        public bool? HasRichDataType
        {
            get
            {
                var flattened = false;
                var nonFlattened = false;
                var range = GetAccessibleRangeRef();
                var jumper = new ColumnDataJumper();
                // Init returns the first non-empty column within the bounds, or null when the
                // range holds no column data, which gives false.
                var col = jumper.Init(_worksheet, range.Column, range.Column2, range.Row, range.Row2);
                if (col != null)
                {
                    int column = range.Column;
                    do
                    {
                        // An empty column left of this data column counts as a non-rich cell.
                        if (column < col.ColumnIndex)
                        {
                            nonFlattened = true;
                        }

                        // `column` tracks the first column not yet accounted for, so gaps between
                        // data columns are detected on the next pass.
                        column = col.ColumnIndex + 1;
                        while (jumper.MoveNextBlock())
                        {
                            // Only object blocks can hold rich values. Any other block type marks
                            // non-rich content.
                            if (jumper.DataType == ColumnData.DataType.Object)
                            {
                                var array = jumper.GetObjectArray();
                                var p = jumper.ArrayIndex;
                                for (int lim = p + jumper.Length; p < lim; p++)
                                {
                                    if (array[p] is IRichValue)
                                    {
                                        flattened = true;
                                        // Returns null at the first non-rich cell once a rich one
                                        // has been seen, and at the first rich cell once a
                                        // non-rich one has been seen.
                                        if (!nonFlattened) continue;
                                        return null;
                                    }
                                    else
                                    {
                                        nonFlattened = true;
                                        if (flattened) return null;
                                    }
                                }
                            }
                            else
                            {
                                nonFlattened = true;
                                if (flattened) return null;
                            }
                        }
                        col = jumper.MoveNextNonEmptyColumn();
                    } while (col != null);
                    // Empty columns to the right of the last data column also count as non-rich.
                    if (column <= range.Column2)
                    {
                        nonFlattened = true;
                    }
                }

                if (flattened)
                {
                    // Reached with both flags set only when the trailing-column check added the
                    // non-rich flag after rich values were found.
                    return nonFlattened ? (bool?)null : true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Keeps the top-left corner and sets the row or column count. A size of zero or less
        /// leaves that dimension as it was. Example: rows 3..5 with Resize(2, 0) gives rows 3..4
        /// and the same columns.
        /// </summary>
        public IRange Resize(int rowSize, int columnSize)
        {
            int row = _row;
            int row2 = _row2;
            int column = _column;
            int column2 = _column2;

            if (rowSize > 0)
            {
                // A whole-column range stores row -1. Resizing its rows anchors the result at row
                // 0, so Resize(10, 0) gives rows 0..9.
                if (row < 0)
                {
                    // The resized range adopt to the start row if the behavior is consistent with Excel.
                    // See: https://docs.microsoft.com/en-gb/office/vba/api/excel.range.resize
                    row = 0;
                }
                row2 = row + rowSize - 1;
            }

            if (columnSize > 0)
            {
                if (column < 0)
                {
                    // The resized range adopt to the start column if the behavior is consistent with Excel.
                    // See: https://docs.microsoft.com/en-gb/office/vba/api/excel.range.resize
                    column = 0;
                }
                column2 = column + columnSize - 1;
            }
            return _worksheet.Range(row, column, row2, column2, true);
        }

        /// <summary>
        /// Distance along the row axis from the sheet origin to this range's first row. A
        /// whole-column range (row -1) is measured from row 0, which gives 0.
        /// </summary>
        public long Top
        {
            get
            {
                var worksheet = _worksheet;
                // A row-header sub worksheet shares its rows with the owner sheet, so the owner's
                // layout is measured.
                if (worksheet.Type == _WorksheetType.SubWorksheet && worksheet.SubType == WorksheetSubType.RowHeader)
                {
                    worksheet = (Worksheet)worksheet.Owner;
                }
                var point = new AnchorPoint(Math.Max(0, _row), 0, 0, 0);
                worksheet._layoutManager.GetDistance(ref AnchorPoint.Origin, ref point, out _, out var distance, 1, 1);
                // A distance beyond the range of long is reported as -1.
                return (distance <= long.MaxValue) ? (long)distance : -1;
            }
        }

        /// <summary>
        /// Horizontal counterpart of Top, measured from the origin to the first column.
        /// </summary>
        public long Left
        {
            get
            {
                var worksheet = _worksheet;
                // For a column-header sub worksheet, the owner sheet's column layout is used.
                if (worksheet.Type == _WorksheetType.SubWorksheet && worksheet.SubType == WorksheetSubType.ColumnHeader)
                {
                    switch (worksheet.SubType)
                    {
                        case WorksheetSubType.ColumnHeader:
                        case WorksheetSubType.ColumnFooter:
                            worksheet = (Worksheet)worksheet.Owner;
                            break;
                    }
                }
                var point = new AnchorPoint(0, 0, Math.Max(0, _column), 0);
                worksheet._layoutManager.GetDistance(ref AnchorPoint.Origin, ref point, out var distance, out var _, 1, 1);
                return (distance <= long.MaxValue) ? (long)distance : -1;
            }
        }

        /// <summary>
        /// Total width of the range's columns: the distance from its first column to the column
        /// just past Column2. Example: columns 2..4 are measured from 2 to 5.
        /// </summary>
        public long Width
        {
            get
            {
                var range = GetAccessibleRangeRef();
                var point1 = new AnchorPoint(0, 0, range.Column, 0);
                var point2 = new AnchorPoint(0, 0, range.Column2 + 1, 0);
                var worksheet = _worksheet;
                if (worksheet.Type == _WorksheetType.SubWorksheet && worksheet.SubType == WorksheetSubType.ColumnHeader)
                {
                    switch (worksheet.SubType)
                    {
                        case WorksheetSubType.ColumnHeader:
                        case WorksheetSubType.ColumnFooter:
                            worksheet = (Worksheet)worksheet.Owner;
                            break;
                    }
                }
                worksheet._layoutManager.GetDistance(ref point1, ref point2, out var distance, out var _, 1, 1);
                return (distance <= long.MaxValue) ? (long)distance : -1;
            }
        }

        /// <summary>
        /// Total height of the range's rows, measured from Row to Row2 + 1 on the row axis.
        /// </summary>
        public long Height
        {
            get
            {
                var range = GetAccessibleRangeRef();
                var point1 = new AnchorPoint(range.Row, 0, 0, 0);
                var point2 = new AnchorPoint(range.Row2 + 1, 0, 0, 0);
                var worksheet = _worksheet;
                if (worksheet.Type == _WorksheetType.SubWorksheet && worksheet.SubType == WorksheetSubType.RowHeader)
                {
                    worksheet = (Worksheet)worksheet.Owner;
                }
                worksheet._layoutManager.GetDistance(ref point1, ref point2, out _, out var distance, 1, 1);
                return (distance <= long.MaxValue) ? (long)distance : -1;
            }
        }

        /// <summary>
        /// Reports false when the column-axis visibility is filled over the range. When custom
        /// sizes are uniformly set or unset (IsCustomSizeSet has a value) and the visibility is
        /// empty over the range, it reports the negation of that flag. Otherwise it reports null.
        /// </summary>
        public bool? UseStandardWidth
        {
            get
            {
                var worksheet = _worksheet;
                if (worksheet.Type == _WorksheetType.SubWorksheet && worksheet.SubType == WorksheetSubType.ColumnHeader)
                {
                    switch (worksheet.SubType)
                    {
                        case WorksheetSubType.ColumnHeader:
                        case WorksheetSubType.ColumnFooter:
                            worksheet = (Worksheet)worksheet.Owner;
                            break;
                    }
                }
                var range = GetAccessibleRangeRef();
                var visibility = worksheet._layoutManager.GetColumnAxisVisibility();
                if (visibility.IsFilled(range.Column, range.Column2))
                {
                    return false;
                }
                var custom = worksheet._layoutManager._columnAxis.IsCustomSizeSet(range.Column, range.Column2);
                if (custom.HasValue && visibility.IsEmpty(range.Column, range.Column2))
                {
                    return !custom.Value;
                }
                return null;
            }
            set
            {
                // Only true has an effect, and it sets the columns' width to -1. Setting false or
                // null does nothing.
                if (value == true)
                {
                    var range = GetAccessibleRangeRef();
                    _worksheet._layoutManager.SetColumnWidth(range.Column, range.Column2, -1, true);
                }
            }
        }

        /// <summary>
        /// Same rule as UseStandardWidth, except that a definite custom-size flag is returned
        /// without the visibility-empty check.
        /// </summary>
        public bool? UseStandardHeight
        {
            get
            {
                var worksheet = _worksheet;
                if (worksheet.Type == _WorksheetType.SubWorksheet && worksheet.SubType == WorksheetSubType.RowHeader)
                {
                    worksheet = (Worksheet)worksheet.Owner;
                }
                var range = GetAccessibleRangeRef();
                var visibility = worksheet._layoutManager.GetRowAxisVisibility();
                if (visibility.IsFilled(range.Row, range.Row2))
                {
                    return false;
                }
                var custom = worksheet._layoutManager._rowAxis.IsCustomSizeSet(range.Row, range.Row2);
                if (custom.HasValue)
                {
                    return !custom.Value;
                }
                return null;
            }
            set
            {
                // Only true has an effect: custom sizes are reset and the rows are auto-fitted.
                if (value == true)
                {
                    var range = GetAccessibleRangeRef();
                    var lm = _worksheet._layoutManager;
                    // When the row axis has no non-empty entry (index below 0), the reset and its
                    // notifications are skipped, but the rows are still auto-fitted.
                    int last = lm._rowAxis.LastNonEmptyIndex();
                    if (last >= 0)
                    {
                        bool isUpdated = lm._rowAxis.ResetSize(range.Row, range.Row2, true, true, out var isItemsChanged);
                        lm.OnRowAxisChanged(range.Row, range.Row2, false, isUpdated, isItemsChanged);
                        // Notifies the UI about rows 0 through the last non-empty row, since
                        // resizing rows shifts everything below them.
                        _worksheet.NotifyUIManager(0, -1, last, -1, ActionCategory.Layout, true);
                    }
                    _worksheet.AutoFitRow(range.Row, range.Row2, true);
                }
            }
        }

        /// <summary>
        /// Does nothing unless the sheet is active. It moves the active cell to the range's
        /// top-left cell when it is elsewhere, then shows the card only if that cell's value is an
        /// IRichValue.
        /// </summary>
        public void ShowCard()
        {
            var worksheet = _worksheet;
            if (!worksheet.IsActive) return;
            var range = GetAccessibleRangeRef();
            worksheet._view.GetActiveCell(out var row, out var column);
            if (range.Row != row || range.Column != column)
            {
                Select();
            }
            var value = _worksheet.GetValue(range.Row, range.Column);
            if (value is IRichValue)
            {
                _worksheet._workbook.ShowCard();
            }
        }

        /// <summary>
        /// Asks the workbook to show the accessible bounds. It has no effect on an inactive sheet.
        /// </summary>
        public void Show()
        {
            var worksheet = _worksheet;
            if (!worksheet.IsActive) return;
            var range = GetAccessibleRangeRef();
            _worksheet._workbook.Show(range.Row, range.Column, range.Row2, range.Column2);
        }

        /// <summary>
        /// The single cell right of the range's top-left cell, whatever the range's size. It is
        /// null on the last column.
        /// </summary>
        public IRange Next
        {
            get
            {
                var rg = GetAccessibleRangeRef();
                if (rg.Column < _worksheet._columnCount - 1)
                {
                    return _worksheet.Range(rg.Row, rg.Column + 1, true);
                }
                return null;
            }
        }

        /// <summary>
        /// The single cell left of the top-left cell, or null on column 0.
        /// </summary>
        public IRange Previous
        {
            get
            {
                var rg = GetAccessibleRangeRef();
                if (rg.Column > 0)
                {
                    return _worksheet.Range(rg.Row, rg.Column - 1, true);
                }
                return null;
            }
        }

        public IPivotField PivotField
        {
            // Uses the stored top-left indexes, which are -1 on whole rows or whole columns.
            get { return GetPivotField(_worksheet, _row, _column); }
        }

        public PivotTables.IPivotCell PivotCell
        {
            get
            {
                var pt = GetPivotTable();
                if (pt != null)
                {
                    return new PivotTables.PivotCellImpl(this, pt);
                }
                return null;
            }
        }

        /// <summary>
        /// Finds which pivot field the cell belongs to, testing the layout's regions in order.
        /// These are the filter area, the values-row cell, the row and column field header ranges,
        /// the leaf-row subtotal band, blank rows, row or column header nodes, and finally the data
        /// area. The first region that contains the cell decides the result, so reordering the
        /// checks changes the answer for cells that lie in more than one region.
        /// </summary>
        internal static IPivotField GetPivotField(Worksheet worksheet, int row, int column)
        {
            var pt = worksheet.FindPivotTable(row, column, true);
            if (pt != null)
            {
                var layout = pt.Layout;
                Reference range = layout.FilterRange;
                // In the filter area only a page field can match. Any other cell there returns
                // null rather than falling through to the later checks.
                if (range.Contains(row, column))
                {
                    var pageField = layout.FindPivotPageField(row, column, out _);
                    if (pageField != null)
                    {
                        return new PivotPageFieldImpl(pageField, pt);
                    }
                    return null;
                }
                if (layout.ValuesRowCell.Equals(row, column))
                {
                    return new PivotFieldImpl(pt.SummationValuesPivotField);
                }
                range = layout.RowFieldsRange;
                if (range.Contains(row, column))
                {
                    // The offset from the header range's first column selects the field. Example:
                    // a range starting at column 0 with the cell at column 2 gives row field 2.
                    return new PivotFieldImpl(pt.GetRowField(column - range.Column));
                }
                range = layout.ColumnFieldsRange;
                if (range.Contains(row, column))
                {
                    return new PivotFieldImpl(pt.GetColumnField(column - range.Column));
                }
                RangeReference subtotal = layout.LeafRowFieldSubtotalRange;
                // The subtotal band belongs to the last row field. With an all-tabular row layout,
                // cells left of the band's first column are not part of any field.
                if (!subtotal.IsEmpty() && subtotal.IsRowIntersected(row, row) && column <= subtotal.Column2)
                {
                    if (layout.IsAllTabularLayoutRowField && column < subtotal.Column)
                    {
                        return null;
                    }
                    return new PivotFieldImpl(pt.GetRowField(pt.RowFieldCount - 1));
                }

                if (layout.IsBlankRow(row, out var _))
                {
                    return null;
                }
                var node = layout.GetRowHeaderNode(row, column, false) ??
                           layout.GetColumnHeaderNode(row, column, false);
                if (node != null)
                {
                    var field = node.Field;
                    if (field.IsSummationValuesField)
                    {
                        return new PivotDataFieldImpl(node.DataField, pt);
                    }
                    // A collapsed row item spans rows below its first row. A cell in one of those
                    // rows, at or right of the first summation node's column, resolves to the data
                    // field of the summation node on the same row.
                    if (field.Orientation == PivotFieldOrientation.Row && field.IsCollapsed(node.ItemIndex))
                    {
                        range = node.Range;
                        if (range.Row < row && range.Row2 >= row)
                        {
                            int count = node.SummationNodeCount;
                            if (count > 0)
                            {
                                range = node.GetSummationNode(0).Range;
                                if (range.Column <= column)
                                {
                                    for (int i = 0; i < count; i++)
                                    {
                                        var summationNode = node.GetSummationNode(i);
                                        range = summationNode.Range;
                                        if (range.Row == row)
                                        {
                                            return new PivotDataFieldImpl(summationNode.DataField, pt);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return new PivotFieldImpl(field);
                }
                // Handles cells not covered by any header node, and only when the pivot has data
                // fields.
                if (pt.DataFieldCount > 0)
                {
                    if (column < layout.ColumnFieldsRange.Column)
                    {
                        // With no row fields and a single data field, every cell left of the
                        // column field area belongs to that data field.
                        if (pt.RowFieldCount == 0 && pt.DataFieldCount == 1)
                        {
                            return new PivotDataFieldImpl(pt.GetDataField(0), pt);
                        }
                        if (layout.IsSummationValuesPivotFieldInRow && row < layout.DataRange.Row)
                        {
                            return new PivotFieldImpl(pt.SummationValuesPivotField);
                        }
                    }
                    var index = layout.FindPivotDataField(row, column);
                    if (index >= 0)
                    {
                        return new PivotDataFieldImpl(pt.GetDataField(index), pt);
                    }
                    // A result of -2 from FindPivotDataField stands for the values pseudo-field
                    // rather than a data field index.
                    if (index == -2)
                    {
                        return new PivotFieldImpl(pt.SummationValuesPivotField);
                    }
                    if (layout.IsSummationValuesPivotFieldInRow && pt.RowFieldCount == 1 && column == layout.Range.Column)
                    {
                        return new PivotFieldImpl(pt.SummationValuesPivotField);
                    }
                }
            }
            return null;
        }

        public IPivotItem PivotItem
        {
            get { return GetPivotTableItem(_worksheet, _row, _column); }
        }

        /// <summary>
        /// Finds the pivot item at the cell, checking the layout regions in the same order as
        /// GetPivotField. Page-field items count only when FindPivotPageField reports them as
        /// included.
        /// </summary>
        internal static IPivotItem GetPivotTableItem(Worksheet worksheet, int row, int column)
        {
            var pt = worksheet.FindPivotTable(row, column, true);
            if (pt != null)
            {
                PivotLayout layout = pt.Layout;
                Reference range = layout.FilterRange;
                if (range.Contains(row, column))
                {
                    var pageField = layout.FindPivotPageField(row, column, out var included);
                    if (pageField != null && included)
                    {
                        return new PivotPageFieldItemImpl(pageField, pt, worksheet, row, column);
                    }
                    return null;
                }
                RangeReference subtotal = layout.LeafRowFieldSubtotalRange;
                if (!subtotal.IsEmpty() && subtotal.IsRowIntersected(row, row) && column <= subtotal.Column2)
                {
                    if (layout.IsAllTabularLayoutRowField && column < subtotal.Column)
                    {
                        return null;
                    }
                    var field = pt.GetRowField(pt.RowFieldCount - 1);
                    // The item index is the row offset into the subtotal band divided by the
                    // field's function count. Example: a band starting at row 20 with 2 functions
                    // gives (25 - 20) / 2 = 2 for row 25.
                    return new PivotFieldItemImpl(field, field.GetOriginalFieldItemIndex((row - subtotal.Row) / field.FunctionCount));
                }

                // Blank rows and the row-label and column-label cells carry no item.
                if (layout.IsBlankRow(row, out var _) || layout.RowLabelsCell.Equals(row, column) || layout.ColumnLabelsCell.Equals(row, column))
                {
                    return null;
                }
                var node = layout.GetRowHeaderNode(row, column, false) ??
                           layout.GetColumnHeaderNode(row, column, false);
                if (node != null)
                {
                    var field = node.Field;
                    if (field.IsSummationValuesField)
                    {
                        return new PivotDataFieldItemIpml(node.DataField, worksheet, node.ItemIndex, row, column);
                    }
                    var nodeRange = node.Range;
                    // Inside a collapsed row item, a row that matches one of its summation nodes
                    // yields a data-field item for that row.
                    if (field.Orientation == PivotFieldOrientation.Row && field.IsCollapsed(node.ItemIndex)
                        && nodeRange.Row < row && nodeRange.Row2 >= row)
                    {
                        int count = node.SummationNodeCount;
                        if (count > 0)
                        {
                            range = node.GetSummationNode(0).Range;
                            if (range.Column <= column)
                            {
                                for (int i = 0; i < count; i++)
                                {
                                    var summationNode = node.GetSummationNode(i);
                                    range = summationNode.Range;
                                    if (range.Row == row)
                                    {
                                        return new PivotDataFieldItemIpml(summationNode.DataField, worksheet, node.ItemIndex, row, column);
                                    }
                                }
                            }
                        }
                    }

                    // A collapsed column-field node yields an item only at its first column. Row
                    // items are reported by their top-left cell, and column items by their whole
                    // node range.
                    if (field.Orientation != PivotFieldOrientation.Column || !field.IsCollapsed(node.ItemIndex) || nodeRange.Column == column)
                    {
                        return new PivotFieldItemImpl(field, node.ItemIndex, worksheet, field.Orientation == PivotFieldOrientation.Row ?
                                                                                            new Reference(nodeRange.Row, nodeRange.Column) : nodeRange);
                    }
                }

                if (pt.DataFieldCount > 0)
                {
                    // The item index comes from the row layout node, or from the column layout
                    // node when there is no row node, and is 0 when neither exists.
                    var itemIndex = 0;
                    var rowNode = layout.GetRowLayoutNode(row);
                    if (rowNode != null)
                    {
                        itemIndex = rowNode.ItemIndex;
                    }
                    else
                    {
                        var colNode = layout.GetColumnLayoutNode(column);
                        if (colNode != null)
                        {
                            itemIndex = colNode.ItemIndex;
                        }
                    }
                    if (column < layout.ColumnFieldsRange.Column && pt.RowFieldCount == 0 && pt.DataFieldCount == 1)
                    {
                        return new PivotDataFieldItemIpml(pt.GetDataField(0), worksheet, itemIndex, row, column);
                    }
                    var index = layout.FindPivotDataField(row, column);
                    if (index >= 0)
                    {
                        return new PivotDataFieldItemIpml(pt.GetDataField(index), worksheet, itemIndex, row, column);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Queues a repaint of the range grown by one cell on every side and clamped to the sheet.
        /// Example: rows 0..3 and column 5 on a 100-by-50 sheet queue rows 0..4 and columns 4..6.
        /// </summary>
        private void QueueInvalidate(ref Reference range, ActionCategory category)
        {
            var wt = _worksheet;
            wt._workbookSet._uiManager.QueueInvalidate(wt,
                Math.Max(0, range.Row - 1), Math.Max(0, range.Column - 1),
                Math.Min(wt._rowCount - 1, range.Row2 + 1), Math.Min(wt._columnCount - 1, range.Column2 + 1),
                category);
        }

        /// <summary>
        /// Public entry point that discards the ActionResult.
        /// </summary>
        public void FillDown()
        {
            FillDownInternal();
        }

        /// <summary>
        /// Copies the range's first row into every row below it within the range. The target rows
        /// are cleared first, including formulas, values and styles. A single-row range changes
        /// nothing and returns a result with the General category. The result is Failed when the
        /// clear fails or when merged cells in the range do not fit the block pattern below.
        /// </summary>
        internal ActionResult<object> FillDownInternal()
        {
            var cat = ActionCategory.General;

            Reference range = GetAccessibleRangeRef();
            int rowCount = range.RowCount - 1;
            if (rowCount > 0)
            {
                // Note:
                // For identical behavior to Excel, ineffective destination cells copied from the source range should be
                // cleared including formulas, values and even styles.

                var data = new AdjustExpressionData();
                var wt = _worksheet;
                var lm = wt._layoutManager;
                bool merged = false;
                // When merged cells touch the range, the fill only works if a merged cell starts
                // on the first row inside the range's columns and the range's row count is a
                // multiple of that merge's height.
                if (lm.IsMergedCellAvailable(range.Row, range.Column, range.Row2, range.Column2))
                {
                    // special case: fill the range partially covered by merged cells
                    Reference rgMerge;
                    if (lm.FindMergedCell(range.Row, range.Column, range.Row, range.Column2, out rgMerge)
                        && rgMerge.Row == range.Row && rgMerge.Column >= range.Column && rgMerge.Column2 <= range.Column2)
                    {
                        rowCount = rgMerge.RowCount;
                        // Example: rows 0..5 with a merge over rows 0..1 give a block height of 2,
                        // and 6 % 2 == 0. Rows 2..5 are cleared, then the block is copied to rows
                        // 2 and 4.
                        if (range.RowCount % rowCount == 0)
                        {
                            // The copied block runs from the merge's first column to the range's
                            // last column, so columns left of the merge are not copied.
                            rgMerge.Column2 = range.Column2;
                            int rowStart = rgMerge.Row2 + 1;
                            if ((bool)wt.Clear(rowStart, rgMerge.Column, range.RowCount - rowCount, rgMerge.ColumnCount,
                                               ManipulationOptions.Contents, ref data, true))
                            {
                                while (rowStart <= range.Row2)
                                {
                                    // Merges, column widths and row heights are copied along with
                                    // content, so the repeated blocks keep the merge layout.
                                    wt.CopyInternal(
                                        rgMerge.Row, rgMerge.Column, rowStart, rgMerge.Column, rowCount, rgMerge.ColumnCount,
                                        ManipulationOptions.Content | ManipulationOptions.Hyperlinks | ManipulationOptions.Merge
                                        | ManipulationOptions.ColumnWidth | ManipulationOptions.RowHeight,
                                        wt, false, default(Worksheet.CopyType), PasteType.All);
                                    rowStart += rowCount;
                                }
                                merged = true;
                            }
                        }
                    }

                    // Any merged-cell arrangement that does not fit the pattern fails without
                    // changing anything.
                    if (!merged)
                    {
                        return ActionResult<object>.Failed;
                    }
                }
                else
                {
                    int rowStart = range.Row + 1;
                    if ((bool)wt.Clear(rowStart, range.Column, rowCount, range.ColumnCount,
                                       ManipulationOptions.Contents, ref data, true))
                    {
                        // FillCells extends the first row into the cleared rows.
                        wt.FillCells(rowStart, range.Column, rowCount, range.ColumnCount, true, InsertFormatOrigin.LeftOrAbove);
                    }
                    else
                    {
                        return ActionResult<object>.Failed;
                    }
                }

                // Volatile cells are triggered after the data changes so that they recalculate.
                wt.TriggerVolatileCells();
                // Without an attached UI manager, no repaint is queued and the result keeps the
                // General category.
                if (wt._workbookSet._isUIManagerAttached)
                {
                    // Layout is added for the merged path because merges and row heights were
                    // copied.
                    cat = merged
                        ? ActionCategory.Data | ActionCategory.StyleFormat | ActionCategory.Layout
                        : ActionCategory.Data | ActionCategory.StyleFormat;
                    QueueInvalidate(ref range, cat);
                    wt._workbookSet._uiManager.ResumeDataChanged(false, true, false);
                }
            }

            return new ActionResult<object>(this, cat);
        }

        /// <summary>
        /// Public entry point that discards FillUpInternal's result.
        /// </summary>
        public void FillUp()
        {
            FillUpInternal();
        }
    }
}

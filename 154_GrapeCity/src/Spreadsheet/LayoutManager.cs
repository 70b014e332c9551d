/*
 * Keeps one worksheet's row and column layout: axis sizes, hidden and pinned state, page breaks,
 * outlines, the auto filter and merged cells, and answers visibility, distance, page-break and
 * pane questions from them. Each axis keeps a cached layout-hidden bitmap, where a set bit means
 * hidden, plus an interval copy of it. Changes mark a dirty span on the axis, and the getters
 * rebuild that span through UpdateLayoutHiddenBitmap before returning. Insert, remove, move, copy
 * and swap are passed on to every owned piece. Row-header, column-header and column-footer
 * sub-sheets send their visibility and navigation queries to their owner sheet's manager.
 */
using GrapeCity.CalcEngine;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Spreadsheet.Storages;
using GrapeCity.Spreadsheet.Axis;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Layout;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Acts as the worksheet's merge-cell source and visible-index navigator. Most mutators follow
    /// the same order: change the axis storage, mark the touched span dirty, update outline
    /// collapsed state, then invalidate layout and notify the worksheet.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LayoutManager : IMergeCellSupport, IWorksheetNavigator
    {
        /// <summary>
        /// Shared by every instance. UpdateLayoutHiddenBitmap runs these in list order for rows and
        /// stops at the first one whose Process returns true.
        /// </summary>
        internal static List<LayoutExecutor> BuiltInRowExecutors = new List<LayoutExecutor>();

        /// <summary>
        /// Column counterpart of BuiltInRowExecutors, run by UpdateLayoutHiddenBitmap when it
        /// rebuilds column visibility.
        /// </summary>
        internal static List<LayoutExecutor> BuiltInColumnExecutors = new List<LayoutExecutor>();

        private Worksheet _worksheet;
        /// <summary>
        /// Per-column sizes, hidden, resizable, merge-policy and pinned data, plus the column
        /// layout-hidden bitmap and its interval cache.
        /// </summary>
        internal WorksheetAxisStorage _columnAxis;
        /// <summary>
        /// Per-row counterpart of _columnAxis. Its default size is 20, set in the constructor.
        /// </summary>
        internal WorksheetAxisStorage _rowAxis;
        /// <summary>
        /// Null until RowBreaks is read or CopyTo fills it. Every structural method checks for null
        /// before forwarding to it.
        /// </summary>
        internal PageBreaks _rowBreaks;
        internal PageBreaks _columnBreaks;

        // 和_rowAxis的_layoutHiddenBitmap指向同一个实例
        private bool _isUniqueVisibilityStorage;

        /// <summary>
        /// May be null. RemoveRows and UpdateAutoFilterRangeRefWhenRemoveColumn set it to null when
        /// the filter range is fully deleted. While present, its range is registered with the
        /// worksheet's action manager and is re-registered whenever the range moves.
        /// </summary>
        internal AutoFilter _autoFilter;
        /// <summary>
        /// Created lazily by the MergedCells getter or by Merge. Most query methods treat null the
        /// same as an empty storage.
        /// </summary>
        internal MergedCellStorage _mergedCells;
        /// <summary>
        /// Holds the SummaryBelow and SummaryRight bits behind the SummaryRow and SummaryColumn
        /// properties.
        /// </summary>
        internal OutlineOptions _outline;
        /// <summary>
        /// Null until RowOutline is read or CopyTo creates it. OnOutlineChanged sets it back to
        /// null once its groups are empty.
        /// </summary>
        internal Outline _rowOutline;
        internal Outline _columnOutline;

        internal LayoutManager(Worksheet worksheet, Factory factory)
        {
            // The row axis starts with default size 20 and the column axis with
            // Styles.DEFAULT_COLUMN_WIDTH. Only the column storage is switched to horizontal use.
            _worksheet = worksheet;

            // The defaults make SummaryRow report Below and SummaryColumn report Right.
            _outline = OutlineOptions.SummaryBelow | OutlineOptions.SummaryRight;

            _rowAxis = factory.GetWorksheetAxisStorage(worksheet, 20);
            _columnAxis = factory.GetWorksheetAxisStorage(worksheet, Styles.DEFAULT_COLUMN_WIDTH);

            _columnAxis.UseAsHorizontalAxis();

            // The base CreateAxisVisibilityStorage returns the row axis's own layout bitmap, so
            // the comparison is true and the unique flag is set. Only an override that returns
            // another bitmap clears the flag. In that case both axes get separate hidden storage,
            // and their layout bitmaps must be rebuilt from it whenever they are dirty.
            var rowVisibilityStorage = CreateAxisVisibilityStorage(true);
            if ((_isUniqueVisibilityStorage = rowVisibilityStorage == _rowAxis._layoutHiddenBitmap) == false)
            {
                _rowAxis._axisHiddenBitmap = rowVisibilityStorage;
                _columnAxis._axisHiddenBitmap = CreateAxisVisibilityStorage(false);
            }
        }

        /// <summary>
        /// Reading this property creates an empty storage the first time, so callers never get
        /// null. The field itself stays null until then, which lets other members skip merge work
        /// cheaply.
        /// </summary>
        internal MergedCellStorage MergedCells
        {
            get
            {
                var mergedCellStorage = _mergedCells;
                if (mergedCellStorage == null)
                    _mergedCells = new MergedCellStorage(0);
                return _mergedCells;
            }
            set { _mergedCells = value; }
        }

        internal void CopyTo(LayoutManager layoutManager)
        {
            // Copies each piece into another manager. The target's axes must already exist because
            // they receive the data. Pieces that are null here are left as they are on the target.
            layoutManager._isUniqueVisibilityStorage = this._isUniqueVisibilityStorage;

            _columnAxis.CopyTo(layoutManager._columnAxis);
            _rowAxis.CopyTo(layoutManager._rowAxis);
            // Passed by ref, so the copy can create the target's break storage when it is null.
            _rowBreaks?.CopyTo(ref layoutManager._rowBreaks);
            _columnBreaks?.CopyTo(ref layoutManager._columnBreaks);

            var autoFilter = _autoFilter;
            if (autoFilter != null)
            {
                var source = autoFilter._rangeRef;
                // The filter is recreated through the target worksheet's CreateAutoFilter over the
                // same range, and its state is then copied into that new instance.
                autoFilter.CopyTo(layoutManager._worksheet.CreateAutoFilter(source.Row, source.Column, source.Row2, source.Column2));
            }

            layoutManager._outline = _outline;
            if (_rowOutline != null)
            {
                // Target outlines are built on the target's own axis and visibility storage, so
                // they never share state with this manager's outlines.
                layoutManager._rowOutline = new Outline(layoutManager._rowAxis, layoutManager.CreateOutlineVisibilityStorage(true));
                _rowOutline.CopyTo(layoutManager._rowOutline);
            }
            if (_columnOutline != null)
            {
                layoutManager._columnOutline = new Outline(layoutManager._columnAxis, layoutManager.CreateOutlineVisibilityStorage(false));
                _columnOutline.CopyTo(layoutManager._columnOutline);
            }

            var srcMergedCells = _mergedCells;
            if (srcMergedCells != null)
            {
                layoutManager._mergedCells = new MergedCellStorage(srcMergedCells.Count);
                // int.MaxValue row and column extents copy every merged range, starting from cell
                // (0, 0).
                srcMergedCells.Copy(0, 0, layoutManager._mergedCells, 0, 0, int.MaxValue, int.MaxValue, false);
            }
        }

        public PageBreaks RowBreaks
        {
            get
            {
                // Creates an empty break list the first time it is read, so the public API never
                // returns null.
                var pageBreaks = _rowBreaks;
                if (pageBreaks == null)
                    _rowBreaks = new PageBreaks(0);
                return _rowBreaks;
            }
        }

        public PageBreaks ColumnBreaks
        {
            get
            {
                var pageBreaks = _columnBreaks;
                if (pageBreaks == null)
                    _columnBreaks = new PageBreaks(0);
                return _columnBreaks;
            }
        }

        //写在这因为LayoutManager有产生（startIndex , startIndex + pageSize]区间任意断点的能力，根据给定的pageSize返回对应的断点.
        //模拟GC计算读取行,列break信息，如果下一行或者下一列没有自定义break，则根据pagesize和actualview返回断点，否则返回对应自定义的break
        //返回断点时需要考虑行，列为0和等于总行（列）时的情况
        public int GetNextPageBreak(int startIndex, double pageSize, double scale, bool isRow, out bool isCustomPageBreak)
        {
            // Walks sizes from startIndex until pageSize is used up and returns the first visible
            // index after the last one that fits, which starts the next page. A custom break in
            // the way wins and sets isCustomPageBreak. The result is -1 when startIndex is already
            // at or past the last index, or when repeated print titles alone are larger than the
            // page.
            isCustomPageBreak = false;
            var maxIndex = isRow ? _worksheet.RowCount - 1 : _worksheet.ColumnCount - 1;
            if (startIndex >= maxIndex)
                return -1;

            var ps = _worksheet.PageSetup;
            var title = isRow ? ps.PrintTitleRows : ps.PrintTitleColumns;
            // Print titles repeat on every page after the title range, so once startIndex lies
            // past the title rows or columns their scaled size is taken off the page. Example:
            // pageSize 500 with two 20-point title rows at scale 1 leaves 460.
            if (title.IsEmpty() == false)
            {
                int from = -1, to = -1;
                if (isRow)
                {
                    @from = title.Row;
                    to = title.Row2;
                }
                else
                {
                    @from = title.Column;
                    to = title.Column2;
                }
                if (startIndex > to)
                {
                    var titleSize = GetDistance(from, to, scale, isRow);
                    if (pageSize < titleSize)
                        return -1;

                    pageSize -= titleSize;
                }
            }

            var currentIndex = startIndex;
            var tempSize = 0.0;
            var axis = isRow ? _rowAxis : _columnAxis;
            // An interval bitmap of hidden indexes from currentIndex to the last row or column. It
            // decides whether the first block can be counted at all.
            var layout = isRow ? GetRowAxisVisibilityAsIntervalBitmap(currentIndex, _worksheet.RowCount - 1, false) : GetColumnAxisVisibilityAsIntervalBitmap(currentIndex, _worksheet.ColumnCount - 1);
            var value = pageSize;
            
            // The default size is the explicit default when the size flag is set, otherwise the
            // axis auto size. It is scaled once here and used for every index that has no stored
            // data.
            double defaultSize = (axis._defaultAxisData.Flags & AxisDataFlags.Size) != 0 ? axis._defaultAxisData.Size : axis.AutoSize;
            if (scale != 1.0)
                defaultSize = Utils.GetScaleSize(defaultSize, scale);

            var pageBreaks = isRow ? _rowBreaks : _columnBreaks;
            var nextPageBreak = int.MaxValue;
            // With no custom breaks, nextPageBreak stays int.MaxValue, so the break checks below
            // never fire.
            if ((pageBreaks != null) && (pageBreaks.Count != 0))
                pageBreaks.NextBreakFromId(startIndex, out nextPageBreak);

            //计算第一个block最多可以显示几行，以及是否有足够的空间显示
            int rowBlockStart, rowBlockEnd;
            layout.FirstVisibleBlock(true, currentIndex, out rowBlockStart, out rowBlockEnd);
            // The bitmap stores hidden bits, so false means the first block's start is visible.
            // That index is counted first. If it alone is larger than the page, the next page
            // starts at the next visible index, so each page holds at least one item.
            if (layout.Get(rowBlockStart) == false)
            {
                tempSize = Utils.GetScaleSize(axis.GetSize(rowBlockStart), scale);
                if (tempSize >= value)
                {
                    if (isRow == false)
                        return NextVisibleColumn(currentIndex);
                    return NextVisibleRow(currentIndex);
                }
                value -= tempSize;
            }

            var rowBlocks = axis._axisDatas;
            if (rowBlockStart != int.MaxValue)
            {
                //这里不方便使用领域类管理器高阶函数，因为要提前break
                var quickIndex1 = rowBlocks.NextNonEmptyBlockByIndex(rowBlockStart, out var blockIndex1, out var blockIndex2, out var axisData1);
                // Goes through only the blocks that hold stored axis data. The indexes between
                // blocks are sized with defaultSize. The walk stops early, by goto, once the page
                // is full or the custom break has been passed.
                while (quickIndex1 >= 0 && rowBlockStart <= nextPageBreak)
                {
                    //处理区间之间的空白
                    if ((rowBlockStart + 1) < blockIndex1)
                    {
                        // Example: with rowBlockStart 10, a next block at 20 and defaultSize 15,
                        // the gap covers indexes 11 to 19, which is 9 × 15 = 135.
                        tempSize = defaultSize * (blockIndex1 - (rowBlockStart + 1));
                        //可以加到此行，加到调用方函数就可以return了
                        if (tempSize >= value)
                        {
                            // Example: 100 points left at default size 20 with origin 10 gives
                            // index 15, the last whole item that fits.
                            currentIndex = CalcIndexOrigin(value, defaultSize, rowBlockStart);
                            goto exitLoop;
                        }
                        value -= tempSize;
                    }

                    double tempValue;
                    // A hidden block takes no space: nothing is taken off the remaining value, and
                    // the loop goes straight to the next block.
                    if ((axisData1.BooleanProperties & AxisData.BooleanProps.Hidden) != 0)
                        tempValue = defaultSize;
                    else
                    {
                        if ((axisData1.Flags & AxisDataFlags.Size) != 0)
                        {
                            tempValue = axisData1.Size;
                            if (scale != 1.0)
                                tempValue = Utils.GetScaleSize(tempValue, scale);
                        }
                        else
                            tempValue = defaultSize;

                        if (tempValue > value)
                        {
                            // A single item of this block is bigger than the space left, so the
                            // page ends just before the block starts.
                            currentIndex = blockIndex1 - 1;
                            goto exitLoop; // there is not a single row in the view             
                        }

                        // The run is clipped at maxIndex so that stored data past the sheet's end
                        // is not counted. Example: size 30, block 5..9 and 100 points left gives
                        // 150 ≥ 100, so currentIndex is 4 + (int)(100 / 30) = 7.
                        tempSize = tempValue * (Math.Min(maxIndex, blockIndex2) - blockIndex1 + 1);
                        if (tempSize >= value)
                        {
                            currentIndex = CalcIndexOrigin(value, tempValue, blockIndex1 - 1);
                            goto exitLoop;
                        }
                        value -= tempSize;
                    }

                    // The next gap is measured from the last index of the block just handled.
                    rowBlockStart = blockIndex2;
                    quickIndex1 = rowBlocks.NextNonEmptyBlock(quickIndex1, out blockIndex1, out blockIndex2, out axisData1);
                }
                
                // The loop ended because the custom break was reached before the page filled, so
                // the page ends at the break. The first visible index at or after the break is
                // returned.
                if(rowBlockStart >= nextPageBreak)
                {
                    isCustomPageBreak = true;
                    if (isRow == false)
                        return NextVisibleColumn(nextPageBreak - 1);
                    return NextVisibleRow(nextPageBreak - 1);
                }

                // Space is left after the last stored block, so it is filled with default-sized
                // indexes counted from the last block's end.
                if(value >= 0)
                    currentIndex = CalcIndexOrigin(value, defaultSize, rowBlockStart);
            }

            // Also reached by the gotos. A custom break at or before the computed index takes
            // priority over the size-based break.
            exitLoop:
            if (currentIndex >= nextPageBreak)
            {
                isCustomPageBreak = true;
                if (!isRow)
                    return NextVisibleColumn(nextPageBreak - 1);
                return NextVisibleRow(nextPageBreak - 1);
            }

            if (isRow == false)
                return NextVisibleColumn(currentIndex);
            return NextVisibleRow(currentIndex);
        }

        private int CalcIndexOrigin(double value, double axisSize, int origin)
        {
            // Truncation keeps only whole items. Example: origin 4, 100 points left and size 30
            // gives 4 + 3 = 7. axisSize must be non-zero, or the double division gives infinity or
            // NaN before the int cast.
            return origin + (int)(value / axisSize);
        }

        public void UnMerge()
        {
            // Removes every merged range. It does nothing when the storage was never created.
            _mergedCells?.Clear();
        }

        public bool UnMerge(int row, int column)
        {
            var mc = _mergedCells;
            // Passes the one-cell range to the storage. The result is false when no storage
            // exists.
            return mc != null && mc.UnMerge(row, column, row, column, false);
        }

        public bool UnMerge(int row, int column, int row2, int column2, bool overlap = false)
        {
            var mergedCells = _mergedCells;
            if (mergedCells != null)
            {
                // A range that covers the whole sheet clears the storage directly. The result is
                // true only if something was merged before.
                if (row == 0 && column == 0 && row2 + 1 == _worksheet._rowCount && column2 + 1 == _worksheet._columnCount)
                {
                    bool result = !mergedCells.IsEmpty();
                    mergedCells.Clear();
                    return result;
                }
                else
                {
                    return mergedCells.UnMerge(row, column, row2, column2, overlap);
                }
            }
            return false;
        }

        public ActionResult<Worksheet> Merge(int row, int column, int row2, int column2, bool across = false, bool vertical = true, bool replace = false, bool clearCellValue = false, bool checkStopProcessing = true, bool checkStopProcessingOnly = false)
        {
            // Fails for reversed ranges and for a single cell. With across set, a row-by-row merge
            // (vertical) needs more than one column, and a column-by-column merge needs more than
            // one row.
            if (row > row2 || column > column2 || ((row == row2) && (column == column2)))
                return ActionResult<Worksheet>.Failed;
            if (across)
            {
                if (vertical)
                {
                    if (column == column2)
                        return ActionResult<Worksheet>.Failed;
                }
                else
                {
                    if (row == row2)
                        return ActionResult<Worksheet>.Failed;
                }
            }

            var worksheet = _worksheet;

            // The action is checked under the merge-cell action id, and a stop request ends the
            // merge with its details. checkStopProcessingOnly only runs the check and then returns
            // success.
            if (checkStopProcessing)
            {
                var actionData = worksheet._workbookSet._commandManager.CreateActionData(
                    worksheet, row, column, row2, column2, Actions.Worksheet,
                    ActionData.WORKSHEET_ACTION_MERGE_CELL, null);
                if (worksheet._actionManager.ShouldStopProcessing(ref actionData))
                {
                    return new ActionResult<Worksheet>(actionData.Result.Details, actionData.Result.ExceptionType);
                }
                if (checkStopProcessingOnly) goto onlyCheck;
            }

            var mergedCells = _mergedCells;
            if (mergedCells == null)
            {
                // The storage is created here on first merge. Its argument is the number of
                // separate merges an across request makes (rows when vertical, columns otherwise),
                // or 1 for a single block.
                _mergedCells = mergedCells = new MergedCellStorage(across ? (vertical ? (row2 - row + 1) : (column2 - column + 1)) : 1);
            }
            else if (replace)
                mergedCells.UnMerge(row, column, row2, column2, false);
            else
            {
                Reference ref2;
                // Without replace, the storage removes the existing merges and reports a
                // reference. That reference replaces the requested bounds, so the merged area can
                // differ from the one asked for.
                mergedCells.UnMerge(row, column, row2, column2, out ref2);
                row = ref2.Row; column = ref2.Column; row2 = ref2.Row2; column2 = ref2.Column2;
            }

            if (across)
            {
                if (vertical)
                {
                    // Each row of the range becomes its own merge, from column to column2, through
                    // the public range path with replace and clearCellValue passed on.
                    for (int cRow = row; cRow <= row2; cRow++)
                    {
                        API.Range.MergeInternal(worksheet, new Reference(cRow, column, cRow, column2), false, true, replace, clearCellValue, false, true, false);
                    }
                    // After the per-row merges, column moves one to the right, so the dependency
                    // notice below starts one column further in.
                    column++;
                }
                else
                {
                    for (int cColumn = column; cColumn <= column2; cColumn++)
                    {
                        // Each column of the range becomes its own merge, from row to row2. Then
                        // row moves down one, as with columns in the vertical case.
                        API.Range.MergeInternal(worksheet, new Reference(row, cColumn, row2, cColumn), false, false, replace, clearCellValue, false, true, false);
                    }
                    row++;
                }
            }
            else
            {
                // Everything except the top-left cell is cleared. ClearInternal takes a start cell
                // and row and column counts. Example: merging (2,3)-(4,5) first clears rows 3 and
                // 4 of column 3, then rows 2 to 4 of columns 4 and 5, keeping (2,3).
                if (clearCellValue)
                {
                    ActionCategory vCategory;
                    var data = new AdjustExpressionData();
                    if (row != row2)
                        worksheet.ClearInternal(row + 1, column, row2 - row, 1, (BaseManipulationOptions.Values | BaseManipulationOptions.Formulas | BaseManipulationOptions.Comments | BaseManipulationOptions.Hyperlinks | BaseManipulationOptions.Formatting | BaseManipulationOptions.NumberFormats | BaseManipulationOptions.ConditionalFormatting | BaseManipulationOptions.CellType | BaseManipulationOptions.Shape | BaseManipulationOptions.DataValidation | BaseManipulationOptions.Sparkline | BaseManipulationOptions.Resetting), ref data, false, false, out vCategory);

                    if (column != column2)
                        worksheet.ClearInternal(row, column + 1, row2 - row + 1, column2 - column, (BaseManipulationOptions.Values | BaseManipulationOptions.Formulas | BaseManipulationOptions.Comments | BaseManipulationOptions.Hyperlinks | BaseManipulationOptions.Formatting | BaseManipulationOptions.NumberFormats | BaseManipulationOptions.ConditionalFormatting | BaseManipulationOptions.CellType | BaseManipulationOptions.Shape | BaseManipulationOptions.DataValidation | BaseManipulationOptions.Sparkline | BaseManipulationOptions.Resetting), ref data, false, false, out vCategory);
                }
                mergedCells.Merge(row, column, row2, column2);
            }

            if (clearCellValue)
            {
                // Processing of untouched expression ranges is suspended while the dependency
                // notices are queued. It is resumed with the saved state, so the two calls must
                // stay paired.
                var ce = worksheet._workbookSet._calcEngine;
                var original = ce.SuspendProcessingUntouchedExpressionRanges();
                if (column != column2)
                    ce.RequestNotifyDependencyRange(worksheet, row, column + 1, row, column2, false, false);
                if (row != row2)
                    ce.RequestNotifyDependencyRange(worksheet, row + 1, column, row2, column2, false, false);
                ce.ResumeProcessingUntouchedExpressionRanges(original, false, true, false);
            }
            // The checkStopProcessingOnly path jumps here after the stop check and reports success
            // without changing anything.
            onlyCheck:
            return new ActionResult<Worksheet>(worksheet);
        }


        internal OutlineOptions OutlineOptions
        {
            get
            {
                return _outline;
            }
            set
            {
                _outline = value;
            }
        }

        public SummaryColumn SummaryColumn
        {
            get
            {
                // Only the SummaryRight bit is read. Its absence means Left.
                if ((_outline & OutlineOptions.SummaryRight) != 0)
                {
                    return GrapeCity.Spreadsheet.SummaryColumn.Right;
                }
                return GrapeCity.Spreadsheet.SummaryColumn.Left;
            }
            set
            {
                // Sets or clears only SummaryRight and leaves SummaryBelow unchanged.
                if (value == GrapeCity.Spreadsheet.SummaryColumn.Right)
                    _outline |= OutlineOptions.SummaryRight;
                else
                    _outline &= (~OutlineOptions.SummaryRight);
            }
        }

        public SummaryRow SummaryRow
        {
            get
            {
                // Only the SummaryBelow bit is read. Its absence means Above.
                if ((_outline & OutlineOptions.SummaryBelow) != 0)
                {
                    return GrapeCity.Spreadsheet.SummaryRow.Below;
                }
                return GrapeCity.Spreadsheet.SummaryRow.Above;
            }
            set
            {
                if (value == GrapeCity.Spreadsheet.SummaryRow.Below)
                    _outline |= OutlineOptions.SummaryBelow;
                else
                    _outline &= (~OutlineOptions.SummaryBelow);
            }
        }

        internal bool IsUniqueVisibilityStorage()
        {
            return _isUniqueVisibilityStorage;
        }

        /// <summary>
        /// Returns the row bitmap where a set bit means hidden. With separate hidden storage, a
        /// dirty span is rebuilt first. Row-header sub-sheets answer from their owner sheet.
        /// </summary>
        public IndexBitmap GetRowAxisVisibility()
        {
            if (_worksheet.SubType == WorksheetSubType.RowHeader)
            {
                return ((SubWorksheet)_worksheet)._ownerWorksheet.LayoutManager.GetRowAxisVisibility();
            }
            // With unique storage no rebuild happens here, because the layout bitmap is itself the
            // axis hidden storage.
            var axis = _rowAxis;
            if ((_isUniqueVisibilityStorage == false) && axis._isDirtyLayoutHiddenBitmap)
                UpdateLayoutHiddenBitmap(true, axis._layoutHiddenBitmap, false);

            return axis._layoutHiddenBitmap;
        }

        internal IndexBitmap GetRowAxisVisibility(int row, int row2, bool ignoreSheetFilter = false)
        {
            if (_worksheet.SubType == WorksheetSubType.RowHeader)
            {
                return ((SubWorksheet)_worksheet)._ownerWorksheet.LayoutManager.GetRowAxisVisibility(row, row2, ignoreSheetFilter);
            }
            var axis = _rowAxis;
            if ((_isUniqueVisibilityStorage == false) && axis._isDirtyLayoutHiddenBitmap)
            {
                // A rebuild happens only when the dirty span overlaps the requested rows. Outside
                // it, the cached bits are returned as they are.
                if (axis._startIndexChanged <= row2 && axis._endIndexChanged >= row)
                    UpdateLayoutHiddenBitmap(true, axis._layoutHiddenBitmap, ignoreSheetFilter);
            }
            // ignoreSheetFilter returns the axis hidden storage instead of the layout bitmap. With
            // unique storage both are the same instance.
            return ignoreSheetFilter ? axis._axisHiddenBitmap : axis._layoutHiddenBitmap;
        }

        public IndexBitmap GetColumnAxisVisibility()
        {
            // Column-footer and column-header sub-sheets share the owner's column layout.
            if (_worksheet.SubType == WorksheetSubType.ColumnFooter)
            {
                return ((SubWorksheet)_worksheet)._ownerWorksheet.LayoutManager.GetColumnAxisVisibility();
            }
            if (_worksheet.SubType == WorksheetSubType.ColumnHeader)
            {
                return ((SubWorksheet)_worksheet)._ownerWorksheet.LayoutManager.GetColumnAxisVisibility();
            }
            var axis = _columnAxis;
            if ((_isUniqueVisibilityStorage == false) && axis._isDirtyLayoutHiddenBitmap)
                UpdateLayoutHiddenBitmap(false, axis._layoutHiddenBitmap, true);

            return axis._layoutHiddenBitmap;
        }

        /// <summary>
        /// Returns the cached interval form of the column bitmap. It is created on first use from
        /// an up-to-date index bitmap, and after that only the dirty span is refreshed, and only
        /// when it overlaps column..column2.
        /// </summary>
        internal IntervalBitmap GetColumnAxisVisibilityAsIntervalBitmap(int column, int column2)
        {
            if (_worksheet.SubType == WorksheetSubType.ColumnFooter)
            {
                return ((SubWorksheet)_worksheet)._ownerWorksheet.LayoutManager.GetColumnAxisVisibilityAsIntervalBitmap(column, column2);
            }
            if (_worksheet.SubType == WorksheetSubType.ColumnHeader)
            {
                return ((SubWorksheet)_worksheet)._ownerWorksheet.LayoutManager.GetColumnAxisVisibilityAsIntervalBitmap(column, column2);
            }
            var axis = _columnAxis;
            var hiddenBitmap1 = axis._layoutHiddenBitmap;
            var intervalBitmap = axis._layoutHiddenIntervalBitmap;
            if (intervalBitmap == null)
            {
                // Called for its side effect: it rebuilds a dirty index bitmap before it is copied
                // into the new interval cache.
                GetColumnAxisVisibility();
                axis._layoutHiddenIntervalBitmap = intervalBitmap = new IntervalBitmap();
                hiddenBitmap1.CopyTo(intervalBitmap);
            }
            else if (axis._isDirtyLayoutHiddenBitmap)
            {
                var start = axis._startIndexChanged;
                var end = axis._endIndexChanged;
                if (start <= column2 && end >= column)
                {
                    if (_isUniqueVisibilityStorage)
                    {
                        // The copy is widened to whole 64-index words: the start is rounded down
                        // to a multiple of 64 and the end rounded up to the next 64k+63. Example:
                        // a dirty span 70..130 copies 64..191. MarkCacheHiddenReady then clears
                        // the dirty state.
                        hiddenBitmap1.CopyTo(intervalBitmap, (start >> 6) << 6, ((end >> 6) << 6) | 63);
                        axis.MarkCacheHiddenReady();
                    }
                    else
                    {
                        // With separate storage, UpdateLayoutHiddenBitmap rebuilds the index
                        // bitmap and also refreshes this interval cache itself.
                        UpdateLayoutHiddenBitmap(false, hiddenBitmap1, true);
                    }
                }
            }
            return intervalBitmap;
        }

        // 现在内部用了硬编码_rowCount - 1，如果不修改代码，没有任何引用不会有问题，只在附属工作表引用时可能需要问题，如果出现问题需要修改成为GetRowAxisVisibilityAsIntervalBitmap(row,int.MaxValue)
        internal IntervalBitmap GetRowAxisVisibilityAsIntervalBitmap(int row, int row2, bool ignoreSheetFilter)
        {
            if (_worksheet.SubType == WorksheetSubType.RowHeader)
            {
                return ((SubWorksheet)_worksheet)._ownerWorksheet.LayoutManager.GetRowAxisVisibilityAsIntervalBitmap(row, row2, ignoreSheetFilter);
            }
            var axis = _rowAxis;
            IntervalBitmap backingIntervalBitmap;
            // The filter-free view is built fresh from index 0 to the last row, with auto-filter
            // executors skipped. It is never cached, so each call pays for a full rebuild.
            if (ignoreSheetFilter)
            {
                var backingIndexBitmap = new IndexBitmap();
                UpdateLayoutHiddenBitmap(true, backingIndexBitmap, true);
                backingIntervalBitmap = new IntervalBitmap();
                backingIndexBitmap.CopyTo(backingIntervalBitmap);
                return backingIntervalBitmap;
            }

            var hiddenbitmap = axis._layoutHiddenBitmap;
            backingIntervalBitmap = axis._layoutHiddenIntervalBitmap;
            if (backingIntervalBitmap == null)
            {
                // Rebuilds a dirty index bitmap before it is copied into the new interval cache.
                GetRowAxisVisibility();
                axis._layoutHiddenIntervalBitmap = backingIntervalBitmap = new IntervalBitmap();
                hiddenbitmap.CopyTo(backingIntervalBitmap);
            }
            else if(axis._isDirtyLayoutHiddenBitmap)
            {
                //原来是==因为调用位置的问题，之后还需要检查查询范围是否在脏数据区间
                var start = axis._startIndexChanged;
                var end = axis._endIndexChanged;
                if(start <= row2 && end >= row )
                {
                    if (_isUniqueVisibilityStorage)
                    {
                        // Same 64-index word widening as the column version: 70..130 becomes
                        // 64..191.
                        hiddenbitmap.CopyTo(backingIntervalBitmap, (start >> 6) << 6, ((end >> 6) << 6) | 63);
                        axis.MarkCacheHiddenReady();
                    }
                    else
                    {
                        UpdateLayoutHiddenBitmap(true, hiddenbitmap, false);
                    }
                }
            }
            return backingIntervalBitmap;
        }

        internal void NotifyRowVisibilityChanged(int startIndex, int endIndex, bool notifyUI, bool notifyCalcEngine = true)
        {
            // Row marking happens regardless of the unique flag, unlike
            // NotifyColumnVisibilityChanged. The worksheet is told only when notifyCalcEngine is
            // set.
            _rowAxis.MarkLayoutHiddenBitmapDirty(startIndex, endIndex);
            if (notifyCalcEngine)
                _worksheet.NotifyRowVisibilityChange(startIndex, endIndex, notifyUI, false, true);
        }

        internal void NotifyColumnVisibilityChanged(int startIndex, int endIndex)
        {
            // With unique storage the column axis is not marked dirty here.
            if (_isUniqueVisibilityStorage == false)
                _columnAxis.MarkLayoutHiddenBitmapDirty(startIndex, endIndex);
        }

        internal int NextDifferenceVisible(IntervalBitmap layoutHiddenBitmap, int index)
        {
            // GetQuickAccessKey gives the block that contains index, or the bitwise complement of
            // the insertion point. Inside a hidden block the answer is the index after it.
            // Otherwise it is the start of the next hidden block, or -1 when none follows. Example
            // with hidden blocks [3..5] and [10..12]: 4 gives 6, 7 gives 10, 13 gives -1.
            var quickAccessKey = layoutHiddenBitmap.GetQuickAccessKey(index);
            if (quickAccessKey >= 0)
                return layoutHiddenBitmap._endIndexes[quickAccessKey] + 1;

            quickAccessKey = ~quickAccessKey;
            if (quickAccessKey < layoutHiddenBitmap._elementCount)
                return layoutHiddenBitmap._startIndexes[quickAccessKey];

            return -1;
        }

        internal int PreviousDifferenceVisible(IntervalBitmap layoutHiddenBitmap, int index)
        {
            // Mirror of NextDifferenceVisible. Inside a hidden block it returns the index before
            // the block, which is -1 for a block starting at 0. Otherwise it returns the end of
            // the previous hidden block. Example with [3..5] and [10..12]: 11 gives 9, 8 gives 5,
            // 2 gives -1.
            var quickAccessKey = layoutHiddenBitmap.GetQuickAccessKey(index);
            if (quickAccessKey >= 0)
                return layoutHiddenBitmap._startIndexes[quickAccessKey] - 1;

            quickAccessKey = ~quickAccessKey;
            if (quickAccessKey > 0)
                return layoutHiddenBitmap._endIndexes[quickAccessKey - 1];

            return -1;
        }

        public int FirstVisibleRow()
        {
            var value = GetRowAxisVisibility();
            // When index 0 is hidden, the first index after that hidden run is returned. Example:
            // rows 0 to 2 hidden gives 3.
            if (value.Get(0))
                return NextDifferenceVisibleRow(0);

            return 0;
        }

        public int FirstVisibleColumn()
        {
            var value = GetColumnAxisVisibility();
            if (value.Get(0))
                return NextDifferenceVisibleColumn(0);
            return 0;
        }

        public int NextDifferenceVisibleRow(int row)
        {
            // Always queries the full row range so the interval cache is current before the
            // search.
            var layoutHiddenBitmap = GetRowAxisVisibilityAsIntervalBitmap(0, _worksheet._rowCount - 1, false);
            return NextDifferenceVisible(layoutHiddenBitmap, row);
        }

        public int NextDifferenceVisibleColumn(int column)
        {
            // Always queries the full column range so the interval cache is current before the
            // search.
            var layoutHiddenBitmap = GetColumnAxisVisibilityAsIntervalBitmap(0, _worksheet._columnCount - 1);
            return NextDifferenceVisible(layoutHiddenBitmap, column);
        }

        public int PreviousDifferenceVisibleRow(int row)
        {
            var layoutHiddenBitmap = GetRowAxisVisibilityAsIntervalBitmap(0, _worksheet._rowCount - 1, false);
            return PreviousDifferenceVisible(layoutHiddenBitmap, row);
        }

        public int PreviousDifferenceVisibleColumn(int column)
        {
            var layoutHiddenBitmap = GetColumnAxisVisibilityAsIntervalBitmap(0, _worksheet._columnCount - 1);
            return PreviousDifferenceVisible(layoutHiddenBitmap, column);
        }

        internal void RemoveRows(int row, int count, ref ActionCategory invalidateCategory)
        {
            var ws = _worksheet;

            // The axis, outline, page breaks, filter and merged cells are each shifted by the same
            // removed span, so they stay aligned by index.
            _rowAxis.RemoveRange(row, count);
            if (_rowOutline != null)
                _rowOutline.RemoveRange(row, count, false);
            if (_rowBreaks != null)
                _rowBreaks.RemoveRange(row, count);

            var autoFilter = _autoFilter;
            if (autoFilter != null)
            {
                var sourceRef = autoFilter._rangeRef;
                // A filter range with Row -1 covers every row. It goes through
                // RefineAccessibleRangeReference before being used as the action-manager key.
                var wholeRows = (sourceRef.Row == -1);
                if (wholeRows)
                {
                    ws.RefineAccessibleRangeReference(ref sourceRef);
                }
                // The old range is unregistered before the filter changes. The new range is
                // registered afterwards only if the filter survives.
                ws._actionManager.RemoveRange(sourceRef.Row, sourceRef.Column, sourceRef.Row2, sourceRef.Column2, ActionObserverType.AutoFilter);
                // True means the deletion removed the filter, so it is dropped and not registered
                // again.
                if (autoFilter.RemoveRows(row, count))
                {
                    _autoFilter = null;
                }
                else
                {
                    sourceRef = autoFilter._rangeRef;
                    if (wholeRows)
                    {
                        var rowCount = ws._rowCount;
                        // The row count is lowered for the moment so the whole-row range is
                        // refined against the sheet as it will be after deletion. It is restored
                        // right after.
                        ws._rowCount = rowCount - count;
                        ws.RefineAccessibleRangeReference(ref sourceRef);
                        ws._rowCount = rowCount;
                        // ESP001196: 当删除整行且删到AutoFilter只剩表头行时，Row2可能会计算为 < Row
                        if (sourceRef.RowCount == 0) sourceRef.Row2 = 0;
                    }
                    ws._actionManager.AddRange(ref sourceRef, new ActionNode(_autoFilter));
                }
            }

            if (IsMergedCellAvailable())
                _mergedCells.RemoveRows(row, count, false);
        }
        internal void RemoveColumns(int column, int count, ref ActionCategory invalidateCategory)
        {
            _columnAxis.RemoveRange(column, count);
            if (_columnOutline != null)
                _columnOutline.RemoveRange(column, count, false);
            if (_columnBreaks != null)
                _columnBreaks.RemoveRange(column, count);

            if (_autoFilter != null)
            {
                var src = _autoFilter._rangeRef;
                // The deletion begins left of the filter. The number of deleted columns that reach
                // into the filter is (column + count) - src.Column, floored at 0. Example: filter
                // 5..9, deleting 3..6 removes filter columns 5 and 6. If the filter reports a
                // change, its rows are marked dirty because filter-hidden rows can change.
                if (column < _autoFilter._rangeRef.Column)
                {
                    if (_autoFilter.RemoveColumns(0, Math.Max(0, (column + count) - src.Column)))
                        _rowAxis.MarkLayoutHiddenBitmapDirty(_autoFilter._rangeRef.Row, _autoFilter._rangeRef.Row2);
                }
                else if(column >= src.Column && column <= src.Column2)
                {
                    // The deletion begins inside the filter. The count is clipped to the filter's
                    // end. Example: filter 5..9, deleting 5 columns from 8 removes 2 filter
                    // columns at offset 3.
                    if (_autoFilter.RemoveColumns(column - src.Column, Math.Min(count, (src.Column2 - column + 1))))
                        _rowAxis.MarkLayoutHiddenBitmapDirty(_autoFilter._rangeRef.Row, _autoFilter._rangeRef.Row2);
                }
                UpdateAutoFilterRangeRefWhenRemoveColumn(column, count);
            }

            if (IsMergedCellAvailable())
                _mergedCells.RemoveColumns(column, count, false);
        }

        internal void UpdateAutoFilterRangeRefWhenRemoveColumn(int column, int count)
        {
            var src = _autoFilter._rangeRef;
            // Examples for filter 5..9: deleting 2..3 shifts it to 3..7, and its sort range moves
            // too. Deleting 4..6 gives 4..6. Deleting 4..13 drops the filter. Deleting 6..7 gives
            // 5..7. Deleting 7..11 gives 5..6. Deleting from 12 leaves it alone.
            int deleteEnd = column + count - 1;
            if (src.Column >= column)
            {
                if (src.Column > deleteEnd)
                {
                    // Each change removes the old refined range from the action manager, updates
                    // _rangeRef, and then adds the new refined range. The key must be removed
                    // before the range changes.
                    var srcRange = src;
                    _worksheet.RefineAccessibleRangeReference(ref srcRange);
                    _worksheet._actionManager.RemoveRange(srcRange.Row, srcRange.Column, srcRange.Row2, srcRange.Column2, ActionObserverType.AutoFilter);
                    src.Offset(0, -count);
                    _autoFilter._rangeRef = src;
                    srcRange = src;
                    _worksheet.RefineAccessibleRangeReference(ref srcRange);
                    _worksheet._actionManager.AddRange(ref srcRange, new ActionNode(_autoFilter));
                    var sort = _autoFilter._sort;
                    if (sort != null && sort._isRangeDefined)
                        sort.Offset(0, -count);
                }
                else
                {
                    if (src.Column2 > deleteEnd)
                    {
                        var srcRange = src;
                        _worksheet.RefineAccessibleRangeReference(ref srcRange);
                        _worksheet._actionManager.RemoveRange(srcRange.Row, srcRange.Column, srcRange.Row2, srcRange.Column2, ActionObserverType.AutoFilter);
                        // The deletion covers the left edge. The surviving columns start at the
                        // deletion point and the right edge moves left by count.
                        src = new Reference(src.Row, column, src.Row2, src.Column2 - count);
                        _autoFilter._rangeRef = src;
                        srcRange = src;
                        _worksheet.RefineAccessibleRangeReference(ref srcRange);
                        _worksheet._actionManager.AddRange(ref srcRange, new ActionNode(_autoFilter));
                    }
                    else
                    {
                        _autoFilter = null;
                    }
                }
            }
            else
            {
                if (src.Column2 > deleteEnd)
                {
                    var srcRange = src;
                    _worksheet.RefineAccessibleRangeReference(ref srcRange);
                    _worksheet._actionManager.RemoveRange(srcRange.Row, srcRange.Column, srcRange.Row2, srcRange.Column2, ActionObserverType.AutoFilter);
                    // The deletion is inside the filter, so only the right edge moves left by
                    // count.
                    src = new Reference(src.Row, src.Column, src.Row2, src.Column2 - count);
                    _autoFilter._rangeRef = src;
                    srcRange = src;
                    _worksheet.RefineAccessibleRangeReference(ref srcRange);
                    _worksheet._actionManager.AddRange(ref srcRange, new ActionNode(_autoFilter));
                }
                else if (src.Column2 >= column)
                {
                    var srcRange = src;
                    _worksheet.RefineAccessibleRangeReference(ref srcRange);
                    _worksheet._actionManager.RemoveRange(srcRange.Row, srcRange.Column, srcRange.Row2, srcRange.Column2, ActionObserverType.AutoFilter);
                    // The deletion covers the right edge, so the filter ends just before the
                    // deleted span.
                    src = new Reference(src.Row, src.Column, src.Row2, column - 1);
                    _autoFilter._rangeRef = src;
                    srcRange = src;
                    _worksheet.RefineAccessibleRangeReference(ref srcRange);
                    _worksheet._actionManager.AddRange(ref srcRange, new ActionNode(_autoFilter));
                }
            }
        }

        internal void InsertRows(int row, int count)
        {
            var ws = _worksheet;

            // Each owned piece is shifted by the same inserted span so they stay aligned by index.
            _rowAxis.InsertRange(row, count);

            if (_rowOutline != null)
                _rowOutline.InsertRange(row, count, false);
            if (_rowBreaks != null)
                _rowBreaks.InsertRange(row, count);
            if (_autoFilter != null)
            {
                var range = _autoFilter._rangeRef;
                var wholeRows = (range.Row == -1);
                if (wholeRows)
                {
                    ws.RefineAccessibleRangeReference(ref range);
                    // An empty refined range is made to end at row 0 before it is used as the
                    // action-manager key.
                    if (range.RowCount == 0) range.Row2 = 0;
                }
                ws._actionManager.RemoveRange(range.Row, range.Column, range.Row2, range.Column2, ActionObserverType.AutoFilter);
                // The third argument is whether the filter's result storage is a different object
                // from the axis hidden storage.
                _autoFilter.InsertRows(row, count, _autoFilter.GetResultStorage() != _rowAxis._axisHiddenBitmap, false);
                range = _autoFilter._rangeRef;
                if (wholeRows)
                {
                    var tempRowCount = ws._rowCount;
                    // The row count is raised for the moment so the whole-row range is refined
                    // against the sheet as it will be after insertion. It is restored right after.
                    ws._rowCount = tempRowCount + count;
                    ws.RefineAccessibleRangeReference(ref range);
                    ws._rowCount = tempRowCount;
                }
                ws._actionManager.AddRange(ref range, new ActionNode(_autoFilter));
            }
            if (IsMergedCellAvailable())
                _mergedCells.InsertRows(row, count);

            // With no rows, selection ranges can end before they start, so they are collapsed onto
            // their start row.
            if (ws._rowCount == 0)
            {
                AdjustSelection(true, ws._columnCount > 0);
            }
        }

        private void AdjustSelection(bool adjustForRow, bool adjustForColumn)
        {
            var ws = _worksheet;
            var wsView = ws._view;
            var count = wsView.SelectionCount;
            // Taken by reference into the pane's selection array so SetSelection writes into the
            // stored entry. Only the active pane's selections are adjusted.
            ref var slt = ref wsView._selections[wsView._activePane];
            for (int i = 0; i < count; i++)
            {
                var sltRef = slt.GetSelection(i);
                var row = sltRef.Row;
                var row2 = sltRef.Row2;
                var column = sltRef.Column;
                var column2 = sltRef.Column2;

                // Example: a selection row 0 with row2 -1 becomes row 0 with row2 0. Spans that
                // are already in order are written back unchanged.
                if (adjustForRow && row > row2)
                    row2 = row;
                if (adjustForColumn && column > column2)
                    column2 = column;

                slt.SetSelection(i, row, column, row2, column2);
            }
        }

        internal void InsertColumns(int column, int count)
        {
            _columnAxis.InsertRange(column, count);

            if (_columnOutline != null)
                _columnOutline.InsertRange(column, count, false);
            if (_columnBreaks != null)
                _columnBreaks.InsertRange(column, count);
            if (_autoFilter != null)
            {
                // Filter column data is inserted only when the new columns land inside the filter.
                // The range itself is adjusted by the call below in every case.
                if (column >= _autoFilter._rangeRef.Column && column <= _autoFilter._rangeRef.Column2)
                {
                    _autoFilter.InsertColumns(column - _autoFilter._rangeRef.Column, count);
                }
                UpdateAutoFilterRangeRefWhenInsertColumn(column, count);
            }
            if (IsMergedCellAvailable())
                _mergedCells.InsertColumns(column, count);

            var ws = _worksheet;
            if (ws._columnCount == 0)
            {
                AdjustSelection(ws._rowCount > 0, true);
            }
        }

        internal void UpdateAutoFilterRangeRefWhenInsertColumn(int column, int count)
        {
            var src = _autoFilter._rangeRef;
            var newRef = src;
            _worksheet.RefineAccessibleRangeReference(ref newRef);
            // Examples for filter 5..9 with 2 new columns: inserting at 3 or 5 shifts it to 7..11
            // together with its sort range, inserting at 7 widens it to 5..11, and inserting at 10
            // leaves it alone.
            if (src.Column >= column)
            {
                _worksheet._actionManager.RemoveRange(newRef.Row, newRef.Column, newRef.Row2, newRef.Column2, ActionObserverType.AutoFilter);
                src.Offset(0, count);
                _autoFilter._rangeRef = src;

                Sort sort = _autoFilter._sort;
                if (sort != null && sort._isRangeDefined)
                    sort.Offset(0, count);
                newRef = src;
                _worksheet.RefineAccessibleRangeReference(ref newRef);
                _worksheet._actionManager.AddRange(ref newRef, new ActionNode(_autoFilter));
            }
            else
            {
                if (src.Column2 >= column)
                {
                    _worksheet._actionManager.RemoveRange(newRef.Row, newRef.Column, newRef.Row2, newRef.Column2, ActionObserverType.AutoFilter);
                    newRef = new Reference(src.Row, src.Column, src.Row2, src.Column2 + count);
                    _autoFilter._rangeRef = newRef;
                    _worksheet.RefineAccessibleRangeReference(ref newRef);
                    _worksheet._actionManager.AddRange(ref newRef, new ActionNode(_autoFilter));
                }
            }
        }

        internal bool DefaultRowHidden
        {
            get
            {
                // Reads only the boolean hidden bit. The setter below also keeps the matching flag
                // bit in step.
                return ((_rowAxis._defaultAxisData.BooleanProperties & AxisData.BooleanProps.Hidden) != 0);
            }
            set
            {
                if (value)
                {
                    // The Flags bit marks hidden as set on the default data, and the
                    // BooleanProperties bit holds its value. Clearing removes both.
                    _rowAxis._defaultAxisData.BooleanProperties |= AxisData.BooleanProps.Hidden;
                    _rowAxis._defaultAxisData.Flags |= AxisDataFlags.Hidden;
                }
                else
                {
                    _rowAxis._defaultAxisData.BooleanProperties &= (~AxisData.BooleanProps.Hidden);
                    _rowAxis._defaultAxisData.Flags &= (~AxisDataFlags.Hidden);
                }
            }
        }

        public int DefaultRowHeight
        {
            get
            {
                // Reads the row axis's default size. The setter is internal, so outside code can
                // only read it.
                return _rowAxis.DefaultSize;
            }
            internal set { _rowAxis.DefaultSize = value; }
        }

        public int DefaultColumnWidth
        {
            get
            {
                return _columnAxis.DefaultSize;
            }
            internal set { _columnAxis.DefaultSize = value; }
        }

        public bool IsOutlineAvailable(bool isRowOutline)
        {
            if (isRowOutline)
            {
                // An outline that exists but has no groups reports false.
                return _rowOutline != null && !_rowOutline.IsEmpty();
            }
            return _columnOutline != null && !_columnOutline.IsEmpty();
        }

        /// <summary>
        /// Returns 0 when the outline was never created.
        /// </summary>
        public int GetMaxOutlineLevel(bool isRowOutline)
        {
            if (isRowOutline)
            {
                if (_rowOutline != null)
                {
                    return _rowOutline._maxOutlineLevel;
                }
            }
            else if (_columnOutline != null)
            {
                return _columnOutline._maxOutlineLevel;
            }
            return 0;
        }

        public Outline RowOutline
        {
            get
            {
                // Created on first read. Its visibility storage comes from the virtual
                // CreateOutlineVisibilityStorage, which in the base class is the row layout
                // bitmap.
                return _rowOutline ?? (_rowOutline = new Outline(_rowAxis, CreateOutlineVisibilityStorage(true)));
            }
        }

        public Outline ColumnOutline
        {
            get
            {
                return _columnOutline ?? (_columnOutline = new Outline(_columnAxis, CreateOutlineVisibilityStorage(false)));
            }
        }

        public void SetRowHidden(int row, int row2, bool hidden, bool autoOptimize)
        {
            var axis = _rowAxis; var ws = _worksheet;
            // Hiding or showing every row at once flips the default row state instead of writing
            // each row. RegenerateHiddenBitmap then rebuilds the hidden bits from the new default.
            if (autoOptimize && (row == 0 && row2 == ws._rowCount - 1))
            {
                // ESP001196: default <=> all, reset axises is more performatic
                if (DefaultRowHidden == hidden)
                {
                    axis.SetHidden(row, row2, hidden, true);
                }
                else
                {
                    DefaultRowHidden = hidden;
                    axis.SetHidden(row, row2, hidden, false);
                    axis.RegenerateHiddenBitmap();
                }
            }
            else if (axis.SetHidden(row, row2, hidden, true) == false)
            {
                _worksheet.NotifyPaintingChange2CalcEngine(row, -1, row2, -1);
                _worksheet.InvalidateLayout(row, 0);
                return;
            }

            // Dirty marking must come before the worksheet notification, so listeners that read
            // visibility get rebuilt bits.
            axis.MarkLayoutHiddenBitmapDirty(row, row2);
            if (_rowOutline != null)
                _rowOutline.ChangeCollapsedState(row, row2, hidden);

            ws.InvalidateLayout(row, 0);
            ws.NotifyRowVisibilityChange(row, row2, true, false, true);
        }

        internal bool IsFiltering()
        {
            // True when the sheet filter or any table's filter is in filter mode.
            if (_autoFilter != null && _autoFilter.FilterMode) return true;
            var tables = _worksheet._listTables;
            if (tables != null)
            {
                for (int i = 0, count = tables.Count; i < count; i++)
                {
                    var autoFilter = tables[i]._autoFilter;
                    if (autoFilter != null && autoFilter.FilterMode) return true;
                }
            }
            return false;
        }

        public bool SetRowHidden(int row, bool hidden)
        {
            // Nothing is notified unless the axis reports a change. The return value passes that
            // report on to the caller.
            var isChanged = _rowAxis.SetHidden(row, hidden, true);
            if (isChanged)
            {
                _rowAxis.MarkLayoutHiddenBitmapDirty(row, row);
                if (_rowOutline != null)
                    _rowOutline.ChangeCollapsedState(row, row, hidden);
                _worksheet.InvalidateLayout(row, 0);
                _worksheet.NotifyRowVisibilityChange(row, row, true, false, true);
            }
            return isChanged;
        }

        public void SetColumnHidden(int column, int column2, bool hidden, bool autoOptimize)
        {
            var axis = _columnAxis; var ws = _worksheet;
            // Index -1 stands for the column default. Hiding or showing all columns flips it and
            // regenerates the hidden bits, instead of writing each column.
            if (autoOptimize && (column == 0 && column2 == ws._columnCount - 1))
            {
                // ESP001196: default <=> all, reset axises is more performatic
                if (axis.GetHidden(-1) == hidden)
                {
                    axis.SetHidden(0, column2, hidden, true);
                }
                else
                {
                    axis.SetHidden(-1, hidden, false);
                    axis.SetHidden(0, column2, hidden, false);
                    axis.RegenerateHiddenBitmap();
                }
            }
            else if (axis.SetHidden(column, column2, hidden, true) == false)
            {
                _worksheet.NotifyPaintingChange2CalcEngine(-1, column, -1, column2, true);
                _worksheet._drawing?.LayoutChanged(0, column, int.MaxValue, column2);
                _worksheet.InvalidateLayout(0, column);
                return;
            }

            axis.MarkLayoutHiddenBitmapDirty(column, column2);
            if (_columnOutline != null)
                _columnOutline.ChangeCollapsedState(column, column2, hidden);

            ws.InvalidateLayout(0, column);
            ws.NotifyColumnVisibilityChange(column, column2, true, true);
        }

        public bool SetColumnHidden(int column, bool hidden)
        {
            var isChanged = _columnAxis.SetHidden(column, hidden, true);

            if (isChanged)
            {
                // With unique storage, column dirty marking is skipped, as in
                // NotifyColumnVisibilityChanged.
                if (_isUniqueVisibilityStorage == false)
                {
                    _columnAxis.MarkLayoutHiddenBitmapDirty(column, column);
                }
                if (_columnOutline != null)
                    _columnOutline.ChangeCollapsedState(column, column, hidden);
                _worksheet.InvalidateLayout(0, column);
                _worksheet.NotifyColumnVisibilityChange(column, column, true, true);
            }
            return isChanged;
        }

        public void SetRowHeight(int row, int row2, int value, bool clearHidden)
        {
            bool resizeChanged, layoutChanged;
            // A height of 0 or less counts as hidden for the outline.
            resizeChanged = _rowAxis.SetSize(row, row2, value, true, clearHidden, out layoutChanged);
            OnRowAxisChanged(row, row2, value <= 0, layoutChanged, resizeChanged);
        }

        internal void OnRowAxisChanged(int row, int row2, bool hidden, bool visibilityChanged, bool rowHeightChanged)
        {
            // A visibility change takes priority and sends the full visibility path. A pure height
            // change only repaints, invalidates and passes 0 as the start row to the drawing
            // layout.
            if (visibilityChanged)
            {
                _rowAxis.MarkLayoutHiddenBitmapDirty(row, row2);
                if (_rowOutline != null)
                    _rowOutline.ChangeCollapsedState(row, row2, hidden);
                _worksheet.InvalidateLayout(row, 0);
                _worksheet.NotifyRowVisibilityChange(row, row2, true, false, true);
            }
            else if (rowHeightChanged)
            {
                _worksheet.NotifyPaintingChange2CalcEngine(row, -1, row2, -1);
                _worksheet.InvalidateLayout(row, 0);
                _worksheet._drawing?.LayoutChanged(0, 0, row2, int.MaxValue);
            }
        }

        public int SetRowHeight(int row, int value)
        {
            // A negative row sets the default row height, so the whole sheet and every drawing are
            // refreshed. Otherwise only that row is refreshed.
            var ret = _rowAxis.SetCustomSize(row, value);
            if (row < 0)
            {
                _worksheet.NotifyPaintingChange2CalcEngine(-1, -1, -1, -1);
                _worksheet.InvalidateLayout();
                _worksheet._drawing?.LayoutChanged(0, 0, int.MaxValue, int.MaxValue);
            }
            else
            {
                _worksheet.NotifyPaintingChange2CalcEngine(row, -1, row, -1);
                _worksheet.InvalidateLayout(row, 0);
                _worksheet._drawing?.LayoutChanged(row, 0, row, int.MaxValue);
            }
            return ret;
        }

        public MergePolicy GetRowMergePolicy(int row)
        {
            return _rowAxis.GetMergePolicy(row);
        }

        public void SetRowMergePolicy(int row, MergePolicy value)
        {
            _rowAxis.SetMergePolicy(row, value);
            // Merge-policy changes repaint the rows and notify the UI manager under the
            // MergedCells category.
            _worksheet.NotifyPaintingChange2CalcEngine(row, -1, row, -1, false);
            _worksheet.NotifyUIManager(row, -1, row, -1, ActionCategory.MergedCells, true);
        }

        public void SetRowMergePolicy(int row, int row2, MergePolicy value)
        {
            _rowAxis.SetMergePolicy(row, row2, value);
            _worksheet.NotifyPaintingChange2CalcEngine(row, -1, row2, -1, false);
            _worksheet.NotifyUIManager(row, -1, row2, -1, ActionCategory.MergedCells, true);
        }

        public MergePolicy GetColumnMergePolicy(int column)
        {
            return _columnAxis.GetMergePolicy(column);
        }

        public void SetColumnMergePolicy(int column, MergePolicy value)
        {
            // Column counterpart of SetRowMergePolicy: repaints the column and notifies the UI
            // manager under the MergedCells category.
            _columnAxis.SetMergePolicy(column, value);
            _worksheet.NotifyPaintingChange2CalcEngine(-1, column, -1, column, false);
            _worksheet.NotifyUIManager(-1, column, -1, column, ActionCategory.MergedCells, true);
        }

        public void SetColumnMergePolicy(int column, int column2, MergePolicy value)
        {
            _columnAxis.SetMergePolicy(column, column2, value);
            _worksheet.NotifyPaintingChange2CalcEngine(-1, column, -1, column2, false);
            _worksheet.NotifyUIManager(-1, column, -1, column2, ActionCategory.MergedCells, true);
        }

        public void SetColumnWidth(int column, int column2, int value, bool clearHidden)
        {
            bool resizeChanged, layoutChanged;
            // A negative width resets the columns to their default. ResetSize returns the
            // layout-change result and gives the resize result through its out parameter, the
            // reverse of SetSize.
            if (value >= 0)
            {
                resizeChanged = _columnAxis.SetSize(column, column2, value, true, clearHidden, out layoutChanged);
            }
            else
            {
                layoutChanged = _columnAxis.ResetSize(column, column2, true, clearHidden, out resizeChanged);
            }

            // A visibility change takes the full visibility path. A pure width change only
            // repaints and invalidates. A width of 0 or less counts as hidden for the outline.
            if (layoutChanged)
            {
                _columnAxis.MarkLayoutHiddenBitmapDirty(column, column2);
                if (_columnOutline != null)
                    _columnOutline.ChangeCollapsedState(column, column2, value <= 0);
                _worksheet.InvalidateLayout(0, column);
                _worksheet.NotifyColumnVisibilityChange(column, column2, true, true);
            }
            else if (resizeChanged)
            {
                _worksheet.NotifyPaintingChange2CalcEngine(-1, column, -1, column2);
                _worksheet.InvalidateLayout(0, column);
            }

            // Drawings are always told. Column -1 refreshes every drawing, and other values
            // refresh only the changed columns.
            if (column == -1)
                _worksheet._drawing?.LayoutChanged(0, 0, int.MaxValue, int.MaxValue);
            else
                _worksheet._drawing?.LayoutChanged(0, column, int.MaxValue, column2);

            // The UI manager gets a Layout notice only for a pure width change. Visibility changes
            // are already reported through NotifyColumnVisibilityChange.
            if (resizeChanged && !layoutChanged)
                _worksheet.NotifyUIManager(-1, column, -1, column2, ActionCategory.Layout, true);
        }

        public int SetColumnWidth(int column, int value)
        {
            // A negative column sets the default width and refreshes the whole sheet. Otherwise
            // only that column is refreshed.
            var ret = _columnAxis.SetCustomSize(column, value);
            if (column < 0)
            {
                _worksheet.NotifyPaintingChange2CalcEngine(-1, -1, -1, -1);
                _worksheet.InvalidateLayout();
                _worksheet._drawing?.LayoutChanged(0, 0, int.MaxValue, int.MaxValue);
            }
            else
            {
                _worksheet.NotifyPaintingChange2CalcEngine(-1, column, -1, column);
                _worksheet.InvalidateLayout(0, column);
                _worksheet._drawing?.LayoutChanged(0, column, int.MaxValue, column);
            }
            return ret;
        }

        public int GetRowHeight(int row)
        {
            return _rowAxis.GetSize(row);
        }

        public int GetColumnWidth(int column)
        {
            return _columnAxis.GetSize(column);
        }

        public bool GetRowResizable(int row)
        {
            return _rowAxis.GetResizable(row);
        }

        public bool GetColumnResizable(int column)
        {
            return _columnAxis.GetResizable(column);
        }

        public bool SetRowResizable(int row, bool value)
        {
            // Only the axis flag is changed. No repaint or layout notice is sent.
            return _rowAxis.SetResizable(row, value);
        }

        public void SetRowResizable(int row, int row2, bool value)
        {
            _rowAxis.SetResizable(row, row2, value);
        }

        public bool SetColumnResizable(int column, bool value)
        {
            return _columnAxis.SetResizable(column, value);
        }

        public void SetColumnResizable(int column, int column2, bool value)
        {
            _columnAxis.SetResizable(column, column2, value);
        }

        internal virtual void OnOutlineChanged(Outline outline, int startIndex, int endIndex, OutlineAction outlineAction, List<int> changedLevels = null, List<int> startChangeIndexs = null, List<int> endChangeIndexs = null, List<int> startExpandIndexes = null, List<int> endExpandIndexes = null)
        {
            // For every action other than ShowLevel, the outline is dropped once it has no groups,
            // the span is marked dirty, and listeners are told. ShowLevel only notifies.
            if (outlineAction != OutlineAction.ShowLevel)
            {
                if (outline == _rowOutline)
                {
                    if (outline._groups.IsEmpty())
                        _rowOutline = null;
                    _rowAxis.MarkLayoutHiddenBitmapDirty(startIndex, endIndex);
                    _worksheet.NotifyRowVisibilityChange(startIndex, endIndex, true, false, true);
                }
                else
                {
                    if (outline._groups.IsEmpty())
                        _columnOutline = null;
                    // With unique storage, column dirty marking is skipped, as in the other column
                    // paths.
                    if (_isUniqueVisibilityStorage == false)
                        _columnAxis.MarkLayoutHiddenBitmapDirty(startIndex, endIndex);
                    _worksheet.NotifyColumnVisibilityChange(startIndex, endIndex, true, true);
                }
            }
            else
            {
                if (outline == _rowOutline)
                {
                    _worksheet.NotifyRowVisibilityChange(startIndex, endIndex, true, false, true);
                }
                else
                {
                    _worksheet.NotifyColumnVisibilityChange(startIndex, endIndex, true, true);
                }
            }
        }

        internal void UpdateViewVerticalRange()
        {
            var bitmap = GetRowAxisVisibility();
            var maxVisibleRow = bitmap.LastDataIndex;

            var ws = _worksheet;
            var maxTotalRow = ws._rowCount - 1;

            var view = ws._view;
            var paneCount = GetVerticalPaneCount();
            // With frozen panes, pane 0 is left alone and only pane 1 is checked.
            for (var i = (view.FreezePanes ? 1 : 0); i < paneCount; i++)
            {
                var paneRow = GetPaneRow(i);
                // Only a pane whose top row is hidden is moved.
                if (bitmap.Get(paneRow))
                {
                    var intervalBitmap = GetRowAxisVisibilityAsIntervalBitmap(0, maxTotalRow, false);
                    if (paneRow >= maxTotalRow)
                    {
                        // At or past the last row, the top moves to the row before the last hidden
                        // block, floored at 0.
                        var startRow = intervalBitmap._startIndexes[intervalBitmap._elementCount - 1] - 1;
                        SetPaneRow(i, Math.Max(0, startRow));
                    }
                    else
                    {
                        // p is used as the block position and q as its end. When the hidden block
                        // from paneRow runs past the last row, nothing visible follows, so the top
                        // moves to just before that block. Example: last row 99, hidden 95..120,
                        // top 97 gives 94.
                        if (intervalBitmap.FindNextBlock(paneRow, out var p, out var q) == true && q > maxTotalRow)
                        {
                            var startRow = intervalBitmap._startIndexes[p] - 1;
                            SetPaneRow(i, Math.Max(0, startRow));
                        }

                    }
                }
            }
        }

        internal virtual bool BeforeOutlineChanged(int startIndex, int endIndex, bool isRow, OutlineAction action, int level = -1)
        {
            // Hook for derived managers. The base class never reports a change.
            return false;
        }

        protected internal virtual IndexBitmap CreateOutlineVisibilityStorage(bool isRow)
        {
            // The base class returns the axis layout bitmap, so outlines write into the same bits
            // the layout reads.
            return isRow ? _rowAxis._layoutHiddenBitmap : _columnAxis._layoutHiddenBitmap;
        }

        internal virtual IndexBitmap CreateAutoFilterVisibilityStorage(IAutoFilterOwner container)
        {
            // default
            return _rowAxis._layoutHiddenBitmap;
        }

        protected internal virtual IndexBitmap CreateAxisVisibilityStorage(bool isRow)
        {
            // The constructor compares this result with the row layout bitmap to set the unique
            // flag, so overriding it switches the manager to separate hidden storage.
            return isRow ? _rowAxis._layoutHiddenBitmap : _columnAxis._layoutHiddenBitmap;
        }

        public virtual void CopyEntireAxis(int fromRow, int fromColumn, LayoutManager targetLayoutManager, int toRow, int toColumn, int rowCount, int columnCount)
        {
            // Rows are copied only for whole-row requests, where fromColumn is -1. Columns are
            // copied only for whole-column requests, where fromRow is -1. fromRow -1 means every
            // row, so rowCount becomes the sheet's row count.
            if (fromColumn == -1 && rowCount > 0)
            {
                int curFromRow = fromRow;
                if (curFromRow == -1)
                {
                    curFromRow = 0;
                    rowCount = _worksheet.RowCount;
                }
                toRow = toRow == -1 ? 0 : toRow;

                var rowOutline = _rowOutline;
                if (rowOutline != null && rowOutline._groups._elementCount != 0)
                {
                    // When copying within the same manager, the source outline is its own target.
                    // Otherwise the target's outline is created if needed.
                    var targetRowOutline = ReferenceEquals(targetLayoutManager, this) ? rowOutline : targetLayoutManager.RowOutline;
                    IntervalArray<int>.Copy(rowOutline._groups, curFromRow, targetRowOutline._groups, toRow, rowCount);
                    targetRowOutline.UpdateMaxOutlineLevel();
                }
                // ESP023391: otherwise should clean the range, otherwise will cause error same as ESP021303, but at column axis
                else if (!ReferenceEquals(targetLayoutManager, this) && targetLayoutManager._rowOutline != null)
                    targetLayoutManager._rowOutline.Clear(toRow, toRow + rowCount - 1);

                if (_rowBreaks != null)
                {
                    _rowBreaks.Copy(curFromRow, targetLayoutManager.RowBreaks, toRow, rowCount);
                }
                // ESP023391: otherwise should clean the range, otherwise will cause error same as ESP021303, but at column axis
                else if (!ReferenceEquals(targetLayoutManager, this) && targetLayoutManager._rowBreaks != null)
                    targetLayoutManager._rowBreaks.Clear(toRow, rowCount);

                var targetAxis = targetLayoutManager._rowAxis;
                _rowAxis.Copy(curFromRow, targetAxis, toRow, rowCount);
                // The default axis data is copied only when one of the sheets is null, or when
                // both sheets have exactly rowCount rows, so a partial copy never changes the
                // target's defaults.
                if (_worksheet == null || targetLayoutManager._worksheet == null ||
                    (rowCount == _worksheet._rowCount && rowCount == targetLayoutManager._worksheet._rowCount))
                    targetAxis._defaultAxisData = _rowAxis._defaultAxisData;
                // The dirty span covers both the source and target positions, from the lower start
                // to the higher end. Example: copying 3 rows from 10 to 2 marks 2..12.
                if (curFromRow <= toRow)
                    targetAxis.MarkLayoutHiddenBitmapDirty(curFromRow, toRow + rowCount - 1);
                else
                    targetAxis.MarkLayoutHiddenBitmapDirty(toRow, curFromRow + rowCount - 1);
            }

            if (fromRow == -1 && columnCount > 0)
            {
                int curFromColumn = fromColumn;
                if (curFromColumn == -1)
                {
                    curFromColumn = 0;
                    columnCount = _worksheet.ColumnCount;
                }
                toColumn = toColumn == -1 ? 0 : toColumn;

                var columnOutline = _columnOutline;
                if (columnOutline != null && columnOutline._groups._elementCount != 0)
                {
                    var targetColumnOutline = ReferenceEquals(this, targetLayoutManager) ? columnOutline
                        : targetLayoutManager.ColumnOutline;
                    IntervalArray<int>.Copy(columnOutline._groups, curFromColumn, targetColumnOutline._groups, toColumn, columnCount);
                    targetColumnOutline.UpdateMaxOutlineLevel();
                }
                // ESP023391: otherwise should clean the range, otherwise will cause error same as ESP021303, but at column axis
                else if (!ReferenceEquals(targetLayoutManager, this) && targetLayoutManager._columnOutline != null)
                    targetLayoutManager._columnOutline.Clear(toColumn, toColumn + columnCount - 1);

                var targetAxis = targetLayoutManager._columnAxis;
                _columnAxis.Copy(curFromColumn, targetAxis, toColumn, columnCount);
                // Same whole-axis rule as the rows: the default column data is copied only when
                // every column of both sheets is covered.
                if (_worksheet == null || targetLayoutManager._worksheet == null ||
                    (columnCount == _worksheet._columnCount && columnCount == targetLayoutManager._worksheet._columnCount))
                    targetAxis._defaultAxisData = _columnAxis._defaultAxisData;

                if (_columnBreaks != null)
                {
                    _columnBreaks.Copy(curFromColumn, targetLayoutManager.ColumnBreaks, toColumn, columnCount);
                }
                // ESP023391: otherwise should clean the range, otherwise will cause error same as ESP021303, but at column axis
                else if (!ReferenceEquals(targetLayoutManager, this) && targetLayoutManager._columnBreaks != null)
                    targetLayoutManager._columnBreaks.Clear(toColumn, columnCount);

                // ESP026179: 注意这里的差别，非UniqueVisibilityStorage时候需要维护同步_columnAxis的HiddenBitmap
                if (!targetLayoutManager._isUniqueVisibilityStorage)
                    targetAxis.MarkLayoutHiddenBitmapDirty(toColumn, toColumn + columnCount - 1);
            }
        }

        internal void CopyPinned(int fromRow, int fromColumn, LayoutManager targetLayoutManager, int toRow, int toColumn, int rowCount, int columnCount, Worksheet.CopyType copyType)
        {
            // Pins are copied only for the Undoing and SaveStateMoving copy types. Other copy
            // types leave pins unchanged.
            if (copyType == Worksheet.CopyType.Undoing || copyType == Worksheet.CopyType.SaveStateMoving)
            {
                if ((fromColumn == -1) && rowCount > 0)
                {
                    var curFromRow = fromRow;
                    if (curFromRow == -1)
                    {
                        curFromRow = 0;
                        rowCount = _worksheet.RowCount;
                    }
                    toRow = toRow == -1 ? 0 : toRow;
                    var rows = new List<int>();
                    // The pinned indexes are copied into a new list before ClearPinned runs on the
                    // target, which may be this same axis.
                    rows.AddRange(_rowAxis.GetInternalPinnedList());
                    var targetAxis = targetLayoutManager._rowAxis;
                    targetAxis.ClearPinned(toRow, rowCount, true);
                    foreach (var row in rows)
                    {
                        // Only pins whose index falls inside the source range are set again,
                        // moved by the offset from the source range to the target range.
                        if (row >= curFromRow && row < curFromRow + rowCount)
                        {
                            targetAxis.SetPinned(row - curFromRow + toRow, true);
                        }
                    }
                }
                if (fromRow == -1 && columnCount > 0)
                {
                    var curFromColumn = fromColumn;
                    if (curFromColumn == -1)
                    {
                        curFromColumn = 0;
                        columnCount = _worksheet.ColumnCount;
                    }
                    toColumn = (toColumn == -1) ? 0 : toColumn;
                    List<int> columns = new List<int>();
                    // Columns follow the same rule: a snapshot first, then clearing, then
                    // re-pinning the shifted indexes that fall in the source span. Example: source
                    // 10..14 with pins 11 and 13, copied to 20, pins 21 and 23.
                    columns.AddRange(_columnAxis.GetInternalPinnedList());
                    var targetAxis = targetLayoutManager._columnAxis;
                    targetAxis.ClearPinned(toColumn, columnCount, true);
                    foreach (var column in columns)
                    {
                        if (column >= curFromColumn && column < curFromColumn + columnCount)
                        {
                            targetAxis.SetPinned(column - curFromColumn + toColumn, true);
                        }
                    }
                }
            }
        }

        internal void UpdateOutlineCollapsedState(Outline outline, IntervalBitmap hiddenBitmap, int index, int index2)
        {
            // Walks the hidden blocks between index and index2. Hidden runs are marked collapsed
            // and the visible gaps expanded. With no hidden bits, the whole span is expanded.
            if (hiddenBitmap.IsEmpty())
            {
                if (outline != null)
                    outline.ChangeCollapsedState(index, index2, false);
                return;
            }
            int[] startIndices = hiddenBitmap._startIndexes;
            int[] endIndices = hiddenBitmap._endIndexes;

            int quickAccessKey = hiddenBitmap.GetQuickAccessKey(index);
            if (quickAccessKey < 0)
                quickAccessKey = ~quickAccessKey;

            int elementCount = hiddenBitmap._elementCount;
            // index lies after every hidden block, so the whole span is visible.
            if (quickAccessKey > elementCount - 1)
            {
                if (outline != null)
                    outline.ChangeCollapsedState(index, index2, false);
            }
            else
            {
                if (index < startIndices[quickAccessKey])
                {
                    if (outline != null)
                        outline.ChangeCollapsedState(index, startIndices[quickAccessKey] - 1, false);
                }
                // Example with hidden [3..4] and [8..12], span 0..10: 0..2 expanded, 3..4
                // collapsed, 5..7 expanded, 8..10 collapsed. When index falls inside a hidden
                // block, the collapsed range starts at that block's start, before index.
                int num = quickAccessKey;
                while (num < elementCount && startIndices[num] <= index2)
                {
                    if (num > quickAccessKey)
                    {
                        if (outline != null)
                            outline.ChangeCollapsedState(endIndices[num - 1] + 1, startIndices[num] - 1, false);
                    }
                    if (outline != null)
                        outline.ChangeCollapsedState(startIndices[num], Math.Min(index2, endIndices[num]), true);
                    num++;
                }
                // Indexes after the last block up to index2 are marked expanded here.
                if (num > 0 && index2 > endIndices[num - 1])
                {
                    if (outline != null)
                        outline.ChangeCollapsedState(endIndices[num - 1] + 1, index2, false);
                }
            }
        }

        internal void MoveEntireAxis(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            int index, index2;
            if ((fromColumn == -1) && (rowCount > 0))
            {
                // The affected span runs from the lower start to the higher end of the source and
                // target. Example: moving 3 rows from 10 to 2 covers 2..12.
                var curFromRow = (fromRow == -1) ? 0 : fromRow;
                if (curFromRow <= toRow)
                {
                    index = curFromRow;
                    index2 = toRow + rowCount - 1;
                }
                else
                {
                    index = toRow;
                    index2 = curFromRow + rowCount - 1;
                }

                if(_rowOutline != null)
                {
                    // The span is widened to whole outline groups before the move, so the
                    // collapsed state is recomputed for every group that is touched.
                    _rowOutline.GetActualRangeOfGroup(index, index2, out index, out index2);
                    IntervalArray<int>.Move(_rowOutline._groups, curFromRow, _rowOutline._groups, toRow, rowCount);
                    _rowOutline.UpdateMaxOutlineLevel();
                }
                
                if (_rowBreaks != null)
                    _rowBreaks.Move(curFromRow, toRow, rowCount);
                _rowAxis.Move(curFromRow, toRow, rowCount);
                // Must come before the visibility query below, so that query rebuilds the bits
                // from the moved axis data.
                if (curFromRow <= toRow)
                    _rowAxis.MarkLayoutHiddenBitmapDirty(curFromRow, toRow + rowCount - 1);
                else
                    _rowAxis.MarkLayoutHiddenBitmapDirty(toRow, curFromRow + rowCount - 1);
                if (_rowOutline != null)
                {
                    // The collapsed state is taken from the rebuilt hidden bits over the widened
                    // span.
                    var hiddenBitmap = GetRowAxisVisibilityAsIntervalBitmap(index, index2, false);
                    UpdateOutlineCollapsedState(_rowOutline, hiddenBitmap, index, index2);
                }
            }

            if (fromRow == -1 && columnCount > 0)
            {
                var curFromColumn = (fromColumn == -1) ? 0 : fromColumn;
                if (curFromColumn <= toColumn)
                {
                    index = curFromColumn;
                    index2 = toColumn + columnCount - 1;
                }
                else
                {
                    index = toColumn;
                    index2 = curFromColumn + columnCount - 1;
                }

                if (_columnOutline != null)
                {
                    _columnOutline.GetActualRangeOfGroup(index, index2, out index, out index2);
                    IntervalArray<int>.Move(_columnOutline._groups, curFromColumn, _columnOutline._groups, toColumn, columnCount);
                    _columnOutline.UpdateMaxOutlineLevel();
                }
                if (_columnBreaks != null)
                    _columnBreaks.Move(curFromColumn, toColumn, columnCount);
                _columnAxis.Move(curFromColumn, toColumn, columnCount);
                if (curFromColumn <= toColumn)
                    _columnAxis.MarkLayoutHiddenBitmapDirty(curFromColumn, toColumn + columnCount - 1);
                else
                    _columnAxis.MarkLayoutHiddenBitmapDirty(toColumn, curFromColumn + columnCount - 1);
                if (_columnOutline != null)
                {
                    var hiddenBitmap = GetColumnAxisVisibilityAsIntervalBitmap(index, index2);
                    UpdateOutlineCollapsedState(_columnOutline, hiddenBitmap, index, index2);
                }
            }
        }

        internal void SwapEntireAxis(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            if (fromColumn == -1 && rowCount > 0)
            {
                // Unlike Move and Copy, fromRow is used as given here; -1 is not turned into 0.
                if (_rowOutline != null)
                    IntervalArray<int>.Swap(_rowOutline._groups, fromRow, _rowOutline._groups, toRow, rowCount);
                if (_rowBreaks != null)
                    _rowBreaks.Swap(fromRow, toRow, rowCount);
                _rowAxis.Swap(fromRow, toRow, rowCount);

                // Marks from the lower start to the higher end, covering both swapped blocks.
                if (fromRow <= toRow)
                    _rowAxis.MarkLayoutHiddenBitmapDirty(fromRow, toRow + rowCount - 1);
                else
                    _rowAxis.MarkLayoutHiddenBitmapDirty(toRow, fromRow + rowCount - 1);
            }

            if (fromRow == -1 && columnCount > 0)
            {
                if (_columnOutline != null)
                    IntervalArray<int>.Swap(_columnOutline._groups, fromColumn, _columnOutline._groups, toColumn, columnCount);
                if (_columnBreaks != null)
                    _columnBreaks.Swap(fromColumn, toColumn, columnCount);
                _columnAxis.Swap(fromColumn, toColumn, columnCount);

                // Columns are marked regardless of the unique flag here.
                if (fromColumn <= toColumn)
                    _columnAxis.MarkLayoutHiddenBitmapDirty(fromColumn, toColumn + columnCount - 1);
                else
                    _columnAxis.MarkLayoutHiddenBitmapDirty(toColumn, fromColumn + columnCount - 1);
            }
        }

        internal void Dispose()
        {
            if (_autoFilter != null)
                _autoFilter.Dispose();
        }

        internal int GetVisibleRowCount(int row, int row2)
        {
            var rowHiddenBitmap = GetRowAxisVisibility();
            // The hidden bits are subtracted from the span length. Example: rows 5..14 with 3
            // hidden gives 7.
            return row2 - row + 1 - rowHiddenBitmap.GetItemCount(row, row2);
        }

        internal int GetVisibleColumnCount(int column, int column2)
        {
            var columnHiddenBitmap = GetColumnAxisVisibility();
            return column2 - column + 1 - columnHiddenBitmap.GetItemCount(column, column2);
        }

        private void UpdateLayoutHiddenBitmap(bool isRow, IndexBitmap backingBitmap, bool ignoreSheetFilter)
        {
            WorksheetAxisStorage axis;
            List<LayoutExecutor> layoutExecutors;
            if (isRow)
            {
                axis = _rowAxis;
                layoutExecutors = BuiltInRowExecutors;
            }
            else
            {
                axis = _columnAxis;
                layoutExecutors = BuiltInColumnExecutors;
            }
            
            // Writing into the axis's own layout bitmap clears and rebuilds only the dirty span.
            // Any other bitmap is treated as new and filled from 0 to _worksheet._rowCount - 1.
            var init = backingBitmap == axis._layoutHiddenBitmap;
            var worksheet = _worksheet;
            int start, end;
            if (init)
            {
                start = axis._startIndexChanged;
                end = axis._endIndexChanged;
                backingBitmap.Clear(start, end);
            }
            else
            {
                start = 0;
                end = worksheet._rowCount - 1;
            }

            // Executors run in list order, and the first one that returns true ends the rebuild.
            // With ignoreSheetFilter set, auto-filter executors are skipped.
            for (int i = 0, count = layoutExecutors.Count; i < count; i++)
            {
                var layoutExecutor = layoutExecutors[i];
                if (ignoreSheetFilter && layoutExecutor is AutoFilterLayoutExecutor)
                    continue;
                if (layoutExecutor.Process(worksheet, start, end, backingBitmap, isRow))
                    break;
            }

            if (init)
            {
                var intervalBitmap = axis._layoutHiddenIntervalBitmap;
                // The interval cache gets the span widened to whole 64-index words, as in the
                // getters. MarkCacheHiddenReady then clears the dirty state.
                if (intervalBitmap != null) backingBitmap.CopyTo(intervalBitmap, (start >> 6) << 6, ((end >> 6) << 6) | 63);
                axis.MarkCacheHiddenReady();
            }
        }

        /// <summary>
        /// 是否存在合并单元格
        /// </summary>
        /// <returns></returns>
        public bool IsMergedCellAvailable()
        {
            var mergedCells = _mergedCells;
            // False when the storage was never created or holds no merges.
            return mergedCells != null && !_mergedCells.IsEmpty();
        }

        /// <summary>
        /// 是否存在合并单元格
        /// </summary>
        /// <returns></returns>
        public bool IsMergedCellAvailable(int row, int column, int row2, int column2)
        {
            var mergedCells = _mergedCells;
            // False without storage. Otherwise the storage is asked whether any merge lies within
            // the range.
            return mergedCells != null && _mergedCells.ContainsMergedCell(row, column, row2, column2);
        }

        public bool FindMergedCell(int row, int column, out Reference mergedCell)
        {
            var mergedCells = _mergedCells;
            if (mergedCells != null)
            {
                return _mergedCells.Find(row, column, out mergedCell);
            }
            else
            {
                // Without storage, the out value is Reference.Empty and the result is false.
                mergedCell = Reference.Empty;
                return false;
            }
        }

        public Reference FindOverlapMergedCell(int row, int column, int row2, int column2)
        {
            var mergedCells = _mergedCells;
            if (mergedCells == null || mergedCells.IsEmpty())
                return Reference.Empty;
            // A negative row stands for whole columns, so it is widened to every row. A negative
            // column likewise widens to every column.
            if (row < 0)
            {
                row = 0;
                row2 = _worksheet._rowCount - 1;
            }
            if (column < 0)
            {
                column = 0;
                column2 = _worksheet._columnCount - 1;
            }
            return mergedCells.FindOverlap(row, column, row2, column2);
        }

        public bool FindMergedCell(int row, int column, int row2, int column2, out Reference unionedMergedCell)
        {
            var mergedCells = _mergedCells;
            if (mergedCells == null || mergedCells.IsEmpty())
            {
                unionedMergedCell = Reference.Empty;
                return false;
            }
            return mergedCells.Find(row, column, row2, column2, out unionedMergedCell);
        }

        public bool FindMergedCell(int row, int column, int row2, int column2, ref Reference[] mergedCells)
        {
            var mergedCellStorage = _mergedCells;
            if (mergedCellStorage == null || mergedCellStorage.IsEmpty())
            {
                // The caller's array is replaced with the shared empty instance, not cleared.
                mergedCells = EmptyArray<Reference>.Instance;
                return false;
            }

            return mergedCellStorage.Find(row, column, row2, column2, ref mergedCells);
        }

        public IEnumerable<Reference> FindMergedCell(int row, int column, int row2, int column2)
        {
            var mergedCellStorage = _mergedCells;
            if (mergedCellStorage == null || mergedCellStorage.IsEmpty())
                return EmptyArray<Reference>.Instance;
            return mergedCellStorage.Find(row, column, row2, column2);
        }

        public bool IsIntersectedButNotOverlapMergedCell(int row, int column, int row2, int column2)
        {
            // Returns true at the first merged cell found in the range for which IsOverlapped over
            // the range is false. It returns false when none are found or all report true.
            foreach (var mergedCell in FindMergedCell(row, column, row2, column2))
            {
                if (mergedCell.IsOverlapped(row, column, row2, column2) == false)
                    return true;
            }
            return false;
        }

        public bool IsPinnedRow(int row)
        {
            return _rowAxis.IsPinnedSet(row);
        }

        public bool IsPinnedColumn(int column)
        {
            return _columnAxis.IsPinnedSet(column);
        }

        public bool CanAutoFitRow(int row, bool includeCustomSize)
        {
            return CanAutoFit(_rowAxis, row, includeCustomSize);
        }

        internal bool CanAutoFit(WorksheetAxisStorage axis, int index, bool includeCustomSize)
        {
            // Custom-sized indexes are excluded unless includeCustomSize is set, and non-resizable
            // ones are always excluded.
            if (includeCustomSize == false && axis.HasCustomSize(index))
                return false;

            if (!axis.GetResizable(index))
                return false;

            return true;
        }

        internal bool CanAutoFitColumn(int column, bool includeCustomSize)
        {
            return CanAutoFit(_columnAxis, column, includeCustomSize);
        }

        public int SetAutoRowHeight(int row, int autoHeight)
        {
            // An auto height of 0 or less counts as hidden for the outline. A negative row
            // refreshes the whole sheet.
            var ret = _rowAxis.SetAutoSize(row, autoHeight);
            if (_rowOutline != null)
                _rowOutline.ChangeCollapsedState(row, row, autoHeight <= 0);
            if (row < 0)
            {
                _worksheet.NotifyPaintingChange2CalcEngine(-1, -1, -1, -1);
                _worksheet.InvalidateLayout();
                _worksheet._drawing?.LayoutChanged(0, 0, int.MaxValue, int.MaxValue);
            }
            else
            {
                _worksheet.NotifyPaintingChange2CalcEngine(row, -1, row, -1);
                _worksheet.InvalidateLayout(row, 0);
                _worksheet._drawing?.LayoutChanged(row, 0, row, int.MaxValue);
            }

            return ret;
        }

        public void ClearRows(int row, int count, bool clearOutline = true)
        {
            ClearRowsInternal(row, count, false, clearOutline);
        }

        internal void ClearRowsInternal(int row, int count, bool isUi = false, bool clearOutline = true)
        {
            // A UI request on a sub-sheet is ignored.
            if (isUi && _worksheet.Type == _WorksheetType.SubWorksheet)
                return;
            // A negative row clears every row and also resets the default row data.
            if (row < 0)
            {
                _rowAxis._defaultAxisData = default;
                row = 0; count = _worksheet._rowCount;
            }
            _rowAxis.Clear(row, count);
            var row2 = row + count - 1;
            // Rows are marked dirty and the worksheet is notified of the visibility change before
            // breaks and outline are reset.
            _rowAxis.MarkLayoutHiddenBitmapDirty(row, row2);
            _worksheet.NotifyRowVisibilityChange(row, row2, true, false, true);
            if (_rowBreaks != null)
                _rowBreaks.Reset(row, row2);
            // With clearOutline the groups are removed. Otherwise they stay, and only their
            // collapsed state is reset to expanded.
            if (clearOutline)
            {
                if (_rowOutline != null)
                    _rowOutline.Clear(row, row2);
            }
            else if (_rowOutline != null)
                _rowOutline.ChangeCollapsedState(row, row2, false);
        }

        public void ClearColumns(int column, int count, bool clearOutline = true)
        {
            ClearColumnsInternal(column, count, false, clearOutline);
        }

        internal void ClearColumnsInternal(int column, int count, bool isUi = false, bool clearOutline = true)
        {
            if (isUi && _worksheet.Type == _WorksheetType.SubWorksheet)
                return;
            // A negative column clears every column and resets the default column data. Unlike the
            // row version, no visibility notification is sent.
            if (column < 0)
            {
                _columnAxis._defaultAxisData = default;
                column = 0; count = _worksheet._columnCount;
            }
            _columnAxis.Clear(column, count);
            var column2 = column + count - 1;
            _columnAxis.MarkLayoutHiddenBitmapDirty(column, column2);
            if (_columnBreaks != null)
                _columnBreaks.Reset(column, column2);
            if (clearOutline)
            {
                if (_columnOutline != null)
                    _columnOutline.Clear(column, column2);
            }
            else if (_columnOutline != null)
                _columnOutline.ChangeCollapsedState(column, column2, false);
        }

        public void ResetAxisProperty(int index, AxisProperty axisProperty)
        {
            switch (axisProperty)
            {
                case AxisProperty.ColumnHidden:
                    // The column is marked dirty directly. NotifyColumnVisibilityChanged marks it
                    // again only when storage is not unique.
                    _columnAxis.ResetHidden(index);
                    _columnAxis.MarkLayoutHiddenBitmapDirty(index, index);
                    NotifyColumnVisibilityChanged(index, index);
                    break;

                case AxisProperty.ColumnResizable:
                    _columnAxis.ResetResizable(index);
                    break;

                // Size, resizable and merge-policy resets send no repaint or layout notice.
                case AxisProperty.ColumnWidth:
                    _columnAxis.ResetSize(index);
                    break;

                case AxisProperty.RowHeight:
                    _rowAxis.ResetSize(index);
                    break;

                case AxisProperty.RowHidden:
                    // The row is marked dirty here and again inside NotifyRowVisibilityChanged,
                    // which also notifies the worksheet and the UI.
                    _rowAxis.ResetHidden(index);
                    _rowAxis.MarkLayoutHiddenBitmapDirty(index, index);
                    NotifyRowVisibilityChanged(index, index, true, true);
                    break;

                case AxisProperty.RowResizable:
                    _rowAxis.ResetResizable(index);
                    break;

                case AxisProperty.ColumnMergePolicy:
                    _columnAxis.ResetMergePolicy(index);
                    break;

                case AxisProperty.RowMergePolicy:
                    _rowAxis.ResetMergePolicy(index);
                    break;
            }
        }

        public double GetTotalVisibleSize(bool isRow)
        {
            // Sums sizes over every index from 0 to the last row or column. Stored blocks add
            // their own size when the size flag is set, otherwise the default size, and their
            // hidden property is not consulted. Indexes with no stored data add a, which is 0 when
            // the default is hidden.
            var maxIndex = (isRow ? _worksheet._rowCount : _worksheet._columnCount) - 1;
            var axis = isRow ? _rowAxis : _columnAxis;
            var intervalArray = axis.GetInternalAxisDataArray();
            var startIndices = intervalArray._startIndexes;
            var endIndices = intervalArray._endIndexes;
            var values = intervalArray._values;
            var valueCount = intervalArray._elementCount;

            int a;
            double total = 0d;

            var defaultAxisData = axis._defaultAxisData;
            var defaultSize = (defaultAxisData.Flags & AxisDataFlags.Size) != 0 ? defaultAxisData.Size : axis.AutoSize;
            if ((defaultAxisData.Flags & AxisDataFlags.Hidden) != 0 && (defaultAxisData.BooleanProperties & AxisData.BooleanProps.Hidden) != 0)
                a = 0;
            else a = defaultSize;

            // With no stored data, every index has the default size, or 0 when the default is
            // hidden.
            if (valueCount == 0)
            {
                if (0 <= maxIndex)
                    total = (maxIndex + 1) * a;
                return total;
            }
            // These keys are the blocks containing, or coming after, index 0 and the last index.
            var frontViewIndex = intervalArray.GetQuickAccessKey(0);
            if (frontViewIndex < 0)
                frontViewIndex = ~frontViewIndex;

            var rearViewIndex = intervalArray.GetQuickAccessKey(maxIndex);
            if (rearViewIndex < 0)
                rearViewIndex = ~rearViewIndex;

            if (frontViewIndex == rearViewIndex)
            {
                if (0 < startIndices[frontViewIndex])
                    total += startIndices[frontViewIndex] * a;

                var t = values[frontViewIndex];
                total += (Math.Min(maxIndex, endIndices[frontViewIndex]) - startIndices[frontViewIndex] + 1) * (((t.Flags & AxisDataFlags.Size) != 0) ? t.Size : defaultSize);
                return total;
            }

            if (frontViewIndex > rearViewIndex)
                return total;

            if (0 < startIndices[frontViewIndex])
                total += startIndices[frontViewIndex] * a;

            var c = -1;
            int d = -1;
            AxisData b = default;

            // Neighbouring blocks that touch and match under __NearlyEqual are merged into one run
            // before being added. Example: blocks [2..3] at 30 and [6..6] at 40, last index 9 and
            // default 20 give 40 + 60 + 40 + 40 + 60 = 240.
            for (int i = frontViewIndex; i < rearViewIndex; i++)
            {
                if (c == -1)
                {
                    b = values[i];
                    c = startIndices[i];
                    d = Math.Min(maxIndex, endIndices[i]);
                }
                else if ((startIndices[i] == (d + 1)) && __NearlyEqual(b, values[i], (AxisDataFlags)32764, (AxisData.BooleanProps)(-15)))
                {
                    d = Math.Min(maxIndex, endIndices[i]);
                }
                else
                {
                    total += (d - c + 1) * (((b.Flags & AxisDataFlags.Size) != 0) ? b.Size : defaultSize);
                    if (startIndices[i] != d + 1)
                    {
                        // The gap is counted as the startIndices[i] - d - 1 empty indexes
                        // between the two runs.
                        total += (startIndices[i] - d - 1) * a;
                    }

                    b = values[i];
                    c = startIndices[i];
                    d = Math.Min(maxIndex, endIndices[i]);
                }
            }

            if (c != -1)
                total += (d - c + 1) * (((b.Flags & AxisDataFlags.Size) != 0) ? b.Size : defaultSize);

            // When the last index lies past every block, the closing default-sized tail runs from
            // the end of the last block to maxIndex.
            if (rearViewIndex > 0)
            {
                if (rearViewIndex <= valueCount - 1 && startIndices[rearViewIndex] <= maxIndex)
                {
                    var num6 = endIndices[rearViewIndex - 1] + 1;

                    if (num6 < startIndices[rearViewIndex])
                        total += (startIndices[rearViewIndex] - num6) * a;

                    b = values[rearViewIndex];
                    c = startIndices[rearViewIndex];
                    d = Math.Min(maxIndex, endIndices[rearViewIndex]);

                    total += (d - c + 1) * (((b.Flags & AxisDataFlags.Size) != 0) ? b.Size : defaultSize);

                    if (endIndices[rearViewIndex] < maxIndex)
                        total += (maxIndex - endIndices[rearViewIndex - 1]) * a;
                }
                else if (endIndices[rearViewIndex - 1] < maxIndex)
                {
                    total += (maxIndex - endIndices[rearViewIndex - 1]) * a;
                }
            }

            return total;
        }

        public void GenerateUILayout(int startIndex, int endIndex, bool isRow, Action<int, int, int, bool, MergePolicy> callback)
        {
            // Reports the span startIndex..endIndex to the callback as runs of (start, end, size,
            // resizable, merge policy). A hidden run reports size 0. Resizable defaults to true
            // when no flag is set.
            var axis = isRow ? _rowAxis : _columnAxis;
            var intervalArray = axis.GetInternalAxisDataArray();
            var startIndices = intervalArray._startIndexes;
            var endIndices = intervalArray._endIndexes;
            var values = intervalArray._values;
            var valueCount = intervalArray._elementCount;

            var defaultAxisData = axis._defaultAxisData;
            var defaultSize = (defaultAxisData.Flags & AxisDataFlags.Size) != 0 ? defaultAxisData.Size : axis.AutoSize;
            int defaultAxis;
            if ((defaultAxisData.Flags & AxisDataFlags.Hidden) != 0 && (defaultAxisData.BooleanProperties & AxisData.BooleanProps.Hidden) != 0)
                defaultAxis = 0;
            else
                defaultAxis = defaultSize;

            bool defaultIsResizable;
            if ((defaultAxisData.Flags & AxisDataFlags.Resizable) != 0)
                defaultIsResizable = ((defaultAxisData.BooleanProperties & AxisData.BooleanProps.Resizable) != 0);
            else
                defaultIsResizable = true;

            var defaultMergePolicy = defaultAxisData.MergePolicy;

            // With no stored data, a single default run covers the whole span, and nothing is
            // reported for an empty span.
            if (valueCount == 0)
            {
                if (startIndex <= endIndex)
                    callback(startIndex, endIndex, defaultAxis, defaultIsResizable, defaultMergePolicy);
                return;
            }
            var frontViewIndex = intervalArray.GetQuickAccessKey(startIndex);
            if (frontViewIndex < 0)
                frontViewIndex = ~frontViewIndex;

            var rearViewIndex = intervalArray.GetQuickAccessKey(endIndex);
            if (rearViewIndex < 0)
                rearViewIndex = ~rearViewIndex;

            if (frontViewIndex == rearViewIndex)
            {
                if (startIndex < startIndices[frontViewIndex])
                    callback(startIndex, startIndices[frontViewIndex] - 1, defaultAxis, defaultIsResizable, defaultMergePolicy);

                var t = values[frontViewIndex];
                callback(startIndices[frontViewIndex], Math.Min(endIndex, endIndices[frontViewIndex]),
                    ((t.BooleanProperties & AxisData.BooleanProps.Hidden) != 0) ? 0 : (((t.Flags & AxisDataFlags.Size) != 0) ? t.Size : defaultSize),
                    (t.Flags & AxisDataFlags.Resizable) != 0 ? (t.BooleanProperties & AxisData.BooleanProps.Resizable) != 0 : defaultIsResizable,
                    (t.Flags & AxisDataFlags.MergePolicy) != 0 ? t.MergePolicy : defaultMergePolicy);
                return;
            }

            if (frontViewIndex > rearViewIndex)
                return;

            // A default run comes first when the span begins before the first stored block.
            if (startIndex < startIndices[frontViewIndex])
                callback(startIndex, startIndices[frontViewIndex] - 1, defaultAxis, defaultIsResizable, defaultMergePolicy);

            var c = -1;
            int d = -1;
            AxisData b = default;

            // Same run merging as GetTotalVisibleSize. Example: span 0..9 with blocks [2..3] at 30
            // and [6..6] at 40 gives (0,1,20), (2,3,30), (4,5,20), (6,6,40), (7,9,20).
            for (int i = frontViewIndex; i < rearViewIndex; i++)
            {
                if (c == -1)
                {
                    b = values[i];
                    c = startIndices[i];
                    d = Math.Min(endIndex, endIndices[i]);
                }
                else if ((startIndices[i] == (d + 1)) && __NearlyEqual(b, values[i], (AxisDataFlags)32764, (AxisData.BooleanProps)(-15)))
                {
                    d = Math.Min(endIndex, endIndices[i]);
                }
                else
                {
                    callback(c, d,
                        ((b.BooleanProperties & AxisData.BooleanProps.Hidden) != 0) ? 0 : (((b.Flags & AxisDataFlags.Size) != 0) ? b.Size : defaultSize),
                        ((b.Flags & AxisDataFlags.Resizable) != 0) ? ((b.BooleanProperties & AxisData.BooleanProps.Resizable) != 0) : defaultIsResizable,
                        ((b.Flags & AxisDataFlags.MergePolicy) != 0) ? b.MergePolicy : defaultMergePolicy);
                    // A gap between two stored runs is reported as a default run.
                    if (startIndices[i] != (d + 1))
                    {
                        callback(d + 1, startIndices[i] - 1, defaultAxis, defaultIsResizable, defaultMergePolicy);
                    }

                    b = values[i];
                    c = startIndices[i];
                    d = Math.Min(endIndex, endIndices[i]);
                }
            }

            if (c != -1)
                callback(c, d,
                    ((b.BooleanProperties & AxisData.BooleanProps.Hidden) != 0) ? 0 : (((b.Flags & AxisDataFlags.Size) != 0) ? b.Size : defaultSize),
                    ((b.Flags & AxisDataFlags.Resizable) != 0) ? ((b.BooleanProperties & AxisData.BooleanProps.Resizable) != 0) : defaultIsResizable,
                    ((b.Flags & AxisDataFlags.MergePolicy) != 0) ? b.MergePolicy : defaultMergePolicy);

            // When the span ends past the last block, the tail from that block's end to endIndex
            // is reported as default.
            if (rearViewIndex > 0)
            {
                if (rearViewIndex <= valueCount - 1 && startIndices[rearViewIndex] <= endIndex)
                {
                    var num6 = endIndices[rearViewIndex - 1] + 1;
                    if (num6 < startIndices[rearViewIndex])
                        callback(num6, startIndices[rearViewIndex] - 1, defaultAxis, defaultIsResizable, defaultMergePolicy);

                    b = values[rearViewIndex];
                    c = startIndices[rearViewIndex];
                    d = Math.Min(endIndex, endIndices[rearViewIndex]);

                    callback(c, d,
                    ((b.BooleanProperties & AxisData.BooleanProps.Hidden) != 0) ? 0 : (((b.Flags & AxisDataFlags.Size) != 0) ? b.Size : defaultSize),
                    ((b.Flags & AxisDataFlags.Resizable) != 0) ? ((b.BooleanProperties & AxisData.BooleanProps.Resizable) != 0) : defaultIsResizable,
                    ((b.Flags & AxisDataFlags.MergePolicy) != 0) ? b.MergePolicy : defaultMergePolicy);

                    if (endIndices[rearViewIndex] < endIndex)
                        callback(endIndices[rearViewIndex - 1] + 1, endIndex, defaultAxis, defaultIsResizable, defaultMergePolicy);
                }
                else if (endIndices[rearViewIndex - 1] < endIndex)
                {
                    callback(endIndices[rearViewIndex - 1] + 1, endIndex, defaultAxis, defaultIsResizable, defaultMergePolicy);
                }
            }
        }

        private bool __NearlyEqual(AxisData a, AxisData b, AxisDataFlags flag, AxisData.BooleanProps property)
        {
            // Only the bits kept by the masks the callers pass are compared. Size and merge policy
            // must match exactly.
            var af = (a.Flags & flag);
            var bf = (b.Flags & flag);
            var ap = (a.BooleanProperties & property);
            var bp = (b.BooleanProperties & property);
            if (af == bf && ap == bp && a.Size == b.Size && a.MergePolicy == b.MergePolicy)
                return true;
            return false;
        }

        public int GetHorizontalPaneCount()
        {
            ref var view = ref _worksheet._view;
            var isFreezePanes = view.FreezePanes;
            // Two horizontal panes exist when frozen panes have a split column, or when an
            // unfrozen split has a non-zero horizontal split. Otherwise there is one pane.
            if ((!isFreezePanes || view.SplitColumn == 0) && (isFreezePanes || !view.Split || view.SplitHorizontal == 0.0))
                return 1;
            return 2;
        }

        public int GetVerticalPaneCount()
        {
            var view = _worksheet._view;
            var isFreezePanes = view.FreezePanes;
            // Vertical counterpart: two panes for a frozen split row, or for an unfrozen split
            // with a non-zero vertical split.
            if ((!isFreezePanes || view.SplitRow == 0) && (isFreezePanes || !view.Split || view.SplitVertical == 0.0))
                return 1;
            return 2;
        }

        public int GetPaneColumn(int pane)
        {
            var view = _worksheet._view;
            if (pane == 0) return view._left;
            if (!view.FreezePanes) return view._paneLeft;
            // The frozen second pane never starts before the split column.
            return Math.Max(view._paneLeft, view.SplitColumn);
        }

        public int GetPaneRow(int pane)
        {
            var view = _worksheet._view;
            if (pane == 0) return view._top;
            if (!view.FreezePanes) return view._paneTop;
            // The frozen second pane never starts before the split row.
            return Math.Max(view._paneTop, view.SplitRow);
        }

        public int GetPaneOffsetX(int pane)
        {
            var view = _worksheet._view;
            if (pane == 0) return view._leftOffSetX;
            return view._paneLeftX;
        }

        public int GetPaneOffsetY(int pane)
        {
            var view = _worksheet._view;
            if (pane == 0) return view._topOffSetY;
            return view._paneTopY;
        }

        public double GetPaneWidth(int pane)
        {
            ref var view = ref _worksheet._view;
            // Only pane 0 of an unfrozen split has a finite width. Every other case reports
            // positive infinity, meaning unbounded.
            if (!view.FreezePanes && view.Split && view.SplitHorizontal != 0.0 && pane == 0)
                return view._splitHorizontal;
            return double.PositiveInfinity;
        }

        public double GetPaneHeight(int pane)
        {
            ref var view = ref _worksheet._view;
            if (!view.FreezePanes && view.Split && view.SplitVertical != 0.0 && pane == 0)
                return view._splitVertical;
            return double.PositiveInfinity;
        }

        public void GetPane(int row, int column, out int paneRow, out int paneColumn)
        {
            ref var view = ref _worksheet._view;
            // With frozen panes, the pane follows from where the cell sits against the split.
            // Without them, the active pane is returned for any cell.
            if (view.FreezePanes)
            {
                int splitColumn = view.SplitColumn;
                paneColumn = ((splitColumn <= 0) ? false : column >= splitColumn) ? 1 : 0;
                int splitRow = view.SplitRow;
                paneRow = ((splitRow <= 0) ? false : row >= splitRow) ? 1 : 0;
                return;
            }
            GetActivePane(out paneRow, out paneColumn);
        }

        public void GetActivePane(out int paneRow, out int paneColumn)
        {
            ref var view = ref _worksheet._view;
            if (view.FreezePanes)
            {
                view.GetActiveCell(out var row, out var column);
                int splitColumn = view.SplitColumn;
                paneColumn = ((splitColumn <= 0) ? false : column >= splitColumn) ? 1 : 0;
                int splitRow = view.SplitRow;
                paneRow = ((splitRow <= 0) ? false : row >= splitRow) ? 1 : 0;
                return;
            }
            // Active pane codes map as 3 to (0,0), 1 to (0,1), 2 to (1,0), and any other value to
            // (1,1).
            switch (view._activePane)
            {
                case 3:
                    paneRow = 0;
                    paneColumn = 0;
                    break;
                case 1:
                    paneRow = 0;
                    paneColumn = 1;
                    break;
                case 2:
                    paneRow = 1;
                    paneColumn = 0;
                    break;
                default:
                    paneRow = 1;
                    paneColumn = 1;
                    break;
            }
        }

        public void SetActivePane(int paneRow, int paneColumn)
        {
            var view = _worksheet._view;
            // Has no effect with frozen panes, because the active pane is then derived from the
            // active cell.
            if (view.FreezePanes)
            {
                return;
            }
            var oldActivePane = view._activePane;
            if (paneRow == 0)
                view._activePane = (paneColumn == 0) ? 3 : 1;
            else
                view._activePane = (paneColumn == 0) ? 2 : 0;
            // When the pane changes, its selection is taken from the old pane, and the old pane's
            // active cell index is set to -1.
            if(_worksheet.View._activePane != oldActivePane)
            {
                _worksheet.View._selections[_worksheet.View._activePane] = _worksheet.View._selections[oldActivePane];
                _worksheet.View._selections[oldActivePane]._activeCellIndex = -1;
            }
        }

        public void SetPaneRow(int paneRow, int row)
        {
            var view = _worksheet._view;
            if (paneRow == 0)
            {
                // Pane 0 stores the row in _top with its pixel offset reset to 0. Other panes use
                // _paneTop and _paneTopY.
                view._top = row;
                view._topOffSetY = 0;
                return;
            }
            view._paneTop = row;
            view._paneTopY = 0;
        }

        public void SetPaneColumn(int paneColumn, int column)
        {
            var view = _worksheet._view;
            if (paneColumn == 0)
            {
                view._left = column;
                view._leftOffSetX = 0;
                return;
            }
            view._paneLeft = column;
            view._paneLeftX = 0;
        }

        public void SetPaneOffsetX(int paneColumn, int offSet)
        {
            var view = _worksheet._view;
            if (paneColumn == 0)
            {
                // With frozen panes and a split column, the first pane's offset is kept at 0,
                // whatever value is passed in.
                view._leftOffSetX = ((view.FreezePanes && view.SplitColumn > 0) ? 0 : offSet);
                return;
            }
            view._paneLeftX = offSet;
        }

        public void SetPaneOffsetY(int paneRow, int offSet)
        {
            var view = _worksheet._view;
            if (paneRow == 0)
            {
                // With frozen panes and a split row, the first pane's offset is kept at 0,
                // whatever value is passed in.
                view._topOffSetY = ((view.FreezePanes && view.SplitRow > 0) ? 0 : offSet);
                return;
            }
            view._paneTopY = offSet;
        }

        public int GetScaledPaneOffsetX(int pane)
        {
            var zoomScale = _worksheet.View.ZoomScale;
            var paneOffsetX = GetPaneOffsetX(pane);
            // Example: zoom 150 with offset 5 gives 7.5, which rounds away from zero to 8.
            return (int)Math.Round((zoomScale * paneOffsetX) / 100d, MidpointRounding.AwayFromZero);
        }

        public int GetScaledPaneOffsetY(int pane)
        {
            var zoomScale = _worksheet.View.ZoomScale;//scale是百分比，比如100，转为1时除以了100
            var paneOffsetY = GetPaneOffsetY(pane);
            return (int)Math.Round((zoomScale * paneOffsetY) / 100d, MidpointRounding.AwayFromZero);
        }

        public virtual int NextVisibleRow(int row)
        {
            var bitMap = GetRowAxisVisibilityAsIntervalBitmap(0, int.MaxValue, false);
            // Searches forward from row + 1 in the full-range interval bitmap for the next visible
            // block and returns its start.
            bitMap.FirstVisibleBlock(true, row + 1, out var startIndex, out var endIndex);
            return startIndex;
        }

        public virtual int NextVisibleColumn(int column)
        {
            var bitMap = GetColumnAxisVisibilityAsIntervalBitmap(0, int.MaxValue);
            bitMap.FirstVisibleBlock(true, column + 1, out var startIndex, out var endIndex);
            return startIndex;
        }

        public virtual int PreviousVisibleRow(int row)
        {
            var bitMap = GetRowAxisVisibilityAsIntervalBitmap(0, int.MaxValue, false);
            // Searches backward from row - 1 for a visible block and returns its end, the nearest
            // visible row above.
            bitMap.FirstVisibleBlock(false, row-1 , out var startIndex, out var endIndex);
            return endIndex;
        }

        public virtual int PreviousVisibleColumn(int column)
        {
            var bitMap = GetColumnAxisVisibilityAsIntervalBitmap(0, int.MaxValue);
            bitMap.FirstVisibleBlock(false, column -1, out var startIndex, out var endIndex);
            return endIndex;
        }

        internal void GetDistance(WorksheetReference wsRef, out double width, out double height, double scaleX = 1.0, double scaleY = 1.0)
        {
            // Works on the reference's own sheet when it has one, otherwise on this sheet. The
            // range is refined first so whole-row or whole-column references get real bounds.
            var range = wsRef._range;
            var sheet = wsRef.WorksheetInternal ?? _worksheet;
            sheet.RefineAccessibleRangeReference(ref range);

            var p1 = new AnchorPoint(range.Row, 0, range.Column, 0);
            // The end point is one past the bottom-right cell with zero offsets, so the distance
            // includes the whole last row and column.
            var p2 = new AnchorPoint(range.Row2 + 1, 0, range.Column2 + 1, 0);

            sheet._layoutManager.GetDistance(ref p1, ref p2, out width, out height, scaleX, scaleY);
        }

        /// <summary>
        /// 计算指定行或列中两个索引之间的距离，考虑隐藏的行或列
        /// </summary>
        /// <param name="index">起始索引</param>
        /// <param name="index2">结束索引</param>
        /// <param name="scale">缩放比例</param>
        /// <param name="isRow">true表示计算行距离，false表示计算列距离</param>
        /// <returns>两个索引之间的距离</returns>
        public double GetDistance(int index, int index2, double scale, bool isRow)
        {
            var layoutManager = _worksheet._layoutManager;

            // The bounds are swapped into order, and index2 becomes an exclusive end with offset
            // 0. Example: rows 2..4 at 20 each with row 3 hidden gives 40.
            if (index > index2)
                GrapeCity.CalcEngine.Utils.Swap(ref index, ref index2);
            index2++;

            if (!isRow)
                return GetDistance(index, 0.0, index2, 0.0, layoutManager.GetColumnAxisVisibilityAsIntervalBitmap(index, index2), layoutManager._columnAxis, scale);
            return GetDistance(index, 0.0, index2, 0.0, layoutManager.GetRowAxisVisibilityAsIntervalBitmap(index, index2, false), layoutManager._rowAxis, scale);
        }

        internal void GetDistance(ref AnchorPoint anchorPoint, ref AnchorPoint targetPoint, out double width, out double height, double scaleX = 1.0, double scaleY = 1.0)
        {
            var layoutManager = _worksheet._layoutManager;
            var rowOrigin = anchorPoint.Row;
            var rowOriginOffSet = anchorPoint.RowOffset;
            var rowTarget = targetPoint.Row;
            var rowTargetOffSet = targetPoint.RowOffset;
            // Same row: a hidden row gives 0. Otherwise the distance is the difference of the two
            // offsets, each clipped to the row height. Example: height 20 with offsets 5 and 30
            // gives 20 - 5 = 15.
            if (rowTarget == rowOrigin)
            {
                if (layoutManager.GetRowAxisVisibility(rowTarget, rowTarget, false).Get(rowTarget))
                {
                    height = 0.0;
                }
                else
                {
                    var rowTargetSize = Utils.GetScaleSize(layoutManager.GetRowHeight(rowTarget), scaleY);
                    var rowOriginSize = Utils.GetScaleSize(layoutManager.GetRowHeight(rowOrigin), scaleY);
                    height = Math.Min(rowTargetSize, rowTargetOffSet * scaleY) - Math.Min(rowOriginOffSet * scaleY, rowOriginSize);
                }

            }
            else if (rowTarget < rowOrigin)
            {
                height = -GetDistance(rowTarget, rowTargetOffSet, rowOrigin, rowOriginOffSet, layoutManager.GetRowAxisVisibilityAsIntervalBitmap(rowTarget, rowOrigin, false), layoutManager._rowAxis, scaleY);
            }
            else
            {
                height = GetDistance(rowOrigin, rowOriginOffSet, rowTarget, rowTargetOffSet, layoutManager.GetRowAxisVisibilityAsIntervalBitmap(rowOrigin, rowTarget, false), layoutManager._rowAxis, scaleY);
            }

            var columnOrigin = anchorPoint.Column;
            var columnOriginOffSet = anchorPoint.ColumnOffset;
            var columnTarget = targetPoint.Column;
            var columnTargetOffSet = targetPoint.ColumnOffset;
            // Same column, with the same clipping as for rows. Visibility is read from the full
            // column bitmap.
            if (columnTarget == columnOrigin)
            {
                if (layoutManager.GetColumnAxisVisibility().Get(columnTarget))
                {
                    width = 0.0;
                }
                else
                {
                    var columnTargetSize = Utils.GetScaleSize(layoutManager.GetColumnWidth(columnTarget), scaleX);
                    var columnOriginSize = Utils.GetScaleSize(layoutManager.GetColumnWidth(columnOrigin), scaleX);
                    width = Math.Min(columnTargetSize, columnTargetOffSet * scaleX) - Math.Min(columnOriginOffSet * scaleX, columnOriginSize);
                }
            }
            else if (columnTarget < columnOrigin)
            {
                width = -GetDistance(columnTarget, columnTargetOffSet, columnOrigin, columnOriginOffSet, layoutManager.GetColumnAxisVisibilityAsIntervalBitmap(columnTarget, columnOrigin), layoutManager._columnAxis, scaleX);
            }
            else
            {
                width = GetDistance(columnOrigin, columnOriginOffSet, columnTarget, columnTargetOffSet, layoutManager.GetColumnAxisVisibilityAsIntervalBitmap(columnOrigin, columnTarget), layoutManager._columnAxis, scaleX);
            }
        }

        private double GetDistance(int index, double offset, int index2, double offset2, IntervalBitmap hiddenBitmap, WorksheetAxisStorage axis, double scale = 1.0)
        {
            // The result is 0 when no visible index lies in the span. When index is visible, its
            // offset, clipped to its size, is taken off first.
            var blockKey = hiddenBitmap.FirstVisibleBlock(true, index, out var blockStart, out var blockEnd);
            if (blockStart > index2)
                return 0.0;
            double total;
            if (blockStart == index)
            {
                var startSize = Utils.GetScaleSize(axis.GetSize(index), scale);
                offset *= scale;
                total = -Math.Min(offset, startSize);
            }
            else
            {
                total = 0.0;
            }

            do
            {
                // In the block containing index2, the whole of index2 counts when offset2 reaches
                // its size. Otherwise the sizes up to index2 - 1 are added, plus offset2.
                if (blockEnd >= index2)
                {
                    var endSize = Utils.GetScaleSize(axis.GetSize(index2), scale);
                    offset2 *= scale;
                    if (offset2 >= endSize)
                    {
                        total += axis.GetVisibleTotalSize(blockStart, index2, scale);
                    }
                    else
                    {
                        if (blockStart < index2)
                            total += axis.GetVisibleTotalSize(blockStart, index2 - 1, scale);
                        total += offset2;
                    }
                }
                else
                {
                    total += axis.GetVisibleTotalSize(blockStart, blockEnd, scale);
                }
                // Each later visible block adds its visible total until a block starts past
                // index2.
                blockKey = hiddenBitmap.NextVisibleBlock(blockKey, out blockStart, out blockEnd);
            } while (blockStart <= index2);

            return total;
        }

        public int GetCommonSize(bool isRowAxis, int from, int to)
        {
            var axis = isRowAxis ? _rowAxis : _columnAxis;
            return axis.GetCommonSize(from, to);
        }

        bool IMergeCellSupport.FindMergedCell(Worksheet worksheet, int row, int column, out Reference mergedCell, out bool isSpanned)
        {
            // This path never reports a spanned cell.
            isSpanned = false;
            return FindMergedCell(row, column, out mergedCell);
        }

        int IWorksheetNavigator.NextRow(IWorksheet worksheet, int row)
        {
            // Row-header sub-sheets move through the owner sheet's visible rows.
            if (worksheet.SubType == WorksheetSubType.RowHeader)
                return ((Worksheet)worksheet.Owner).LayoutManager.NextVisibleRow(row);
            return NextVisibleRow(row);
        }

        int IWorksheetNavigator.NextColumn(IWorksheet worksheet, int column)
        {
            // Only column-header sub-sheets defer to the owner here. A column footer uses its own
            // layout for navigation.
            if (worksheet.SubType == WorksheetSubType.ColumnHeader)
                return ((Worksheet)worksheet.Owner).LayoutManager.NextVisibleColumn(column);
            return NextVisibleColumn(column);
        }

        int IWorksheetNavigator.PreviousRow(IWorksheet worksheet, int row)
        {
            if (worksheet.SubType == WorksheetSubType.RowHeader)
                return ((Worksheet)worksheet.Owner).LayoutManager.PreviousVisibleRow(row);
            return PreviousVisibleRow(row);
        }

        int IWorksheetNavigator.PreviousColumn(IWorksheet worksheet, int column)
        {
            if (worksheet.SubType == WorksheetSubType.ColumnHeader)
                return ((Worksheet)worksheet.Owner).LayoutManager.PreviousVisibleColumn(column);
            return PreviousVisibleColumn(column);
        }
    }
}

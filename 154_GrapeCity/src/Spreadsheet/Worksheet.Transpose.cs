/*
 * Transposes a rectangular block of cells from this worksheet into a target worksheet, so source
 * row offsets become destination column offsets and vice versa. A companion helper copies style
 * runs column by column. Transpose clears the destination and copies cells one at a time through
 * CopyInternal. It then lets the calc engine adjust copied formulas through the shared adjustData,
 * copies row heights and column widths as one block, and rebuilds merged cells in swapped
 * orientation. The per-cell copies share adjustData, the sparkline and conditional-format maps,
 * and a list of copied comments whose notes are refreshed after formula adjustment.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Represents a worksheet.
    /// </summary>
    public partial class Worksheet : WorksheetBase
    {
        // This method is used only to move a range within one WorkSheet.
        internal ActionData Transpose(int row, int column, int toRow, int toColumn, int rowCount, int columnCount,
            ManipulationOptions options, ref AdjustExpressionData adjustData, Worksheet targetWorksheet = null, bool notifyUI = true,
            bool appendDataChange = false, CopyType copyType = CopyType.General,
            Dictionary<SparklineGroup, SparklineGroup> copiedSparklineGroups = null,
            Dictionary<ConditionalFormatting, ConditionalFormatting> copiedConditionalFormat = null,
            PasteType pasteType = PasteType.All, PasteSpecialOperation pasteOperation = PasteSpecialOperation.None)
        {
            // When the workbook enables pasting exceeded values, the range is clipped to fit the
            // target. Because rows become columns, rowCount is bounded by the target's columns
            // from toColumn. For example, with ColumnCount 100, toColumn 95 and rowCount 10,
            // rowCount becomes 5. targetWorksheet is dereferenced here, so callers must pass one
            // despite its null default.
            bool isExceeded = targetWorksheet.Workbook.Features.PastingExceededValues == PastingExceededValues.Enabled;
            if (isExceeded)
            {
                if (rowCount + toColumn > targetWorksheet.ColumnCount)
                {
                    rowCount = targetWorksheet.ColumnCount - toColumn;
                }

                if (columnCount + toRow > targetWorksheet.RowCount)
                {
                    columnCount = targetWorksheet.RowCount - toRow;
                }
            }

            var result = new ActionData();

            var resultSuccess = true; // tells if operation succeed or not.

            // The destination spans columnCount rows and rowCount columns, so the counts swap:
            // with toRow 10 and three source columns, the destination rows are 10 through 12.
            var newRangeEndRow = toRow + columnCount - 1;
            var newRangeEndColumn = toColumn + rowCount - 1;

            var bOptions = (BaseManipulationOptions)options;

            if (pasteType == PasteType.AllMergingConditionalFormats)
            {
                bOptions &= ~BaseManipulationOptions.DontMergeConditionalFormats;
            }

            // These adjusted flags (bOptions) are used only for clearing, including the
            // merged-cell clearing below, and are not passed to the per-cell copies. With the
            // transposition flag set, PasteValues and MergeFormulas are dropped; any other nonzero
            // operation drops only PasteValues.
            if ((pasteOperation & PasteSpecialOperation.Transpose) != 0)
            {
                bOptions &= ~(BaseManipulationOptions.PasteValues | BaseManipulationOptions.MergeFormulas);
            }
            else if (pasteOperation != 0)
            {
                bOptions &= ~(BaseManipulationOptions.PasteValues);
            }

            // Row-height and column-width flags are split into memOptions so the per-cell loop
            // copies only options2. The sizes are applied once over the whole range after formulas
            // are adjusted.
            var memOptions = options & (ManipulationOptions.MissedColumnWidths | ManipulationOptions.MissedRowHeights | ManipulationOptions.RowHeights | ManipulationOptions.ColumnWidths);
            var options2 = options & ~memOptions;

            ActionCategory actionCategory;
            // The destination is cleared first with swapped dimensions, and borders are kept for
            // AllExceptBorders by removing that flag. This call initializes actionCategory, which
            // then accumulates the categories of every later step.
            targetWorksheet.ClearInternal(toRow, toColumn, columnCount, rowCount, pasteType == PasteType.AllExceptBorders ? (bOptions & ~BaseManipulationOptions.Borders) : bOptions, ref adjustData, true, false, out actionCategory);

            int endRow = row + rowCount;
            int endColumn = column + columnCount;

            ActionData singleCellResult;
            // dstRow advances once per source column and dstColumn2 once per source row, so source
            // cell (row+i, column+j) lands at (toRow+j, toColumn+i). For example, with row 5,
            // column 2 and destination (20, 30), source (7, 3) goes to (21, 32).
            var dstRow = 0;
            var notifyList = new List<ICommentThreaded>();
            for (var dstColumn = column; dstColumn < endColumn; dstColumn++)
            {
                var dstColumn2 = 0;
                for (var dstRow2 = row; dstRow2 < endRow; dstRow2++)
                {
                    // Each call copies a single cell with UI notification off, adds the
                    // transposition flag to the paste operation, and appends any copied comments
                    // to notifyList.
                    singleCellResult = CopyInternal(dstRow2, dstColumn, toRow + dstRow, toColumn + dstColumn2, 1, 1,
                        options2, ref adjustData, targetWorksheet, false,
                        appendDataChange, copyType: copyType, copiedSparklineGroups: copiedSparklineGroups, copiedConditionalFormat: copiedConditionalFormat,
                        copiedComments: notifyList, pasteType: pasteType, pasteOperation: pasteOperation | PasteSpecialOperation.Transpose);

                    actionCategory |= singleCellResult.Result.Category;

                    resultSuccess &= singleCellResult.Result.Success;

                    // The first failing cell aborts with its details. Cells already copied stay in
                    // place, and formula adjustment, size copying, merge rebuilding and UI
                    // notification are skipped.
                    if (!resultSuccess)
                    {
                        result.Result = ActionResult<object>.Fail(this, singleCellResult.Result.Details, singleCellResult.Result.ExceptionType);
                        return result;
                    }

                    dstColumn2++;
                }
                dstRow++;
            }

            // adjustData is set up for the whole source-to-target mapping only after every cell
            // has been placed.
            WorksheetDataStorage.InitializeCopy(ref adjustData, this, row, column, targetWorksheet, toRow, toColumn, rowCount, columnCount, true);

            //we should not adjust the formulas inside source range because a range adjusted from input range into dest range.
            adjustData._tranpose = true;

            var calcEngine = targetWorksheet._workbookSet._calcEngine;
            // Processing of untouched expression ranges is suspended around the formula adjustment
            // and resumed with the saved state bOld. Adjustment itself runs only when the Formulas
            // option is present.
            var bOld = calcEngine.SuspendProcessingUntouchedExpressionRanges();
            if ((options & ManipulationOptions.Formulas) != 0)
            {
                calcEngine.AdjustCopyRange(ref adjustData, false, true, copyType);
            }
            calcEngine.ResumeProcessingUntouchedExpressionRanges(bOld, notifyUI, false, false);
            // Notes of comments copied in the loop are refreshed only now, after formulas are
            // adjusted. Only entries that are Comment instances are notified.
            foreach (var comment in notifyList)
            {
                if (comment is Comment cmt)
                {
                    cmt._cellNote.NotifyUI(true, true, true);
                }
            }
            // Sizes are copied in one CopyInternal over the unswapped rowCount by columnCount
            // block. A failure here returns the same way as in the per-cell loop.
            if (memOptions != 0)
            {
                singleCellResult = CopyInternal(row, column, toRow, toColumn, rowCount, columnCount, memOptions,
                    ref adjustData, targetWorksheet, false, appendDataChange, copyType: copyType, copiedSparklineGroups: copiedSparklineGroups, copiedConditionalFormat: copiedConditionalFormat,
                    pasteType: pasteType, pasteOperation: pasteOperation | PasteSpecialOperation.Transpose);
                actionCategory |= singleCellResult.Result.Category;
                resultSuccess &= singleCellResult.Result.Success;

                if (!resultSuccess)
                {
                    result.Result = ActionResult<object>.Fail(this, singleCellResult.Result.Details, singleCellResult.Result.ExceptionType);
                    return result;
                }
            }

            // Merged cells are rebuilt only when every Formatting bit is present in options and
            // the source layout has any merges.
            if ((options & ManipulationOptions.Formatting) == ManipulationOptions.Formatting)
            {
                var layoutManager = _layoutManager;

                if (layoutManager.IsMergedCellAvailable())
                {
                    int fromRow2 = row + rowCount - 1, fromColumn2 = column + columnCount - 1;

                    Reference[] mergedCells = null;

                    if (layoutManager.FindMergedCell(row, column, fromRow2, fromColumn2, ref mergedCells))
                    {
                        AdjustExpressionData adjustData2 = new AdjustExpressionData();

                        for (int i = 0; i < mergedCells.Length; i++)
                        {
                            var mergingInfo = mergedCells[i];

                            // A merge's offsets and extents swap. A merge at (row+1, column) that
                            // is 2 rows by 3 columns starts at (toRow, toColumn+1) and spans 3
                            // rows by 2 columns. dstRow is reused here as a scratch offset.
                            dstRow = mergingInfo.Row - row;
                            var dstColumn = mergingInfo.Column - column;

                            var row2 = toRow + dstColumn;
                            var column2 = toColumn + dstRow;

                            // Merges for which IsOverlapped reports true against the source range
                            // are re-created in the target with swapped extents. Otherwise the
                            // swapped area, clipped to the destination end, is cleared using the
                            // separate adjustData2, which leaves the shared adjustData unchanged.
                            if (mergingInfo.IsOverlapped(row, column, fromRow2, fromColumn2))
                            {
                                targetWorksheet._layoutManager.Merge(
                                    row2, column2,
                                    row2 + mergingInfo.ColumnCount - 1, column2 + mergingInfo.RowCount - 1,
                                    false, true, false, false, false, false);

                                actionCategory |= ActionCategory.MergedCells;
                            }
                            else
                            {
                                mergingInfo = new Reference(
                                    row2, column2,
                                    Math.Min(row2 + mergingInfo.ColumnCount - 1, newRangeEndRow), Math.Min(column2 + mergingInfo.RowCount - 1, newRangeEndColumn)
                                    );

                                targetWorksheet.ClearInternal(
                                    mergingInfo.Row, mergingInfo.Column,
                                    mergingInfo.RowCount, mergingInfo.ColumnCount,
                                    bOptions,
                                    ref adjustData2,
                                    false, false, out _);
                            }
                        }
                    }
                }
            }

            // On success, the UI is notified once over the whole destination rectangle with the
            // accumulated categories, which also become the result's invalidate category.
            if (resultSuccess)
            {
                if (notifyUI)
                {
                    targetWorksheet.NotifyUIManager(toRow, toColumn, newRangeEndRow, newRangeEndColumn, actionCategory,
                        true, false);
                }

                result.Result = new ActionResult<object>(null);
                result.Result.SetInvalidateCategory(actionCategory);
            }

            return result;
        }

        /// <summary>
        /// Copies the source range's styles into targetStorage at the same relative offsets, one
        /// column at a time. With a null copyFunc it uses _styleStorage.Copy; otherwise it uses
        /// CopyCustom with copyFunc and the two custom options.
        /// </summary>
        private void CopyStyleBlocks(int row, int column, WorksheetStyleStorage targetStorage, int toRow, int toColumn, int rowCount, int columnCount, Worksheet.CopyType copyType, Func<int, int, int, int, int, WorkbookStyleStorage, Worksheet, bool, bool> copyFunc, bool customOption, bool customOption2)
        {
            var useDefaultCopy = copyFunc == null;

            ColumnDataJumper jumper = default;

            // The jumper visits only non-empty columns within the range, advancing with
            // MoveNextNonEmptyColumn at the end of each pass.
            ColumnData columnData = jumper.Init(this, column, column + columnCount - 1, row, row + rowCount - 1, false, true);

            while (columnData != null)
            {
                var columnIndex = columnData.ColumnIndex;

                var columnOffset = columnIndex - column;

                var blockStart = -1;

                var blockEnd = -1;

                // Consecutive blocks with a nonzero DataType are joined into one run from
                // blockStart to blockEnd, and a zero-DataType block flushes the run as one copy
                // one column wide. For example, styled rows 3-4 and 5-7 followed by empty rows 8-9
                // give one five-row copy starting at toRow + (3 - row).
                while (jumper.MoveNextBlock())
                {
                    if (jumper.DataType != 0)
                    {
                        if (blockStart == -1)
                        {
                            blockStart = jumper.RowIndex;
                        }
                        blockEnd = jumper.RowIndex2;
                    }
                    else if (blockStart != -1)
                    {
                        var rowOffset = blockStart - row;

                        if (useDefaultCopy)
                        {
                            _styleStorage.Copy(blockStart, columnIndex, targetStorage, toRow + rowOffset, toColumn + columnOffset, blockEnd - blockStart + 1, 1, true, true, copyType);
                        }
                        else
                        {
                            _styleStorage.CopyCustom(blockStart, columnIndex, targetStorage, toRow + rowOffset, toColumn + columnOffset, blockEnd - blockStart + 1, 1, copyFunc, customOption, false, customOption2);
                        }

                        blockStart = -1;
                    }
                }

                // A run still open when the column's blocks end is flushed here; without this,
                // styled rows reaching the range's last row would not be copied.
                if (blockStart != -1)
                {
                    var rowOffset = blockStart - row;

                    if (useDefaultCopy)
                    {
                        _styleStorage.Copy(blockStart, columnIndex, targetStorage, toRow + rowOffset, toColumn + columnOffset, blockEnd - blockStart + 1, 1, true, true, copyType);
                    }
                    else
                    {
                        _styleStorage.CopyCustom(blockStart, columnIndex, targetStorage, toRow + rowOffset, toColumn + columnOffset, blockEnd - blockStart + 1, 1, copyFunc, customOption, false, customOption2);
                    }
                }

                columnData = jumper.MoveNextNonEmptyColumn();
            }
        }
    }
}

/*
 * Implements the fill (up, left, right), dirty-marking, border, character-run, special-cell
 * selection, delete, text-to-columns and remove-duplicates operations of a worksheet range. Each
 * operation first resolves the range to its accessible reference through GetAccessibleRangeRef,
 * then hands the cell work to the owning Worksheet, its LayoutManager or its data storage. The
 * fill methods share one pattern: pick the source edge, clear the destination contents, copy or
 * fill, re-trigger volatile formulas, then queue a UI invalidate and resume data-changed
 * notification when a UI manager is attached. SpecialCells gathers matching cells into an
 * AutoMergedCellStorage and turns it into null, a single Range or a MultiRange. RemoveDuplicates
 * calls CanRemoveDuplicates before the internal routine, so merged-cell and array-formula checks
 * run ahead of any change.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Storages;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.Conditional;

namespace GrapeCity.Spreadsheet.API
{
    partial class Range : IRange
    {
        /// <summary>
        /// Copies the bottom row, or the bottom merged block, upward over the rest of the range.
        /// Returns Failed when a merged layout cannot be tiled evenly, and otherwise a result whose
        /// category tells the UI what to redraw.
        /// </summary>
        internal ActionResult<object> FillUpInternal()
        {
            ActionCategory action = ActionCategory.General;
            Reference range = GetAccessibleRangeRef();
            Worksheet ws = this._worksheet;
            // Without merges, every row except the last is a destination, so a one-row range gives
            // zero and the whole method does nothing but return a General result.
            int nSrcRowCount = range.RowCount - 1;
            if (nSrcRowCount > 0)
            {
                AdjustExpressionData data = new AdjustExpressionData();
                LayoutManager layout = ws._layoutManager;
                bool hasMerge = false;
                // Any merged cell anywhere in the range switches to block copying, because
                // row-by-row filling cannot reproduce merges.
                if (layout.IsMergedCellAvailable(range.Row, range.Column, range.Row2, range.Column2))
                {
                    // Looks only in the last row across the range's columns; the merged cell found
                    // there defines the height of the source block.
                    if (!layout.FindMergedCell(range.Row2, range.Column, range.Row2, range.Column2, out Reference merged))
                        return ActionResult<object>.Failed;
                    if (merged.Row2 != range.Row2) // Not a merged cell in last row.
                        return ActionResult<object>.Failed;
                    if (merged.Column < range.Column || merged.Column2 > range.Column2) // Do not include the merged cell of source in last row.
                        return ActionResult<object>.Failed;
                    // From here the source block is as tall as the merged cell, not one row.
                    nSrcRowCount = merged.RowCount;
                    if (range.RowCount % nSrcRowCount != 0) // All rows must be divisible by source row count and do not enumerate the cases one by another.
                        return ActionResult<object>.Failed;
                    merged.Column2 = range.Column2; // Expand the merged rowRange in source range to cover all columns
                    // Worked example: range rows 0..5 and a merged cell in rows 4..5 give
                    // nSrcRowCount 2 and rowStart 2. The loop then copies the block to rows 2 and
                    // 0 and stops at -2.
                    int rowStart = merged.Row - nSrcRowCount;
                    // Clears every row above the source block, starting at merged.Column and
                    // spanning the widened block, so no stale content remains where the copies
                    // land.
                    if (!ws.Clear(range.Row, merged.Column, range.RowCount - nSrcRowCount, merged.ColumnCount, ManipulationOptions.Contents, ref data, true))
                        return ActionResult<object>.Failed;
                    // Walks upward one block height at a time. Because RowCount divides evenly,
                    // the last copy lands exactly on range.Row.
                    while (rowStart >= range.Row)
                    {
                        ws.CopyInternal(merged.Row, merged.Column, rowStart, merged.Column, nSrcRowCount, merged.ColumnCount,
                            ManipulationOptions.Formulas | ManipulationOptions.Formats | ManipulationOptions.MergedCells | ManipulationOptions.Validations | ManipulationOptions.ConditionFormats,
                            ws, false, Worksheet.CopyType.Move, PasteType.All);
                        rowStart -= nSrcRowCount;
                    }
                    // Marks that merged cells were copied, which adds Layout to the invalidate
                    // category below.
                    hasMerge = true;
                }
                else
                {
                    // In the plain case the destination is every row above the last one, starting
                    // at the range's first row.
                    int nDestRow = range.Row;
                    if (!ws.Clear(nDestRow, range.Column, nSrcRowCount, range.ColumnCount, ManipulationOptions.Contents, ref data, true))
                        return ActionResult<object>.Failed;
                    // The true argument selects vertical filling from the adjacent row;
                    // RightOrBelow points the format origin at the source row below the
                    // destination.
                    ws.FillCells(nDestRow, range.Column, nSrcRowCount, range.ColumnCount, true, InsertFormatOrigin.RightOrBelow);
                }
                // Volatile formulas are re-triggered after the cells change. When a UI is
                // attached, the redraw is queued (with Layout when merges moved, as FillDown), and
                // data-changed notification resumes.
                ws.TriggerVolatileCells();
                if (ws._workbookSet._isUIManagerAttached)
                {
                    action = hasMerge ? ActionCategory.Data | ActionCategory.StyleFormat | ActionCategory.Layout : ActionCategory.Data | ActionCategory.StyleFormat;
                    QueueInvalidate(ref range, action);
                    ws._workbookSet._uiManager.ResumeDataChanged();
                }
            }
            // Stays General when the range has a single row or no UI is attached.
            return new ActionResult<object>(this, action);
        }
        /// <summary>
        /// Public wrapper that discards the ActionResult.
        /// </summary>
        public void FillLeft() { FillLeftInternal(); }
        /// <summary>
        /// Mirror of FillUpInternal along columns: the last column, or the merged block touching
        /// it, is copied leftward across the range.
        /// </summary>
        internal ActionResult<object> FillLeftInternal()
        {
            ActionCategory action = ActionCategory.General;
            Reference range = GetAccessibleRangeRef();
            Worksheet ws = this._worksheet;
            // Every column except the last is a destination, so a single-column range does
            // nothing.
            int nSrcColumnCount = range.ColumnCount - 1;
            if (nSrcColumnCount > 0)
            {
                AdjustExpressionData data = new AdjustExpressionData();
                LayoutManager layout = ws._layoutManager;
                bool hasMerge = false;
                if (layout.IsMergedCellAvailable(range.Row, range.Column, range.Row2, range.Column2))
                {
                    // Searches only the last column across all rows of the range for the merged
                    // cell that sets the source width.
                    if (!layout.FindMergedCell(range.Row, range.Column2, range.Row2, range.Column2, out Reference merged))
                        return ActionResult<object>.Failed;
                    if (merged.Column2 != range.Column2) // Not a merged cell in last column.
                        return ActionResult<object>.Failed;
                    if ((merged.Row < range.Row) || (merged.Row2 > range.Row2)) // Do not include the merged cell of source in last column.
                        return ActionResult<object>.Failed;
                    nSrcColumnCount = merged.ColumnCount;
                    if (range.ColumnCount % nSrcColumnCount != 0) // All columns must be divisible by source column count and do not enumerate the cases one by another.
                        return ActionResult<object>.Failed;
                    merged.Row2 = range.Row2; // Expand the merged rowRange in source range to cover all rows
                    // Worked example: range columns 2..7 and a merged cell in columns 6..7 give a
                    // width of 2 and colStart 4, so copies land at columns 4 and 2.
                    int colStart = merged.Column - nSrcColumnCount;
                    // Clears everything to the left of the source block before the copies. The
                    // column count is the full width minus one block.
                    if (!ws.Clear(range.Row, range.Column, merged.RowCount, range.ColumnCount - nSrcColumnCount, ManipulationOptions.Contents, ref data, true))
                        return ActionResult<object>.Failed;
                    // Steps left one block width at a time until it passes range.Column;
                    // divisibility makes the final copy start exactly at range.Column.
                    while (colStart >= range.Column)
                    {
                        ws.CopyInternal(merged.Row, merged.Column, merged.Row, colStart, merged.RowCount, nSrcColumnCount,
                            ManipulationOptions.Formulas | ManipulationOptions.Formats | ManipulationOptions.MergedCells | ManipulationOptions.Validations | ManipulationOptions.ConditionFormats,
                            ws, false, Worksheet.CopyType.Move, PasteType.All);
                        colStart -= nSrcColumnCount;
                    }
                    hasMerge = true;
                }
                else
                {
                    // Plain case: destinations are all columns left of the last, starting at the
                    // first column.
                    int nDestColumn = range.Column;
                    if (!ws.Clear(range.Row, nDestColumn, range.RowCount, nSrcColumnCount, ManipulationOptions.Contents, ref data, true))
                        return ActionResult<object>.Failed;
                    // The false argument selects horizontal filling; RightOrBelow points the
                    // format origin at the source column on the right.
                    ws.FillCells(range.Row, nDestColumn, range.RowCount, nSrcColumnCount, false, InsertFormatOrigin.RightOrBelow);
                }
                ws.TriggerVolatileCells();
                if (ws._workbookSet._isUIManagerAttached)
                {
                    action = hasMerge ? ActionCategory.Data | ActionCategory.StyleFormat | ActionCategory.Layout : ActionCategory.Data | ActionCategory.StyleFormat;
                    QueueInvalidate(ref range, action);
                    ws._workbookSet._uiManager.ResumeDataChanged();
                }
            }
            return new ActionResult<object>(this, action);
        }

        public void FillRight() { FillRightInternal(); }
        /// <summary>
        /// Copies the first column, or the merged block anchored in it, rightward over the rest of
        /// the range. The result rules match FillLeftInternal.
        /// </summary>
        internal ActionResult<object> FillRightInternal()
        {
            ActionCategory action = ActionCategory.General;
            Reference range = GetAccessibleRangeRef();
            Worksheet ws = this._worksheet;
            int nSrcColumnCount = range.ColumnCount - 1;
            if (nSrcColumnCount > 0)
            {
                AdjustExpressionData data = new AdjustExpressionData();
                LayoutManager layout = ws._layoutManager;
                bool hasMerge = false;
                if (layout.IsMergedCellAvailable(range.Row, range.Column, range.Row2, range.Column2))
                {
                    // Searches the first column only. The merged cell must start at range.Column,
                    // or the fill fails.
                    if (!layout.FindMergedCell(range.Row, range.Column, range.Row2, range.Column, out Reference merged))
                        return ActionResult<object>.Failed;
                    if (merged.Column != range.Column) // Not a merged cell in first column.
                        return ActionResult<object>.Failed;
                    if ((merged.Row < range.Row) || (merged.Row2 > range.Row2)) // Do not include the merged cell of source in first column.
                        return ActionResult<object>.Failed;
                    nSrcColumnCount = merged.ColumnCount;
                    if (range.ColumnCount % nSrcColumnCount != 0) // All columns must be divisible by source column count and do not enumerate the cases one by another.
                        return ActionResult<object>.Failed;
                    merged.Row2 = range.Row2; // Expand the merged rowRange in source range to cover all rows
                    // Copies begin just past the source block. Example: columns 0..5 with a merged
                    // cell in columns 0..1 copy to columns 2 and 4.
                    int colStart = merged.Column2 + 1;
                    // Clears the destination columns to the right of the source block, RowCount
                    // minus nothing, ColumnCount minus one block width.
                    if (!ws.Clear(range.Row, colStart, merged.RowCount, range.ColumnCount - nSrcColumnCount, ManipulationOptions.Contents, ref data, true))
                        return ActionResult<object>.Failed;
                    // Advances one block width at a time and stops after Column2, which the
                    // divisibility check makes an exact block boundary.
                    while (colStart <= range.Column2)
                    {
                        ws.CopyInternal(merged.Row, merged.Column, merged.Row, colStart, merged.RowCount, nSrcColumnCount,
                            ManipulationOptions.Formulas | ManipulationOptions.Formats | ManipulationOptions.MergedCells | ManipulationOptions.Validations | ManipulationOptions.ConditionFormats,
                            ws, false, Worksheet.CopyType.Move, PasteType.All);
                        colStart += nSrcColumnCount;
                    }
                    hasMerge = true;
                }
                else
                {
                    // Plain case: the source is the first column, so destinations start one column
                    // to its right.
                    int nDestColumn = range.Column + 1;
                    if (!ws.Clear(range.Row, nDestColumn, range.RowCount, nSrcColumnCount, ManipulationOptions.Contents, ref data, true))
                        return ActionResult<object>.Failed;
                    // LeftOrAbove takes formats from the source column on the left, unlike
                    // FillLeft and FillUp.
                    ws.FillCells(range.Row, nDestColumn, range.RowCount, nSrcColumnCount, false, InsertFormatOrigin.LeftOrAbove);
                }
                ws.TriggerVolatileCells();
                if (ws._workbookSet._isUIManagerAttached)
                {
                    action = hasMerge ? ActionCategory.Data | ActionCategory.StyleFormat | ActionCategory.Layout : ActionCategory.Data | ActionCategory.StyleFormat;
                    QueueInvalidate(ref range, action);
                    ws._workbookSet._uiManager.ResumeDataChanged();
                }
            }
            return new ActionResult<object>(this, action);
        }
        public void Dirty() { Dirty(true); }
        /// <summary>
        /// Marks every cell of the range for recalculation, then re-triggers volatile cells so they
        /// are recalculated too. notifyUI is passed straight to SetDirty; the public overload
        /// always passes true.
        /// </summary>
        internal void Dirty(bool notifyUI)
        {
            Worksheet ws = this._worksheet;
            Reference range = GetAccessibleRangeRef();
            ws.SetDirty(range.Row, range.Column, range.Row2, range.Column2, notifyUI);
            ws.TriggerVolatileCells();
        }

        public void BorderAround(BorderLineStyle lineStyle, Color color)
        {
            // Sets one shared line on all four outer edges of the range through the direct-border
            // setter of each edge.
            BorderLine border = new BorderLine(lineStyle, color);
            BordersImpl? bordersObject = (BordersImpl)Borders;

            bordersObject[BordersIndex.Top].SetDirectBorderLine(border);
            bordersObject[BordersIndex.Bottom].SetDirectBorderLine(border);
            bordersObject[BordersIndex.Left].SetDirectBorderLine(border);
            bordersObject[BordersIndex.Right].SetDirectBorderLine(border);
        }

        public void BorderAround(BorderLineStyle borderLine)
        {
            // Uses a fixed indexed colour when the caller gives no colour.
            BorderAround(borderLine, GrapeCity.Spreadsheet.Color.FromIndexedColor(56, 0));
        }

        public ICharacters Characters(int start, int length)
        {
            // Returns a character-run view over the range starting at start for length characters;
            // the arguments are passed through unchecked here.
            CharactersImpl characters = new CharactersImpl(this, start, length, false);
            return characters;
        }

        /// <summary>
        /// Returns the cells of the range that match type (and, for Constants and Formulas, the
        /// value flags), or null when none match or the sheet lacks the needed storage. Most cases
        /// collect cells into storage and fall through to the conversion at the end. LastCell and
        /// Visible return directly.
        /// </summary>
        public IRange? SpecialCells(SpecialCellType type, SpecialCellsValue value)
        {
            Worksheet ws = this._worksheet;
            Reference range = GetAccessibleRangeRef();
            AutoMergedCellStorage? storage;
            int count;
            switch (type)
            {
                case SpecialCellType.Blanks:
                    ColumnDataJumper jumper = new ColumnDataJumper();
                    // nRow holds the last column already processed, not a row. It starts one left
                    // of the range so that the gap before the first data column is measured from
                    // range.Column.
                    int nRow = range.Column - 1;
                    WorksheetDataStorage wds = ws._dataStorage;
                    // Gets the first non-empty column after key nRow. nFinidx is the key to resume
                    // from, and coldata/colidx are that column's data and index.
                    long nFinidx = wds.NextNonEmptyQuickAccessKey(nRow, out var coldata, out int colidx);
                    // When no data column remains in the range, colidx is set past Column2. The
                    // loop is then skipped, and only the trailing gap is added.
                    if (nFinidx < 0 || colidx > range.Column2)
                        colidx = range.Column2 + 1;
                    storage = new AutoMergedCellStorage();
                    // Each pass handles one data column inside the range plus the fully empty
                    // columns before it.
                    while (colidx <= range.Column2)
                    {
                        // Columns strictly between the previous data column and this one hold no
                        // data, so they are added whole, rows Row..Row2. Example: range columns
                        // 2..6 with data only in 3 and 5 adds column 2 here, then 4 on the next
                        // pass.
                        if ((++nRow) < colidx)
                            storage.Merge(range.Row, nRow, range.Row2, colidx - 1);
                        // Inside a data column only the Empty blocks between Row and Row2 count as
                        // blanks.
                        jumper.Init(coldata, range.Row, range.Row2);
                        while (jumper.MoveNextBlock())
                        {
                            if (jumper.DataType == ColumnData.DataType.Empty)
                                storage.Merge(jumper.RowIndex, colidx, jumper.RowIndex2, colidx);
                        }
                        // Records this column as processed and moves the key forward to the next
                        // non-empty column.
                        nRow = colidx;
                        nFinidx = wds.NextNonEmptyQuickAccessKey(nFinidx, out coldata, out colidx);
                        if (nFinidx < 0 || colidx > range.Column2)
                            colidx = range.Column2 + 1;
                    }
                    // Adds the trailing empty columns after the last data column. In the example
                    // above this adds column 6 because colidx is 7.
                    if ((++nRow) < colidx)
                        storage.Merge(range.Row, nRow, range.Row2, colidx - 1);
                    break;
                case SpecialCellType.Comments:
                    // Without comment storage there can be no comments, so storage stays null and
                    // the method returns null.
                    if (ws.IsCommentStorageAvailable())
                    {
                        storage = new AutoMergedCellStorage();
                        var storages = ws.CommentStorage.EnumerateNonEmptyValues(range.Row, range.Column, range.Row2, range.Column2);
                        foreach (GrapeCity.Spreadsheet.CommentBase comment in storages)
                        {
                            // Only comments that report IsLegacyComment are selected; other
                            // comment kinds are skipped.
                            if (comment.IsLegacyComment())
                                storage.Merge(comment.Row, comment.Column);
                        }
                    }
                    else
                        storage = null;
                    break;
                case SpecialCellType.Constants:
                    // Constants and Formulas share the code below. Formulas sets bFormula and
                    // jumps to the label, which switches the block iterator from constant blocks
                    // to formula blocks.
                    bool bFormula = false;
                GET_FORMULAS:
                    storage = new AutoMergedCellStorage();
                    jumper = new ColumnDataJumper();
                    // Starts iteration at the first non-empty column in the range; coldata becomes
                    // null when no columns remain.
                    coldata = jumper.Init(ws, range.Column, range.Column2, range.Row, range.Row2, false, true);
                    while (coldata != null)
                    {
                        colidx = coldata.ColumnIndex;
                        // Each block is a run of same-typed cells in one column, rows
                        // RowIndex..RowIndex2, so a whole run is added at once when its type
                        // matches a requested flag.
                        while (bFormula ? jumper.MoveNextFormulaBlock() : jumper.MoveNextContantsBlock())
                        {
                            switch (jumper.DataType)
                            {
                                default:
                                    break;
                                case ColumnData.DataType.Object:
                                    if ((value & SpecialCellsValue.Unknown) != 0)
                                        storage.Merge(jumper.RowIndex, colidx, jumper.RowIndex2, colidx);
                                    break;
                                case ColumnData.DataType.Boolean:
                                    if ((value & SpecialCellsValue.Logical) != 0)
                                        storage.Merge(jumper.RowIndex, colidx, jumper.RowIndex2, colidx);
                                    break;
                                case ColumnData.DataType.Error:
                                    if ((value & SpecialCellsValue.Errors) != 0)
                                        storage.Merge(jumper.RowIndex, colidx, jumper.RowIndex2, colidx);
                                    break;
                                case ColumnData.DataType.SByte:
                                case ColumnData.DataType.Byte:
                                case ColumnData.DataType.Int16:
                                case ColumnData.DataType.UInt16:
                                case ColumnData.DataType.Int32:
                                case ColumnData.DataType.UInt32:
                                case ColumnData.DataType.Single:
                                case ColumnData.DataType.Double:
                                case ColumnData.DataType.Int64:
                                case ColumnData.DataType.UInt64:
                                case ColumnData.DataType.Decimal:
                                case ColumnData.DataType.TimeSpan:
                                case ColumnData.DataType.DateTime:
                                    if ((value & SpecialCellsValue.Numbers) != 0)
                                        storage.Merge(jumper.RowIndex, colidx, jumper.RowIndex2, colidx);
                                    break;
                                case ColumnData.DataType.Char:
                                case ColumnData.DataType.String:
                                    if ((value & SpecialCellsValue.TextValues) != 0)
                                        storage.Merge(jumper.RowIndex, colidx, jumper.RowIndex2, colidx);
                                    break;
                                case ColumnData.DataType.Formula:
                                    // A formula block has to be checked cell by cell, because each
                                    // formula cell carries its own cached result type.
                                    FormulaData[] formulaData = jumper.GetFormulaDataArray();
                                    // ArrayIndex is the block's offset into the formula array, so
                                    // cell row = RowIndex + (index - ArrayIndex).
                                    for (int index = jumper.ArrayIndex, endIndex = index + jumper.Length; index < endIndex; ++index)
                                    {
                                        bool shouldMerge;
                                        // In this switch and the nested one, continue skips the
                                        // cell, so result types not listed are never selected.
                                        switch (formulaData[index]._valueType)
                                        {
                                            default:
                                                continue;
                                            case FormulaData.ValueType.Error:
                                            case FormulaData.ValueType.SpilledArrayError:
                                                shouldMerge = ((value & SpecialCellsValue.Errors) != 0);
                                                break;
                                            case FormulaData.ValueType.Logical:
                                                shouldMerge = ((value & SpecialCellsValue.Logical) != 0);
                                                break;
                                            case FormulaData.ValueType.Text:
                                            case FormulaData.ValueType.EmptyText:
                                                shouldMerge = ((value & SpecialCellsValue.TextValues) != 0);
                                                break;
                                            case FormulaData.ValueType.Object:
                                                shouldMerge = ((value & SpecialCellsValue.Unknown) != 0);
                                                break;
                                            case FormulaData.ValueType.Zero:
                                            case FormulaData.ValueType.Number:
                                            case FormulaData.ValueType.Date:
                                            case FormulaData.ValueType.TimeSpan:
                                                shouldMerge = ((value & SpecialCellsValue.Numbers) != 0);
                                                break;
                                            case FormulaData.ValueType.SpilledArray:
                                                // A spilled array is classified by the first value
                                                // of its array reference, using the calc engine's
                                                // value types.
                                                GrapeCity.CalcEngine.CellValue cellValue = formulaData[index].ArrayReference.FirstValue;
                                                switch (cellValue._valueType)
                                                {
                                                    default:
                                                        continue;

                                                    case GrapeCity.CalcEngine.ValueType.Error:
                                                    case GrapeCity.CalcEngine.ValueType.NA:
                                                        shouldMerge = ((value & SpecialCellsValue.Errors) != 0);
                                                        break;
                                                    case GrapeCity.CalcEngine.ValueType.Logical:
                                                        shouldMerge = ((value & SpecialCellsValue.Logical) != 0);
                                                        break;
                                                    case GrapeCity.CalcEngine.ValueType.Text:
                                                        shouldMerge = ((value & SpecialCellsValue.TextValues) != 0);
                                                        break;
                                                    case GrapeCity.CalcEngine.ValueType.Integer:
                                                    case GrapeCity.CalcEngine.ValueType.Real:
                                                    case GrapeCity.CalcEngine.ValueType.Time:
                                                    case GrapeCity.CalcEngine.ValueType.Span:
                                                        shouldMerge = ((value & SpecialCellsValue.Numbers) != 0);
                                                        break;
                                                    case GrapeCity.CalcEngine.ValueType.ByteArray:
                                                    case GrapeCity.CalcEngine.ValueType.Union:
                                                        shouldMerge = ((value & SpecialCellsValue.Unknown) != 0);
                                                        break;
                                                }
                                                break;
                                        }
                                        if (shouldMerge)
                                            storage.Merge(jumper.RowIndex + index - jumper.ArrayIndex, colidx);
                                    }
                                    break;
                            }
                        }
                        coldata = jumper.MoveNextNonEmptyColumn();
                    }
                    break;
                case SpecialCellType.Formulas:
                    bFormula = true;
                    // Re-enters the shared Constants code with bFormula set, so formula blocks are
                    // scanned instead of constant blocks.
                    goto GET_FORMULAS;
                case SpecialCellType.LastCell:
                    // The last cell is taken from the used range, not from this range.
                    IRange retval = ((IWorksheet)this._worksheet).UsedRange;
                    range = ((Range)retval).GetAccessibleRangeRef();
                    // A one-cell used range is returned as is.
                    if ((range.RowCount == 1) && (range.ColumnCount == 1))
                        return retval;
                    // Otherwise the bottom-right corner of the used range becomes a single-cell
                    // Range.
                    return new Range(ws, range.Row2, range.Column2, true);
                case SpecialCellType.SameFormatConditions:
                    // A sheet without conditional formats falls to default and yields null.
                    if (ws._formatConditions == null)
                        goto default;
                    // Selects the cells whose set of format conditions equals that of the range's
                    // top-left cell.
                    storage = GetSameItems(ws._formatConditions, range);
                    break;
                case SpecialCellType.AllFormatConditions:
                    if (ws._formatConditions == null)
                        goto default;
                    // Gets the R-tree node indexes of every conditional-format rectangle that
                    // touches the range; count is how many there are.
                    int[] nodeIdx = ws._formatConditions.GetAffectedSplitableObjectIndexes(range.Row, range.Column, range.Row2, range.Column2, out count);
                    RTree<long>.RTreeNode[] nodes = ws._formatConditions._rTree._nodes;
                // Shared by AllFormatConditions and AllValidation. Both set nodeIdx, nodes and
                // count before jumping here.
                GET_STORAGES:
                    if (count != 0)
                    {
                        storage = new AutoMergedCellStorage();
                        for (int n = 0; n < count; n++)
                        {
                            int nIndex = nodeIdx[n];
                            // Builds the node's rectangle and clips it to the range, so only the
                            // part inside the range is selected.
                            var validator = new Reference(nodes[nIndex].Top, nodes[nIndex].Left, nodes[nIndex].Bottom, nodes[nIndex].Right);
                            validator = validator.IntersectWith(ref range);
                            if (!validator.IsEmpty())
                                storage.Merge(validator.Row, validator.Column, validator.Row2, validator.Column2);
                        }
                    }
                    else
                        storage = null;
                    break;
                case SpecialCellType.SameValidation:
                    // SameValidation applies the same top-left matching as SameFormatConditions,
                    // but to data validations.
                    if (ws._dataValidations != null)
                    {
                        storage = GetSameItems(ws._dataValidations, range);
                        break;
                    }
                    else
                        goto default;
                case SpecialCellType.AllValidation:
                    if (ws._dataValidations != null)
                    {
                        nodeIdx = ws._dataValidations.GetAffectedSplitableObjectIndexes(range.Row, range.Column, range.Row2, range.Column2, out count);
                        nodes = ws._dataValidations._rTree._nodes;
                        goto GET_STORAGES;
                    }
                    else
                        goto default;
                case SpecialCellType.Visible:
                    // Splits the range's rows into runs of visible rows, using the layout's
                    // visibility bitmap for Row..Row2; the next line does the same for columns.
                    SpreadsheetHelper.GetVisibleBlocks(ws, range.Row, range.RowCount, range.Row2 + 1, ws._layoutManager.GetRowAxisVisibilityAsIntervalBitmap(range.Row, range.Row2, false), out var rowBlocks);
                    SpreadsheetHelper.GetVisibleBlocks(ws, range.Column, range.ColumnCount, range.Column2 + 1, ws._layoutManager.GetColumnAxisVisibilityAsIntervalBitmap(range.Column, range.Column2), out var colBlocks);
                    // Every pair of a visible row run and a visible column run is one rectangle,
                    // e.g. 2 row runs and 3 column runs give 6.
                    int nCount = rowBlocks._size * colBlocks._size;
                    if (nCount == 0)
                        goto default;
                    // A single rectangle is returned as a plain Range instead of a MultiRange.
                    if (nCount == 1)
                    {
                        return new Range(ws,
                           rowBlocks._innerArray[0].Index, colBlocks._innerArray[0].Index,
                           rowBlocks._innerArray[0].Index2, colBlocks._innerArray[0].Index2,
                           true);
                    }
                    // nRow and colidx are reused here as the row-run index and the output slot;
                    // output is in row-major order.
                    nRow = 0;
                    colidx = 0;
                    Range[] ranges = new Range[nCount];
                    while (nRow < rowBlocks._size)
                    {
                        int start = rowBlocks._innerArray[nRow].Index, end = rowBlocks._innerArray[nRow].Index2;
                        for (int n = 0; n < colBlocks._size; n++)
                        {
                            ranges[colidx] = new Range(ws, start, colBlocks._innerArray[n].Index, end, colBlocks._innerArray[n].Index2, true);
                            ++colidx;
                        }
                        ++nRow;
                    }
                    return new MultiRange(ws, ranges);
                default:
                    return null;
            }
            // Converts the collected cells into the return value: null when empty or missing, a
            // Range for one rectangle, otherwise a MultiRange in storage order.
            if (storage != null)
            {
                if ((count = storage.Count) > 0)
                {
                    if (count == 1)
                    {
                        var byWhat = storage[0];
                        return new Range(ws, byWhat);
                    }
                    Range[] ranges = new Range[count];
                    for (int i = 0; i < count; ++i)
                    {
                        var byWhat = storage[i];
                        ranges[i] = new Range(ws, byWhat);
                    }
                    return new MultiRange(ws, ranges);
                }
            }
            return null;
        }
        /// <summary>
        /// Finds the cells in range whose conditional objects are exactly the same set as those on
        /// the range's top-left cell. Returns null when that cell has none or the collection is
        /// null.
        /// </summary>
        private AutoMergedCellStorage? GetSameItems<TItem, TObject, TExecutedResult>(ConditionalObjects<TItem, TObject, TExecutedResult> dataValidations, Reference range)
            where TItem : ConditionalObjects<TItem, TObject, TExecutedResult>.ConditionalItem
            where TObject : ConditionalObjects<TItem, TObject, TExecutedResult>.ConditionalObject
        {
            if (dataValidations != null)
            {
                // Queries only the top-left cell, so its set of objects is the pattern that every
                // other cell is compared with.
                int[] indexes = dataValidations.GetAffectedSplitableObjectIndexes(range.Row, range.Column, range.Row, range.Column, out int count);
                if (count != 0)
                {
                    // Reduces the node hits to distinct objects; num is how many any matching cell
                    // must also have.
                    List<TObject> result = dataValidations.GetUniqueObjects(indexes, count)!;
                    int num = result.Count;
                    // Sorting both lists lets the comparison below go position by position, so the
                    // order in which objects were found does not matter.
                    result.Sort();
                    AutoMergedCellStorage matched = new AutoMergedCellStorage();
                    // The top-left cell always matches itself, so the result is never empty.
                    matched.Merge(range.Row, range.Column);
                    RTree<long>.RTreeNode[] nodes = dataValidations._rTree._nodes;
                    // Only cells inside the node rectangles that cover the top-left cell are
                    // examined.
                    for (int i = 0; i < indexes.Length; i++)
                    {
                        int nIndex = indexes[i];
                        var validator = new Reference(nodes[nIndex].Top, nodes[nIndex].Left, nodes[nIndex].Bottom, nodes[nIndex].Right);
                        validator = validator.IntersectWith(ref range);
                        if (!validator.IsEmpty())
                        {
                            for (int nr = validator.Row, lr = validator.Row2; nr <= lr; ++nr)
                            {
                                for (int nc = validator.Column, lc = validator.Column2; nc <= lc; ++nc)
                                {
                                    // For each candidate cell, gets its own distinct, sorted set
                                    // of objects.
                                    var idxes = dataValidations.GetAffectedSplitableObjectIndexes(nr, nc, nr, nc, out int cnt);
                                    var re = dataValidations.GetUniqueObjects(idxes, cnt);
                                    // A different count rules the cell out at once; otherwise
                                    // every object must be the same instance, compared by
                                    // reference.
                                    if ((re != null) && (re.Count == num))
                                    {
                                        re.Sort();
                                        for (int c = 0; c < num; ++c)
                                        {
                                            if (!object.ReferenceEquals(result[c], re[c]))
                                                goto NEXT;
                                        }
                                        // Reached only when all num objects matched; a mismatch
                                        // jumps to NEXT and skips this merge.
                                        matched.Merge(nr, nc);
                                    }
                                NEXT:;
                                }
                            }
                        }
                    }

                    return matched;
                }
            }
            return null;
        }

        /// <summary>
        /// Deletes the range by shifting neighbouring cells into it or removing whole rows or
        /// columns. It works on the Row/Column properties directly.
        /// </summary>
        public void Delete(DeleteShiftDirection shift = DeleteShiftDirection.Default)
        {
            Worksheet ws = this._worksheet;
            switch (shift)
            {
                case DeleteShiftDirection.ShiftUp:
                    // Moves everything below the range up to the range's top row over the range's
                    // columns. Example: 100 rows and range rows 10..12 moves rows 13..99, 87 rows,
                    // to row 10.
                    ws.Move(Row2 + 1, Column, Row, Column, ws.RowCount - Row2 - 1, ColumnCount, ManipulationOptions.All, null);
                    return;
                case DeleteShiftDirection.ShiftToLeft:
                    // Same as ShiftUp but along columns: everything right of the range moves left
                    // to the range's first column, over the range's rows.
                    ws.Move(Row, Column2 + 1, Row, Column, RowCount, ws.ColumnCount - Column2 - 1, ManipulationOptions.All, null);
                    return;
                case DeleteShiftDirection.EntireRow:
                    // The final true is passed through to RemoveRows; the same flag goes to
                    // RemoveColumns below.
                    ws.RemoveRows(Row, RowCount, true);
                    return;
                case DeleteShiftDirection.EntireColumn:
                    ws.RemoveColumns(Column, ColumnCount, true);
                    return;
                default:
                    // With Default, a range whose column is -1 (an entire-row reference) deletes
                    // rows, and one whose row is -1 deletes columns. Any other range is left
                    // untouched.
                    if (_column == -1)
                        goto case DeleteShiftDirection.EntireRow;
                    if (_row == -1)
                        goto case DeleteShiftDirection.EntireColumn;
                    return;
            }
        }

        public ActionResult<object> TextToColumns(IRange destination, TextParsingType dataType = TextParsingType.Delimited, TextQualifier textQualifier = TextQualifier.None, bool consecutiveDelimiter = false, bool tab = false, bool semicolon = false, bool comma = false, bool space = false, bool other = false, char otherChar = '\0', Tuple<int, ColumnDataType>[]? fieldInfo = null, char decimalSeparator = '\0', char thousandsSeparator = '\0', bool trailingMinusNumbers = false)
        {
            // Only a concrete Range destination is accepted; its sheet and top-left cell become
            // the destination, and any other IRange gives Failed.
            if (destination is Range range) return TextToColumns(range._worksheet, range.Row, range.Column, dataType, textQualifier, consecutiveDelimiter, tab, semicolon, comma, space, other, otherChar, fieldInfo, decimalSeparator, thousandsSeparator, trailingMinusNumbers);
            return ActionResult<object>.Failed;
        }

        public ActionResult<object> TextToColumns(string destination, TextParsingType dataType = TextParsingType.Delimited, TextQualifier textQualifier = TextQualifier.None, bool consecutiveDelimiter = false, bool tab = false, bool semicolon = false, bool comma = false, bool space = false, bool other = false, char otherChar = '\0', Tuple<int, ColumnDataType>[]? fieldInfo = null, char decimalSeparator = '\0', char thousandsSeparator = '\0', bool trailingMinusNumbers = false)
        {
            // Parses the destination text relative to this range's worksheet at row 0, column 0. A
            // parse failure returns Failed instead of throwing.
            if (UI.UIHelper.ParseRangeReference(this._worksheet, 0, 0, destination, true, false, out RangeReference dest, out Worksheet? ws))
            {
                return TextToColumns(ws!, dest.Row, dest.Column, dataType, textQualifier, consecutiveDelimiter, tab, semicolon, comma, space, other, otherChar, fieldInfo, decimalSeparator, thousandsSeparator, trailingMinusNumbers);
            }
            return ActionResult<object>.Failed;
        }

        public ActionResult<object> TextToColumns(int row = -1, int column = -1, TextParsingType dataType = TextParsingType.Delimited, TextQualifier textQualifier = TextQualifier.None, bool consecutiveDelimiter = false, bool tab = false, bool semicolon = false, bool comma = false, bool space = false, bool other = false, char otherChar = '\0', Tuple<int, ColumnDataType>[]? fieldInfo = null, char decimalSeparator = '\0', char thousandsSeparator = '\0', bool trailingMinusNumbers = false)
        {
            // Uses this range's worksheet as the destination sheet; the default -1 row and column
            // are passed through unchanged.
            return TextToColumns(this._worksheet, row, column, dataType, textQualifier, consecutiveDelimiter, tab, semicolon, comma, space, other, otherChar, fieldInfo, decimalSeparator, thousandsSeparator, trailingMinusNumbers);
        }

        internal ActionResult<object> TextToColumns(Worksheet worksheet, int row = -1, int column = -1, TextParsingType dataType = TextParsingType.Delimited, TextQualifier textQualifier = TextQualifier.None, bool consecutiveDelimiter = false, bool tab = false, bool semicolon = false, bool comma = false, bool space = false, bool other = false, char otherChar = '\0', Tuple<int, ColumnDataType>[]? fieldInfo = null, char decimalSeparator = '\0', char thousandsSeparator = '\0', bool trailingMinusNumbers = false)
        {
            // This range is always the source; the destination sheet and cell go to the worksheet
            // as separate arguments.
            Reference destRef = GetAccessibleRangeRef();
            return this._worksheet.TextToColumns(destRef, worksheet, row, column, dataType, textQualifier, consecutiveDelimiter, tab, semicolon, comma, space, other, otherChar, fieldInfo, decimalSeparator, thousandsSeparator, trailingMinusNumbers, true);
        }

        /// <summary>
        /// Removes rows whose selected columns repeat and returns the value of the worksheet's
        /// RemoveDuplicates, or 0 when the input is rejected. columns holds zero-based offsets from
        /// the range's first column.
        /// </summary>
        internal int RemoveDuplicatesInternal(int[]? columns, YesNoGuess header, ref AdjustExpressionData adjustData, bool shouldAdjustRangeData = false)
        {
            Worksheet ws = this._worksheet;
            Reference range = GetAccessibleRangeRef();
            if (columns != null)
            {
                // Every offset must lie inside the range; a single bad offset rejects the whole
                // call with 0.
                int nColCount = columns.Length;
                int nDupColumnCount = range.ColumnCount;
                for (int nCol = 0; nCol < nColCount; ++nCol)
                {
                    int nRelativeCol = columns[nCol];
                    if ((nRelativeCol < 0) || (nRelativeCol >= nDupColumnCount))
                        return 0;
                }
                // Listing as many columns as the range has is treated like passing null, the same
                // value the public method uses by default.
                if (nColCount == range.ColumnCount)
                    columns = null;
            }
            if (shouldAdjustRangeData)
            {
                // May widen or move range to the surrounding data. When it belongs to a table, the
                // table path runs directly on that range and skips the header handling below.
                SpreadsheetHelper.GetRemoveDuplicatesRange(ws, ref range, out Table table, false);
                if (table != null)
                    return new Range(ws, range).RemoveDuplicates(ws, range.Row, range.Column, range.Row2, range.Column2, columns, ref adjustData);
            }
            // Guess becomes Yes only when the worksheet detects headers in the range; otherwise it
            // is treated as No.
            if ((header == YesNoGuess.Guess) && ws.HasHeaders(range.Row, range.Column, range.Row2, range.Column2))
                header = YesNoGuess.Yes;
            bool bHeader = (header == YesNoGuess.Yes);
            if (bHeader)
            {
                // Drops the header row from the data. If only one data row would remain, there is
                // nothing to compare and 0 is returned.
                if (++range.Row == range.Row2)
                    return 0;
            }
            // Repeats the merged-cell and array checks with the final header choice; any negative
            // code aborts with 0.
            if (CanRemoveDuplicates(bHeader) < 0)
                return 0;
            return RemoveDuplicates(ws, range.Row, range.Column, range.Row2, range.Column2, columns, ref adjustData);
        }

        /// <summary>
        /// Public entry. Only Yes counts as a header for the first check; Guess is settled later
        /// inside RemoveDuplicatesInternal.
        /// </summary>
        public int RemoveDuplicates(int[]? columns = null, YesNoGuess header = YesNoGuess.No)
        {
            AdjustExpressionData data = new AdjustExpressionData();
            // CanRemoveDuplicates returns 1 or a negative code, so this runs the removal only when
            // every check passed.
            if (CanRemoveDuplicates(header == YesNoGuess.Yes) > 0)
                return RemoveDuplicatesInternal(columns, header, ref data, true);
            return 0;
        }

        /// <summary>
        /// Returns 1 when duplicate removal is allowed and a negative code otherwise: -3 for too
        /// few data rows, -1 for merged cells that do not tile the range, and -2 for array
        /// formulas.
        /// </summary>
        internal int CanRemoveDuplicates(bool hasHeader)
        {
            Reference range = GetAccessibleRangeRef();
            int nRow = range.Row;
            int nRowLast = range.Row2;
            int nCol = range.Column;
            int nColLast = range.Column2;
            // A header row does not count as data. Example: rows 5..6 with a header leave one data
            // row, which gives -3.
            int nRowCount = hasHeader ? (nRowLast - nRow) : (nRowLast - nRow + 1);
            if (nRowCount <= 1)
                return -3;
            Reference[]? mergedCells = null;
            // When merged cells exist, they must all be the same size and together cover the whole
            // range.
            if (_worksheet.LayoutManager.FindMergedCell(nRow, nCol, nRowLast, nColLast, ref mergedCells))
            {
                Reference mergedRange = mergedCells![0];
                int nMergedRowCount = mergedRange.RowCount, nMergedColCount = mergedRange.ColumnCount;
                // Any merged cell whose shape differs from the first one rejects the range with
                // -1.
                for (int n = 1; n < mergedCells.Length; ++n)
                {
                    int nRow2 = mergedCells[n].RowCount, nCol2 = mergedCells[n].ColumnCount;
                    if ((nRow2 != nMergedRowCount) || (nCol2 != nMergedColCount))
                        return -1;
                }
                // Equal shapes still need full coverage. Example: a 4x2 range with four 1x2 merges
                // gives 1*2*4 = 8 = 4*2 and passes.
                if (nMergedRowCount * nMergedColCount * mergedCells.Length != range.RowCount * range.ColumnCount)
                    return -1;
            }

            var jumper = new ColumnDataJumper();
            // Scans only formula blocks column by column, because only formulas can produce
            // arrays.
            var coldata = jumper.Init(this._worksheet, nCol, nColLast, nRow, nRowLast, false, true);
            if (coldata != null)
            {
                do
                {
                    while (jumper.MoveNextFormulaBlock())
                    {
                        FormulaData[] formulaRows = coldata._formulaDataHeap.Values;
                        int nIndex = jumper.ArrayIndex;
                        for (int i = nIndex, l = nIndex + jumper.Length; i < l; ++i)
                        {
                            // A spilled array that did not end in a spill error, or any cell that
                            // is part of an array formula, gives -2. && binds tighter than ||, so
                            // HasArray is checked on its own.
                            if (((formulaRows[i]._flags & FormulaData.FormulaDataFlags.SpilledArray) != 0) && formulaRows[i]._valueType != FormulaData.ValueType.SpilledArrayError || this._worksheet.Range(jumper.RowIndex + i - nIndex, coldata.ColumnIndex, true).HasArray)
                                return -2;
                        }
                    }
                    coldata = jumper.MoveNextNonEmptyColumn();
                } while (coldata != null);
            }

            // All checks passed.
            return 1;
        }
    }
}

/*
 * Builds address strings relative to a base cell, invalidates the screen area a range covers,
 * merges and unmerges cells, and collects the cells a range's formulas refer to. Row or column
 * fields equal to -1 stand for whole columns or whole rows, and the refresh, intersection and
 * auto-fit code widens or matches them accordingly. Merging captures the block's common outer
 * border and then asks the layout manager to merge. It then clears every cell but the top-left and
 * rebuilds styles and borders on the block it finds, before moving any comment note on the anchor
 * cell. Precedent lookup walks formula blocks column by column and fills one R-tree per referenced
 * sheet. It then turns each stored rectangle into a Range or ExternalRange.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;
using System;

namespace GrapeCity.Spreadsheet.API
{
    internal partial class Range : IRange, IValidation, IAreas
    {
        #region methods
        /// <summary>
        /// An empty or null relativeTo makes the base cell (0,0). Otherwise the text must parse as
        /// an A1 reference that is neither a whole row nor a whole column, or the method returns
        /// null; only the parsed reference's top-left cell is used as the base.
        /// </summary>
        string IRange.Address(bool rowAbsolute, bool columnAbsolute, ReferenceStyle refStyle, bool external, string relativeTo)
        {
            RangeReference rr;
            if (string.IsNullOrEmpty(relativeTo))
                rr = new RangeReference(0, 0, default(CellRelation));
            else
            {
                rr = default;
                if (!FormulaEngine.TryParseA1ReferenceInternal(relativeTo, 0, 0, ref rr) || rr.IsWholeRow || rr.IsWholeColumn)
                    return null;
            }
            // The cached builder must be released through GetStringAndRelease so it goes back to
            // the cache; an early return between the two calls would leave it checked out.
            var sb = StringBuilderCache.Acquire(16);
            Address(sb, rowAbsolute, columnAbsolute, refStyle, external, (CellReference)rr._topLeft, false);
            return StringBuilderCache.GetStringAndRelease(sb);
        }

        /// <summary>
        /// A null relativeTo means the base cell (0,0); otherwise only the Row and Column of
        /// relativeTo are used, whatever its size.
        /// </summary>
        string IRange.Address(bool rowAbsolute, bool columnAbsolute, ReferenceStyle refStyle, bool external, IRange relativeTo)
        {
            var sb = StringBuilderCache.Acquire(16);
            Address(sb, rowAbsolute, columnAbsolute, refStyle, external, relativeTo == null ? new CellReference(0, 0) : new CellReference(relativeTo.Row, relativeTo.Column), false);
            return StringBuilderCache.GetStringAndRelease(sb);
        }

        /// <summary>
        /// Does nothing unless a UI manager is attached and this range's sheet is the workbook's
        /// active sheet. A -1 row or column is widened to the full sheet extent before
        /// invalidating.
        /// </summary>
        internal virtual void RefreshUI()
        {
            var worksheet = _worksheet;
            var workbookSet = worksheet._workbookSet;

            if (!workbookSet._isUIManagerAttached)
                return;
            if (worksheet._workbook.ActiveSheet != worksheet)
                return;

            // Example: _row = -1, _column = 2, _column2 = 4 is a whole-column range, so rows 0 to
            // _rowCount - 1 of columns 2 to 4 are invalidated.
            if (_row == -1)
            {
                if (_column == -1)
                {
                    workbookSet._uiManager.Invalidate(worksheet, 0, 0, worksheet._rowCount - 1, worksheet._columnCount - 1, ActionCategory.General, null);
                    return;
                }
                workbookSet._uiManager.Invalidate(worksheet, 0, _column, worksheet._rowCount - 1, _column2, ActionCategory.General, null);
                return;
            }
            if (_column == -1)
            {
                workbookSet._uiManager.Invalidate(worksheet, _row, 0, _row2, worksheet._columnCount - 1, ActionCategory.General, null);
                return;
            }
            workbookSet._uiManager.Invalidate(worksheet, _row, _column, _row2, _column2, ActionCategory.General, null);
        }

        internal void RefreshUI(ref Reference rangeRef, ActionCategory category, object contextData = null)
        {
            RefreshUI(_worksheet, ref rangeRef, category, contextData);
        }

        /// <summary>
        /// Unlike the instance overloads, this version also accepts a sub-worksheet whose Owner is
        /// the active sheet. It passes the reference coordinates unchanged, without widening -1
        /// values.
        /// </summary>
        static void RefreshUI(Worksheet worksheet, ref Reference rangeRef, ActionCategory category, object contextData)
        {
            var workbookSet = worksheet._workbookSet;

            if (!workbookSet._isUIManagerAttached)
                return;
            Worksheet worksheet2 = worksheet._workbook.ActiveSheet, activeSheet = worksheet2;
            if (worksheet2 != worksheet && (worksheet.Type != _WorksheetType.SubWorksheet || ((SubWorksheet)worksheet).Owner != activeSheet))
                return;
            // The invalidation is queued rather than applied at once, and ResumeDataChanged is
            // then called to let the queued change go through.
            workbookSet._uiManager.QueueInvalidate(worksheet, rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, category, contextData);
            workbookSet._uiManager.ResumeDataChanged(false, true, false);
        }

        /// <summary>
        /// The calc engine is told of a painting change before the active-sheet check, so that
        /// notice also happens for inactive sheets. Its last argument is true only when the
        /// category includes Layout.
        /// </summary>
        internal virtual void RefreshUI(ActionCategory category, object contextData)
        {
            var worksheet = _worksheet;
            var workbookSet = worksheet._workbookSet;

            if (!workbookSet._isUIManagerAttached)
                return;
            worksheet.NotifyPaintingChange2CalcEngine(-1, -1, -1, -1, (category & ActionCategory.Layout) != 0);
            if (worksheet._workbook.ActiveSheet != worksheet)
                return;
            if (_row == -1)
            {
                if (_column == -1)
                {
                    workbookSet._uiManager.Invalidate(worksheet, 0, 0, worksheet._rowCount - 1, worksheet._columnCount - 1, category, contextData);
                    return;
                }
                workbookSet._uiManager.Invalidate(worksheet, 0, _column, worksheet._rowCount - 1, _column2, category, contextData);
                return;
            }
            if (_column == -1)
            {
                workbookSet._uiManager.Invalidate(worksheet, _row, 0, _row2, worksheet._columnCount - 1, category, contextData);
                return;
            }
            workbookSet._uiManager.Invalidate(worksheet, _row, _column, _row2, _column2, category, contextData);
        }

        internal void OnStyleChanged()
        {
        }

        /// <summary>
        /// Each dimension passes when either range has -1 there, because a whole row or column
        /// spans every index. Otherwise it uses a closed-interval overlap test. Example: rows 2..5
        /// and 5..8 give 5 &lt;= 5 and 2 &lt;= 8, so they intersect.
        /// </summary>
        internal bool IsIntersected(Range range2)
        {
            int row = _row;
            int column = _column;
            int row2 = _row2;
            int column2 = _column2;
            int otherRow = range2._row;
            int otherColumn = range2._column;
            int otherRow2 = range2._row2;
            int otherColumn2 = range2._column2;
            return (row == -1 || otherRow == -1 || otherRow <= row2 && row <= otherRow2)
                && (column == -1 || otherColumn == -1 || otherColumn <= column2 && column <= otherColumn2);
        }

        /// <summary>
        /// Only whole-column ranges (row &lt; 0) auto-fit columns, and only whole-row ranges
        /// (column &lt; 0) auto-fit rows. An ordinary rectangle, or a range with both set to -1,
        /// does nothing.
        /// </summary>
        public void AutoFit(bool includeCustomSize = true, bool includeHidden = true)
        {
            var row = _row;
            if (row < 0)
            {
                // The row variable is reused to hold the first column index, so the check below
                // reads as column >= 0.
                row = _column;
                if (row >= 0 && _worksheet.AutoFitColumn(row, _column2, includeCustomSize, includeHidden))
                {
                    // The UI manager is told of the layout change only when AutoFitColumn returns
                    // true.
                    _worksheet.NotifyUIManager(-1, row, -1, _column2, ActionCategory.Layout, true, false);
                }
            }
            else if (_column < 0)
                _worksheet.AutoFitRow(row, _row2, includeCustomSize, includeHidden);
        }

        public bool Merge(bool across = false, bool vertical = true, bool replace = false)
        {
            var rangeRef = GetAccessibleRangeRef();
            return MergeInternal(_worksheet, rangeRef, across, vertical, replace);
        }

        /// <summary>
        /// With across set, no border is captured and the style, border, clearing and comment steps
        /// below are skipped; only the merge itself and the UI refresh run. checkStopProcessingOnly
        /// returns right after a successful layout-manager call.
        /// </summary>
        internal static bool MergeInternal(Worksheet worksheet, Reference rangeRef, bool across = false, bool vertical = true, bool replace = false, 
            bool clearCellValue = true, bool notifyUI = true, bool checkStopProcessing = true, bool checkStopProcessingOnly = false)
        {
            bool topBdr, leftBdr, rightBdr, bottomBdr, diagonalDown, diagonalUp;
            Border border;
            BorderLine top, left, right, bottom, diagonal;
            if (across)
            {
                topBdr = leftBdr = rightBdr = bottomBdr = diagonalDown = diagonalUp = false;
                border = default;
                top = left = right = bottom = diagonal = default;
            }
            else
            {
                // The common style of the whole rectangle gives the borders every cell shares.
                // These become the outer border of the merged block.
                border = Styles.GetCommonStyle(worksheet, rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, out _, true)._border;
                top = border._top;
                // A side counts as present only when its line style is neither Unset nor the zero
                // value.
                topBdr = top._style != BorderLineStyle.Unset && (byte)top._style != 0;
                left = border._left;
                leftBdr = left._style != BorderLineStyle.Unset && (byte)left._style != 0;
                right = border._right;
                rightBdr = right._style != BorderLineStyle.Unset && (byte)right._style != 0;
                bottom = border._bottom;
                bottomBdr = bottom._style != BorderLineStyle.Unset && (byte)bottom._style != 0;
                diagonal = border._diagonal;
                // The diagonal flags are read only when a diagonal line is present; otherwise both
                // stay false even if the border marks a direction.
                if (diagonal._style != BorderLineStyle.Unset && (byte)diagonal._style != 0)
                {
                    diagonalDown = border._diagonalDown == 1;
                    diagonalUp = border._diagonalUp == 1;
                }
                else
                {
                    diagonalDown = false;
                    diagonalUp = false;
                }
            }

            var ret = worksheet._layoutManager.Merge(rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, across, vertical, replace,
                clearCellValue, checkStopProcessing, checkStopProcessingOnly);
            
            // A failed merge returns false before anything is cleared or restyled.
            if (!ret.Success)
                return false;

            if (checkStopProcessingOnly)
                return true;

            // From here on, styles, borders, OnAfterMerged and the UI refresh use mergedRangeRef,
            // the block the layout manager reports. Clearing, comment placement and the calc
            // notice use the requested rangeRef.
            if (!worksheet._layoutManager.FindMergedCell(rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, out var mergedRangeRef))
                return false;

            if (!across)
            {
                if (clearCellValue)
                {
                    var adjustData = default(AdjustExpressionData);
                    var row = rangeRef.Row;
                    var row2 = rangeRef.Row2;
                    var column = rangeRef.Column;
                    var column2 = rangeRef.Column2;
                    ActionCategory category;
                    // The two clears together cover every cell but the top-left. Example: rows
                    // 1..3, columns 1..3. The first clears 2 rows and 1 column starting at (2,1).
                    // The second clears 3 rows and 2 columns starting at (1,2). Cell (1,1) keeps
                    // its content.
                    if (row != row2)
                        worksheet.ClearInternal(row + 1, column, row2 - row, 1, BaseManipulationOptions.Values | BaseManipulationOptions.Formulas
                            | BaseManipulationOptions.Comments | BaseManipulationOptions.Hyperlinks | BaseManipulationOptions.Formatting | BaseManipulationOptions.NumberFormats
                            | BaseManipulationOptions.ConditionalFormatting | BaseManipulationOptions.CellType | BaseManipulationOptions.Shape | BaseManipulationOptions.DataValidation
                            | BaseManipulationOptions.Sparkline | BaseManipulationOptions.Resetting, ref adjustData, false, false, out category);
                    if (column != column2)
                        worksheet.ClearInternal(row, column + 1, row2 - row + 1, column2 - column, BaseManipulationOptions.Values | BaseManipulationOptions.Formulas
                            | BaseManipulationOptions.Comments | BaseManipulationOptions.Hyperlinks | BaseManipulationOptions.Formatting | BaseManipulationOptions.NumberFormats
                            | BaseManipulationOptions.ConditionalFormatting | BaseManipulationOptions.CellType | BaseManipulationOptions.Shape | BaseManipulationOptions.DataValidation
                            | BaseManipulationOptions.Sparkline | BaseManipulationOptions.Resetting, ref adjustData, false, false, out category);
                }

                var legacyBorder = worksheet._workbook.IsLegacyBorder();
                var worksheetStyleStorage = worksheet._styleStorage;
                var workbookStyleStorage = worksheet._workbook._styles._workbookStyleStorage;

                // int.MinValue means the anchor cell has no style of its own, and the style steps
                // are then skipped.
                var i = worksheetStyleStorage.GetStyle(mergedRangeRef.Row, mergedRangeRef.Column);
                if (i != int.MinValue)
                {
                    bool elim = false;
                    var styleData = workbookStyleStorage._styleDatas.Get(i);
                    // The border is removed from the anchor's style. If nothing else remains
                    // applied, an xfId of 0 leads to clearing formatting across the block. A
                    // positive xfId switches to the named style's data with no applyment flags.
                    if (styleData._borderID != int.MinValue)
                    {
                        styleData._borderID = int.MinValue;
                        styleData._applyment &= ~StyleFormatApplyment.Border;
                        if (styleData._applyment == StyleFormatApplyment.None)
                        {
                            if (styleData._xfId == 0)
                                elim = true;
                            else if (styleData._xfId > 0)
                            {
                                styleData = workbookStyleStorage._namedStyleDatas.Get(styleData._xfId)._styleData;
                                styleData._applyment = StyleFormatApplyment.None;
                            }
                        }
                    }
                    if (elim)
                    {
                        var modifier = new ClearStyleModifier(worksheetStyleStorage, ManipulationOptions.Formatting | ManipulationOptions.NumberFormats);
                        modifier.Apply(mergedRangeRef.Row, mergedRangeRef.Column, mergedRangeRef.Row2, mergedRangeRef.Column2);
                    }
                    else
                    {
                        // The anchor's remaining style data is applied to every cell of the merged
                        // block.
                        var modifier = new CellStyleModifier(worksheetStyleStorage, ref styleData);
                        modifier.Apply(mergedRangeRef.Row, mergedRangeRef.Column, mergedRangeRef.Row2, mergedRangeRef.Column2);
                    }
                }

                // This borders object spans the whole merged block, so the edge settings below act
                // on its outer sides.
                var borders = (BordersImpl)worksheet.Cells[mergedRangeRef.Row, mergedRangeRef.Column, mergedRangeRef.Row2, mergedRangeRef.Column2].Borders;
                if (topBdr || leftBdr || rightBdr || bottomBdr || diagonalDown || diagonalUp)
                {
                    // Outside legacy border mode, the top-left cell's inner bottom and right lines
                    // are cleared. This happens only when the block spans more than one row or
                    // column respectively.
                    if (!legacyBorder)
                    {
                        BordersImpl borders2 = null;
                        if (mergedRangeRef.Row != mergedRangeRef.Row2)
                        {
                            borders2 = (BordersImpl)worksheet.Cells[mergedRangeRef.Row, mergedRangeRef.Column].Borders;
                            borders2[BordersIndex.Bottom].SetDirectBorderLine(BorderLine.NoLine);
                        }
                        if (mergedRangeRef.Column != mergedRangeRef.Column2)
                        {
                            if (borders2 == null)
                                borders2 = (BordersImpl)worksheet.Cells[mergedRangeRef.Row, mergedRangeRef.Column].Borders;
                            borders2[BordersIndex.Right].SetDirectBorderLine(BorderLine.NoLine);
                        }
                    }

                    // Each of the six edges gets either the captured line or an explicit NoLine,
                    // so no edge keeps a value from before the merge.
                    if (topBdr)
                        borders[BordersIndex.Top].SetDirectBorderLine(top);
                    else
                        borders[BordersIndex.Top].SetDirectBorderLine(BorderLine.NoLine);
                    if (leftBdr)
                        borders[BordersIndex.Left].SetDirectBorderLine(left);
                    else
                        borders[BordersIndex.Left].SetDirectBorderLine(BorderLine.NoLine);
                    if (rightBdr)
                        borders[BordersIndex.Right].SetDirectBorderLine(right);
                    else
                        borders[BordersIndex.Right].SetDirectBorderLine(BorderLine.NoLine);
                    if (bottomBdr)
                        borders[BordersIndex.Bottom].SetDirectBorderLine(bottom);
                    else
                        borders[BordersIndex.Bottom].SetDirectBorderLine(BorderLine.NoLine);
                    if (diagonalDown)
                        borders[BordersIndex.DiagonalDown].SetDirectBorderLine(diagonal);
                    else
                        borders[BordersIndex.DiagonalDown].SetDirectBorderLine(BorderLine.NoLine);
                    if (diagonalUp)
                        borders[BordersIndex.DiagonalUp].SetDirectBorderLine(diagonal);
                    else
                        borders[BordersIndex.DiagonalUp].SetDirectBorderLine(BorderLine.NoLine);
                }
                else
                    borders.ApplyBorder(Border.NoBorder);

                worksheet.OnAfterMerged(ref mergedRangeRef, ref border);

                // Only merges across several columns move a comment note on the top-left cell. The
                // target anchor is in rangeRef.Row, one column past the right edge. The note moves
                // only when the measured distance is non-zero, and the measuring mode depends on
                // whether formulas are displayed.
                if (rangeRef.Column != rangeRef.Column2 && worksheet.IsCommentStorageAvailable() &&
                        worksheet.CommentStorage[rangeRef.Row, rangeRef.Column] is Comment comment)
                {
                    var dObj = comment._cellNote;

                    var anchorPoint2 = new AnchorPoint(rangeRef.Row, -10, rangeRef.Column2 + 1, 15);
                    worksheet._drawing.GetAnchorPoint(dObj, out var anchorPoint1, out _);
                    worksheet._layoutManager.GetDistance(ref anchorPoint1, ref anchorPoint2, out var dx, out var dy, worksheet._view.DisplayFormulas ? 2 : 1, 1);
                    if (dx != 0 || dy != 0)
                        worksheet._drawing.MoveByInternal(dObj, dx, dy, true, worksheet.View.DisplayFormulas, 1);
                }
                worksheet.NotifyPaintingChange2CalcEngine(ref rangeRef, false);
            }
            // The UI refresh runs for across merges too, and always uses the merged block found
            // above.
            if (notifyUI)
                RefreshUI(worksheet, ref mergedRangeRef, ActionCategory.MergedCells, null);
            return true;
        }

        public void UnMerge()
        {
            UnMerge(notifyUI: true);
        }

        /// <summary>
        /// Nothing happens unless a merged block is found in the accessible range and
        /// MergedCells.UnMerge reports success. OnUnMerged then gets the block that was found.
        /// </summary>
        internal virtual void UnMerge(bool notifyUI)
        {
            var rangeRef = GetAccessibleRangeRef();

            if (_worksheet._layoutManager.FindMergedCell(rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, out var mergedCell))
            {
                if (_worksheet._layoutManager.MergedCells.UnMerge(rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, false))
                {
                    _worksheet.OnUnMerged(ref mergedCell);

                    // This mirrors the merge: a comment note on the top-left cell of a
                    // multi-column range moves back beside the first column, one column to the
                    // right of rangeRef.Column.
                    if (rangeRef.Column != rangeRef.Column2 && _worksheet.IsCommentStorageAvailable() &&
                            _worksheet.CommentStorage[rangeRef.Row, rangeRef.Column] is Comment comment)
                    {
                        var dObj = comment._cellNote;

                        var worksheet = _worksheet;
                        var anchorPoint2 = new AnchorPoint(rangeRef.Row, -10, rangeRef.Column + 1, 15);
                        worksheet._drawing.GetAnchorPoint(dObj, out var anchorPoint1, out _);
                        worksheet._layoutManager.GetDistance(ref anchorPoint1, ref anchorPoint2, out var dx, out var dy, worksheet._view.DisplayFormulas ? 2 : 1, 1);
                        if (dx != 0 || dy != 0)
                            worksheet._drawing.MoveByInternal(dObj, dx, dy, true, worksheet.View.DisplayFormulas, 1);
                    }

                    // Unlike MergeInternal, both the calc-engine painting notice and the UI
                    // refresh here depend on notifyUI.
                    if (notifyUI)
                    {
                        _worksheet.NotifyPaintingChange2CalcEngine(ref rangeRef, false);
                        this.RefreshUI(ref mergedCell, ActionCategory.MergedCells, null);
                    }
                }
            }
        }

        internal virtual void NotifyStyleUIChanged(ActionCategory invalidateCategory = ActionCategory.General)
        {
            NotifyStyleUIChanged(_row, _column, _row2, _column2, invalidateCategory);
        }

        /// <summary>
        /// The sheet is taken from the style storage, not from _worksheet. Nothing is invalidated
        /// when no UI manager is attached or the sheet is not displaying, and the coordinates,
        /// including -1 values, pass through unchanged.
        /// </summary>
        internal void NotifyStyleUIChanged(int row, int column, int row2, int column2, ActionCategory invalidateCategory = ActionCategory.General)
        {
            var worksheet = _worksheetStyleStorage._worksheet;
            var workbookSet = worksheet._workbookSet;

            if (!workbookSet._isUIManagerAttached || !worksheet.IsDisplaying())
                return;
            workbookSet._uiManager.Invalidate(_worksheetStyleStorage._worksheet, row, column, row2, column2, invalidateCategory, null);
        }

        /// <summary>
        /// Returns null when no precedents are found. A single range is returned as it is, and
        /// several are wrapped in one MultiRange over this range's sheet.
        /// </summary>
        private IRange GetPrecedents(bool direct)
        {
            var ret = GetMultiPrecedents(direct);
            if (ret != null)
            {
                if (ret.Length == 1)
                    return ret[0];
                else
                {
                    return new MultiRange(_worksheet, Array.ConvertAll(ret, ir => (Range)ir));
                }
            }
            return null;
        }

        private IRange[] GetMultiPrecedents(bool direct, bool includeExternal = false, bool includeUnlinkedWorksheet = false)
        {
            var row = _row;
            var column = _column;
            var row2 = _row2;
            var column2 = _column2;
            var worksheet = _worksheet;
            // The rectangle is first narrowed to the accessible part of the sheet, so -1 whole-row
            // or whole-column values become concrete bounds before they are compared or walked.
            worksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);
            var rTrees = new System.Collections.Generic.Dictionary<WorksheetBase, RTree<string>>();

            var result = new DynamicArray<IRange>(0);

            // For a single cell inside a spilled dynamic array, row and column move to the array's
            // anchor, so the precedents are those of the spilling formula.
            if (row == row2 && column == column2)
            {
                var expr = worksheet.GetExpression2(row, column, out bool spilled);
                if (spilled)
                {
                    var rng = worksheet.GetDynamicArrayRange(row, column, false, false);
                    row = rng.Row;
                    column = rng.Column;
                }
                if (expr != null)
                {
                    GetPrecedents(expr, worksheet, row, row, column, rTrees, false, false, false, direct, includeExternal, includeUnlinkedWorksheet);
                }
            }
            else
            {
                ColumnDataJumper columnDataJumper = default;
                // Init returns the first column holding data, or null when none has any. The loop
                // below then takes formula blocks within the current column and moves on to the
                // next non-empty column when that column has no more blocks.
                var columnData = columnDataJumper.Init(worksheet, column, column2, row, row2, false, true);
                if (columnData != null)
                {
                    var exprRanges = worksheet._workbookSet._calcEngine._expressionRanges;
                    for (; ; )
                    {
                        if (columnDataJumper.MoveNextFormulaBlock())
                        {
                            var startRow = columnDataJumper.RowIndex;
                            var offset = columnDataJumper.ArrayIndex;
                            // Each expression range shares one expression over startRow..endRow.
                            // The array offset advances by the run length. Example: startRow 4,
                            // offset 0, endRow 6 processes rows 4-6, then offset becomes 3 and
                            // startRow 7.
                            do
                            {
                                ref var fd = ref columnDataJumper.GetFormulaDataArray()[offset];
                                var exprRangeIndex = fd._exprRangeIndex;
                                var exprRange = exprRanges[exprRangeIndex];
                                var expr = exprRange.Expression;
                                var endRow = exprRange._endRow;

                                GetPrecedents(expr, worksheet, startRow, endRow, columnData.ColumnIndex, rTrees,
                                    false, false, false, direct, includeExternal, includeUnlinkedWorksheet);
                                endRow++;

                                offset += endRow - startRow;
                                startRow = endRow;
                            } while (startRow <= columnDataJumper.RowIndex2);
                        }
                        else if ((columnData = columnDataJumper.MoveNextNonEmptyColumn()) == null)
                            break;
                    }
                }
            }

            // The R-trees are keyed by referenced sheet and filled by the calls above. An empty
            // dictionary gives null, not an empty array.
            if (rTrees.Count > 0)
            {
                GetRangeFromMultiRTrees(rTrees, ref result);
                return result.ToArray();
            }
            else
                return null;
        }

        /// <summary>
        /// A linked external sheet yields ordinary Range objects on its associated worksheet; an
        /// unlinked one yields ExternalRange objects.
        /// </summary>
        private void GetRangeFromRTree(WorksheetBase worksheet, RTree<string> rTree, ref DynamicArray<IRange> result)
        {
            ExternalWorksheet externalWs = null;
            Worksheet ws = null;
            var isExternal = false;
            if (worksheet is ExternalWorksheet externalWorksheet)
            {
                if (externalWorksheet.IsLinked())
                {
                    ws = externalWorksheet._associatedWorksheet;
                }
                else
                {
                    externalWs = externalWorksheet;
                    isExternal = true;
                }
            }
            else
                ws = (Worksheet)worksheet;

            int[] foundIndex = null;
            var foundCount = 0;
            // Querying from (0,0) to int.MaxValue in both directions returns the index of every
            // rectangle stored in the tree.
            rTree.QueryIndexesRef(0, 0, int.MaxValue, int.MaxValue, ref foundCount, ref foundIndex);
            var node = rTree._nodes;

            switch (foundCount)
            {
                case 0:
                    break;
                case 1:
                    {
                        var index = foundIndex[0];
                        var top = node[index].Top;
                        var left = node[index].Left;
                        var bottom = node[index].Bottom;
                        var right = node[index].Right;

                        // A rectangle spanning all columns becomes a whole-row range, and one
                        // spanning all rows becomes a whole-column range. Rows are tested first,
                        // so a rectangle covering the whole sheet becomes rows 0 to RowCount - 1
                        // with -1 columns.
                        if (left == 0 && right == worksheet.ColumnCount - 1)
                            result.Add(!isExternal ? new Range(ws, top, -1, bottom, -1, true) : new ExternalRange(externalWs, top, -1, bottom, -1));
                        else if (top == 0 && bottom == worksheet.RowCount - 1)
                            result.Add(!isExternal ? new Range(ws, -1, left, -1, right, true) : new ExternalRange(externalWs, -1, left, -1, right));
                        else
                            result.Add(!isExternal ? new Range(ws, top, left, bottom, right, true) : new ExternalRange(externalWs, top, left, bottom, right));
                    }
                    break;
                // Several rectangles are converted with the same rules into one array, which is
                // then appended to the result at once.
                default:
                    {
                        var ir = new IRange[foundCount];
                        for (int i = 0; i < foundCount; i++)
                        {
                            var index = foundIndex[i];
                            var top = node[index].Top;
                            var left = node[index].Left;
                            var bottom = node[index].Bottom;
                            var right = node[index].Right;

                            if (left == 0 && right == worksheet.ColumnCount - 1)
                                ir[i] = !isExternal ? new Range(ws, top, -1, bottom, -1, true) : new ExternalRange(externalWs, top, -1, bottom, -1);
                            else if (top == 0 && bottom == worksheet.RowCount - 1)
                                ir[i] = !isExternal ? new Range(ws, -1, left, -1, right, true) : new ExternalRange(externalWs, -1, left, -1, right);
                            else
                                ir[i] = !isExternal ? new Range(ws, top, left, bottom, right, true) : new ExternalRange(externalWs, top, left, bottom, right);
                        }

                        result.AppendArray(ir);
                    }
                    break;
            }
        }

        /// <summary>
        /// Ranges are appended per sheet in the dictionary's enumeration order.
        /// </summary>
        private void GetRangeFromMultiRTrees(System.Collections.Generic.Dictionary<WorksheetBase, RTree<string>> rTrees, ref DynamicArray<IRange> result)
        {
            foreach (var key in rTrees.Keys)
            {
                GetRangeFromRTree(key, rTrees[key], ref result);
            }
        }

        /// <summary>
        /// Walks formula blocks in the rectangle as GetMultiPrecedents does, but handles spilled
        /// arrays and cells that are not actual formulas. Every nested lookup passes false for
        /// direct.
        /// </summary>
        private void GetPrecedents(WorksheetBase contextWs, int row, int column, int row2, int column2,
            System.Collections.Generic.Dictionary<WorksheetBase, RTree<string>> rTrees, bool isArrayFormula, bool isSingleCell, bool wrappable,
            bool includeExternal = false, bool includeUnlinkedWorksheet = false)
        {
            var exprRanges = contextWs._workbookSet._calcEngine._expressionRanges;
            ColumnDataJumper columnDataJumper = default;
            var columnData = columnDataJumper.Init(contextWs, column, column2, row, row2, false, true);
            if (columnData != null)
            {
                for (; ; )
                {
                    if (columnDataJumper.MoveNextFormulaBlock())
                    {
                        var startRow = columnDataJumper.RowIndex;
                        var offset = columnDataJumper.ArrayIndex;
                        do
                        {
                            ref var fd = ref columnDataJumper.GetFormulaDataArray()[offset];
                            var exprRangeIndex = fd._exprRangeIndex;
                            var exprRange = exprRanges[exprRangeIndex];
                            var expr = exprRange.Expression;
                            // For a spilled array, precedents come only from the anchor cell at
                            // _startRow in the anchor's column. startRow then jumps past the spill
                            // by its RowDelta. Example: anchor row 3 with RowDelta 4 sets startRow
                            // to 7.
                            if ((exprRange.State & ExpressionRangeState.SpilledArray) != 0)
                            {
                                var colData = exprRange.Container.ColumnData;
                                GetPrecedents(expr, contextWs, exprRange._startRow, exprRange._startRow, colData.ColumnIndex, rTrees, false, false, false, false, includeExternal, includeUnlinkedWorksheet);
                                startRow = exprRange._startRow + colData.GetFormulaDataRef(exprRange._startRow).ArrayReference.RowDelta;
                            }
                            else
                            {
                                var endRow = exprRange._endRow;
                                if (fd.IsActualFormula())
                                {
                                    // The end row is clipped to row2, so rows below the requested
                                    // rectangle are not included. Example: a run ending at row 20
                                    // with row2 10 covers startRow..10.
                                    GetPrecedents(expr, contextWs, startRow, Math.Min(endRow, row2), columnData.ColumnIndex, rTrees, false, false, false, false, includeExternal, includeUnlinkedWorksheet);
                                    endRow++;
                                }
                                else
                                {
                                    // When the cell is not an actual formula, no precedents are
                                    // gathered. The formula data is read at the expression range's
                                    // start row, and the walk skips to that start row plus its
                                    // RowDelta.
                                    fd = ref exprRange.Container.ColumnData.GetFormulaDataRef(exprRange._startRow);
                                    endRow = exprRange._startRow + fd.ArrayReference.RowDelta;
                                }

                                offset += endRow - startRow;
                                startRow = endRow;
                            }
                        } while (startRow <= columnDataJumper.RowIndex2);
                    }
                    else if ((columnData = columnDataJumper.MoveNextNonEmptyColumn()) == null)
                        break;
                }
            }
        }
        #endregion
    }
}

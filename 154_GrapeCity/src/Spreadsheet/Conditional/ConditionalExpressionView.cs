/*
 * Links a stored expression in a conditional object to the calculation engine's expression-view
 * machinery for one range, item and value slot. The constructor takes the cell bounds from the
 * object's reference at rangeIndex. The item and value indices later tell ReplaceExpression where
 * to write a new expression through GetSplitableItem. AdjustExpression handles worksheet changes:
 * it returns false, hands off to the base class, or computes either one replacement for the whole
 * range or one per cell. When it computes a change, it asks the owning object to split.
 * ReplaceExpression also moves the caller's expression-range cursor past the ranges this view
 * owns.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;
namespace GrapeCity.Spreadsheet.Conditional
{
    internal class ConditionalExpressionView : ExpressionView
    {
        /// <summary>
        /// Per-cell results of AdjustExpression, indexed [row offset, column offset] in a _rowCount
        /// by _columnCount matrix. It is created only once adjusted expressions differ between
        /// cells and stays null otherwise.
        /// </summary>
        internal CompactExpressionMatrix _newExpressions;
        /// <summary>
        /// One adjusted expression shared by every cell of the range. It is cleared at the end of
        /// AdjustExpression if per-cell results diverged.
        /// </summary>
        internal Expression _newExpressionForAll;
        /// <summary>
        /// Owner whose item receives replaced expressions and which is told to split when an
        /// adjustment yields a change.
        /// </summary>
        internal ConditionalObject _splitableObj;
        private int _rangeIndex;
        private int _itemIndex;
        private int _valueIndex;
        /// <summary>
        /// The bounds come from _refs[rangeIndex], so rangeIndex must be a valid index into that
        /// array before the base constructor runs.
        /// </summary>
        internal ConditionalExpressionView(ConditionalObject SplitableObj, int rangeIndex, int itemIndex, int valueIndex, Expression expression, bool valueIsDuplicated = false)
            : base(SplitableObj.GetWorksheet(), SplitableObj._refs[rangeIndex].Row, SplitableObj._refs[rangeIndex].Column, SplitableObj._refs[rangeIndex].Row2, SplitableObj._refs[rangeIndex].Column2, expression, valueIsDuplicated, false)
        {
            _splitableObj = SplitableObj;
            _rangeIndex = rangeIndex;
            _itemIndex = itemIndex;
            _valueIndex = valueIndex;
            _isSelfHandleNonSplitableActions = true;
        }
        /// <summary>
        /// Installs the new expression in the owning item's value slot and leaves
        /// nextExprRangeIndex on the first entry of the engine's range chain not owned by this
        /// view.
        /// </summary>
        internal sealed override void ReplaceExpression(Expression expression, ref int nextExprRangeIndex)
        {
            Worksheet worksheet = _worksheet;
            WorkbookSet workbookSet = worksheet._workbookSet;
            if (_isDuplicatedResult)
            {
                // A duplicated result occupies a single range entry, so the cursor advances at
                // most one step, and only if it points at that entry.
                if (nextExprRangeIndex == _singleColumn.ExpressionRangeIndex)
                {
                    nextExprRangeIndex = workbookSet._calcEngine._expressionRanges[nextExprRangeIndex]._nextIndex;
                }
            }
            else
            {
                // The engine keeps ranges as a chain linked by _nextIndex, and a next index of
                // zero is treated as the end of the chain.
                ExpressionRange[] expressionRanges = workbookSet._calcEngine._expressionRanges;
                ExpressionView.ExpressionColumnView[] columns = _columns;
                int columnCount = _columnCount;
                int index = nextExprRangeIndex;
                int[] rangeIndices = new int[columnCount];
                bool reachedEnd = false;
                // First pass in column order. It consumes each column whose range index is the
                // current cursor and moves the cursor one link each time.
                for (int i = 0; i < columnCount && !reachedEnd; i++)
                {
                    if (index == (rangeIndices[i] = columns[i].ExpressionRangeIndex))
                    {
                        index = expressionRanges[index]._nextIndex;
                        if (index == 0)
                        {
                            reachedEnd = true;
                        }
                        else
                        {
                            // Zeroing the slot marks that column's range as consumed, so it cannot
                            // match again in later passes.
                            rangeIndices[i] = 0;
                        }
                    }
                }
                bool changed = !reachedEnd;
                // Repeats passes while any match occurred, because the chain order can differ from
                // column order. Example: columns own ranges 5 and 7, and the chain runs 7→5→9
                // starting at 7. The first pass matches column 1 (cursor becomes 5), the second
                // matches column 0 (cursor becomes 9), and the third finds nothing, so the cursor
                // ends at 9.
                while (changed)
                {
                    changed = false;
                    for (int i = 0; i < columnCount; i++)
                    {
                        if (index == rangeIndices[i])
                        {
                            index = expressionRanges[index]._nextIndex;
                            if (index == 0)
                            {
                                changed = false;
                                break;
                            }
                            rangeIndices[i] = 0;
                            changed = true;
                        }
                    }
                }
                nextExprRangeIndex = index;
            }
            // The item is resolved by _itemIndex and its slot by _valueIndex, the indices given to
            // the constructor.
            _splitableObj.GetSplitableItem(_itemIndex).SetExpression(_valueIndex, expression);
            // The UI is invalidated directly over the view's full bounds, since QueueInvalidateUI
            // does nothing for this type.
            if (workbookSet._isUIManagerAttached)
            {
                workbookSet._uiManager.Invalidate(worksheet, _row, _column, _row2, _column2, ActionCategory.General, null);
            }
        }
        internal override bool AdjustExpression(ref AdjustExpressionData adjustData, CalculationEngine calcEngine, ref int nextExprRangeIndex)
        {
            // Copy operations never adjust this expression and return false. Reference
            // invalidation and internal data updates are left to the base implementation. Every
            // other type falls through to the adjustment below.
            switch (adjustData.Type)
            {
                case AdjustType.CopyRange:
                case AdjustType.CopyWorksheet:
                    return false;
                case AdjustType.InvalidateReferences:
                case AdjustType.InvalidateReferencesOnRemoveWorksheet:
                case AdjustType.UpdateInternalData:
                    return base.AdjustExpression(ref adjustData, calcEngine, ref nextExprRangeIndex);
            }

            // Results from an earlier call are reset so a stale matrix or shared expression cannot
            // trigger a split.
            _newExpressions = null;
            _newExpressionForAll = null;
            // An expression without references cannot be affected, so the method returns false.
            if (_expression.ContainsReference())
            {
                bool flag = true;
                int contextRow = adjustData.ContextRow;
                int contextColumn = adjustData.ContextColumn;
                // Without the CircularReference flag, one adjustment is made with the range's
                // top-left cell as context, and its result applies to the whole range.
                if ((_expression._exprFlags & GrapeCity.CalcEngine.ExpressionFlags.CircularReference) == GrapeCity.CalcEngine.ExpressionFlags.None)
                {
                    adjustData.ContextColumn = _column;
                    adjustData.ContextRow = _row;
                    GrapeCity.CalcEngine.Expression expression = calcEngine.AdjustExpression(_expression, ref adjustData);
                    // Reference comparison: if the engine returns the same instance, nothing
                    // changed and no replacement is recorded.
                    if ((object)_expression != expression)
                    {
                        _newExpressionForAll = expression;
                    }
                }
                else
                {
                    GrapeCity.CalcEngine.Expression expr1 = null;
                    GrapeCity.CalcEngine.Expression exprOld = _expression;
                    int columnShift = 0;
                    for (int col = _column; col <= _column2; col++)
                    {
                        int rowShift = 0;
                        // Cells in columns being deleted on this worksheet are skipped and get no
                        // adjusted expression.
                        if (!((adjustData.ChangingSource == _worksheet)
                                && (adjustData.Type == AdjustType.DeleteColumns)
                                && (adjustData.Column <= col)
                                && (col <= adjustData.Column2)))
                        {
                            adjustData.ContextColumn = col;
                            for (int row = _row; row <= _row2; row++)
                            {
                                if (!((adjustData.ChangingSource == _worksheet)
                                        && (adjustData.Type == AdjustType.DeleteRows)
                                        && (adjustData.Row <= row)
                                        && (row <= adjustData.Row2)))
                                {
                                    adjustData.ContextRow = row;
                                    expr1 = calcEngine.AdjustExpression(_expression, ref adjustData);
                                    // The flag stays true while every adjusted cell so far yields
                                    // an expression equal to the first one.
                                    if (flag)
                                    {
                                        if (_newExpressionForAll == null)
                                            _newExpressionForAll = expr1;
                                        else if (!expr1.EqualsOptimized(_newExpressionForAll))
                                        {
                                            flag = false;
                                            // On the first differing cell, the matrix is allocated
                                            // and every cell already visited is backfilled with
                                            // the shared expression. Then the differing result is
                                            // stored at the current position.
                                            _newExpressions = new CompactExpressionMatrix(_rowCount, _columnCount);
                                            int prevCol = 0;
                                            // Earlier columns were fully visited, so every row of
                                            // each one is filled, except rows or columns covered
                                            // by a delete.
                                            for (int prevColCount = ((col - _column) - columnShift); prevCol < prevColCount; prevCol++)
                                            {
                                                if (!((adjustData.Type == AdjustType.DeleteColumns)
                                                        && (adjustData.Column <= (_column + prevCol))
                                                        && ((_column + prevCol) <= adjustData.Column2)))
                                                {
                                                    for (int r = 0; r < _rowCount; r++)
                                                    {
                                                        if (!((adjustData.Type == AdjustType.DeleteRows)
                                                                && (adjustData.Row <= (_row + r))
                                                                && ((_row + r) <= adjustData.Row2)))
                                                        {
                                                            _newExpressions[r - rowShift, prevCol] = _newExpressionForAll;
                                                        }
                                                    }
                                                }
                                            }
                                            int prevRow = 0;
                                            int prevRowCount = (row - _row) - rowShift;
                                            int colIndex = (col - _column) - columnShift;
                                            // In the current column, only the rows above the
                                            // differing cell have been visited.
                                            while (prevRow < prevRowCount)
                                            {
                                                if (!((adjustData.ChangingSource == _worksheet)
                                                        && (adjustData.Type == AdjustType.DeleteRows)
                                                        && (adjustData.Row <= (_row + prevRow))
                                                        && ((_row + prevRow) <= adjustData.Row2)))
                                                {
                                                    _newExpressions[prevRow, colIndex] = _newExpressionForAll;
                                                }
                                                prevRow++;
                                            }
                                            _newExpressions[row - _row - rowShift, col - _column - columnShift] = expr1;
                                        }
                                    }
                                    else if (!expr1.EqualsOptimized(exprOld))
                                    {
                                        _newExpressions[row - _row - rowShift, col - _column - columnShift] = expr1;
                                    }
                                    else
                                    {
                                        _newExpressions[row - _row - rowShift, col - _column - columnShift] = exprOld;
                                    }
                                }
                            }
                        }
                    }
                }
                // The context row and column are restored because adjustData is shared by
                // reference with the caller.
                adjustData.ContextRow = contextRow;
                adjustData.ContextColumn = contextColumn;
                if (!flag)
                    _newExpressionForAll = null;
                // A split is requested when per-cell results exist or the shared result is a
                // different instance from the current expression.
                if ((_newExpressions != null) || ((_newExpressionForAll != null) && ((object)_newExpressionForAll != _expression)))
                {
                    _splitableObj.RequiresSplitting();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Intentionally empty, so UI invalidation for this view is not queued through the base
        /// mechanism.
        /// </summary>
        internal override void QueueInvalidateUI(int column, int row, int row2)
        {
        }
    }
}

/*
 * Describes a vertical run of rows in one column container whose formula cells share a single
 * Expression object, and keeps that run consistent as rows are merged, split or removed. Runs live
 * as slots in the calculation engine's array and are chained per calculation node type through
 * _prevIndex/_nextIndex; the node's head and tail indexes are updated when an end slot goes away,
 * and 0 means no link. Each formula cell in the run stores its run's slot index, so a merge or
 * split relabels the cells of the part that changes slot, and the code picks the smaller part.
 * Precedents hang off the run as a list in the engine's precedent pool. Dirty, circular and
 * calculation requests are forwarded to the container over _startRow.._endRow.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;

namespace GrapeCity.Spreadsheet;

/// <summary>
/// Auto layout lets the runtime order these fields as it likes, so nothing may rely on their memory
/// order.
/// </summary>
[StructLayout(LayoutKind.Auto)]
internal struct ExpressionRange
{
    /// <summary>
    /// Slot 0 serves as the "no link" value for _nextIndex, _prevIndex and _precedentHeadIndex.
    /// </summary>
    public const int NULL_INDEX = 0;
    /// <summary>
    /// Shared by every row of the run and compared by reference in MergeRow and CanMergeBelow;
    /// splits add a reference count for each extra run that holds it.
    /// </summary>
    internal Expression Expression;
    internal IExpressionRangeContainer Container;
    /// <summary>
    /// Both row bounds are inclusive, so a one-row run has _startRow equal to _endRow.
    /// </summary>
    internal int _startRow;
    internal int _endRow;
    internal int _nextIndex;
    internal int _prevIndex;
    /// <summary>
    /// Index of the newest precedent node in the engine's precedent pool; new nodes are pushed in
    /// front of it.
    /// </summary>
    internal int _precedentHeadIndex;
    internal ExpressionRangeState State;

    internal CalcNodeType CalcNodeType;

    /// <summary>
    /// Row distance between the ends, one less than RowCount; rows 5–7 give 2.
    /// </summary>
    internal int RowSpan
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => _endRow - _startRow;
    }

    /// <summary>
    /// Number of rows covered; rows 5–7 give 3.
    /// </summary>
    internal int RowCount
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => _endRow - _startRow + 1;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal bool IsSingleCell()
        => _startRow == _endRow;

    /// <summary>
    /// Joins this run with the run directly below it at slot index, which must share its expression
    /// (see CanMergeBelow); prevIndex is this run's own slot. The run that keeps its slot is the
    /// one with the larger or equal span, so fewer cells get relabelled. For example, rows 10–19
    /// merged with rows 20–22 compares 9 against 2: the three lower cells take prevIndex and this
    /// run becomes 10–22.
    /// </summary>
    internal void MergeBelow(CalculationEngine calcEngine, ExpressionRange[] expressionRanges, int prevIndex, int index)
    {
        // Both runs point at the same Expression, so one of the two holds on it is released before
        // a slot is freed.
        calcEngine.Remove(Expression);

        if (_endRow - _startRow >= expressionRanges[index]._endRow - expressionRanges[index]._startRow)
        {
            // The data entry is located from this run's start row, which relies on both runs lying
            // in that one entry, as CanMergeBelow checks.
            expressionRanges[index].ChangeExpressionRangeIndexes(prevIndex, Container.ColumnData.GetDataEntryRawIndex(_startRow));
            _endRow = expressionRanges[index]._endRow;
            _nextIndex = expressionRanges[index]._nextIndex;

            // The merged run inherits the lower run's successor. When there is none, this slot
            // becomes the node's tail. A negative link changes neither.
            if (_nextIndex > 0)
            {
                expressionRanges[_nextIndex]._prevIndex = prevIndex;
            }
            else if (_nextIndex == 0)
            {
                calcEngine._calculationNodes[(byte)CalcNodeType].TailExpressionRangeIndex = prevIndex;
            }

            calcEngine.RemoveExpressionRange(index);
        }
        else
        {
            // Mirror case: the lower run is longer, so this run's cells are relabelled to index,
            // and the lower run takes over this run's start row and predecessor.
            ChangeExpressionRangeIndexes(index, Container.ColumnData.GetDataEntryRawIndex(_startRow));
            expressionRanges[index]._startRow = _startRow;
            expressionRanges[index]._prevIndex = _prevIndex;

            if (_prevIndex > 0)
            {
                expressionRanges[_prevIndex]._nextIndex = index;
            }
            else if (_prevIndex == 0)
            {
                calcEngine._calculationNodes[(byte)CalcNodeType].HeadExpressionRangeIndex = index;
            }

            calcEngine.RemoveExpressionRange(prevIndex);
        }
    }

    /// <summary>
    /// Clamps negative coordinates so that a missing start becomes 0 and a missing end becomes
    /// int.MaxValue. For example, row -1 and row2 -1 give rows 0 to int.MaxValue.
    /// </summary>
    internal void AddPrecedent(WorksheetBase _worksheet, int column, int row, int column2, int row2, PrecedentFlags flags, int rowIndex)
    {
        // tail 으로 추가하면 추가 비교횟수(endRow < node.endRow && next.startRow < startRow)가 필요하여 head 에 추가함.        
        var pool = _worksheet._workbookSet._calcEngine._precedentPool;
        var index = pool.AllocatePrecedentNode();
        var precedentNodes = pool.PrecedentNodes;
        ref var node = ref precedentNodes[index];
        node.Set(_worksheet, row < 0 ? 0 : row, column < 0 ? 0 : column,
            row2 < 0 ? int.MaxValue : row2, column2 < 0 ? int.MaxValue : column2, rowIndex, flags);

        // PreventOptimal is cleared only when the first node goes into an empty list, and later
        // nodes can only set it. So, starting from an empty list, the flag ends up set exactly
        // when some added precedent has neither HasName nor Volatile.
        var nextIndex = _precedentHeadIndex;
        if (nextIndex != 0)
        {
            precedentNodes[nextIndex].PreviousIndex = index;

            if ((flags & (PrecedentFlags.HasName | PrecedentFlags.Volatile)) == 0)
                State |= ExpressionRangeState.PreventOptimal;
        }
        else
        {
            if ((flags & (PrecedentFlags.HasName | PrecedentFlags.Volatile)) == 0)
                State |= ExpressionRangeState.PreventOptimal;
            else
                State &= ~ExpressionRangeState.PreventOptimal;
        }

        // Node links are written through the array instead of the node ref. PreviousIndex 0 marks
        // the new head.
        precedentNodes[index].NextIndex = nextIndex;
        precedentNodes[index].PreviousIndex = 0;
        _precedentHeadIndex = index;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void ClearCircularReferenceState(ColumnData columnData, ref DynamicArray<TupleCore<WorksheetReference, bool>> circularCells, bool detectCircularCells)
    {
        // The whole run is handed to the data entry that holds its start row, so the run is
        // expected to fit inside that entry.
        var dataEntry = columnData._dataBlock.Values[columnData.GetDataEntryRawIndex(_startRow)];
        dataEntry.ClearCircularReferenceState(columnData, _startRow, _endRow, ref circularCells, detectCircularCells);
    }

    internal void AddDetectedCircularCells(ColumnData columnData, ref DynamicArray<TupleCore<WorksheetReference, bool>> circularCells)
    {
        var dataEntry = columnData._dataBlock.Values[columnData.GetDataEntryRawIndex(_startRow)];
        dataEntry.AddDetectedCircularCells(columnData, _startRow, _endRow, ref circularCells);
    }

    /// <summary>
    /// A merge candidate must start on the row right after _endRow, have the same container, the
    /// same Expression object and the same node type, and must end no later than the data entry
    /// holding this run's start. The last condition keeps the merged run inside one data entry,
    /// which ChangeExpressionRangeIndexes relies on.
    /// </summary>
    internal bool CanMergeBelow(ExpressionRange[] expressionRanges, int exprRangeIndex)
    {
        if (expressionRanges[exprRangeIndex]._startRow - 1 == _endRow &&
            ReferenceEquals(expressionRanges[exprRangeIndex].Container, Container) &&
            ReferenceEquals(expressionRanges[exprRangeIndex].Expression, Expression) &&
            expressionRanges[exprRangeIndex].CalcNodeType == CalcNodeType)
        {
            var columnData = Container.ColumnData;
            var dataEntryRawIndex = columnData.GetDataEntryRawIndex(_startRow);
            int dataEndIndex = columnData._dataBlock.Values[dataEntryRawIndex].EndRowIndex;

            return expressionRanges[exprRangeIndex]._endRow <= dataEndIndex;
        }

        return false;
    }

    internal void ReplaceExpression(CalculationEngine calcEngine, Expression replacedExpr)
    {
        // Takes a reference on the new expression before the engine releases this run's hold on
        // the old one.
        replacedExpr.IncreaseRefCount();
        calcEngine.Remove(Expression);
        Expression = replacedExpr;
    }

    /// <summary>
    /// Grows the run by one row at either edge, and only when the expression is the same object.
    /// For rows 6–9, row 10 or row 5 is accepted; row 11 returns false and nothing changes.
    /// </summary>
    internal bool MergeRow(int row, Expression expression)
    {
        if (ReferenceEquals(Expression, expression))
        {
            if (row == _endRow + 1)
            {
                _endRow = row;
                return true;
            }
            else if (row == _startRow - 1)
            {
                _startRow = row;
                return true;
            }
        }

        return false;
    }

    // 제거된 expr range 의 다음 index 를 반환한다.
    internal int Remove(int exprRangeIndex, int startRowIndex, int endRowIndex)
    {
        var endRow = _endRow;

        if (startRowIndex > _startRow)
        {
            // Removed rows cover the tail of the range
            if (endRowIndex >= endRow)
            {
                // Min keeps the end unchanged when the removed block starts below the run. For
                // rows 10–20, removing 15–25 gives 10–14, while removing 25–30 leaves 10–20.
                _endRow = Math.Min(endRow, startRowIndex - 1);
                return 0;
            }

            // Removed rows lie inside the range
            CalculationEngine calcEngine2 = Container.GetWorksheet()._workbookSet._calcEngine;
            // The new piece is registered with the untouched calculation node. Its slot is
            // returned so the caller can continue from it.
            int next = Split(calcEngine2, exprRangeIndex, startRowIndex, endRowIndex);

            calcEngine2._untouchedCalcNode.AddNewExpressionRange(next);

            return next;
        }

        // Removed rows cover the whole range
        if (endRowIndex >= endRow)
        {
            // The expression is kept in a local so it can still be released after the slot is
            // removed.
            var expr = Expression;
            var calcEngine = ((ColumnData)Container)._worksheet._workbookSet._calcEngine;
            calcEngine.RemoveExpressionRange(exprRangeIndex);
            calcEngine.Remove(expr);
            return 0;
        }

        // Removed rows cover the head of the range
        _startRow = endRowIndex + 1;
        return 0;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private int Split(CalculationEngine calcEngine, int exprRangeIndex, int startRemovedIndex, int endRemovedIndex)
    {
        int dataEntryRawIndex;
        // Compares the rows kept above the removed block with those kept below, and moves the
        // smaller side into a new slot. For rows 10–30 with 25–26 removed, that is 15 against 4,
        // so rows 27–30 become the new run and this run shrinks to 10–24.
        if ((startRemovedIndex - _startRow) >= (_endRow - endRemovedIndex))
        {
            dataEntryRawIndex = Container.ColumnData.GetDataEntryRawIndex(endRemovedIndex + 1);

            return SplitEnd(
                calcEngine,
                exprRangeIndex,
                splitIndex: endRemovedIndex + 1,
                removedIndex: startRemovedIndex - 1,
                dataEntryRawIndex);
        }

        dataEntryRawIndex = Container.ColumnData.GetDataEntryRawIndex(startRemovedIndex);
        return SplitBegin(
            calcEngine,
            exprRangeIndex,
            splitIndex: startRemovedIndex - 1,
            removedEndIndex: endRemovedIndex + 1,
            dataEntryRawIndex);
    }

    /// <summary>
    /// The new slot takes the upper part, _startRow..splitIndex, and the original slot is moved to
    /// start at removedEndIndex. The shared expression gains a reference for the new run. The
    /// original is adjusted through the engine's current array by exprRangeIndex instead of through
    /// this. The new run gets no list links here.
    /// </summary>
    internal int SplitBegin(CalculationEngine calcEngine, int exprRangeIndex, int splitIndex, int removedEndIndex, int dataEntryRawIndex)
    {
        int newExprIndex = calcEngine.CreateExpressionRange();

        var exprRanges = calcEngine._expressionRanges;
        exprRanges[newExprIndex].SetExpression(Container, _startRow, splitIndex, Expression);
        Expression.IncreaseRefCount();
        exprRanges[exprRangeIndex]._startRow = removedEndIndex;
        exprRanges[newExprIndex].ChangeExpressionRangeIndexes(newExprIndex, dataEntryRawIndex);
        return newExprIndex;
    }

    /// <summary>
    /// Counterpart of SplitBegin: the new slot takes splitIndex.._endRow and the original slot is
    /// cut back to end at removedIndex.
    /// </summary>
    internal int SplitEnd(CalculationEngine calcEngine, int exprRangeIndex, int splitIndex, int removedIndex, int dataEntryRawIndex)
    {
        int newExprIndex = calcEngine.CreateExpressionRange();

        var exprRanges = calcEngine._expressionRanges;
        exprRanges[newExprIndex].SetExpression(Container, splitIndex, _endRow, Expression);
        Expression.IncreaseRefCount();
        exprRanges[exprRangeIndex]._endRow = removedIndex;
        exprRanges[newExprIndex].ChangeExpressionRangeIndexes(newExprIndex, dataEntryRawIndex);
        return newExprIndex;
    }

    /// <summary>
    /// Writes exprRangeIndex into the formula data of every row of this run. Rows are located as
    /// offsets from the data entry's first row into the formula heap, starting at ArrayIndex. For
    /// example, rows 100–104 in an entry starting at row 98 give offsets 2 to 4.
    /// </summary>
    private void ChangeExpressionRangeIndexes(int exprRangeIndex, int dataEntryRawIndex)
    {
        var columnData = Container.ColumnData;
        var dataEntry = columnData._dataBlock.Values[dataEntryRawIndex];
        var formulaDatas = columnData._formulaDataHeap.Values;
        var startRow = _startRow;
        var dataRowIndex = dataEntry.RowIndex;
        int rowIndex, endRowIndex;
        int headRowIndex = rowIndex = startRow - dataRowIndex;
        endRowIndex = _endRow - dataRowIndex;

        FormulaData formulaData;
        while (rowIndex <= endRowIndex)
        {
            var index = dataEntry.ArrayIndex + rowIndex;
            formulaData = formulaDatas[index];

            // A spilled array is relabelled across its whole rectangle by the worksheet storage,
            // replacing only the old slot index. The loop then skips the RowDelta rows that the
            // spill covers.
            if (formulaData._valueType == FormulaData.ValueType.SpilledArray)
            {
                var arrayReference = formulaData.ArrayReference;
                var amountRow = arrayReference.RowDelta;
                var amountColumn = arrayReference.ColumnDelta;
                var oldExprRangeIndex = formulaData._exprRangeIndex;
                // Converts the offset back to an absolute row, which equals rowIndex plus the
                // entry's first row.
                var row = rowIndex - headRowIndex + startRow;
                var column = columnData.ColumnIndex;
                var ws = columnData._worksheet;

                ws._dataStorage.ChangeExpressionRangeIndexes(row, column, row + amountRow, column + amountColumn, oldExprRangeIndex, exprRangeIndex);
                rowIndex += amountRow;
            }
            else
                formulaDatas[index]._exprRangeIndex = exprRangeIndex;

            rowIndex++;
        }
    }

    /// <summary>
    /// Sets only the expression, container and bounds. Reference counts, list links, node type and
    /// State are left for the caller.
    /// </summary>
    internal void SetExpression(IExpressionRangeContainer columnData, int startRow, int endRow, Expression expression)
    {
        Expression = expression;
        Container = columnData;
        _startRow = startRow;
        _endRow = endRow;
    }

    internal void SetExpression(IExpressionRangeContainer columnData, int row, Expression expression)
    {
        Expression = expression;
        Container = columnData;
        _startRow = _endRow = row;
    }

    internal void SetViewExpression(IExpressionRangeContainer columnData, int startRow, int endRow, Expression expression)
    {
        Expression = expression;
        Container = columnData;
        _startRow = startRow;
        _endRow = endRow;
        // Adds the View flag and keeps any state bits already set.
        State |= ExpressionRangeState.View;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void MoveDown(int offset)
    {
        _startRow += offset;
        _endRow += offset;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void SetDirty(bool directProcess, bool movingUntouched = false)
    {
        Container.SetDirty(_startRow, _endRow, directProcess, movingUntouched);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void SetDirty(bool directProcess, bool movingUntouched, ref int nextExprRangeIndex)
    {
        Container.SetDirty(_startRow, _endRow, directProcess, movingUntouched, ref nextExprRangeIndex);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void SetDirty(ref DependentCellsData dependentCellsData, bool movingUntouched = false, InjectionMode injection = InjectionMode.None)
    {
        // With injection active, data table runs are skipped entirely. Other runs run with the
        // injection mode set on dependentCellsData, and the previous mode is restored afterwards.
        if (injection != InjectionMode.None)
        {
            // BUGSSP-10000 Dirty loop protection if made by injection
            if (!IsDataTableCells())
            {
                var currentInjectionMode = dependentCellsData.InjectionMode;
                dependentCellsData.InjectionMode = injection;
                Container.SetDirty(_startRow, _endRow, ref dependentCellsData, movingUntouched);
                dependentCellsData.InjectionMode = currentInjectionMode;
            }
        }
        else
        {
            Container.SetDirty(_startRow, _endRow, ref dependentCellsData, movingUntouched);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void SetDirty4SpillErrorCells(ref DependentCellsData dependentCellsData, bool movingUntouched, InjectionMode injection)
    {
        // BUGSSP-10000 Dirty loop protection if made by injection
        if (injection != InjectionMode.None)
        {
            // Same injection handling as SetDirty, applied to spill error cells.
            if (!IsDataTableCells())
            {
                var currentInjectionMode = dependentCellsData.InjectionMode;
                dependentCellsData.InjectionMode = injection;
                Container.SetDirty4SpillErrorCells(_startRow, _endRow, ref dependentCellsData, movingUntouched);
                dependentCellsData.InjectionMode = currentInjectionMode;
            }
        }
        else
        {
            Container.SetDirty4SpillErrorCells(_startRow, _endRow, ref dependentCellsData, movingUntouched);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void SetDirtyOnly(bool collapseFirstSpilledColumn)
    {
        Container.SetDirtyOnly(_startRow, _endRow, collapseFirstSpilledColumn);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void SetDirtyOnlyWithCircular()
    {
        Container.ColumnData.SetDirtyOnlyWithCircular(_startRow, _endRow);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void SetCircularState()
    {
        Container.ColumnData.SetCircularState(_startRow, _endRow);
    }

    internal void EnsureCalculated(SpreadEvaluationContext context)
    {
        // A container without column data makes this a no-op.
        Container.ColumnData?.EnsureCalculated(context, _startRow, _endRow);
    }

    internal bool IsCalculated()
    {
        return Container.ColumnData.IsCalculated(_startRow, _endRow);
    }

    internal bool IsDataTableCells()
        => Expression._exprType == ExpressionTypes.DataTable;

    /// <summary>
    /// A negative column is bitwise complemented first, so -3 becomes 2. The row just above the run
    /// counts as a header from one column left of the table range through Column2. Rows inside the
    /// run count only in the column just left of it. Expression must be a TableFormulaExpression
    /// here.
    /// </summary>
    internal bool IsDataTableHeader(ref DependentRange dependentRange)
    {
        var column = dependentRange.Column;
        if (column < 0)
            column = ~column;
        
        if (dependentRange.Row == _startRow - 1)
        {
            // col header(count - 1) rows are between both edges
            var formula = (TableFormulaExpression)Expression;
            return column >= formula.Range.Column - 1 && column <= formula.Range.Column2;
        }

        if (dependentRange.Row >= _startRow && dependentRange.Row <= _endRow)
        {
            // row header(count - 1) column is left edge
            var formula = (TableFormulaExpression)Expression;
            return column == formula.Range.Column - 1;
        }

        return false;
    }

    internal void ConvertToValues()
    {
        Worksheet worksheet;
        Reference rangeReference;
        var column = Container.ColumnData;
        if (column != null)
        {
            var calcEngine = column._worksheet._workbookSet._calcEngine;

            // Ensure that expression range is calculated before converting to values.
            EnsureCalculated(calcEngine._evaluationContext);

            // A spilled array whose dynamic range is found is cleared as that whole range, and the
            // method returns. Otherwise only this run's RowCount rows are cleared, starting at
            // _startRow.
            if ((State & ExpressionRangeState.SpilledArray) != 0)
            {
                worksheet = (Worksheet)column._worksheet;
                rangeReference = worksheet.GetDynamicArrayRange(_startRow, column.ColumnIndex, direct: false, painting: false);
                if (!rangeReference.IsEmpty())
                {
                    worksheet._dataStorage.Clear(ref rangeReference, false, true, true);
                    return;
                }
            }

            column.Clear(_startRow, RowCount, false, true, false);
            return;
        }

        // A container without column data is converted only when it is an ExternalVariable; any
        // other container is left unchanged.
        if (Container is ExternalVariable externalVariable)
            externalVariable.ConvertToValues();
    }

    /// <summary>
    /// Matches when the row lies within the bounds, the column equals the container's column and
    /// the worksheet is the same object. The column is compared as given, without the complement
    /// used in IsDataTableHeader.
    /// </summary>
    internal bool Contains(ref DependentRange dependentRange)
    {
        var row = dependentRange.Row;
        if (_startRow <= row && row <= _endRow)
        {
            var column = Container.GetColumnIndex();
            if (dependentRange.Column == column)
                return ReferenceEquals(dependentRange.Worksheet, Container.GetWorksheet());
        }
        return false;
    }

    /// <summary>
    /// Tests the Compatibility flag on the shared expression.
    /// </summary>
    internal bool ContainsCompatibilityFunction()
        => (Expression._exprFlags & ExpressionFlags.Compatibility) != 0;
}

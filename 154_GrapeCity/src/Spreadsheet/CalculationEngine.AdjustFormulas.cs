/*
 * Rewrites stored formulas after a worksheet change: row or column inserts and deletes, moves,
 * move-copies, autofilter fills, and table or cell structured-object changes.
 * AdjustFormulasForChange first derives the affected rectangle from the adjust type. It then
 * gathers the indexes of expression ranges to revisit into the shared dirtyRanges IntervalBitmap,
 * using CollectAdjustedRanges for formulas inside the rectangle and dependency R-tree queries on
 * this sheet and its external worksheets for formulas referring into it. Each collected range is
 * then rewritten, re-stored, or marked dirty and moved to the untouched calc node, and changed
 * rows are reported to the UI manager. ResetArrayFormulaRanges and the MoveToUntouchedCalcNode
 * overload apply a step to every column of an array formula. _expressionRanges is re-read after
 * calls that can replace it, and NotifyDependencyTree runs last.
 */
using System;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.UI;
using CalcCore = GrapeCity.CalcEngine;
using PrecedentFlags = GrapeCity.CalcEngine.PrecedentFlags;
namespace GrapeCity.Spreadsheet
{
  public sealed partial class CalculationEngine :
    CalcCore.IAsyncFunctionManager,
    CalculationEngine.ICalculationEngineHost
  {
    /// <summary>
    /// Bit masks tested against an expression's _exprFlags. ArrayRangeExpressionFlags selects
    /// ranges that CollectAdjustedRanges records. AdjustableExpressionFlags, or
    /// TableExpressionFlags for table changes, decides whether an expression is rewritten.
    /// DependentTrackingExpressionFlags gates dependent-cell tracking for formulas left unchanged.
    /// </summary>
    private const CalcCore.ExpressionFlags ArrayRangeExpressionFlags = (CalcCore.ExpressionFlags)5271608;
    private const CalcCore.ExpressionFlags AdjustableExpressionFlags = (CalcCore.ExpressionFlags)5271576;
    private const CalcCore.ExpressionFlags TableExpressionFlags = (CalcCore.ExpressionFlags)4096;
    private const CalcCore.ExpressionFlags DependentTrackingExpressionFlags = (CalcCore.ExpressionFlags)1060888;

    /// <summary>
    /// Visits each non-empty stored column from the array's Column to Column2. In each, it takes
    /// the expression range at the array's top row, clears its dirty state and moves it to the
    /// untouched calc node unless it is already there.
    /// </summary>
    private void ResetArrayFormulaRanges(ArrayFormulaExpression expr, ref int nextExprRangeIndex)
    {
      var exprRanges = _expressionRanges;
      var csm = expr._worksheet;
      var datas = csm._dataStorage;
      var sgl = (CalcCore.RangeReference)expr.Range;
      int cp2, row = sgl.Row, column = sgl.Column, column2 = sgl.Column2;
      // GetQuickAccessKey gives the storage of the first column. NextNonEmptyQuickAccessKey then
      // skips to the next non-empty column and returns its index in cp2, with -1 meaning there are
      // no more.
      var stateKey = datas.GetQuickAccessKey(column, out var cols);
      do
      {
        var exprRangeIndex = cols.GetExpressionRangeIndex(row);
        // nextExprRangeIndex is the caller's iteration cursor. When it points at this range, it is
        // advanced to _nextIndex before the range changes node, so the caller continues with the
        // following range.
        if (exprRangeIndex == nextExprRangeIndex)
          nextExprRangeIndex = exprRanges[exprRangeIndex]._nextIndex;
        exprRanges[exprRangeIndex].SetDirty(false, false);
        if (exprRanges[exprRangeIndex].CalcNodeType != CalcNodeType.Untouched)
          this.MoveToUntouchedCalcNode(exprRangeIndex);
        stateKey = datas.NextNonEmptyQuickAccessKey(stateKey, out cols, out cp2);
      } while (cp2 <= column2 && cp2 != -1);
    }

    /// <summary>
    /// Same column walk as ResetArrayFormulaRanges. Here each column's range of the array is marked
    /// dirty through dependentCellsData and appended to the given calcNode, instead of being sent
    /// to the untouched node.
    /// </summary>
    internal void MoveToUntouchedCalcNode(
      CalcNode calcNode,
      ArrayFormulaExpression arrayFormulaExpression,
      ref int nextExprRangeIndex,
      ref DependentCellsData dependentCellsData)
    {
      var exprRanges = _expressionRanges;
      var csm = arrayFormulaExpression._worksheet;
      var datas = csm._dataStorage;
      var sgl = (CalcCore.RangeReference)arrayFormulaExpression.Range;
      int cp2, row = sgl.Row, column = sgl.Column, column2 = sgl.Column2;
      var stateKey = datas.GetQuickAccessKey(column, out var cols);
      do
      {
        var exprRangeIndex = cols.GetExpressionRangeIndex(row);
        if (exprRangeIndex == nextExprRangeIndex)
          nextExprRangeIndex = exprRanges[exprRangeIndex]._nextIndex;
        exprRanges[exprRangeIndex].SetDirty(ref dependentCellsData, true, InjectionMode.None);
        calcNode.AppendExpressionRange(exprRanges, exprRangeIndex);
        stateKey = datas.NextNonEmptyQuickAccessKey(stateKey, out cols, out cp2);
      } while (cp2 <= column2 && cp2 != -1);
    }

    /// <summary>
    /// Sets a bitmap bit for every array-type expression range in the rectangle whose calc node is
    /// not Untouched. For each non-empty column, ColumnDataJumper finds the first formula block
    /// owned by that column. The walk then rewinds to the owning range's first row and steps range
    /// by range through the heap, hopping over spilled areas. Ranges that merely start above row
    /// are still included.
    /// </summary>
    private void CollectAdjustedRanges(Worksheet worksheet, int row, int column, int row2, int column2, IntervalBitmap intervalBitmap)
    {
      var expressionRanges = _expressionRanges;
      int exprRangeIndex = 0;
      var jumper = new ColumnDataJumper();
      var datas = worksheet._dataStorage;
      // The search starts just before column, so column itself can be the first one found. The
      // loop ends at -1 or once past column2.
      for (var stk = datas.NextNonEmptyQuickAccessKey(column - 1, out var col, out column); column != -1 && column <= column2; stk = datas.NextNonEmptyQuickAccessKey(stk, out col, out column))
      {
        var rh2 = row;
        FormulaData[] formulaDatas = null;
        int stIndex = 0;
        int edIndex = 0;
        var found = false;
        do
        {
          jumper.Init(col, rh2, row2);
          if (!jumper.MoveNextFormulaBlock())
            break;
          formulaDatas = col._formulaDataHeap.Values;
          stIndex = jumper.ArrayIndex;
          edIndex = stIndex + jumper.Length;
          exprRangeIndex = formulaDatas[stIndex]._exprRangeIndex;
          // A block whose range is owned by another column is skipped. rh2 jumps past that range's
          // RowCount, and the search resumes below it.
          if (expressionRanges[exprRangeIndex].Container.GetColumnIndex() == col.ColumnIndex)
          {
            found = true;
            break;
          }
          rh2 = jumper.RowIndex + expressionRanges[exprRangeIndex].RowCount;
        } while (rh2 <= row2);
        if (!found)
          continue;
        // Converts the block's heap position back to the range's first row. Example: block starts
        // at row 10 at heap index 40 and the range starts at row 7, so stIndex becomes 37.
        stIndex -= jumper.RowIndex - expressionRanges[exprRangeIndex]._startRow;
        do
        {
          ref var formulaData = ref formulaDatas[stIndex];
          exprRangeIndex = formulaData._exprRangeIndex;
          // Three cases follow: a formula that is not spilled, a spilled entry whose own value is
          // the spill result, and other spilled entries resolved through the owning container's
          // column data.
          if ((formulaData._flags & FormulaData.FormulaDataFlags.SpilledArray) == 0)
          {
            if ((expressionRanges[exprRangeIndex].Expression._exprFlags & ArrayRangeExpressionFlags) != 0 || expressionRanges[exprRangeIndex].Expression.IsArrayFormula())
            {
              if (expressionRanges[exprRangeIndex].CalcNodeType != CalcNodeType.Untouched)
                intervalBitmap.Set(exprRangeIndex);
            }
            stIndex += expressionRanges[exprRangeIndex].RowSpan;
          }
          else if (formulaData._valueType == FormulaData.ValueType.SpilledArray)
          {
            if ((expressionRanges[exprRangeIndex].Expression._exprFlags & ArrayRangeExpressionFlags) != 0 || expressionRanges[exprRangeIndex].Expression.IsArrayFormula())
            {
              if (expressionRanges[exprRangeIndex].CalcNodeType != CalcNodeType.Untouched)
                intervalBitmap.Set(exprRangeIndex);
            }
            // A zero RowSpan means the spill size comes from this entry's ArrayReference.
            // Otherwise the walk moves to the range's last entry and adds that entry's spill
            // RowDelta, when positive.
            var rowCount = expressionRanges[exprRangeIndex].RowSpan;
            if (rowCount == 0)
            {
              var rowDelta = formulaData.ArrayReference.RowDelta;
              if (rowDelta > 0)
                stIndex += rowDelta;
            }
            else
            {
              stIndex += rowCount;
              formulaData = ref formulaDatas[stIndex];
              if (formulaData._valueType == FormulaData.ValueType.SpilledArray)
              {
                var rowDelta = formulaData.ArrayReference.RowDelta;
                if (rowDelta > 0)
                  stIndex += rowDelta;
              }
            }
          }
          else
          {
            if ((expressionRanges[exprRangeIndex].Expression._exprFlags & ArrayRangeExpressionFlags) != 0 || expressionRanges[exprRangeIndex].Expression.IsArrayFormula())
            {
              if (expressionRanges[exprRangeIndex].CalcNodeType != CalcNodeType.Untouched)
                intervalBitmap.Set(exprRangeIndex);
            }
            var cssd = expressionRanges[exprRangeIndex].Container.ColumnData;
            var rowCount = expressionRanges[exprRangeIndex].RowSpan;
            if (rowCount == 0)
            {
              // stIndex - ArrayIndex + RowIndex turns a heap index back into a row number.
              // Example: ArrayIndex 40, RowIndex 10, stIndex 43 gives row 13.
              var arrayReference = cssd.GetFormulaDataRef(stIndex - jumper.ArrayIndex + jumper.RowIndex).ArrayReference;
              if (arrayReference != null)
              {
                var rowDelta = arrayReference.RowDelta;
                if (rowDelta > 0)
                  stIndex += rowDelta;
              }
            }
            else
            {
              var endRow = expressionRanges[exprRangeIndex]._endRow;
              formulaData = ref cssd.GetFormulaDataRef(endRow);
              if (formulaData._valueType == FormulaData.ValueType.SpilledArray)
              {
                var rowDelta = formulaData.ArrayReference.RowDelta;
                if (rowDelta > 0)
                  stIndex = jumper.ArrayIndex - jumper.RowIndex + endRow + rowDelta;
              }
            }
          }
          // After passing the current block's end, the walk continues in the next formula block.
          // The loop ends when the jumper has none left.
          if (++stIndex >= edIndex)
          {
            if (!jumper.MoveNextFormulaBlock())
              break;
            stIndex = jumper.ArrayIndex;
            edIndex = stIndex + jumper.Length;
          }
        } while (true);
      }
    }

    /// <summary>
    /// Drives one adjustment. The steps are: compute the rectangle, collect candidate range indexes
    /// into dirtyRanges, then rewrite or dirty each candidate. Expression views adjusted here are
    /// appended to expressionViews with _adjusted set. Array formula replacements go through
    /// ProcessArrayFormulaChange, which receives count and the snapshot list.
    /// </summary>
    private void AdjustFormulasForChange(ref CalcCore.AdjustExpressionData adjustData, ref ExpressionView[] expressionViews, ref int viewIndex, ref ArrayFormulaSnapshot[] arrayFormulaSnapshots, ref int arrayFormulaSnapshotIndex)
    {
      var csm = (Worksheet)adjustData.ChangingSource;
      // A sheet with no rows or no columns has no formulas to adjust.
      if (csm.ColumnCount == 0 || csm.RowCount == 0)
        return;
      var adjustExprFlags = adjustData.Type == CalcCore.AdjustType.TableStructuredObject ? TableExpressionFlags : AdjustableExpressionFlags;
      int row, row2; int column, column2; int minRow, minColumn;
      // row..column2 is the rectangle for dependency queries. minRow and minColumn mark where
      // CollectAdjustedRanges starts. Example: inserting at row 5 on a 100-row sheet gives rows
      // 5..99 across every column.
      switch (adjustData.Type)
      {
        // Any adjust type not listed returns without changing anything.
        default:
          return;
        case CalcCore.AdjustType.InsertRow:
          minRow = row = adjustData.Row;
          row2 = csm.RowCount - 1;
          minColumn = column = 0;
          column2 = csm.ColumnCount - 1;
          // If the row just above the insertion lies inside a table's data rows, collection starts
          // one row higher, so formulas in that row are also revisited. Example: insert at row 10
          // with data rows 3..9 gives minRow 9.
          if (row != 0 && csm._listTables != null && csm._listTables.Count > 0)
          {
            var r0 = row - 1;
            var tables = csm._actionManager.QueryObjects<GrapeCity.Spreadsheet.Table>(r0, 0, r0, int.MaxValue, true, ActionObserverType.Table, out var cnt);
            if (cnt != 0)
            {
              var i0 = 0;
              do
              {
                var t = tables[i0];
                if (t.DataRow <= r0 && r0 <= t.DataRow2)
                {
                  minRow = r0;
                  break;
                }
              } while (++i0 != cnt);
            }
          }
          break;
        case CalcCore.AdjustType.DeleteRow:
          row = adjustData.Row;
          // Deleted rows are queried from row, but formula collection starts after the deleted
          // block. Example: deleting 3 rows at row 5 gives minRow 8.
          minRow = row + adjustData.RowCount;
          row2 = csm.RowCount - 1;
          minColumn = column = 0;
          column2 = csm.ColumnCount - 1;
          break;
        case CalcCore.AdjustType.InsertColumn:
          minRow = row = 0;
          row2 = csm.RowCount - 1;
          minColumn = column = adjustData.Column;
          column2 = csm.ColumnCount - 1;
          break;
        case CalcCore.AdjustType.DeleteColumn:
          minRow = row = 0;
          row2 = csm.RowCount - 1;
          column = adjustData.Column;
          // Same split as DeleteRow, applied to columns. Example: deleting 2 columns at column 4
          // gives minColumn 6.
          minColumn = column + adjustData.ColumnCount;
          column2 = csm.ColumnCount - 1;
          break;
        case CalcCore.AdjustType.Move:
          minRow = row = adjustData.ToRow;
          minColumn = column = adjustData.ToColumn;
          row2 = adjustData.ToRow2;
          column2 = adjustData.ToColumn2;
          break;
        case CalcCore.AdjustType.MoveCopy:
        case CalcCore.AdjustType.FillOfAutoFilter:
          minRow = row = adjustData.Row;
          minColumn = column = adjustData.Column;
          row2 = adjustData.Row2;
          column2 = adjustData.Column2;
          break;
        case CalcCore.AdjustType.TableStructuredObject:
          {
            var range = adjustData.StructuredObject.Range;
            minRow = row = range._topLeft._row;
            minColumn = column = range._topLeft._column;
            row2 = range._bottomRight._row;
            column2 = range._bottomRight._column;
          }
          break;
        case CalcCore.AdjustType.CellStructuredObject:
          minRow = row = adjustData.Row;
          minColumn = column = adjustData.Column;
          row2 = adjustData.Row2;
          column2 = adjustData.Column2;
          break;
      }

      // The bitmap is a reused field, cleared on each call, so its contents are only valid during
      // one call.
      var intervalBitmap = dirtyRanges;
      if (intervalBitmap == null)
        intervalBitmap = dirtyRanges = new IntervalBitmap();
      else
        intervalBitmap.Clear();

      CollectAdjustedRanges(csm, minRow, minColumn, row2, column2, intervalBitmap);

      // A move-copy, or an autofilter fill that adjusts both ranges, also collects formulas in the
      // target rectangle.
      if (adjustData.Type == CalcCore.AdjustType.MoveCopy || (adjustData.Type == CalcCore.AdjustType.FillOfAutoFilter && adjustData.AdjustBothSourceAndTargetRange))
      {
        var toRow = adjustData.ToRow;
        var toColumn = adjustData.ToColumn;
        var toRow2 = adjustData.ToRow2;
        var toColumn2 = adjustData.ToColumn2;
        CollectAdjustedRanges(csm, toRow, toColumn, toRow2, toColumn2, intervalBitmap);
      }

      // Types ordered before Undo also add ranges from _viewCalcNode that intersect the rectangle,
      // when that node holds any.
      if (adjustData.Type < CalcCore.AdjustType.Undo && _viewCalcNode.HeadExpressionRangeIndex != 0)
        CollectIntersectingRanges(_viewCalcNode, minRow, minColumn, row2, column2, intervalBitmap);
      var exprRanges = _expressionRanges;
      var count = 0;
      // Column inserts and deletes rewrite a whole expression range in one call instead of row by
      // row.
      var stateAdjust = adjustData.Type == CalcCore.AdjustType.InsertColumn || adjustData.Type == CalcCore.AdjustType.DeleteColumn;
      switch (adjustData.Type)
      {
        case CalcCore.AdjustType.MoveCopy:
        case CalcCore.AdjustType.FillOfAutoFilter:
          {
            // When source and target overlap in the same column band, the query rectangle becomes
            // the union of their rows, and the break skips the separate target queries. Example:
            // source rows 2..5 and target rows 4..7 give rows 2..7.
            if (adjustData.Column == adjustData.ToColumn)
            {
              if (adjustData.Row <= adjustData.ToRow2 && adjustData.ToRow <= adjustData.Row2)
              {
                if (adjustData.Row < adjustData.ToRow)
                {
                  row = adjustData.Row;
                  row2 = adjustData.ToRow2;
                }
                else
                {
                  row = adjustData.ToRow;
                  row2 = adjustData.Row2;
                }
                break;
              }
            }
            else
            {
              // This is the matching case for overlapping column spans on the same starting row,
              // which widens the query to the union of columns.
              if (adjustData.Row == adjustData.ToRow && adjustData.Column <= adjustData.ToColumn2 && adjustData.ToColumn <= adjustData.Column2)
              {
                if (adjustData.Column < adjustData.ToColumn)
                {
                  column = adjustData.Column;
                  column2 = adjustData.ToColumn2;
                }
                else
                {
                  column = adjustData.ToColumn;
                  column2 = adjustData.Column2;
                }
                break;
              }
            }
            // The formulas that refer into the target rectangle, on this sheet and on external
            // worksheets, must be re-evaluated. During undo and later types, ranges in the
            // View state or above are left out.
            int[] matches = csm._dependencyTree.QueryRawData(adjustData.ToRow, adjustData.ToColumn, adjustData.ToRow2, adjustData.ToColumn2, out int count2, out RTree<CellBasedDependencyNode>.RTreeNode[] rtreeNodes, out CellBasedDependencyNode[] cellBasedDependencyNodes);
            if (adjustData.Type < CalcCore.AdjustType.Undo)
            {
              for (var i2 = 0; i2 != count2; ++i2)
              {
                var cellBasedDependencyNode = cellBasedDependencyNodes[rtreeNodes[matches[i2]].Index];
                if ((cellBasedDependencyNode.PrecedentFlags & PrecedentFlags.ToFormula) != 0)
                  intervalBitmap.Set(cellBasedDependencyNode.ExpressionRangeIndex);
              }
            }
            else
            {
              for (var i2 = 0; i2 != count2; ++i2)
              {
                var cellBasedDependencyNode = cellBasedDependencyNodes[rtreeNodes[matches[i2]].Index];
                if ((cellBasedDependencyNode.PrecedentFlags & PrecedentFlags.ToFormula) != 0)
                {
                  int exprRangeIndex;
                  if ((int)exprRanges[exprRangeIndex = cellBasedDependencyNode.ExpressionRangeIndex].State < (int)ExpressionRangeState.View)
                    intervalBitmap.Set(exprRangeIndex);
                }
              }
            }

            // Each external worksheet keeps its own dependency tree, and each tree is queried with
            // the same target rectangle.
            var extWsCount = csm._externalWorksheets._size;
            if (extWsCount != 0)
            {
              var innerArray = csm._externalWorksheets._innerArray;
              for (var i1 = 0; i1 != extWsCount; ++i1)
              {
                matches = innerArray[i1]._dependencyTree.QueryRawData(adjustData.ToRow, adjustData.ToColumn, adjustData.ToRow2, adjustData.ToColumn2, out count2, out rtreeNodes, out cellBasedDependencyNodes);
                if (adjustData.Type < CalcCore.AdjustType.Undo)
                {
                  for (var i2 = 0; i2 != count2; ++i2)
                  {
                    var cellBasedDependencyNode = cellBasedDependencyNodes[rtreeNodes[matches[i2]].Index];
                    if ((cellBasedDependencyNode.PrecedentFlags & PrecedentFlags.ToFormula) != 0)
                      intervalBitmap.Set(cellBasedDependencyNode.ExpressionRangeIndex);
                  }
                }
                else
                {
                  for (var i2 = 0; i2 != count2; ++i2)
                  {
                    var cellBasedDependencyNode = cellBasedDependencyNodes[rtreeNodes[matches[i2]].Index];
                    if ((cellBasedDependencyNode.PrecedentFlags & PrecedentFlags.ToFormula) != 0)
                    {
                      int exprRangeIndex;
                      if ((int)exprRanges[exprRangeIndex = cellBasedDependencyNode.ExpressionRangeIndex].State < (int)ExpressionRangeState.View)
                        intervalBitmap.Set(exprRangeIndex);
                    }
                  }
                }
              }
            }
          }
          break;
      }

      // For a structured-object resize that need not intersect, the query start is clamped to the
      // old last row minus the totals rows. Example: old Row2 20 with one totals row clamps row 22
      // to 19.
      if (adjustData.AllowResizeWithoutIntersecting && adjustData.StructuredObjectAction != CalcCore.StructuredObjectAction.None)
      {
        var max = adjustData.StructuredObjectOldRef.Row2 - adjustData.StructuredObject.TotalsRowCount;
        if (row > max)
          row = max;
      }

      switch (adjustData.StructuredObjectAction)
      {
        // If the rectangle starts just past the table's right or bottom edge, it is stepped back
        // one, so the table's last column or row is included in the query.
        case CalcCore.StructuredObjectAction.ExpandRight:
          if (column == adjustData.StructuredObject.Range.Column2 + 1)
            column--;
          break;
        case CalcCore.StructuredObjectAction.ExpandDown:
          if (row == adjustData.StructuredObject.Range.Row2 + 1)
            row--;
          break;
      }

      {
        int[] matches;
        int count2;
        RTree<CellBasedDependencyNode>.RTreeNode[] rtreeNodes;
        CellBasedDependencyNode[] cellBasedDependencyNodes;
        // A negative bound skips this sheet's query. The external worksheets are still queried
        // below.
        if (row >= 0 && row2 >= 0)
        {
          matches = csm._dependencyTree.QueryRawData(row, column, row2, column2, out count2, out rtreeNodes, out cellBasedDependencyNodes);
          if (adjustData.Type < CalcCore.AdjustType.Undo)
          {
            for (var i2 = 0; i2 != count2; ++i2)
            {
              var cellBasedDependencyNode = cellBasedDependencyNodes[rtreeNodes[matches[i2]].Index];
              // For user edits, dependents through volatile function arguments are also
              // re-evaluated; undo and later types only consider ToFormula links whose state is
              // below View.
              const PrecedentFlags precedentMask = PrecedentFlags.ToFormula | PrecedentFlags.ContainsVolatileFunctionArg;
              if ((cellBasedDependencyNode.PrecedentFlags & precedentMask) != 0)
                intervalBitmap.Set(cellBasedDependencyNode.ExpressionRangeIndex);
            }
          }
          else
          {
            for (var i2 = 0; i2 != count2; ++i2)
            {
              var cellBasedDependencyNode = cellBasedDependencyNodes[rtreeNodes[matches[i2]].Index];
              if ((cellBasedDependencyNode.PrecedentFlags & PrecedentFlags.ToFormula) != 0)
              {
                int exprRangeIndex;
                if ((int)exprRanges[exprRangeIndex = cellBasedDependencyNode.ExpressionRangeIndex].State < (int)ExpressionRangeState.View)
                  intervalBitmap.Set(exprRangeIndex);
              }
            }
          }
        }

        var extWsCount = csm._externalWorksheets._size;
        if (extWsCount != 0)
        {
          var innerArray = csm._externalWorksheets._innerArray;
          for (var i1 = 0; i1 != extWsCount; ++i1)
          {
            matches = innerArray[i1]._dependencyTree.QueryRawData(row, column, row2, column2, out count2, out rtreeNodes, out cellBasedDependencyNodes);
            if (adjustData.Type < CalcCore.AdjustType.Undo)
            {
              for (var i2 = 0; i2 != count2; ++i2)
              {
                var cellBasedDependencyNode = cellBasedDependencyNodes[rtreeNodes[matches[i2]].Index];
                if ((cellBasedDependencyNode.PrecedentFlags & PrecedentFlags.ToFormula) != 0)
                  intervalBitmap.Set(cellBasedDependencyNode.ExpressionRangeIndex);
              }
            }
            else
            {
              for (var i2 = 0; i2 != count2; ++i2)
              {
                var cellBasedDependencyNode = cellBasedDependencyNodes[rtreeNodes[matches[i2]].Index];
                if ((cellBasedDependencyNode.PrecedentFlags & PrecedentFlags.ToFormula) != 0)
                {
                  int exprRangeIndex;
                  if ((int)exprRanges[exprRangeIndex = cellBasedDependencyNodes[rtreeNodes[matches[i2]].Index].ExpressionRangeIndex].State < (int)ExpressionRangeState.View)
                    intervalBitmap.Set(exprRangeIndex);
                }
              }
            }
          }
        }

        var isCalcDeferred = this.IsCalcDeferred;
        var autoCalculation = this.AutoCalculation;
        var enableSpilledArray = adjustData.EvaluationContext._enableSpilledArray;
        var attached = _workbookSet._isUIManagerAttached;
        var uiManager = _workbookSet._uiManager;
        // num1..endRow track a run of consecutive changed rows in one column, so the UI gets one
        // AppendDataChanged per run. A value of -1 means no run is open.
        var num1 = -1;
        var endRow = 0;
        adjustData.NeedAddToUntouchCalNode = false;
        ExternalVariable externalVariable = null;
        // The bitmap stores inclusive index intervals as start and end arrays. Each index inside
        // each interval is visited.
        var stIndexes = intervalBitmap._startIndexes;
        var edIndexes = intervalBitmap._endIndexes;
        count2 = intervalBitmap._elementCount;
        for (var i3 = 0; i3 != count2; ++i3)
        {
          var endIndex = edIndexes[i3];
          for (var i1 = stIndexes[i3]; i1 <= endIndex; ++i1)
          {
            IExpressionRangeContainer container;
            // A range with no container has nothing to adjust.
            if ((container = exprRanges[i1].Container) == null)
              continue;
            var calcNodeType = exprRanges[i1].CalcNodeType;
            // A Tracking range is skipped only when its container is ITrackingCellData with
            // ExpressionRangeIndex 0. Other containers fall through, because the null-conditional
            // result is not equal to 0.
            if (calcNodeType == CalcNodeType.Tracking && !(((object)container as ITrackingCellData)?.ExpressionRangeIndex != 0))
              continue;
            var ws = container.GetWorksheet();
            var isExternalVariable = calcNodeType == CalcNodeType.ExternalVariable;
            Workbook workbook;
            if (isExternalVariable)
            {
              externalVariable = (ExternalVariable)container;
              // The external variable can decline the adjustment. Its own workbook supplies the
              // engine used below.
              if (!externalVariable.CanAdjust(ref adjustData))
                continue;
              workbook = (Workbook)externalVariable._workbook;
            }
            else
            {
              if (ws == null)
                continue;
              workbook = ws._workbook;
            }
            // Engine and CellSource are reset for each range, so the adjustment resolves names and
            // cells against the workbook that owns the range.
            adjustData.Engine = workbook._formulaEngine;
            adjustData.CellSource = ws;
            adjustData.ContextSource = null;
            // Ranges in the View state or above belong to expression views. Each view
            // is adjusted once per call; the _adjusted flag and the expressionViews list let the
            // caller reset them afterwards.
            if (exprRanges[i1].State >= ExpressionRangeState.View)
            {
              var exprView = (ExpressionView.ExpressionColumnView)container;
              var ev = exprView.ExpressionView;
              if (!ev._adjusted)
              {
                if (viewIndex == expressionViews.Length)
                  Array.Resize(ref expressionViews, Math.Max(1, viewIndex << 1));
                expressionViews[viewIndex++] = ev;
                ev._adjusted = true;
                // This reads as (flags match and AdjustExpression returns true) or
                // NeedAddToUntouchCalNode. NeedAddToUntouchCalNode is cleared right away, so it
                // does not carry over to the next range.
                if ((ev._expression._exprFlags & adjustExprFlags) != 0 && (ev.AdjustExpression(ref adjustData, this, ref count)) || adjustData.NeedAddToUntouchCalNode)
                {
                  adjustData.NeedAddToUntouchCalNode = false;
                  ev._untouch = ev._worksheet != null;
                }
              }
              continue;
            }
            var expr = exprRanges[i1].Expression;
            if (expr is null)
            {
              // A range without an expression can still belong to tracking cells, which adjust
              // their own expressions.
              if (container is ITrackingCellData tcd)
                tcd.AdjustExpressions(ref adjustData);
              continue;
            }
            if ((expr._exprFlags & adjustExprFlags) == 0 && (exprRanges[i1].State & ExpressionRangeState.SpilledArray) == 0)
            {
              // Even a non-adjustable array formula may have its own block moved. If
              // AdjustRangeRef changes the range, a duplicate with the new range replaces it, and
              // _expressionRanges is re-read in case the call replaced the array.
              if (expr.IsArrayFormula())
              {
                var arrayFormula = (ArrayFormulaExpression)expr;
                var adjustedRange = arrayFormula.AdjustRangeRef(ref adjustData);
                if (!arrayFormula.Range.Equals(ref adjustedRange))
                {
                  var newExpr = arrayFormula.Duplicate(ref adjustedRange);
                  ProcessArrayFormulaChange(ref adjustData, arrayFormula, newExpr, i1, ref count, 0, ref arrayFormulaSnapshots, ref arrayFormulaSnapshotIndex, container.ColumnData);
                  exprRanges = _expressionRanges;
                  continue;
                }
              }
              // Formulas with hidden volatility are only re-evaluated when their context cell
              // actually moved. Those are dirtied and sent to the untouched node.
              if (expr.ContainsUnobviousVolatile() && exprRanges[i1].CalcNodeType < CalcNodeType.DynamicArrayPending)
              {
                adjustData.ContextColumn = container.GetColumnIndex();
                if (adjustData.IsContextCellMoved(exprRanges[i1]._startRow, exprRanges[i1]._endRow))
                {
                  exprRanges[i1].SetDirty(false, false);
                  if (exprRanges[i1].CalcNodeType < CalcNodeType.DynamicArrayPending)
                    MoveToUntouchedCalcNode(i1);
                }
              }
              continue;
            }
            // An array formula is handled only from the column holding its top-left cell. The
            // other columns of the same array skip.
            if (expr.IsArrayFormula() && ((ArrayFormulaExpression)expr).Range.Column != container.GetColumnIndex())
              continue;
            var contextColumn = container.GetColumnIndex();
            adjustData.ContextColumn = contextColumn;
            int i2, endRow2;
            // An external variable has one context row and may keep its original context cell.
            // Cell ranges are adjusted row by row, because relative references depend on
            // ContextRow.
            if (isExternalVariable)
            {
              i2 = endRow2 = externalVariable.GetContextRow();
              adjustData.IsOriginContextCell = externalVariable.UseOriginContextCell;
              adjustData.SkipContextCellAdjust = externalVariable.SkipContextCellAdjust;
            }
            else
            {
              i2 = exprRanges[i1]._startRow;
              endRow2 = exprRanges[i1]._endRow;
              adjustData.IsOriginContextCell = false;
              adjustData.SkipContextCellAdjust = false;
            }
            var is_any_ev_active = false;
            do
            {
              adjustData.ContextRow = i2;
              var adjustResult = AdjustExpression(expr, ref adjustData);
              // A different instance means the expression changed. A null result means the formula
              // is removed and its cells are cleared.
              if (!object.ReferenceEquals(expr, adjustResult))
              {
                if (!isExternalVariable || externalVariable.AcceptExpression(adjustResult, i2, contextColumn))
                {
                  is_any_ev_active = false;
                  var columnData = container.ColumnData;
                  adjustData.NeedAddToUntouchCalNode = false;
                  // A changed array formula is replaced as a whole through
                  // ProcessArrayFormulaChange, and its full area is reported. The break ends the
                  // row loop for this range.
                  if (adjustResult is not null && expr.IsArrayFormula())
                  {
                    var arrayFormulaExpression = (ArrayFormulaExpression)expr;
                    ProcessArrayFormulaChange(ref adjustData, arrayFormulaExpression, adjustResult, i1, ref count, 0, ref arrayFormulaSnapshots, ref arrayFormulaSnapshotIndex, columnData);
                    if (attached)
                    {
                      var range = arrayFormulaExpression.Range;
                      uiManager.AppendDataChanged(ws, range.Row, range.Column, range.Row2, range.Column2, ActionCategory.Data);
                    }
                    break;
                  }
                  // The dependent entry reads the formula text before the new expression is
                  // stored, so it records the text from before adjustment.
                  if (adjustData.IsTrackingDependentCells)
                  {
                    var worksheet = container.GetWorksheet();
                    if (isExternalVariable)
                      adjustData.AddDependentDefinedName(externalVariable);
                    else
                      adjustData.AddDependentCells(worksheet, i2, contextColumn, endRow2, contextColumn, worksheet.GetFormula(i2, contextColumn, false, false), CalcCore.FormulaType.Formula);
                  }
                  if (isExternalVariable)
                  {
                    externalVariable.SetExpression(this, adjustResult);
                    externalVariable.SetDirty(true, true);
                  }
                  else if (stateAdjust)
                  {
                    // Column changes store the result for the whole range at once. Example: a
                    // range over rows 4..9 is cleared with Clear(4, 6). The break then ends the
                    // row loop.
                    if (adjustResult is null)
                      columnData.Clear(i2, endRow2 - i2 + 1, true);
                    else if (adjustData.values)
                      columnData.SetExpressionWithoutChangingValue(i2, endRow2, Intern(adjustResult));
                    else
                      columnData.SetExpression(i2, endRow2, Intern(adjustResult));
                    if (attached)
                      uiManager.AppendDataChanged(ws, i2, contextColumn, endRow2, contextColumn, ActionCategory.Data);
                    RequestNotifyDependencyRange(ws, i2, contextColumn, endRow2, contextColumn, true, true);
                    exprRanges = _expressionRanges;
                    break;
                  }
                  else
                  {
                    if (enableSpilledArray)
                    {
                      ref var formulaData = ref columnData.TryGetFormulaDataRef(i2, out var exist);
                      // When the cell anchors a spilled array, the spill is cleared and its whole
                      // area is notified. Example: an anchor at (5,3) with RowDelta 2 and
                      // ColumnDelta 1 notifies rows 5..7 and columns 3..4.
                      if (exist && formulaData._valueType == FormulaData.ValueType.SpilledArray)
                      {
                        var range = formulaData.ArrayReference;
                        int spilledArrayRowCount = range.RowDelta, spilledArrayColumnCount = range.ColumnDelta;
                        columnData.ClearSpilledRange(i2, ref formulaData, true, true);
                        RequestNotifyDependencyRange(ws, i2, contextColumn, i2 + spilledArrayRowCount, contextColumn + spilledArrayColumnCount, true, true);
                      }
                      else
                      {
                        RequestNotifyDependencyRange(ws, i2, contextColumn, i2, contextColumn, true, true);
                      }
                    }
                    else
                    {
                      RequestNotifyDependencyRange(ws, i2, contextColumn, i2, contextColumn, true, true);
                    }
                    if (adjustResult is null)
                      columnData.Clear(i2, 1, true);
                    else
                    {
                      // Cached values are kept only when values is set and either automatic
                      // calculation is on or spilling is disabled. Otherwise SetExpression is
                      // used.
                      if (adjustData.values && (autoCalculation || !enableSpilledArray))
                        columnData.SetExpressionWithoutChangingValue(i2, Intern(adjustResult));
                      else
                        columnData.SetExpression(i2, Intern(adjustResult));
                    }
                    if (attached)
                    {
                      // Extends the open run when this row directly follows endRow. Otherwise the
                      // run so far is sent to the UI.
                      if (num1 == -1)
                        num1 = endRow = i2;
                      else if (endRow + 1 == i2)
                        endRow = i2;
                      else
                      {
                        uiManager.AppendDataChanged(ws, num1, contextColumn, endRow, contextColumn, ActionCategory.Data);
                        num1 = -1;
                      }
                    }
                    // Re-read because storing expressions can replace the _expressionRanges array.
                    exprRanges = _expressionRanges;
                  }
                }
              }
              else
              {
                // Expression unchanged. flag is true when an inserted row lies at or above the
                // range, or when an inserted column lies at or left of a Cells container's column.
                // With deferred calculation, such a range can have its precedents shifted instead
                // of being recalculated.
                bool flag;
                switch (adjustData.Type)
                {
                  case CalcCore.AdjustType.InsertRow:
                    flag = adjustData.Row <= exprRanges[i1]._startRow;
                    break;
                  case CalcCore.AdjustType.InsertColumn:
                    flag = (byte)container.Type == (byte)ExpressionRangeType.Cells && !(adjustData.Column > contextColumn);
                    break;
                  default:
                    flag = false;
                    break;
                }
                var adjustNeedAddToUntouchCalNode = adjustData.NeedAddToUntouchCalNode;
                var touch = adjustNeedAddToUntouchCalNode && (!isCalcDeferred || !flag);
                if (!touch && !isExternalVariable)
                  touch = ((expr.ContainsUnobviousVolatile() || (enableSpilledArray && container.ColumnData.GetFormulaDataRef(i2)._valueType == FormulaData.ValueType.SpilledArrayError)) && adjustData.IsContextCellMoved())
                    || ((exprRanges[i1].State & ExpressionRangeState.SpilledArray) != 0 && (adjustData.Type != CalcCore.AdjustType.FillOfAutoFilter || !object.ReferenceEquals(adjustData.ChangingSource, ws) || !adjustData.IsRangeIntersectWithSource(exprRanges[i1].Container.GetColumnIndex(), exprRanges[i1]._startRow, exprRanges[i1]._endRow)));
                // ContainsRowFrom checks the range's precedent list, starting at
                // _precedentHeadIndex, against adjustData.
                if (touch || adjustNeedAddToUntouchCalNode || ContainsRowFrom(exprRanges[i1]._precedentHeadIndex, ref adjustData))
                {
                  if (!isExternalVariable && ws != null)
                  {
                    if (adjustData.IsTrackingDependentCells && (expr._exprFlags & DependentTrackingExpressionFlags) != 0)
                    {
                      var formulaType = expr.FormulaType;
                      // Formula types up to ArrayFormula are tracked once, from the array's
                      // top-left cell, covering the full array area.
                      if (formulaType <= CalcCore.FormulaType.ArrayFormula)
                      {
                        var range = ((ArrayFormulaExpression)expr).Range;
                        if (i2 == range.Row && contextColumn == range.Column)
                          adjustData.AddDependentCells(ws, i2, contextColumn, range.Row2, range.Column2, ws.GetFormula(i2, contextColumn, false, false), formulaType);
                      }
                      else
                        adjustData.AddDependentCells(ws, i2, contextColumn, endRow2, contextColumn, ws.GetFormula(i2, contextColumn, false, false), CalcCore.FormulaType.Formula);
                    }
                  }
                  else
                  {
                    // An unchanged external variable that needs recalculation is just marked
                    // dirty, and its single context row is done.
                    externalVariable.SetDirty(true, true);
                    break;
                  }
                  adjustData.NeedAddToUntouchCalNode = false;
                  if (exprRanges[i1].CalcNodeType < CalcNodeType.DynamicArrayPending)
                  {
                    // Every column of the array formula is dirtied and moved to the untouched
                    // node, and then the row loop ends. Columns after the first use the range
                    // found at the array's top row.
                    if (expr.IsArrayFormula())
                    {
                      var range = ((ArrayFormulaExpression)expr).Range;
                      var dataStorage = exprRanges[i1].Container.ColumnData._worksheet._dataStorage;
                      int arrayRow = range.Row, arrayColumn = range.Column, arrayColumn2 = range.Column2;
                      var index = i1;
                      var stateKey = dataStorage.GetQuickAccessKey(arrayColumn, out var cols);
                      while (true)
                      {
                        exprRanges[index].SetDirty(false, true);
                        if (exprRanges[index].CalcNodeType < CalcNodeType.DynamicArrayPending)
                          MoveToUntouchedCalcNode(index);
                        stateKey = dataStorage.NextNonEmptyQuickAccessKey(stateKey, out cols, out arrayColumn);
                        if (arrayColumn > arrayColumn2 || arrayColumn == -1)
                          break;
                        if (cols != null)
                          index = cols.GetExpressionRangeIndex(arrayRow);
                      }
                      break;
                    }
                    // Under deferred calculation, an insertion before a range whose precedents can
                    // be shifted is handled by AdjustPrecedents, without marking the range dirty.
                    if (isCalcDeferred & flag && adjustNeedAddToUntouchCalNode && !touch && CanAdjustPrecedents(ref exprRanges[i1], true))
                    {
                      if (adjustData.Type == CalcCore.AdjustType.InsertRow)
                        AdjustPrecedents(i1, adjustData.Row, adjustData.RowCount, CalcCore.AdjustType.InsertRow);
                      else
                        AdjustPrecedents(i1, adjustData.Column, adjustData.ColumnCount, CalcCore.AdjustType.InsertColumn);
                      break;
                    }
                    // The whole range is dirtied once after the row loop instead of row by row.
                    is_any_ev_active = true;
                  }
                  if (stateAdjust)
                    break;
                }
                else if (adjustData.IsTrackingDependentCells && (expr._exprFlags & TableExpressionFlags) != 0)
                {
                  if (isExternalVariable)
                    adjustData.AddDependentDefinedName(externalVariable);
                  else
                  {
                    var formulaType = expr.FormulaType;
                    if (formulaType <= CalcCore.FormulaType.ArrayFormula)
                    {
                      var range = ((ArrayFormulaExpression)expr).Range;
                      if (i2 == range.Row && contextColumn == range.Column)
                        adjustData.AddDependentCells(ws, i2, contextColumn, range.Row2, range.Column2, ws.GetFormula(i2, contextColumn, false, false), formulaType);
                      break;
                    }
                    adjustData.AddDependentCells(ws, i2, contextColumn, endRow2, contextColumn, ws.GetFormula(i2, contextColumn, false, false), CalcCore.FormulaType.Formula);
                  }
                }
                else if (expr.IsArrayFormula())
                  break;
              }
            } while (++i2 <= endRow2);
            adjustData.IsOriginContextCell = false;
            // This is set when the last row that needed recalculation came after the last
            // rewritten row. The whole range is then dirtied, moved to the untouched node, and
            // reported as one run.
            if (is_any_ev_active)
            {
              num1 = exprRanges[i1]._startRow;
              endRow = exprRanges[i1]._endRow;
              exprRanges[i1].SetDirty(false, true);
              if (exprRanges[i1].CalcNodeType < CalcNodeType.DynamicArrayPending)
                MoveToUntouchedCalcNode(i1);
            }
            // Flushes any open run before moving on to the next range.
            if (attached && num1 != -1)
            {
              if (ws != null)
                uiManager.AppendDataChanged(ws, num1, contextColumn, endRow, contextColumn, ActionCategory.Data);
              num1 = -1;
            }
          }
        }
        // Runs once after all ranges, to send the dependency notifications requested through
        // RequestNotifyDependencyRange.
        NotifyDependencyTree(true, true);
      }
    }
  }
}

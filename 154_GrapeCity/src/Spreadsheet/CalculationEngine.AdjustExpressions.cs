/*
 * Rewrites stored formulas after a structural change such as inserting or deleting rows or
 * columns, renaming a sheet, table or defined name, or resizing a table. Formulas live in
 * expression ranges kept in the _expressionRanges array, and each calc node chains its ranges
 * through _nextIndex, with index 0 ending a chain. AdjustWorksheetScopeExpressionData fills the
 * masks and table details in AdjustExpressionData that AdjustExpressions then reads.
 * AdjustExpressions walks the circular node and then the untouched, view, external-variable and
 * processed nodes through AdjustExpressionRanges, and writes changed expressions back into column
 * data. It then applies array formulas that were set aside because their range moved, and resets
 * the views it marked.
 */
namespace GrapeCity.Spreadsheet
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using CalcEngine;
    using UI;
    
    using GrapeCity.CalcEngine;
    using System.Diagnostics.CodeAnalysis;

    public sealed partial class CalculationEngine : IAsyncFunctionManager, CalculationEngine.ICalculationEngineHost
    {
        /// <summary>
        /// True when the Optimal bit is set in _calcFeatures; any other bits of the field are
        /// ignored.
        /// </summary>
        private bool IsCalcDeferred
        {
            get
            {
                return (this._calcFeatures & _CalcFeatures.Optimal) != 0;
            }
        }

        /// <summary>
        /// Reports whether a row insert or delete can reach the precedent chain that starts at
        /// sourceIndex. It follows NextIndex through _precedentPool until index 0 and returns true
        /// at the first node whose row is at or after adjustData.Row; a node with RowIndex -1 is
        /// judged by its Row2. With adjustData.Row 10 and nodes with row 3 and then RowIndex -1
        /// with Row2 12, the second node returns true. Other adjust types, and a sourceIndex of 0
        /// (an empty chain), give false.
        /// </summary>
        bool ContainsRowFrom(int sourceIndex, ref AdjustExpressionData adjustData)
        {
            AdjustType num = adjustData.Type;
            if (num == AdjustType.InsertRow || num == AdjustType.DeleteRow)
            {
                if (sourceIndex != 0)
                {
                    int changingRow = adjustData.Row;
                    CellBasedPrecedentNode[] nodeArray = this._precedentPool.PrecedentNodes;
                    do
                    {
                        int row1 = nodeArray[sourceIndex].RowIndex;
                        if (row1 == -1)
                        {
                            row1 = nodeArray[sourceIndex].Row2;
                        }
                        if (row1 >= changingRow)
                        {
                            return true;
                        }
                        sourceIndex = nodeArray[sourceIndex].NextIndex;
                    } while (sourceIndex != 0);
                }
            }
            return false;
        }
        /// <summary>
        /// Sets in bitmap the index of every expression range of node whose column lies in
        /// firstColumn..lastColumn and whose row span overlaps firstRow..lastRow. A firstRow or
        /// firstColumn of -1 widens that axis to 0..int.MaxValue, and the matching last value is
        /// then ignored. The head range is read before any check, so the node must hold at least
        /// one range. The walk follows _nextIndex until it reaches 0, not until the tail index.
        /// </summary>
        void CollectIntersectingRanges(CalcNode node, int firstRow, int firstColumn, int lastRow, int lastColumn, IntervalBitmap bitmap)
        {
            int num1 = (firstRow == -1) ? 0 : firstRow;
            int num2 = (firstRow == -1) ? 0x7fffffff : lastRow;
            int num3 = (firstColumn == -1) ? 0 : firstColumn;
            int num4 = (firstColumn == -1) ? 0x7fffffff : lastColumn;
            int nextIndex = node.HeadExpressionRangeIndex;
            int num6 = node.TailExpressionRangeIndex;
            ExpressionRange[] rangeArray = this._expressionRanges;
            int num7;
            do
            {
                ExpressionRange exprRange = rangeArray[nextIndex];
                int index = exprRange.Container.GetColumnIndex();
                // Two spans overlap when the larger start is not past the smaller end. Query rows
                // 5..8 against a range on rows 7..20 give max 7 and min 8, so the range is marked;
                // against rows 9..20 they give 9 > 8, so it is not.
                if (index >= num3 && index <= num4 &&
                    Math.Max(num1, exprRange._startRow) <= Math.Min(num2, exprRange._endRow))
                {
                    bitmap.Set(nextIndex);
                }
                num7 = exprRange._nextIndex;
                nextIndex = num7;
            }
            while (num7 != 0);
        }
        /// <summary>
        /// Sets PreventMerging (restore false) or clears it (restore true) on every range from
        /// nextIndex through tailIndex inclusive. Each loop stops on reaching tailIndex, so the
        /// tail is handled after the loop. tailIndex must be reachable from nextIndex through
        /// _nextIndex.
        /// </summary>
        void SetPreventMergingRange(int nextIndex, int tailIndex, bool restore)
        {
            ExpressionRange[] rangeArray = this._expressionRanges;
            if (restore)
            {
                while (nextIndex != tailIndex)
                {
                    rangeArray[nextIndex].State &= ~ExpressionRangeState.PreventMerging;
                    nextIndex = rangeArray[nextIndex]._nextIndex;
                }
                rangeArray[tailIndex].State &= ~ExpressionRangeState.PreventMerging;
            }
            else
            {
                while (nextIndex != tailIndex)
                {
                    rangeArray[nextIndex].State |= ExpressionRangeState.PreventMerging;
                    nextIndex = rangeArray[nextIndex]._nextIndex;
                }
                rangeArray[tailIndex].State |= ExpressionRangeState.PreventMerging;
            }
        }
        /// <summary>
        /// Adjusts every expression range of node for the change described by adjustData, and then
        /// any ranges that land in the untouched waiting node during the walk. Only expressions
        /// whose flags intersect ignoreExprFlags are rewritten; other array formulas get only their
        /// range reference adjusted. Adjusted views are appended to views, with viewCount as the
        /// used length. Array formulas whose range moves are appended to notDupCells. Both lists
        /// let AdjustExpressions finish that work after every node has been walked.
        /// </summary>
        void AdjustExpressionRanges(
            ref AdjustExpressionData adjustData, CalcNode node, ExpressionFlags ignoreExprFlags,
            ref ArrayFormulaSnapshot[] notDupCells, ref int notDupCellCount,
            ref ExpressionView[] views, ref int viewCount)
        {
            int headIndex = node.HeadExpressionRangeIndex;
            int nextIndex;
            Expression expression1;
            Expression expression2;
            IExpressionRangeContainer container;
            ExpressionRange[] rangeArray = this._expressionRanges;
            // Column inserts and deletes write one adjusted expression over a range's whole row
            // span instead of writing it row by row.
            bool flag = adjustData.Type == AdjustType.InsertColumn ||
                adjustData.Type == AdjustType.DeleteColumn;
            // Ranges moved out of their node during a pass are collected in this waiting node and
            // walked in a further pass.
            CalcNode untouchedWaitingCalcNode = this._untouchedWaitingCalcNode;
            // During a defined-name rename, ranges on sheets linked with the changing source are
            // left alone.
            bool flag1 = adjustData.Type == AdjustType.ApplyDefinedNameRename;
            // Adjust types ordered before DeleteCellsAndShifting also reach views that handle
            // non-splittable actions themselves.
            bool flag2 = adjustData.Type < AdjustType.DeleteCellsAndShifting;
            CalcNodeType nodeType = node.Type;
            bool flag3;
            bool flag4;
            bool flag5;
            ExternalVariable externalVariable = null;
            bool flag6;
            int tailIndex;
            bool spreadEnumerate;
            UIManager uiManager;
            int num10;
            int num11;
            bool flag8;
            bool flag9;
            int num12;
            int num13;
            // flag3 marks the view nodes, flag4 the untouched nodes and flag5 the
            // external-variable node. flag6 also skips external variables that are already
            // evaluated, when the caller adds IsExternalVariable to the mask.
            flag3 = (nodeType == CalcNodeType.ViewUntouched) ||
                nodeType == CalcNodeType.View;
            flag4 = (nodeType == CalcNodeType.Untouched) ||
                nodeType == CalcNodeType.ViewUntouched;
            flag5 = nodeType == CalcNodeType.ExternalVariable;
            flag6 = flag5 && (ignoreExprFlags & ExpressionFlags.IsExternalVariable) != 0;
            tailIndex = node.TailExpressionRangeIndex;
            // In untouched nodes every range carries PreventMerging while it is walked; the flag
            // is cleared again once the pass is done.
            if (flag4)
            {
                this.SetPreventMergingRange(headIndex, tailIndex, false);
            }
            // UI data-changed notices are sent only when a UI manager is attached to the workbook
            // set.
            spreadEnumerate = this._workbookSet._isUIManagerAttached;
            uiManager = this._workbookSet._uiManager;
            // num10..num11 is a pending run of consecutive changed rows in one column, sent to the
            // UI manager as a single notice; num10 of -1 means no run is pending. num12 is the
            // last row of the changed row span.
            num10 = -1;
            num11 = 0;
            flag8 = adjustData.Type == AdjustType.DeleteRow;
            flag9 = adjustData.Type == AdjustType.DeleteColumn;
            num12 = adjustData.Row2;
            // Each pass walks one chain. After it, the ranges collected in the untouched waiting
            // node become the next chain, and the loop ends when that node is empty.
            while (true)
            {
                // num13 keeps the first range of this pass so that PreventMerging can be cleared
                // from it afterwards.
                num13 = headIndex;
                do
                {
                    // The successor is read first because rewriting the current range can move or
                    // free it, and several calls below take nextIndex by reference and may change
                    // it. A continue inside this loop jumps to the while condition, which moves on
                    // to the next range.
                    nextIndex = rangeArray[headIndex]._nextIndex;
                    Worksheet worksheet;
                    container = rangeArray[headIndex].Container;
                    worksheet = container.GetWorksheet();
                    // Ranges whose container has no worksheet, or whose worksheet has no workbook,
                    // are skipped.
                    if (worksheet != null && worksheet._workbook != null)
                    {
                        if (!flag1 ||
                            !adjustData.ChangingSource.IsLinkedWith(worksheet))
                        {
                            // The engine and cell source are taken from each range's own worksheet
                            // and workbook rather than from the changing source.
                            adjustData.Engine = worksheet._workbook._formulaEngine;
                            adjustData.CellSource = worksheet;
                            adjustData.ContextSource = null;
                            if (flag3)
                            {
                                ExpressionView.ExpressionColumnView view1;
                                ExpressionView expressionView;
                                // Ranges of view nodes are cast to ExpressionColumnView; any other
                                // container type would throw InvalidCastException here.
                                view1 = (ExpressionView.ExpressionColumnView)container;
                                expressionView = view1.ExpressionView;
                                // A view is adjusted at most once per AdjustExpressions call.
                                // _adjusted is set here and cleared later, so a view reached
                                // through several ranges is not rewritten twice. Views that handle
                                // non-splittable actions themselves are taken only for adjust
                                // types before DeleteCellsAndShifting.
                                if ((flag2 || !expressionView._isSelfHandleNonSplitableActions) &&
                                    !expressionView._adjusted)
                                {
                                    // The list grows by doubling with a minimum of one slot,
                                    // giving lengths 0, 1, 2, 4, 8.
                                    if (viewCount == views.Length)
                                    {
                                        Array.Resize(
                                            ref views,
                                            Math.Max(1, viewCount << 1));
                                    }
                                    views[viewCount++] =
                                        expressionView;
                                    expressionView._adjusted = true;
                                    // In untouched view nodes a view whose expression flags match
                                    // the mask is simply adjusted.
                                    if (flag4)
                                    {
                                        if ((expressionView._expression._exprFlags &
                                            ignoreExprFlags) != 0)
                                        {
                                            expressionView.AdjustExpression(
                                                ref adjustData,
                                                this,
                                                ref nextIndex);
                                        }
                                    }
                                    else
                                    {
                                        // In other view nodes, a successful adjustment or a
                                        // request to move to the untouched node marks the view
                                        // _untouch, but only when the view has a worksheet.
                                        // ResetAdjustedViews later moves such views. The request
                                        // flag is reset so that it does not carry over to the next
                                        // range.
                                        if (((expressionView._expression._exprFlags &
                                            ignoreExprFlags) != 0 &&
                                            expressionView.AdjustExpression(
                                                ref adjustData, this, ref nextIndex)) ||
                                            adjustData.NeedAddToUntouchCalNode)
                                        {
                                            adjustData.NeedAddToUntouchCalNode = false;
                                            expressionView._untouch =
                                                expressionView._worksheet !=
                                                null;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (flag5)
                                {
                                    // An external variable is skipped when it refuses this
                                    // adjustment or, with flag6, when it has already been
                                    // evaluated.
                                    externalVariable = (ExternalVariable)container;
                                    if (!externalVariable.CanAdjust(ref adjustData) ||
                                        (flag6 && externalVariable.IsEvaluated()))
                                    {
                                        // do not adjust expression
                                        continue;
                                    }
                                }
                                expression1 = rangeArray[headIndex].Expression;
                                // Only expressions whose flags intersect the mask are rewritten;
                                // the else branch below handles other array formulas.
                                if ((expression1._exprFlags & ignoreExprFlags) != 0)
                                {
                                    int columnIndex = container.GetColumnIndex();
                                    // Containers without a column (negative index) are adjusted
                                    // with context column 0.
                                    if (columnIndex >= 0)
                                    {
                                        // Two kinds of range are skipped. Ranges in columns being
                                        // deleted from the changing sheet are left out. Array
                                        // formula ranges outside the array's first column are also
                                        // left out, so each array formula is adjusted from one
                                        // column only.
                                        if ((flag9 &&
                                            ReferenceEquals(worksheet, adjustData.ChangingSource) &&
                                            columnIndex >= adjustData.Column &&
                                            columnIndex <= adjustData.Column2) ||
                                            (expression1.IsArrayFormula() &&
                                            ((ArrayFormulaExpression)expression1).Range.Column != columnIndex))
                                        {
                                            continue;
                                        }
                                        adjustData.ContextColumn = columnIndex;
                                    }
                                    else
                                    {
                                        adjustData.ContextColumn = 0;
                                    }
                                    // isMergedByRange marks a range that straddles the deleted
                                    // rows; its row walk must jump over them.
                                    bool isMergedByRange = false;
                                    int contextRow;
                                    int lastRow;
                                    int changingRow = adjustData.Row;
                                    int changingLastRow2 = num12;
                                    contextRow = rangeArray[headIndex]._startRow;
                                    lastRow = rangeArray[headIndex]._endRow;
                                    // An external variable is adjusted at its single context row.
                                    // Its origin-context setting is passed on for this range only.
                                    if (flag5)
                                    {
                                        contextRow = lastRow = externalVariable.GetContextRow();
                                        adjustData.IsOriginContextCell = externalVariable.UseOriginContextCell;
                                    }
                                    else
                                    {
                                        contextRow = rangeArray[headIndex]._startRow;
                                        lastRow = rangeArray[headIndex]._endRow;
                                    }
                                    // Clips the range against the deleted rows Row..Row2 of the
                                    // changing sheet. Take rows 10..14 deleted: a range on 12..13
                                    // lies wholly inside and is skipped; a range on 12..20 starts
                                    // at 15; a range on 5..12 ends at 9. A range on 5..20 keeps
                                    // both ends and sets isMergedByRange, so its walk jumps from
                                    // 10 to 15.
                                    if (flag8 && ReferenceEquals(
                                        worksheet, adjustData.ChangingSource))
                                    {
                                        if (contextRow >= changingRow)
                                        {
                                            if (lastRow <= changingLastRow2)
                                            {
                                                // the formula which context range
                                                // is in adjusting range will be deleted.
                                                continue;
                                            }
                                            if (contextRow <= changingLastRow2)
                                            {
                                                contextRow = changingLastRow2 + 1;
                                            }
                                        }
                                        else if (lastRow >= changingRow)
                                        {
                                            if (lastRow <= changingLastRow2)
                                            {
                                                lastRow = changingRow - 1;
                                            }
                                            else
                                            {
                                                isMergedByRange = true;
                                            }
                                        }
                                    }
                                    // The expression is adjusted once per context row, since the
                                    // result can depend on the row it is adjusted from. Several
                                    // branches below leave early when one result covers the whole
                                    // range.
                                    do
                                    {
                                        adjustData.ContextRow = contextRow;
                                        // The request flag is cleared before each call so that
                                        // only a request raised for this row is seen below.
                                        adjustData.NeedAddToUntouchCalNode = false;
                                        expression2 = AdjustExpression(
                                            expression1, ref adjustData);
                                        ColumnData columnData;
                                        // A different instance from AdjustExpression means the
                                        // formula changed and must be written back.
                                        if (!ReferenceEquals(expression1, expression2))
                                        {
                                            // A changed array formula is handled as a whole by
                                            // ProcessArrayFormulaChange, which can clear or
                                            // replace its ranges. The local array is therefore
                                            // reloaded, and the row walk ends.
                                            if (expression1.IsArrayFormula())
                                            {
                                                this.ProcessArrayFormulaChange(
                                                    ref adjustData,
                                                    (ArrayFormulaExpression)expression1,
                                                    expression2,
                                                    headIndex, ref nextIndex,
                                                    tailIndex,
                                                    ref notDupCells,
                                                    ref notDupCellCount,
                                                    container.ColumnData);
                                                rangeArray = this._expressionRanges;
                                                break;
                                            }
                                            if (flag5)
                                            {
                                                // An external variable takes the new expression
                                                // directly and is marked dirty.
                                                externalVariable.SetExpression(this, expression2);
                                                externalVariable.SetDirty(
                                                    true,
                                                    true);
                                            }
                                            else
                                            {
                                                columnData = container.ColumnData;
                                                // For column inserts and deletes, the result
                                                // computed at the first context row is written over
                                                // contextRow..lastRow in one call. One UI notice and
                                                // one dependency notice then cover the span, and the
                                                // row walk ends.
                                                if (flag)
                                                {
                                                    if (adjustData.values)
                                                    {
                                                        columnData.SetExpressionWithoutChangingValue(
                                                            contextRow,
                                                            lastRow,
                                                            this.Intern(expression2));
                                                    }
                                                    else
                                                    {
                                                        columnData.SetExpression(
                                                            contextRow,
                                                            lastRow,
                                                            this.Intern(expression2));
                                                    }
                                                    // The local array is reloaded after the write, as
                                                    // writing an expression can change
                                                    // _expressionRanges.
                                                    rangeArray = this._expressionRanges;
                                                    if (spreadEnumerate)
                                                    {
                                                        uiManager.AppendDataChanged(
                                                            worksheet,
                                                            contextRow,
                                                            columnIndex,
                                                            lastRow,
                                                            columnIndex,
                                                            ActionCategory.Data);
                                                    }
                                                    this.RequestNotifyDependencyRange(
                                                        worksheet, contextRow,
                                                        columnIndex, lastRow,
                                                        columnIndex, false,
                                                        DependentRangeTypes.Data);
                                                    break;
                                                }
                                                // Otherwise each changed row gets its own expression
                                                // write, interned through the engine.
                                                if (adjustData.values)
                                                {
                                                    columnData.SetExpressionWithoutChangingValue(
                                                        contextRow, this.Intern(expression2));
                                                }
                                                else
                                                {
                                                    columnData.SetExpression(
                                                        contextRow, this.Intern(expression2));
                                                }
                                                rangeArray = this._expressionRanges;
                                                // Consecutive rows are merged into one UI notice.
                                                // For changed rows 3, 4, 5 and 8, the run 3..5 is
                                                // sent when row 8 arrives, and 8..8 is sent after
                                                // the row loop.
                                                if (spreadEnumerate)
                                                {
                                                    if (num10 == -1)
                                                    {
                                                        num10 = contextRow;
                                                        num11 = contextRow;
                                                    }
                                                    else if (num11 + 1 == contextRow)
                                                    {
                                                        num11 = contextRow;
                                                    }
                                                    else
                                                    {
                                                        // The run is broken here: the pending run is flushed
                                                        // and row contextRow starts a new run.
                                                        uiManager.AppendDataChanged(
                                                            worksheet,
                                                            num10,
                                                            columnIndex,
                                                            num11,
                                                            columnIndex,
                                                            ActionCategory.Data);
                                                        num10 = contextRow;
                                                        num11 = contextRow;
                                                    }
                                                }
                                                // Each rewritten cell is also queued for dependency
                                                // notification, one cell at a time.
                                                this.RequestNotifyDependencyRange(
                                                    worksheet, contextRow, columnIndex,
                                                    contextRow, columnIndex, true,
                                                    DependentRangeTypes.Data);
                                            }
                                        }
                                        else
                                        {
                                            // An unchanged expression still leaves its node when
                                            // the adjustment asks for it, or when it holds a
                                            // volatile part that is not obvious and its context
                                            // cell moves. Ranges walked as untouched are not
                                            // moved.
                                            if ((!flag4 &&
                                                (adjustData.NeedAddToUntouchCalNode ||
                                                expression1.ContainsUnobviousVolatile() &&
                                                adjustData.IsContextCellMoved())))
                                            {
                                                // there is not need to add to the worksheet.
                                                adjustData.NeedAddToUntouchCalNode = false;
                                                // add to the untouched calc node.
                                                if (rangeArray[headIndex].CalcNodeType !=
                                                    CalcNodeType.Untouched)
                                                {
                                                    // The range is marked dirty, moved to the untouched
                                                    // node and its cell queued for dependency
                                                    // notification. A range already of type Untouched is
                                                    // left as it is.
                                                    rangeArray[headIndex].SetDirtyOnly(true);
                                                    if (rangeArray[headIndex].CalcNodeType !=
                                                        CalcNodeType.Untouched)
                                                    {
                                                        this.MoveToUntouchedCalcNode(headIndex);
                                                    }
                                                    this.RequestNotifyDependencyRange(
                                                        worksheet, contextRow,
                                                        columnIndex, contextRow,
                                                        columnIndex, true,
                                                        DependentRangeTypes.Data);
                                                }
                                                // For column changes one check covers the whole
                                                // range, so the row walk ends.
                                                if (flag)
                                                {
                                                    break;
                                                }
                                            }
                                            else if (expression1.IsArrayFormula())
                                            {
                                                // An unchanged array formula needs only its first
                                                // row checked.
                                                break;
                                            }
                                        }
                                        // When the range straddles deleted rows, reaching the
                                        // first deleted row jumps past the last one; with rows
                                        // 10..14 deleted the walk goes from 10 to 15.
                                        contextRow++;
                                        if (isMergedByRange &&
                                            contextRow >= changingRow &&
                                            contextRow <= changingLastRow2)
                                        {
                                            contextRow = changingLastRow2 + 1;
                                            isMergedByRange = false;
                                        }
                                    }
                                    while (contextRow <= lastRow);
                                    // IsOriginContextCell is reset so that an external variable's
                                    // setting does not leak into the next range.
                                    adjustData.IsOriginContextCell = false;
                                    // Flushes the run still pending for this range, so a UI notice
                                    // never spans two ranges.
                                    if (spreadEnumerate && num10 != -1)
                                    {
                                        uiManager.AppendDataChanged(
                                            worksheet,
                                            num10,
                                            columnIndex,
                                            num11,
                                            columnIndex,
                                            ActionCategory.Data);
                                        num10 = -1;
                                    }
                                }
                                else if (expression1.IsArrayFormula())
                                {
                                    // An array formula outside the mask gets only its range
                                    // reference adjusted. If that range changes, a copy with the
                                    // new range is processed like a changed array formula.
                                    var arrayFormula =
                                        expression1 as ArrayFormulaExpression;
                                    Reference after = arrayFormula.AdjustRangeRef(ref adjustData);
                                    if (!arrayFormula.Range.Equals(ref after))
                                    {
                                        expression2 = arrayFormula.Duplicate(ref after);
                                        this.ProcessArrayFormulaChange(
                                            ref adjustData,
                                            arrayFormula,
                                            expression2,
                                            headIndex, ref nextIndex,
                                            tailIndex,
                                            ref notDupCells,
                                            ref notDupCellCount,
                                            container.ColumnData);
                                        rangeArray = this._expressionRanges;
                                    }
                                }
                            }
                        }
                    }
                }
                while (headIndex != tailIndex && (headIndex = nextIndex) != 0);
                // After an untouched pass PreventMerging is cleared again. The pass's first range
                // may have been moved or removed, or the array may have shrunk, so the node's
                // current head is used instead. An empty node (head 0) needs nothing.
                if (flag4)
                {
                    if (num13 >= rangeArray.Length ||
                        rangeArray[num13].CalcNodeType != node.Type)
                    {
                        num13 = node.HeadExpressionRangeIndex;
                    }
                    if (num13 != 0)
                    {
                        this.SetPreventMergingRange(num13, node.TailExpressionRangeIndex, true);
                    }
                }
                // When the waiting node is empty, no range was moved during the pass and the
                // adjustment is complete.
                headIndex = untouchedWaitingCalcNode.HeadExpressionRangeIndex;
                if (headIndex == 0) break;
                int num16;
                {
                    // Each waiting range loses its precedents and gets PreventMerging. The chain
                    // is followed until _nextIndex is 0.
                    int index = headIndex;
                    do
                    {
                        this.RemovePrecedentsPrivate(index);
                        rangeArray[index].State |= ExpressionRangeState.PreventMerging;
                        num16 = rangeArray[index]._nextIndex;
                        index = num16;
                    } while (num16 != 0);
                    tailIndex = untouchedWaitingCalcNode.TailExpressionRangeIndex;
                    // The waiting chain is appended to the view-untouched node when views are
                    // walked, otherwise to the untouched node. The next pass walks it as untouched
                    // (flag4), so its ranges are not moved again and have PreventMerging cleared
                    // afterwards.
                    if (flag3)
                    {
                        node = this._viewUntouchedCalcNode;
                        node.AppendExpressionRange(headIndex, tailIndex);
                    }
                    else
                    {
                        node = this._untouchedCalcNode;
                        node.AppendExpressionRange(headIndex, tailIndex);
                    }
                    flag4 = true;
                }
            }
        }
        /// <summary>
        /// Completes a defined-name adjustment for workbook by delegating to
        /// FinishAdjustNamesInWorkbook.
        /// </summary>
        internal void FinishAdjustWorksheetScopeExpressionData(WorkbookBase workbook)
        {
            this.FinishAdjustNamesInWorkbook(workbook);
        }
        /// <summary>
        /// Fills the parts of adjustData that AdjustExpressions reads. It picks AffectedExprFlags,
        /// the mask of expression flags the adjustment looks at, and copies table details when a
        /// table drives the change. It also sets the evaluation context and, for a regular
        /// worksheet, starts adjusting the workbook's defined names. StructuredObject must be a
        /// Table and ChangingSource a Worksheet; other types make the casts throw
        /// InvalidCastException.
        /// </summary>
        internal void AdjustWorksheetScopeExpressionData(ref AdjustExpressionData adjustData)
        {
            if (adjustData.StructuredObject != null)
            {
                // A table-driven change takes the table's resize setting, its pending action and
                // its previous range. Removing a linked source touches only expressions with
                // external references.
                Table table = (Table)adjustData.StructuredObject;
                adjustData.AllowResizeWithoutIntersecting = table.AllowResizeWithoutIntersecting;
                adjustData.StructuredObjectAction = table._processingAction;
                adjustData.StructuredObjectOldRef = (RangeReference)table._oldRangeRef;
                if (adjustData.Type == AdjustType.RemoveLinkedSource)
                {
                    adjustData.AffectedExprFlags = ExpressionFlags.ExternalReference;
                }
                else
                {
                    adjustData.AffectedExprFlags = AdjustableExpressionFlags;
                }
            }
            else
            {
                // Without a table, renames narrow the mask. Table-column renames look at
                // structured and name references. Sheet renames look at structured, indeterminate
                // and reference-needs-updating expressions, and table renames at structured ones
                // only. Defined-name renames widen the default mask.
                adjustData.AllowResizeWithoutIntersecting = false;
                switch (adjustData.Type)
                {
                    case AdjustType.ApplyTableColumnRename:
                        adjustData.AffectedExprFlags = ExpressionFlags.Structured |
                            ExpressionFlags.NameReference;
                        break;
                    case AdjustType.ApplyWorksheetRename:
                        adjustData.AffectedExprFlags = ExpressionFlags.Structured |
                            ExpressionFlags.Indeterminate |
                            ExpressionFlags.ReferenceNeedUpdating;
                        break;
                    case AdjustType.ApplyTableRename:
                        adjustData.AffectedExprFlags = ExpressionFlags.Structured;
                        break;
                    case AdjustType.ApplyDefinedNameRename:
                        adjustData.AffectedExprFlags = AdjustableExpressionFlags |
                            ExpressionFlags.Structured |
                            ExpressionFlags.NameReference |
                            ExpressionFlags.Indeterminate;
                        break;
                    default:
                        adjustData.AffectedExprFlags = AdjustableExpressionFlags;
                        break;
                }
            }
            Worksheet worksheet = (Worksheet)adjustData.ChangingSource;
            adjustData.EvaluationContext = this._evaluationContext;
            // Defined names are adjusted only when the changing sheet's type is
            // _WorksheetType.Worksheet.
            if (worksheet.Type == _WorksheetType.Worksheet)
            {
                this.StartAdjustNamesInWorkbook(worksheet._workbook, ref adjustData);
            }
        }
        /// <summary>
        /// Runs the whole adjustment in stages: table total rows, the circular node, the untouched
        /// nodes, and then the processed, volatile-async, view and external-variable nodes.
        /// Dependency notification, deferred array formulas and the resumption of untouched-range
        /// processing follow. _suspendMovingToUntouched is held true during the node walks and
        /// restored before the waiting ranges are moved.
        /// </summary>
        internal void AdjustExpressions(ref AdjustExpressionData adjustData)
        {
            ExpressionFlags affectedExprFlags = adjustData.AffectedExprFlags;
            IExpressionRangeContainer expressionRangeContainer;
            Expression expression1;
            Expression expression2;
            int nextIndex;
            ExpressionRange[] rangeArray = this._expressionRanges;
            // Both lists start as shared empty arrays and are grown by the helpers on first use.
            ArrayFormulaSnapshot[] notDupCells = EmptyArray<ArrayFormulaSnapshot>.Instance;
            int notDupCellCount = 0;
            ExpressionView[] viewArray = EmptyArray<ExpressionView>.Instance;
            int viewCount = 0;
            // A table change that adds or deletes a total row, or resizes the table, first
            // rewrites the total-row formulas, provided the table is on a sheet and has columns.
            if (adjustData.StructuredObject != null)
            {
                Table table = (Table)adjustData.StructuredObject;
                if (table.Worksheet != null && 
                    table._tableColumns.Length != 0)
                {
                    StructuredObjectAction structuredObjectAction = adjustData.StructuredObjectAction;
                    if ((structuredObjectAction == StructuredObjectAction.AddTotalRow ||
                        structuredObjectAction == StructuredObjectAction.DeleteTotalRow ||
                        structuredObjectAction == StructuredObjectAction.ResizeTable))
                    {
                        table.AdjustTotalRowFormula(adjustData);
                    }
                }
            }
            // Ranges already waiting are moved before the walk, so the waiting node then holds
            // only ranges moved during this adjustment.
            CalcNode untouchedWaitingCalcNode = this._untouchedWaitingCalcNode;
            if (untouchedWaitingCalcNode.HeadExpressionRangeIndex != 0)
            {
                this.MoveWaitingRangesToUntouchedCalcNode();
            }
            // flag keeps the result of suspending untouched processing for the matching resume at
            // the end.
            bool flag = this.SuspendProcessingUntouchedExpressionRanges();
            bool flag1 = adjustData.Type == AdjustType.InsertColumn || 
                adjustData.Type == AdjustType.DeleteColumn;
            bool flag2 = adjustData.Type == AdjustType.InsertRow ||
                adjustData.Type == AdjustType.DeleteRow;
            // The previous value is saved and restored before MoveWaitingRangesToUntouchedCalcNode
            // in each branch below.
            bool suspendMovingToUntouched = this._suspendMovingToUntouched;
            this._suspendMovingToUntouched = true;
            // Circular ranges are not rewritten here. A range is handed to MoveToUntouchedCalcNode
            // when its expression would change, when it asks to move, or when a changed row or
            // column is at or before its start. num5 tracks the last range kept in the circular
            // node.
            int headIndex = this._circularCalcNode.HeadExpressionRangeIndex;
            if (headIndex != 0)
            {
                int num5 = 0;
                do
                {
                    nextIndex = rangeArray[headIndex]._nextIndex;
                    // Only ranges whose expression flags intersect AffectedExprFlags are
                    // considered.
                    if (((expression1 = rangeArray[headIndex].Expression)._exprFlags & affectedExprFlags) != 0)
                    {
                        int columnIndex = (expressionRangeContainer = rangeArray[headIndex].Container).GetColumnIndex();
                        Worksheet worksheet = expressionRangeContainer.GetWorksheet();
                        adjustData.Engine = worksheet._workbook._formulaEngine;
                        adjustData.ContextColumn = columnIndex;
                        adjustData.CellSource = worksheet;
                        adjustData.ContextSource = worksheet;
                        int startContextRow = rangeArray[headIndex]._startRow;
                        int lastRow = rangeArray[headIndex]._endRow;
                        // moved tells whether the range left the circular node, so that num5 is
                        // not advanced to it.
                        bool moved = false;
                        do
                        {
                            adjustData.ContextRow = startContextRow;
                            adjustData.NeedAddToUntouchCalNode = false;
                            // Each row of the range is tried until one triggers a move; array
                            // formulas stop after the first row.
                            expression2 = AdjustExpression(expression1, ref adjustData);
                            if (!ReferenceEquals(expression1, expression2) || adjustData.NeedAddToUntouchCalNode)
                            {
                                // move this expression range to untouched calc node
                                this.MoveToUntouchedCalcNode(headIndex);
                                // After a move, nextIndex may point into another node's chain. The
                                // walk then resumes after num5 if num5 is still circular, or from
                                // the circular head otherwise.
                                if (nextIndex != 0 &&
                                    rangeArray[nextIndex].CalcNodeType != CalcNodeType.Circular)
                                {
                                    if (num5 != 0 && rangeArray[num5].CalcNodeType == CalcNodeType.Circular)
                                    {
                                        nextIndex = rangeArray[num5]._nextIndex;
                                    }
                                    else
                                    {
                                        nextIndex = this._circularCalcNode.HeadExpressionRangeIndex;
                                    }
                                }
                                moved = true;
                                break;
                            }
                            // For adjust types up to DeleteColumn in enum order, a range is also
                            // moved when a changed column is at or before its column, or a changed
                            // row is at or before its context row. With an insert at row 4, a
                            // range on rows 7..9 moves at its first row and a range on 3..10 moves
                            // at row 4, while a range on 1..3 stays.
                            if (adjustData.Type <= AdjustType.DeleteColumn)
                            {
                                if ((flag1 && adjustData.Column <= columnIndex) ||
                                    (flag2 && adjustData.Row <= startContextRow))
                                {
                                    // move this expression range to untouched calc node
                                    this.MoveToUntouchedCalcNode(headIndex);
                                    if (nextIndex != 0 &&
                                        rangeArray[nextIndex].CalcNodeType != CalcNodeType.Circular)
                                    {
                                        if (num5 != 0 && rangeArray[num5].CalcNodeType == CalcNodeType.Circular)
                                        {
                                            nextIndex = rangeArray[num5]._nextIndex;
                                        }
                                        else
                                        {
                                            nextIndex = this._circularCalcNode.HeadExpressionRangeIndex;
                                        }
                                    }
                                    moved = true;
                                    break;
                                }
                                else if (expression1.IsArrayFormula())
                                {
                                    break;
                                }
                            }
                            else if (expression1.IsArrayFormula())
                            {
                                break;
                            }
                        }
                        while (++startContextRow <= lastRow);
                        // num5 advances only over ranges that stay in the circular node.
                        if (!moved)
                        {
                            num5 = headIndex;
                        }
                    }
                    // The walk ends at the circular tail even if the tail links further.
                    if (headIndex == this._circularCalcNode.TailExpressionRangeIndex)
                    {
                        break;
                    }
                }
                while ((headIndex = nextIndex) != 0);
            }
            // Untouched ranges are adjusted for every adjust type; view-untouched and
            // external-variable ranges only for types before DeleteCellsAndShifting.
            if (this._untouchedCalcNode.HeadExpressionRangeIndex != 0)
            {
                this.AdjustExpressionRanges(
                    ref adjustData, this._untouchedCalcNode, affectedExprFlags,
                    ref notDupCells, ref notDupCellCount,
                    ref viewArray, ref viewCount);
            }
            if (adjustData.Type < AdjustType.DeleteCellsAndShifting)
            {
                if (this._viewUntouchedCalcNode.HeadExpressionRangeIndex != 0)
                {
                    this.AdjustExpressionRanges(
                        ref adjustData, this._viewUntouchedCalcNode, affectedExprFlags,
                        ref notDupCells, ref notDupCellCount,
                        ref viewArray, ref viewCount);
                }
                // IsExternalVariable is added to the mask, so external variables that are already
                // evaluated are skipped.
                if (this._externalVariableCalcNode.HeadExpressionRangeIndex != 0)
                {
                    // External variable.
                    this.AdjustExpressionRanges(
                        ref adjustData, this._externalVariableCalcNode,
                        affectedExprFlags | ExpressionFlags.IsExternalVariable,
                        ref notDupCells, ref notDupCellCount,
                        ref viewArray, ref viewCount);
                }
            }
            // More work is needed only when a processed, volatile-async, view or external-variable
            // node holds ranges. Otherwise only the waiting ranges are moved and the view flags
            // cleared.
            if (this._processedCalcNode.HeadExpressionRangeIndex != 0 ||
                this._volatileAsyncCalcNode.HeadExpressionRangeIndex != 0 ||
                this._viewCalcNode.HeadExpressionRangeIndex != 0 ||
                this._externalVariableCalcNode.HeadExpressionRangeIndex != 0 ||
                (adjustData.Type < AdjustType.DeleteCellsAndShifting && 
                    this._viewCalcNode.HeadExpressionRangeIndex != 0))
            {
                // Adjust types from ApplyTableRename onward walk those nodes directly. Earlier
                // types move the waiting ranges first and pass the view and array-formula lists on
                // to AdjustFormulasForChange.
                if (adjustData.Type >= AdjustType.ApplyTableRename)
                {
                    if (this._processedCalcNode.HeadExpressionRangeIndex != 0)
                    {
                        this.AdjustExpressionRanges(
                            ref adjustData, this._processedCalcNode, affectedExprFlags,
                            ref notDupCells, ref notDupCellCount,
                            ref viewArray, ref viewCount);
                    }
                    if (this._volatileAsyncCalcNode.HeadExpressionRangeIndex != 0)
                    {
                        this.AdjustExpressionRanges(
                            ref adjustData, this._volatileAsyncCalcNode, affectedExprFlags,
                            ref notDupCells, ref notDupCellCount,
                            ref viewArray, ref viewCount);
                    }
                    if (this._viewCalcNode.HeadExpressionRangeIndex != 0)
                    {
                        this.AdjustExpressionRanges(
                            ref adjustData, this._viewCalcNode, affectedExprFlags,
                            ref notDupCells, ref notDupCellCount,
                            ref viewArray, ref viewCount);
                    }
                    if (this._externalVariableCalcNode.HeadExpressionRangeIndex != 0)
                    {
                        // External variable.
                        this.AdjustExpressionRanges(
                            ref adjustData, this._externalVariableCalcNode, affectedExprFlags,
                            ref notDupCells, ref notDupCellCount,
                            ref viewArray, ref viewCount);
                    }
                    this._suspendMovingToUntouched = suspendMovingToUntouched;
                    this.MoveWaitingRangesToUntouchedCalcNode();
                }
                else
                {
                    this._suspendMovingToUntouched = suspendMovingToUntouched;
                    this.MoveWaitingRangesToUntouchedCalcNode();
                    this.AdjustFormulasForChange(
                        ref adjustData, ref viewArray, ref viewCount,
                        ref notDupCells, ref notDupCellCount);
                }
                // Stage 5: Notify changed ranges.
                this.NotifyDependencyTreeCore(false, false);
                // Stage 6: Reset the flags of the expression nodes to don't adjust again
                if (viewCount != 0)
                {
                    // Views marked _untouch are moved to the untouched node as their flags are
                    // reset.
                    ResetAdjustedViews(viewArray, viewCount);
                }
            }
            else
            {
                this._suspendMovingToUntouched = suspendMovingToUntouched;
                // required: if some expression range moved to changed, performs move.
                this.MoveWaitingRangesToUntouchedCalcNode();
                // In this branch views are only unmarked; none is moved.
                if (viewCount != 0)
                {
                    for (int i = 0; i < viewCount; i++)
                    {
                        viewArray[i]._adjusted = false;
                        viewArray[i]._untouch = false;
                    }
                }
            }
            // Defined names adjusted during the walk are finished for the changing sheet's
            // workbook.
            if (adjustData._definedNameAdjusted)
            {
                WorksheetBase sheet = (WorksheetBase)adjustData.ChangingSource;
                this.FinishAdjustNamesInWorkbook(sheet._workbook);
            }
            // Array formulas whose range moved are written now, after every node has been walked.
            // Each is set on its snapshot's sheet with that sheet's action manager suspended
            // around the write. The cell values saved in the snapshot are then copied into the new
            // cells.
            if (notDupCellCount > 0)
            {
                // Update not duplicated array formula cells.
                for (int i = 0; i < notDupCellCount; i++)
                {
                    Worksheet worksheet = notDupCells[i].Worksheet;
                    ActionManager actionManager = worksheet._actionManager;
                    actionManager.Suspend();
                    ArrayFormulaExpression expr = notDupCells[i].Expression;
                    Reference rangeRef = notDupCells[i].RangeRef;
                    worksheet.SetExpression(ref rangeRef, expr, false);
                    actionManager.Resume();
                    WorksheetDataStorage dataStorage = worksheet._dataStorage;
                    int rowCount = rangeRef.RowCount;
                    int row = rangeRef.Row;
                    FormulaData[] fdatas = notDupCells[i].FormulaDatas;
                    ColumnData columnData;
                    // The saved values are laid out column by column, rowCount per column. For a
                    // 2-row, 3-column range k runs 0..5, with k 0 and 1 in the first column and 2
                    // and 3 in the second. The next column is reached through
                    // NextNonEmptyQuickAccessKey, so the range's columns must be consecutive
                    // non-empty columns in storage.
                    long index = dataStorage.GetQuickAccessKey(rangeRef.Column, out columnData);
                    // With automatic calculation the saved values are copied as they are.
                    if (this.AutoCalculation)
                    {
                        for (int j = 0, k = 0, columnCount = rangeRef.ColumnCount; j < columnCount; j++)
                        {
                            // The heap is read again for each column because columnData moves to
                            // the next column on every step.
                            FormulaData[] fDataHeap = columnData._formulaDataHeap.Values;
                            int n = columnData.GetArrayIndex(row), lastIndex = n + rowCount;
                            while (n < lastIndex)
                            {
                                fDataHeap[n].SetValue(ref fdatas[k]);
                                n++; k++;
                            }
                            index = dataStorage.NextNonEmptyQuickAccessKey(index, out columnData);
                        }
                    }
                    else
                    {
                        // In manual calculation a copied cell whose saved value is defined also
                        // loses its Calculated flag.
                        for (int j = 0, k = 0, columnCount = rangeRef.ColumnCount; j < columnCount; j++)
                        {
                            FormulaData[] fDataHeap = columnData._formulaDataHeap.Values;
                            int n = columnData.GetArrayIndex(row), lastIndex = n + rowCount;
                            while (n < lastIndex)
                            {
                                fDataHeap[n].SetValue(ref fdatas[k]);
                                if ((fdatas[k]._flags & FormulaData.FormulaDataFlags.UndefinedValue) == 0)
                                {
                                    fDataHeap[n]._flags &= ~FormulaData.FormulaDataFlags.Calculated;
                                }
                                n++; k++;
                            }
                            index = dataStorage.NextNonEmptyQuickAccessKey(index, out columnData);
                        }
                    }
                }
            }
            // Untouched processing is resumed with pending dynamic-array processing suspended, and
            // the previous setting is restored afterwards.
            bool autoResizeDynamicRange = this._suspendsProcessPendingDynamicArray;
            this._suspendsProcessPendingDynamicArray = true;
            this.ResumeProcessingUntouchedExpressionRanges(flag, false, true, false);
            this._suspendsProcessPendingDynamicArray = autoResizeDynamicRange;
        }
        /// <summary>
        /// Clears _adjusted on the first count views. Views marked _untouch are unmarked and moved
        /// to the untouched node, with one counter, viewCount, shared across all the
        /// MoveToUntouchedCalcNode calls.
        /// </summary>
        static void ResetAdjustedViews(ExpressionView[] views, int count)
        {
            int viewCount = 0;
            for (int i = 0; i < count; i++)
            {
                views[i]._adjusted = false;
                if (views[i]._untouch)
                {
                    views[i]._untouch = false;
                    views[i].MoveToUntouchedCalcNode(ref viewCount);
                }
            }
        }
        /// <summary>
        /// Applies a changed array formula whose new form is expr2, which is null when the array is
        /// removed. It records dependents when tracking is on and reports the old range as changed.
        /// A removal clears the array's ranges and returns true. An unchanged sheet and range get
        /// the expression replaced in place and return false. Otherwise an ArrayFormulaSnapshot is
        /// queued in notDupCells, the old ranges are cleared, and true is returned. nextIndex is
        /// passed by reference because clearing or replacing ranges can change the caller's next
        /// range.
        /// </summary>
        bool ProcessArrayFormulaChange(
            ref AdjustExpressionData adjustData,
            ArrayFormulaExpression arrayFormula, Expression expr2,
            int arrayFormulaExprRangeIndex, ref int nextIndex, int tailIndex,
            ref ArrayFormulaSnapshot[] notDupCells,
            ref int notDupCellCount, ColumnData columnData)
        {
            Worksheet worksheet = (Worksheet)columnData._worksheet;
            // Dependent cells are recorded over the new range, with the formula text read at its
            // top-left cell.
            if (adjustData.IsTrackingDependentCells && expr2 != null)
            {
                var fr = ((ArrayFormulaExpression)expr2).Range;
                adjustData.AddDependentCells(
                    worksheet, fr.Row, fr.Column, fr.Row2,
                    fr.Column2, worksheet.GetFormula(fr.Row, fr.Column, false, true),
                    arrayFormula.FormulaType);
            }
            // The dependency tree is told that the old range changed before any range is cleared
            // or replaced.
            worksheet._dependencyTree.ProcessCellRangeChanged(arrayFormula.Range, true, false, ref nextIndex);
            if (expr2 == null)
            {
                this.ClearArrayFormulaRange(arrayFormula, arrayFormulaExprRangeIndex, ref nextIndex, tailIndex);
                return true;
            }
            var afterArrayFormula = (ArrayFormulaExpression)expr2;
            // In-place replacement requires both the same owning worksheet and an equal range.
            if (ReferenceEquals(arrayFormula._worksheet, afterArrayFormula._worksheet) &&
                arrayFormula.Range.Equals(afterArrayFormula.Range))
            {
                // Assumded reference is not changed, just adjusted reference, so in-place adjusting.
                this.ReplaceArrayFormulaExpression(
                    worksheet, arrayFormula, afterArrayFormula,
                    arrayFormulaExprRangeIndex, ref nextIndex, tailIndex);
                return false;
            }
            // Assumded reference is changed, so to apply after adjusting list (workaround).
            if (notDupCellCount == notDupCells.Length)
            {
                // notDupCells grows to at least 4 slots and then doubles, giving lengths 0, 4, 8,
                // 16.
                Array.Resize(ref notDupCells, Math.Max(4, notDupCellCount << 1));
            }
            notDupCells[notDupCellCount++] = new ArrayFormulaSnapshot(
                worksheet, afterArrayFormula, arrayFormula.Range, true);
            this.ClearArrayFormulaRange(arrayFormula, arrayFormulaExprRangeIndex, ref nextIndex, tailIndex);
            return true;
        }
        /// <summary>
        /// Copies into worksheet2 the defined names that expression refers to, walking the
        /// expression tree recursively. A name scoped to worksheet1, or a workbook-scoped name when
        /// includeWorkbookScope is set, is duplicated unless worksheet2 or its workbook already
        /// defines that name. Names flagged PermanentName are never copied. Nested calls always
        /// pass false for targetExternalAddress.
        /// </summary>
        internal static void CopyDefinedName(
            GrapeCity.CalcEngine.Expression expression, Worksheet worksheet1, Worksheet worksheet2, 
            FormulaEngine engine, bool includeWorkbookScope = false, bool targetExternalAddress = false,
            bool reTargetReferenceSource = true, IReferenceSource[] sourceWorksheets = null, 
            IReferenceSource[] copiedWorksheets = null)
        {
            ExpressionTypes index = expression._exprType;
            if (index == ExpressionTypes.DefinedName)
            {
                if ((expression._exprFlags & (
                    ExpressionFlags.PermanentName)) == 0)
                {
                    DefinedNameExpression<DefinedName> nameExpr = (DefinedNameExpression<DefinedName>)expression;
                    IDefinedName definedName1 = nameExpr.GetDefinedName();
                    if (includeWorkbookScope)
                    {
                        // includeWorkbookScope now holds only when the name itself is
                        // workbook-scoped; this affects only this node, since the branch returns.
                        includeWorkbookScope = definedName1.Scope == null;
                    }
                    if ((includeWorkbookScope || definedName1.Scope == worksheet1) && (
                        (worksheet2._definedNameDict == null ||
                        !worksheet2._definedNameDict.ContainsKey(definedName1.Name)) &&
                        (worksheet2._workbook._names._definedNameDict == null ||
                        !worksheet2._workbook._names._definedNameDict.ContainsKey(definedName1.Name))))
                    {
                        // Names.DuplicateName creates the copy; when reTargetReferenceSource is
                        // set, the copy's expression is then passed through
                        // RetargetReferenceSource.
                        DefinedName definedNameDup = Names.DuplicateName(
                            (DefinedName)definedName1, worksheet1, worksheet2, worksheet2._workbook,
                            includeWorkbookScope, targetExternalAddress, sourceWorksheets, copiedWorksheets);
                        if (reTargetReferenceSource)
                        {
                            Expression expressionDup = definedNameDup._expression;
                            if (expressionDup != null)
                            {
                                Expression changed = RetargetReferenceSource(
                                    definedNameDup._expression, worksheet1, worksheet2, engine, false, 
                                    sourceWorksheets, copiedWorksheets);
                                // A retargeted expression is interned and its reference count
                                // raised before the old expression is removed from the engine; it
                                // is then stored in the copied name.
                                if (!ReferenceEquals(expressionDup, changed))
                                {
                                    var workbookSet = worksheet2._workbook._workbookSet;
                                    var calcEngine = workbookSet._calcEngine;
                                    changed = calcEngine.Intern(changed);
                                    changed.IncreaseRefCount();
                                    calcEngine.Remove(expressionDup);
                                    definedNameDup._expression = changed;
                                }
                            }
                        }
                    }
                }
                // A defined-name node ends the walk at this node; its children are not visited.
                return;
            }
            // A delegate's wrapped expression is visited when it carries NameReference.
            if (index == ExpressionTypes.Delegate)
            {
                Expression copyFrom = ((DelegateExpression)expression).Expression;
                if ((copyFrom._exprFlags & (ExpressionFlags.NameReference)) != 0)
                {
                    CopyDefinedName(copyFrom, worksheet1, worksheet2, engine, includeWorkbookScope,
                        false, reTargetReferenceSource, sourceWorksheets, copiedWorksheets);
                }
            }
            // Children are visited only when their flags include NameReference, so subtrees
            // without name references are skipped.
            for (int i = 0, count = expression.ExpressionCount; i < count; i++)
            {
                var copyFrom = expression.GetExpression(i);
                if ((copyFrom._exprFlags & (ExpressionFlags.NameReference)) != 0)
                {
                    CopyDefinedName(
                        copyFrom, worksheet1, worksheet2, engine, includeWorkbookScope, 
                        false, reTargetReferenceSource, sourceWorksheets, copiedWorksheets);
                }
            }
        }
    }
 }

/*
 * Manages expression ranges, which are runs of rows in a column that share one formula, along with
 * the precedent lists that record which cells each range depends on. Expression trees are first
 * merged bottom-up into a shared intern pool. Precedent lists are singly linked chains of pooled
 * CellBasedPrecedentNode entries, where index 0 ends a chain. Every move of a range onto an
 * untouched calc node drops its precedents first, so the range rebuilds them when it is next
 * evaluated. When rows are cleared, merged or inserted, CanAdjustPrecedents first marks adjustable
 * spilled precedents with the Spilled flag. ClearAndKeepPrecedents, MergeRowToPrecedent or
 * AdjustPrecedents then consume that mark and re-register the shifted dependencies instead of
 * discarding them.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Is used to manage the calculation engine within a workbook.
    /// </summary>
    public sealed partial class CalculationEngine : IAsyncFunctionManager, CalculationEngine.ICalculationEngineHost
    {
        #region Methods

        /// <summary>
        /// Interns an expression tree bottom-up, replacing each child with its pooled instance
        /// before the node itself is handed to internPool, so equal subtrees resolve to one shared
        /// object. Returns the pooled node, which may be a different instance from the argument.
        /// </summary>
        internal Expression Intern(Expression expression)
        {
            // A node with a nonzero reference count is returned as is, without visiting its
            // children or touching the pool.
            if (expression._refCount != 0)
            {
                return expression;
            }

            switch (expression._exprType)
            {
                case ExpressionTypes.And:
                case ExpressionTypes.And2:
                case ExpressionTypes.Or:
                case ExpressionTypes.Or2:
                case ExpressionTypes.Equal:
                case ExpressionTypes.Equal2:
                case ExpressionTypes.NotEqual:
                case ExpressionTypes.NotEqual2:
                case ExpressionTypes.LessThanOrEqual:
                case ExpressionTypes.LessThanOrEqual2:
                case ExpressionTypes.GreaterThanOrEqual:
                case ExpressionTypes.GreaterThanOrEqual2:
                case ExpressionTypes.LessThan:
                case ExpressionTypes.LessThan2:
                case ExpressionTypes.GreaterThan:
                case ExpressionTypes.GreaterThan2:
                case ExpressionTypes.Concat:
                case ExpressionTypes.Concat2: {
                    var binExpr = (BinaryOperatorExpression)expression;
                    // Both operands are interned first and installed together, so the pool
                    // compares this operator against canonical child instances.
                    binExpr.ReplaceExpressions(Intern(binExpr._leftExpr), Intern(binExpr._rightExpr));
                    break;
                }
                case ExpressionTypes.Union:
                case ExpressionTypes.Intersect:
                case ExpressionTypes.Range: {
                    var refOpExpr = (TrimRefsOperatorExpression)expression;
                    // A null right operand marks the one-operand form, where only the left child
                    // sits in slot 0.
                    if (refOpExpr._rightExpr != null)
                    {
                        refOpExpr.ReplaceExpressions(Intern(refOpExpr._leftExpr), Intern(refOpExpr._rightExpr));
                    }
                    else
                    {
                        refOpExpr.SetExpression(0, Intern(refOpExpr._leftExpr));
                    }

                    break;
                }
                case ExpressionTypes.Name: {
                    // A name without the ExternalSheetName flag has nothing extra to track and
                    // goes to the pool interning at the end of the method.
                    if ((expression._exprFlags & ExpressionFlags.ExternalSheetName) == 0)
                    {
                        break;
                    }

                    object referenceSource = ((ConstantExpression<IReferenceSource>)expression).ConstantValue;
                    // The constant is either an external worksheet, in which case its owning
                    // workbook is used, or an external workbook itself.
                    ExternalWorkbook externalBook = (referenceSource is ExternalWorksheet externalSheet) ? externalSheet._externalWorkbook : referenceSource as ExternalWorkbook;

                    var result = internPool.Intern(expression);
                    // The pool returns this same instance only when it stored it as a new entry.
                    // Only then is the workbook's count raised, so each pooled external name adds
                    // one reference, and a hit on an existing equal entry adds none.
                    if (ReferenceEquals(result, expression))
                    {
                        externalBook.IncreaseRefCount();
                    }

                    return result;
                }
                // Leaf node types have no child expressions, so they are interned directly at the
                // end of the method.
                case ExpressionTypes.Double:
                case ExpressionTypes.String:
                case ExpressionTypes.Boolean:
                case ExpressionTypes.Reference:
                case ExpressionTypes.Error:
                case ExpressionTypes.Array:
                case ExpressionTypes.StructuredReference:
                case ExpressionTypes.ExternalReference:
                    break;
                default: {
                    // Generic path: each child slot, in index order, is replaced with its interned
                    // version. The count check skips the do-while loop for nodes with zero
                    // children.
                    int expressionCount = expression.ExpressionCount;
                    if (expressionCount != 0)
                    {
                        int idx = 0;
                        do
                        {
                            Expression expr1 = expression.GetExpression(idx);
                            expression.SetExpression(idx, Intern(expr1));
                            idx++;
                        } while (idx != expressionCount);
                    }

                    break;
                }
            }

            return internPool.Intern(expression);
        }
        #region Data Processing

        /// <summary>
        /// Suspends processing of untouched precedent calc nodes and returns whether it was already suspended.
        /// </summary>
        internal bool SuspendProcessingUntouchedExpressionRanges()
        {
            // Only the outermost call takes the monitor and raises the flag. A nested call sees
            // the flag already set and returns true, and passing that true to
            // ResumeProcessingUntouchedExpressionRanges makes the resume a no-op.
            var isSuspended = _isProcessingUntouched;

            if (!isSuspended)
            {
                // The monitor is used only when the UIBlocking feature bit is clear.
                // ResumeProcessingUntouchedExpressionRanges tests the same bit to decide whether
                // to exit, so the bit must not change between the paired calls.
                if ((_calcFeatures & _CalcFeatures.UIBlocking) == 0)
                {
                    Monitor.Enter(this);
                }

                _isProcessingUntouched = true;
            }

            return isSuspended;
        }

        /// <summary>
        /// Resumes or continues processing of untouched precedent calc nodes.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void ResumeProcessingUntouchedExpressionRanges(bool previousState, bool notifyUI = true,
            bool processPendingItems = false, bool notifyCircularCells = false)
        {
            // Only the outermost resume, where previousState is false, clears the flag and
            // releases the monitor. Pending finalize work runs after the release, and only at that
            // outermost level.
            if (!previousState)
            {
                _isProcessingUntouched = false;

                if ((_calcFeatures & _CalcFeatures.UIBlocking) == 0)
                {
                    Monitor.Exit(this);
                }

                if (processPendingItems)
                {
                    ExecutePendingFinalize(notifyUI, notifyCircularCells);
                }
            }
        }

        #endregion

        #region Expression Handling

        /// <summary>
        /// Drains the waiting calc node by repeatedly taking its head range until the head index is
        /// 0. The loop relies on each branch moving that head range onto another node, and it sorts
        /// ranges into view-untouched, external-variable or untouched nodes.
        /// </summary>
        internal void MoveWaitingRangesToUntouchedCalcNode()
        {
            CalcNode waitingCalcNode = _untouchedWaitingCalcNode;
            ExpressionRange[] expressionRanges = _expressionRanges;
            int rangeIndex;
            while ((rangeIndex = waitingCalcNode.HeadExpressionRangeIndex) != 0)
            {
                // States from View upward go to the view untouched node; external
                // variables go to their own node.
                if (expressionRanges[rangeIndex].State >= ExpressionRangeState.View)
                {
                    MoveToUntouchedViewCalcNode(rangeIndex);
                }
                else if (expressionRanges[rangeIndex].Container.Type == ExpressionRangeType.ExternalVariable)
                {
                    // External variables are appended to their own node without having their
                    // precedents removed, unlike the other two branches.
                    _externalVariableCalcNode.AppendExpressionRange(expressionRanges, rangeIndex);
                }
                else
                {
                    MoveToUntouchedCalcNode(rangeIndex);
                }
            }
        }

        /// <summary>
        /// Moves one range onto the untouched node that matches its current calc node type,
        /// removing its precedents first. Ranges that are unplaced, tracking, or already on an
        /// untouched node are left unchanged.
        /// </summary>
        internal void MoveToUntouchedCalcNode(int exprRangeIndex)
        {
            ExpressionRange[] expressionRanges = _expressionRanges;
            IExpressionRangeContainer container = expressionRanges[exprRangeIndex].Container;
            switch (expressionRanges[exprRangeIndex].CalcNodeType)
            {
                case CalcNodeType.None:
                case CalcNodeType.Tracking:
                case CalcNodeType.Untouched:
                case CalcNodeType.ViewUntouched:
                {
                    break;
                }
                // For a circular range, the circular-reference state is cleared and changed cells
                // are recorded in _pendingFinalize. The dependents of the range's rows in its
                // column are then moved to untouched before the range itself is moved.
                case CalcNodeType.Circular:
                {
                    ColumnData columnData = container.ColumnData;
                    expressionRanges[exprRangeIndex].ClearCircularReferenceState(columnData,
                        ref _pendingFinalize.ChangedCircularCells, _pendingFinalize.DetectCircularCells);

                    // PreventMovingToUntouched is set only for the duration of the dependency-tree
                    // call and is cleared immediately afterward.
                    expressionRanges[exprRangeIndex].State |= ExpressionRangeState.PreventMovingToUntouched;
                    int columnIndex = columnData.ColumnIndex;
                    columnData._worksheet._dependencyTree.MoveDependenciesToUntouchedCalcNode(
                        expressionRanges[exprRangeIndex]._startRow, columnIndex,
                        expressionRanges[exprRangeIndex]._endRow, columnIndex);
                    expressionRanges[exprRangeIndex].State &=
                        (ExpressionRangeState)~ExpressionRangeState.PreventMovingToUntouched;

                    RemovePrecedentsPrivate(exprRangeIndex);
                    _untouchedCalcNode.AppendExpressionRange(expressionRanges, exprRangeIndex);
                    break;
                }
                case CalcNodeType.ExternalVariable:
                {
                    // An external variable stays on its own node. If it is evaluatable, it is
                    // marked dirty and its dependents are moved; either way it loses its
                    // precedents, and the method returns without appending it anywhere.
                    var externalVariable = (ExternalVariable)container;
                    if (externalVariable.IsEvaluatable())
                    {
                        externalVariable.SetDirty(true, true);

                        externalVariable.MoveDependenciesToUntouchedCalcNode(expressionRanges);
                        externalVariable.OnAfterMovedToUntouchedCalcNode();
                    }

                    RemovePrecedentsPrivate(exprRangeIndex);
                    return;
                }
                case CalcNodeType.View:
                {
                    RemovePrecedentsPrivate(exprRangeIndex);
                    // A view range leaves the view node and is appended as a new entry on the
                    // view-untouched node.
                    _viewCalcNode.Remove(exprRangeIndex);
                    _viewUntouchedCalcNode.AppendNewExpressionRange(expressionRanges, exprRangeIndex);
                    break;
                }
                default:
                {
                    RemovePrecedentsPrivate(exprRangeIndex);
                    _untouchedCalcNode.AppendExpressionRange(expressionRanges, exprRangeIndex);
                    break;
                }
            }
        }
        /// <summary>
        /// Detaches a range for disposal by removing its precedents and parking it on the untouched
        /// node. For a circular range, the cells it covers are first disposed from its worksheet's
        /// dependency tree.
        /// </summary>
        internal void DisposeExpressionRange(int exprRangeIndex)
        {
            ExpressionRange[] expressionRanges = _expressionRanges;
            if (expressionRanges[exprRangeIndex].CalcNodeType == CalcNodeType.Circular)
            {
                ColumnData columnData = expressionRanges[exprRangeIndex].Container.ColumnData;

                // Unlike in MoveToUntouchedCalcNode, the whole state is overwritten here rather
                // than having one bit set. The state is then reset to None after DisposeCellRange,
                // so no earlier state bits survive.
                expressionRanges[exprRangeIndex].State = ExpressionRangeState.PreventMovingToUntouched;
                int columnIndex = columnData.ColumnIndex;
                columnData._worksheet._dependencyTree.DisposeCellRange(
                    expressionRanges[exprRangeIndex]._startRow, columnIndex,
                    expressionRanges[exprRangeIndex]._endRow, columnIndex);
                expressionRanges[exprRangeIndex].State = ExpressionRangeState.None;
            }

            RemovePrecedentsPrivate(exprRangeIndex);
            _untouchedCalcNode.AppendExpressionRange(_expressionRanges, exprRangeIndex);
        }

        /// <summary>
        /// Sends a range to the view-untouched node after dropping its precedents.
        /// MoveWaitingRangesToUntouchedCalcNode uses this path for states of View or higher.
        /// </summary>
        internal void MoveToUntouchedViewCalcNode(int exprRangeIndex)
        {
            RemovePrecedentsPrivate(exprRangeIndex);
            _viewUntouchedCalcNode.AppendExpressionRange(_expressionRanges, exprRangeIndex);
        }

        /// <summary>
        /// Refreshes the cached Now and Today values at most once per trigger. The double-checked
        /// flag means that, of all threads racing after _isTriggeringVolatileCells is set, only the
        /// first to enter the lock recomputes the values.
        /// </summary>
        internal void UpdateCurrentDateTime()
        {
            if (_isTriggeringVolatileCells)
            {
                lock (this) // Make sure updating the date/time is one-time-shot per calc.
                {
                    if (_isTriggeringVolatileCells)
                    {
                        _dateTime_Now = CalcHelper.ToNumber(DateTime.Now.Ticks, _evaluationContext.ExcelDateTimeCompatible);
                        // Today is the whole-day part of the serial date-time value, so a Now of
                        // 45000.75 gives a Today of 45000.
                        _dateTime_Today = Math.Floor(_dateTime_Now);
                        _isTriggeringVolatileCells = false;
                    }
                }
            }
        }

        /// <summary>
        /// Unregisters every precedent of a range from its worksheet's dependency tree and returns
        /// the whole chain to the pool. Nodes on disposed worksheets are skipped for unregistration
        /// but are still freed.
        /// </summary>
        internal void RemovePrecedentsPrivate(int exprRangeIndex)
        {
            ExpressionRange[] exprRanges = _expressionRanges;
            int headIndex = exprRanges[exprRangeIndex]._precedentHeadIndex;
            if (headIndex == 0)
            {
                return;
            }

            CellBasedPrecedentNode[] precedentNodes = _precedentPool.PrecedentNodes;
            int head = headIndex;
            int tail;
            do
            {
                // tail ends on the last node of the chain, so the single DeallocateDependencyNodes
                // call can release the span from head to tail in one step.
                tail = headIndex;
                WorksheetBase worksheet = precedentNodes[headIndex].Worksheet;
                if (!worksheet.IsDisposed)
                {
                    worksheet._dependencyTree?.RemoveDependencies(exprRangeIndex, ref precedentNodes[headIndex]);
                }

                headIndex = precedentNodes[headIndex].NextIndex;
            } while (headIndex != 0);
            _precedentPool.DeallocateDependencyNodes(head, tail);
            // A head index of 0 marks the range as having no precedents, which makes a repeated
            // call return immediately.
            exprRanges[exprRangeIndex]._precedentHeadIndex = 0;
        }

        /// <summary>
        /// Removes the dependency registrations of precedents whose RowIndex equals row. A match at
        /// the original first node is also freed, and the stored head advances to that node's
        /// successor.
        /// </summary>
        void RemovePrecedentsAtRow(int exprRangeIndex, int row)
        {
            ExpressionRange[] exprRanges = _expressionRanges;
            int headIndex = exprRanges[exprRangeIndex]._precedentHeadIndex;
            if (headIndex == 0)
            {
                return;
            }

            CellBasedPrecedentNode[] precedentNodes = _precedentPool.PrecedentNodes;
            int head = headIndex;
            int head2 = headIndex;
            do
            {
                WorksheetBase worksheet = precedentNodes[headIndex].Worksheet;
                if (!worksheet.IsDisposed)
                {
                    DependencyTree dependencyTree = worksheet._dependencyTree;
                    if (dependencyTree != null)
                    {
                        int row1 = precedentNodes[headIndex].RowIndex;
                        if (row == row1)
                        {
                            dependencyTree.RemoveDependencies(exprRangeIndex, ref precedentNodes[headIndex]);

                            int nextIndex = precedentNodes[headIndex].NextIndex;
                            if (headIndex == head)
                            {
                                head2 = nextIndex;
                                _precedentPool.DeallocateDependencyNode(headIndex);
                            }

                            headIndex = nextIndex;
                            continue;
                        }
                    }
                }

                headIndex = precedentNodes[headIndex].NextIndex;
            } while (headIndex != 0);
            exprRanges[exprRangeIndex]._precedentHeadIndex = head2;
        }

        /// <summary>
        /// Clears rows row..row2 from a range while keeping precedents that can be re-registered
        /// rather than rebuilt. It expects CanAdjustPrecedents to have marked those precedents
        /// Spilled, and it clears that mark on each node it processes.
        /// </summary>
        internal void ClearAndKeepPrecedents(int exprRangeIndex, int row, int row2)
        {
            // 0: rows cleared at the top, 1: rows cleared at the bottom, 2: rows cleared in the middle.
            int rowState;
            ref ExpressionRange exprRange = ref _expressionRanges[exprRangeIndex];
            int startRowIndex = exprRange._startRow;
            // When the cleared rows cover the whole range, nothing is kept, and the work is
            // delegated to ClearWithoutResetExprRangeIndex.
            if (startRowIndex == row)
            {
                if (exprRange._endRow == row2)
                {
                    ClearWithoutResetExprRangeIndex(exprRangeIndex, row, row2, true);
                    return;
                }

                rowState = 0;
            }
            else
            {
                rowState = exprRange._endRow == row2 ? 1 : 2;
            }

            int headIndex = exprRange._precedentHeadIndex;
            if (headIndex != 0)
            {
                int head = headIndex;
                CellBasedPrecedentNode[] precedentNodes = _precedentPool.PrecedentNodes;
                var precedentPool = _precedentPool;
                // The number of cleared rows; for example, clearing rows 5..7 gives 3.
                int clearedRowCount = row2 - row + 1;
                int originalRowIndex = exprRange._startRow;
                int originalRowSpan = exprRange.RowSpan;
                // A nonzero result is the index of a second range split off by the removal. That
                // range is taken off the untouched node, placed on the same calc node type as the
                // original, and given the original's state.
                int untouchedExprRangeIndex = exprRange.Remove(exprRangeIndex, row, row2);
                if (untouchedExprRangeIndex != 0)
                {
                    _untouchedCalcNode.Remove(untouchedExprRangeIndex);
                    int type = (byte)exprRange.CalcNodeType;
                    CalcNode node = _calculationNodes[type];
                    node.AppendExpressionRange(_expressionRanges, untouchedExprRangeIndex);
                    _expressionRanges[untouchedExprRangeIndex].State = _expressionRanges[exprRangeIndex].State;
                }

                do
                {
                    ref CellBasedPrecedentNode precedentNode = ref precedentNodes[headIndex];
                    int nextIndex = precedentNode.NextIndex;
                    // Only nodes marked Spilled are processed; unmarked nodes stay in the chain
                    // untouched.
                    if ((precedentNode.Flags & PrecedentFlags.Spilled) != 0)
                    {
                        precedentNode.Flags &= ~PrecedentFlags.Spilled;
                        WorksheetBase worksheet = precedentNode.Worksheet;
                        DependencyTree dependencyTree = worksheet._dependencyTree;
                        // A first-spilled-range precedent is unregistered and re-added as a solid
                        // block of spilledRowCount rows, computed as the precedent's RowCount
                        // minus the original RowSpan. For example, a RowCount of 12 on a 10-row
                        // span gives 2 rows.
                        if ((precedentNode.Flags & PrecedentFlags.FirstSpilledRange) != 0)
                        {
                            // Because the chain's first node is being freed, the stored head moves
                            // to its successor. Setting head to 0 keeps later nodes from matching
                            // this check.
                            if (headIndex == head)
                            {
                                _expressionRanges[exprRangeIndex]._precedentHeadIndex = nextIndex;
                                head = 0;
                            }

                            dependencyTree.RemoveDependencies(exprRangeIndex, ref precedentNode);
                            precedentPool.DeallocateDependencyNode(headIndex);

                            var spilledRowCount = precedentNode.RowCount - originalRowSpan;
                            int newStartRow;
                            switch (rowState)
                            {
                                case 0:
                                {
                                    // Top rows cleared: the block's start moves down by the
                                    // cleared count. For example, a precedent at row 10 with rows
                                    // 10..12 cleared restarts at row 13.
                                    newStartRow = precedentNode.Row + clearedRowCount;
                                    break;
                                }
                                case 1:
                                {
                                    newStartRow = precedentNode.Row;
                                    break;
                                }
                                default:
                                {
                                    // Middle rows cleared: whichever part keeps the original start
                                    // row keeps the block at precedent.Row. The other part gets
                                    // the block shifted by row2 + 1 - originalRowIndex; for
                                    // example, a range at row 10 with rows 13..14 cleared shifts
                                    // by 5.
                                    if (_expressionRanges[exprRangeIndex]._startRow == startRowIndex)
                                    {
                                        newStartRow = precedentNode.Row;
                                        int oldStartRow = newStartRow + (row2 + 1 - originalRowIndex);
                                        dependencyTree.AddSolidDependency(oldStartRow, precedentNode.Column,
                                            oldStartRow + spilledRowCount - 1, precedentNode.Column2,
                                            precedentNode.Flags, untouchedExprRangeIndex);
                                    }
                                    else
                                    {
                                        var oldStartRow = precedentNode.Row;
                                        dependencyTree.AddSolidDependency(oldStartRow, precedentNode.Column,
                                            oldStartRow + spilledRowCount - 1, precedentNode.Column2,
                                            precedentNode.Flags, untouchedExprRangeIndex);
                                        newStartRow = oldStartRow + (row2 + 1 - originalRowIndex);
                                    }
                                    break;
                                }
                            }

                            dependencyTree.AddSolidDependency(newStartRow, precedentNode.Column,
                                newStartRow + spilledRowCount - 1, precedentNode.Column2,
                                precedentNode.Flags, exprRangeIndex);
                        }
                        else if ((precedentNode.Flags & PrecedentFlags.ClearableSpilledRange) != 0)
                        {
                            // Per-row precedents in a middle clear: nodes on the part that now
                            // belongs to the split-off range are re-registered under it with the
                            // same RowIndex. Nodes in the cleared rows are dropped, and nodes on
                            // the retained part stay.
                            if (rowState == 2)
                            {
                                int startRowIndex2 = _expressionRanges[exprRangeIndex]._startRow;
                                // A changed start row means the original range now holds the lower
                                // part, so rows above the cleared span move to the split-off
                                // range.
                                if (startRowIndex2 != startRowIndex)
                                {
                                    if (precedentNode.RowIndex < startRowIndex2)
                                    {
                                        if (precedentNode.RowIndex < row)
                                        {
                                            if (headIndex == head)
                                            {
                                                _expressionRanges[exprRangeIndex]._precedentHeadIndex = head = nextIndex;
                                            }

                                            dependencyTree.RemoveDependencies(exprRangeIndex, ref precedentNode);
                                            precedentPool.DeallocateDependencyNode(headIndex);

                                            dependencyTree.AddDependency(precedentNode.Row, precedentNode.Column,
                                                precedentNode.Row2, precedentNode.Column2, precedentNode.Flags,
                                                untouchedExprRangeIndex, precedentNode.RowIndex);
                                        }
                                        else if (precedentNode.RowIndex >= row && precedentNode.RowIndex <= row2)
                                        {
                                            if (headIndex == head)
                                            {
                                                _expressionRanges[exprRangeIndex]._precedentHeadIndex = head = nextIndex;
                                            }

                                            dependencyTree.RemoveDependencies(exprRangeIndex, ref precedentNode);
                                            precedentPool.DeallocateDependencyNode(headIndex);
                                        }
                                    }
                                }
                                else if (precedentNode.RowIndex > row2)
                                {
                                    if (headIndex == head)
                                    {
                                        _expressionRanges[exprRangeIndex]._precedentHeadIndex = head = nextIndex;
                                    }

                                    dependencyTree.RemoveDependencies(exprRangeIndex, ref precedentNode);
                                    precedentPool.DeallocateDependencyNode(headIndex);

                                    dependencyTree.AddDependency(precedentNode.Row, precedentNode.Column,
                                        precedentNode.Row2, precedentNode.Column2, precedentNode.Flags,
                                        untouchedExprRangeIndex, precedentNode.RowIndex);
                                }
                                else if (precedentNode.RowIndex >= row)
                                {
                                    if (headIndex == head)
                                    {
                                        _expressionRanges[exprRangeIndex]._precedentHeadIndex = head = nextIndex;
                                    }

                                    dependencyTree.RemoveDependencies(exprRangeIndex, ref precedentNode);
                                    precedentPool.DeallocateDependencyNode(headIndex);
                                }
                            }
                            else
                            {
                                // A top or bottom clear has no split part to hand rows to, so
                                // every marked per-row precedent is dropped.
                                if (headIndex == head)
                                {
                                    _expressionRanges[exprRangeIndex]._precedentHeadIndex = head = nextIndex;
                                }

                                dependencyTree.RemoveDependencies(exprRangeIndex, ref precedentNode);
                                precedentPool.DeallocateDependencyNode(headIndex);
                            }
                        }
                        else
                        {
                            // Other spilled precedents are moved whole to the split-off range,
                            // registered with row index -1.
                            if (headIndex == head)
                            {
                                _expressionRanges[exprRangeIndex]._precedentHeadIndex = nextIndex;
                                head = 0;
                            }

                            dependencyTree.RemoveDependencies(exprRangeIndex, ref precedentNode);
                            precedentPool.DeallocateDependencyNode(headIndex);

                            dependencyTree.AddDependency(precedentNode.Row, precedentNode.Column,
                                precedentNode.Row2, precedentNode.Column2, precedentNode.Flags,
                                untouchedExprRangeIndex, -1);
                        }
                    }

                    headIndex = nextIndex;
                } while (headIndex != 0);
            }
            else
            {
                // With no precedents to adjust, only the rows are removed from the range.
                exprRange.Remove(exprRangeIndex, row, row2);
            }
        }

        /// <summary>
        /// Clears rows row..row2 from a range while keeping its index. For cell-based calc node
        /// types, which are ordered below DefinedName, the range is also marked dirty, its
        /// dependents are notified and it is moved to untouched before the rows are removed.
        /// </summary>
        internal void ClearWithoutResetExprRangeIndex(int exprRangeIndex, int row, int row2, bool clearFirstSpilledColumn)
        {
            ref ExpressionRange exprRange = ref _expressionRanges[exprRangeIndex];
            if ((byte)exprRange.CalcNodeType < (byte)CalcNodeType.DefinedName)
            {
                // This holds when part of the range lies outside row..row2; for example, a range
                // over rows 3..9 cleared at 5..6 is marked dirty only.
                if (exprRange._startRow < row || exprRange._endRow > row2)
                {
                    exprRange.SetDirtyOnly(clearFirstSpilledColumn);
                }

                if (row > exprRange._startRow || row2 < exprRange._endRow)
                {
                    IExpressionRangeContainer container = exprRange.Container;
                    int columnIndex = container.GetColumnIndex();
                    // The notification covers the range's full row span before removal, in its
                    // single column.
                    RequestNotifyDependencyRange((WorksheetBase)container.GetWorksheet(), exprRange._startRow, columnIndex,
                        exprRange._endRow, columnIndex, true, false);
                }
                MoveToUntouchedCalcNode(exprRangeIndex);
            }

            exprRange.Remove(exprRangeIndex, row, row2);
        }

        /// <summary>
        /// Decides whether a range's precedents can be shifted in place instead of rebuilt. It
        /// requires optimal calculation, more than 8 rows, no indirect or reference-boundary flags,
        /// and a precedent chain made only of recognized spilled kinds.
        /// </summary>
        internal bool CanAdjustPrecedents(ref ExpressionRange exprRange, bool insertingRowColumn)
        {
            // The row limit means a range of 8 rows always returns false, while a range of 9 rows
            // goes on to the chain check.
            if ((exprRange.State & ExpressionRangeState.PreventOptimal) != 0 ||
                (exprRange.Expression._exprFlags & (ExpressionFlags.Indirect | ExpressionFlags.ReferenceBoundary)) != 0 ||
                exprRange.RowCount <= 8 ||
                (_calcFeatures & _CalcFeatures.Optimal) == 0)
            {
                return false;
            }

            var calcNodeType = exprRange.CalcNodeType;

            if ((byte)calcNodeType < (byte)CalcNodeType.DefinedName)
            {
                CellBasedPrecedentNode[] precedentNodes = _precedentPool.PrecedentNodes;
                int precedentHeadIndex = exprRange._precedentHeadIndex;
                if (precedentHeadIndex == 0)
                {
                    // A cell-based range with no precedents has nothing to block adjustment.
                    return true;
                }

                ref CellBasedPrecedentNode precedentNode = ref precedentNodes[precedentHeadIndex];
                while (true)
                {
                    var worksheet = precedentNode.Worksheet;
                    if (worksheet.IsDisposed)
                    {
                        break;
                    }

                    DependencyTree dependencyTree = worksheet._dependencyTree;
                    if (dependencyTree == null)
                    {
                        break;
                    }

                    // Row index -1 marks a range-wide precedent. It must carry exactly one of
                    // SpilledRange or FirstSpilledRange; both or neither ends the scan with false.
                    if (precedentNode.RowIndex == -1)
                    {
                        PrecedentFlags rangeFlags = precedentNode.Flags & (PrecedentFlags.SpilledRange | PrecedentFlags.FirstSpilledRange);
                        if (rangeFlags == PrecedentFlags.SpilledRange)
                        {
                            // A plain spilled range is marked for adjustment only during a row or
                            // column insertion, but it never blocks adjustment.
                            if (insertingRowColumn)
                            {
                                precedentNode.Flags |= PrecedentFlags.Spilled;
                            }
                        }
                        else if (rangeFlags == PrecedentFlags.FirstSpilledRange)
                        {
                            precedentNode.Flags |= PrecedentFlags.Spilled;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else if ((precedentNode.Flags & PrecedentFlags.ClearableSpilledRange) != 0)
                    {
                        precedentNode.Flags |= PrecedentFlags.Spilled;
                    }
                    else
                    {
                        break;
                    }

                    precedentHeadIndex = precedentNode.NextIndex;
                    if (precedentHeadIndex == 0)
                    {
                        // Reaching the end of the chain returns true and leaves the Spilled marks
                        // in place for the caller to consume.
                        return true;
                    }

                    precedentNode = ref precedentNodes[precedentHeadIndex];
                }

                // On failure, the Spilled marks set on nodes before the failing one are undone, so
                // a false result leaves the chain unmarked.
                int headIndex = exprRange._precedentHeadIndex;
                while (headIndex != precedentHeadIndex)
                {
                    precedentNodes[headIndex].Flags &= ~PrecedentFlags.Spilled;
                    headIndex = precedentNodes[headIndex].NextIndex;
                }
            }

            return false;
        }
        /// <summary>
        /// Updates spilled precedents when rows row..row2 are merged out of a range. Returns true
        /// when no adjustment is needed or the adjustment succeeded, and false when
        /// CanAdjustPrecedents refuses.
        /// </summary>
        internal bool MergeRowToPrecedent(int exprRangeIndex, int row, int row2)
        {
            ExpressionRange[] expressionRanges = _expressionRanges;
            ref ExpressionRange exprRange = ref expressionRanges[exprRangeIndex];
            int headIndex;
            if ((byte)exprRange.CalcNodeType >= (byte)CalcNodeType.DefinedName || (headIndex = exprRange._precedentHeadIndex) == 0)
            {
                return true;
            }

            if (CanAdjustPrecedents(ref exprRange, false))
            {
                CellBasedPrecedentNode[] precedentNodes = _precedentPool.PrecedentNodes;
                if (headIndex != 0)
                {
                    int head = headIndex;
                    var precedentPool = _precedentPool;
                    int mergedRowCount = row2 - row + 1;
                    // rowCount2 is the span left after the merge; for example, a 12-row range
                    // merging 3 rows leaves 9.
                    int rowCount2 = exprRange.RowSpan - mergedRowCount;
                    do
                    {
                        ref CellBasedPrecedentNode precedentNode = ref precedentNodes[headIndex];
                        int nextIndex = precedentNode.NextIndex;
                        if ((precedentNode.Flags & PrecedentFlags.Spilled) != 0)
                        {
                            precedentNode.Flags &= ~PrecedentFlags.Spilled;
                            WorksheetBase worksheet = precedentNode.Worksheet;
                            DependencyTree dependencyTree = worksheet._dependencyTree;
                            // Per-row clearable precedents only lose their mark; every other
                            // marked node is re-registered as a solid block of the precedent's
                            // RowCount minus rowCount2 rows. For example, a RowCount of 14 gives 5
                            // rows.
                            if ((precedentNode.Flags & PrecedentFlags.ClearableSpilledRange) == 0)
                            {
                                if (headIndex == head)
                                {
                                    expressionRanges[exprRangeIndex]._precedentHeadIndex = head = nextIndex;
                                }

                                dependencyTree.RemoveDependencies(exprRangeIndex, ref precedentNode);
                                precedentPool.DeallocateDependencyNode(headIndex);

                                var spilledRowCount = precedentNode.RowCount - rowCount2;
                                // When the merged rows start at the range start, the block moves
                                // up by the merged count; otherwise it keeps its start row.
                                if (row == exprRange._startRow)
                                {
                                    int startRow = precedentNode.Row - mergedRowCount;
                                    dependencyTree.AddSolidDependency(startRow, precedentNode.Column,
                                        startRow + spilledRowCount - 1, precedentNode.Column2,
                                        precedentNode.Flags, exprRangeIndex);
                                }
                                else
                                {
                                    dependencyTree.AddSolidDependency(precedentNode.Row, precedentNode.Column,
                                        precedentNode.Row + spilledRowCount - 1, precedentNode.Column2,
                                        precedentNode.Flags, exprRangeIndex);
                                }
                            }
                        }

                        headIndex = nextIndex;
                    } while (headIndex != 0);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Re-registers precedents marked Spilled after count rows or columns are inserted at
        /// index. Each marked node is unregistered and freed, and only those lying at or past index
        /// are added back at their shifted position.
        /// </summary>
        internal void AdjustPrecedents(int exprRangeIndex, int index, int count, AdjustType type)
        {
            ExpressionRange[] exprRanges = _expressionRanges;
            CellBasedPrecedentNode[] precedentNodes = _precedentPool.PrecedentNodes;
            int head = exprRanges[exprRangeIndex]._precedentHeadIndex;
            if (head != 0)
            {
                int headIndex = head;
                var precedentPool = _precedentPool;
                int originalRowSpan = exprRanges[exprRangeIndex].RowSpan;
                do
                {
                    // The node is copied by value, so the shifted coordinates are set on this copy
                    // after its pool entry is freed.
                    CellBasedPrecedentNode precedentNode = precedentNodes[headIndex];
                    int nextIndex = precedentNode.NextIndex;
                    if ((precedentNode.Flags & PrecedentFlags.Spilled) != 0)
                    {
                        precedentNode.Flags &= ~PrecedentFlags.Spilled;
                        WorksheetBase worksheet = precedentNode.Worksheet;
                        DependencyTree dependencyTree = worksheet._dependencyTree;

                        if (headIndex == head)
                        {
                            exprRanges[exprRangeIndex]._precedentHeadIndex = head = nextIndex;
                        }

                        dependencyTree.RemoveDependencies(exprRangeIndex, ref precedentNode);
                        precedentPool.DeallocateDependencyNode(headIndex);

                        bool shifted = false;
                        switch (type)
                        {
                            case AdjustType.Row:
                            {
                                if (precedentNode.Row >= index)
                                {
                                    // The shifted block keeps the precedent's RowCount minus the
                                    // original span. For example, with Row 20, RowCount 15, a span
                                    // of 10, index 18 and count 3, the block becomes rows 23..27.
                                    int rowCount = precedentNode.RowCount - originalRowSpan;
                                    precedentNode.Row += count;
                                    precedentNode.Row2 = precedentNode.Row + rowCount - 1;
                                    shifted = true;
                                }

                                break;
                            }
                            case AdjustType.Column:
                            {
                                if (precedentNode.Column >= index)
                                {
                                    // Column insertions shift both column bounds by count, which
                                    // keeps the block's width.
                                    precedentNode.Column += count;
                                    precedentNode.Column2 += count;
                                    shifted = true;
                                }

                                break;
                            }
                        }

                        if (shifted)
                        {
                            dependencyTree.AddSolidDependency(precedentNode.Row, precedentNode.Column,
                                precedentNode.Row2, precedentNode.Column2, precedentNode.Flags, exprRangeIndex);

                            // After re-registration, head is re-read from the stored list head, so
                            // the first-node check compares against the current first node.
                            head = exprRanges[exprRangeIndex]._precedentHeadIndex;
                        }
                    }

                    headIndex = nextIndex;
                } while (headIndex != 0);
            }
        }

        /// <summary>
        /// Unregisters one per-row spilled precedent of a range: the first clearable node anchored
        /// at row and column on a live worksheet that uses this dependencyTree. The node itself
        /// stays in the chain and is not freed.
        /// </summary>
        internal void RemoveSpilledDependency(DependencyTree dependencyTree, int exprRangeIndex, int row, int column)
        {
            ExpressionRange[] exprRanges = _expressionRanges;
            int head = exprRanges[exprRangeIndex]._precedentHeadIndex;
            if (head != 0)
            {
                int headIndex = head;
                CellBasedPrecedentNode[] precedentNodes = _precedentPool.PrecedentNodes;
                do
                {
                    if ((precedentNodes[headIndex].Flags & PrecedentFlags.ClearableSpilledRange) != 0 && precedentNodes[headIndex].Row == row &&
                        precedentNodes[headIndex].Column == column && !precedentNodes[headIndex].Worksheet.IsDisposed && ReferenceEquals(precedentNodes[headIndex].Worksheet._dependencyTree, dependencyTree))
                    {
                        // Only the first match is handled; the method returns right after it.
                        dependencyTree.RemoveDependencies(exprRangeIndex, ref precedentNodes[headIndex]);
                        return;
                    }

                    int nextIndex = precedentNodes[headIndex].NextIndex;
                    headIndex = nextIndex;
                } while (headIndex != 0);
            }
        }

        #endregion

        #endregion
    }
}

/*
 * Rewrites formula expressions that point at a structured object, such as a table, when that
 * object is attached, renamed, retargeted or moved. AdjustStructuredObjectExpressions drives the
 * work. It resolves the worksheet and workbook and fills the shared AdjustExpressionData. It then
 * runs a caller-supplied predicate over the untouched calc node's expression ranges, collects
 * dependents from the worksheet's dependency tree, and marks them dirty. Each predicate pairs with
 * a recursive tree walker that clones a node only when a child changes, so identity comparison
 * tells "changed" from "unchanged". The two Remove overloads release interned expressions by
 * reference count and recurse into children only once a node's count reaches zero.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using IStructuredObject = GrapeCity.CalcEngine.IStructuredObject;

namespace GrapeCity.Spreadsheet
{
    partial class CalculationEngine
    {
        #region AdjustExpression
        /// <summary>
        /// The predicate receives the range array, an index, the structured object, the wrapper
        /// around the adjust data, and obj. It returns true when the range counts as adjusted. obj
        /// is the attached IStructuredObject for Attach and may be an ExternalWorkbook otherwise.
        /// structuredObject may be null, and then the adjusted area spans the whole grid.
        /// adjustExprData is passed by ref because the wrapper's copy is written back into it
        /// whenever the predicates added dependent cells. Dirty-cell tracking is started near the
        /// top and stopped at the end, so the steps in between all run under it.
        /// </summary>
        private void AdjustStructuredObjectExpressions(IStructuredObject structuredObject, object obj, StructuredObjectAction action, ref AdjustExpressionData adjustExprData, ExpressionFlags exprFlags, Func<ExpressionRange[], int, IStructuredObject, AdjustExpressionDataWrapper, object, bool> adjustExpression)
        {
            // The context bundles the predicate, the required flags, the object and the wrapper,
            // so the TryCollect callback used during the dependency-tree walk can test and adjust
            // ranges the same way phase 1 does.
            var context = new AdjustContext();
            context.RequiredFlags = exprFlags;
            context.Predicate = adjustExpression;
            context.StructuredObject = structuredObject;
            context.Context = obj;

            // Get current worksheet and workbook.
            Worksheet worksheet;
            Workbook workbook;
            // For Attach, the sheet comes from the object being attached rather than from
            // structuredObject. With no source object, an ExternalWorkbook argument still allows a
            // workbook-level pass with a null worksheet. That null worksheet later skips phase 2.
            // Any other input returns before any tracking starts.
            var structuredReferenceSource = action == StructuredObjectAction.Attach ? (IStructuredObject)obj : structuredObject;
            if (structuredReferenceSource != null)
            {
                // This cast assumes the reference source is a Worksheet; any other source kind
                // throws InvalidCastException here.
                worksheet = (Worksheet)structuredReferenceSource.ReferenceSource;
                workbook = worksheet._workbook;
            }
            else if (obj is ExternalWorkbook externalWorkbook)
            {
                worksheet = null;
                workbook = externalWorkbook._ownerWorkbook;
            }
            else
            {
                return;
            }

            var names = workbook._names;
            var parser = workbook._formulaEngine;
            var workbookSet = _workbookSet;
            var calcEngine = workbookSet._calcEngine;

            // Update dirty cells
            var isCalculationOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
            // Only one tracker is started: dirty-cell tracking when calculation on demand is
            // disabled, otherwise value-changed tracking if that event is available. The same two
            // local flags choose the matching stop call at the end.
            var isCellValueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();
            if (isCalculationOnDemandDisabled)
            {
                calcEngine.StartTrackingDirtyCells();
            }
            else if (isCellValueChangedEventAvailable)
            {
                workbookSet.StartTrackingValueChangedCells();
            }

            // The parser comes from the affected workbook, and the evaluation context comes from
            // its workbook set's engine. The changing and context sources are the resolved
            // worksheet, which is null in the external-workbook case.
            adjustExprData.SetParser(parser, workbook._workbookSet._calcEngine._evaluationContext);
            adjustExprData.ChangingSource = worksheet;
            adjustExprData.ContextSource = worksheet;

            // Set range or area
            var range = structuredObject != null ? structuredObject.Range : new RangeReference(0, 0, int.MaxValue - 1, int.MaxValue - 1);
            adjustExprData.Row = range.Row;
            adjustExprData.Column = range.Column;
            adjustExprData.RowCount = range.RowCount;
            adjustExprData.ColumnCount = range.ColumnCount;

            adjustExprData.values = true;
            adjustExprData.StructuredObject = structuredObject;
            adjustExprData.StructuredObjectAction = action;
            adjustExprData.EvaluationContext = this._evaluationContext;
            adjustExprData.Type = AdjustType.StructuredObject;
            adjustExprData.AffectedExprFlags = exprFlags;

            // Only a rename carries the external workbook into the adjust data; the as-cast leaves
            // it null when obj is something else.
            if (action == StructuredObjectAction.ChangeStructuredObjectName)
            {
                adjustExprData.ChangingSourceWorkbook = obj as ExternalWorkbook;
            }

            // Defined-name adjustment is bracketed: it starts before any expression is visited and
            // finishes after phase 2 and before dependents are dirtied in phase 3.
            var hasDefinedNames = HasDefinedNames(workbook);
            if (hasDefinedNames)
            {
                StartAdjustNamesInWorkbook(workbook, ref adjustExprData);
            }

            // The wrapper is built from adjustExprData by ref, and the predicates record
            // dependents into the wrapper's data. The size taken here is the baseline used to
            // detect whether any dependents were added.
            var curAdjustExpr = context.Wrapper = new AdjustExpressionDataWrapper(ref adjustExprData);
            int dependentCellsCount = adjustExprData._dependentCells._size;

            // 1. Process untouched ExpressionRange
            if (action == StructuredObjectAction.ChangeStructuredObjectName || _untouchedCalcNode.HeadExpressionRangeIndex != 0)
            {
                var enumeratorIndex = 1;
                // For a rename the untouched node is visited first, followed by allViewCalcNodes
                // from index 1 upward. For example, with Length 4 the order is the untouched node,
                // then entries [1], [2] and [3]. For other actions the count is 1, so only the
                // untouched node is visited.
                var enumeratorCount = action == StructuredObjectAction.ChangeStructuredObjectName ? allViewCalcNodes.Length : 1;
                CalcNode calcNode = _untouchedCalcNode;
                while (true)
                {
                    var calcNodeType = calcNode.Type;
                    // On Untouched and ExternalVariable nodes, a matching range whose container is
                    // an evaluatable ExternalVariable with no worksheet is handled in place. Its
                    // variable takes the new expression and is marked dirty, and the range is
                    // reported as not adjusted, so it is neither re-dirtied nor moved below.
                    var notProcessCommonDependChild = calcNodeType == CalcNodeType.Untouched || calcNodeType == CalcNodeType.ExternalVariable;
                    var index = calcNode.HeadExpressionRangeIndex;
                    if (index != 0)
                    {
                        var expressionRanges = _expressionRanges;
                        var tailIndex = calcNode.TailExpressionRangeIndex;
                        // PreventMerging: Adjusting this expressionRanges at this time, so can not be merged to other expressionRanges
                        expressionRanges[index].State |= ExpressionRangeState.PreventMerging;
                        while (index != tailIndex)
                        {
                            index = expressionRanges[index]._nextIndex;
                            expressionRanges[index].State |= ExpressionRangeState.PreventMerging;
                        }

                        // In the second walk, nextIndex is read before SetDirty because SetDirty
                        // takes it by ref and may rewrite it when the range is relinked. The tail
                        // check ends the walk even when the tail's next link is non-zero.
                        index = calcNode.HeadExpressionRangeIndex;
                        int nextIndex;
                        do
                        {
                            var adjusted = false;
                            // A range qualifies only if its expression carries every bit in
                            // exprFlags, not merely some of them.
                            if ((expressionRanges[index].Expression._exprFlags & exprFlags) == exprFlags)
                            {
                                adjusted = adjustExpression(expressionRanges, index, structuredObject, curAdjustExpr, obj);
                                if (notProcessCommonDependChild)
                                {
                                    var container = expressionRanges[index].Container;
                                    if (container.GetWorksheet() == null && container is ExternalVariable externalVariable && externalVariable.IsEvaluatable())
                                    {
                                        var expression = expressionRanges[index].Expression;
                                        // The variable is updated and dirtied only when the
                                        // predicate actually produced a different expression
                                        // instance.
                                        if (!object.ReferenceEquals(externalVariable._expression, expression))
                                        {
                                            externalVariable._expression = expression;
                                            externalVariable.SetDirty(true, false);
                                        }

                                        adjusted = false;
                                    }
                                }
                            }

                            nextIndex = expressionRanges[index]._nextIndex;
                            // Adjusted ranges are dirtied and moved to the untouched calc node,
                            // except on ExternalVariable, MeasureGroupQuery and MeasureQuery
                            // nodes, which are left where they are.
                            if (adjusted && calcNodeType != CalcNodeType.ExternalVariable &&
                                calcNodeType != CalcNodeType.MeasureGroupQuery && calcNodeType != CalcNodeType.MeasureQuery)
                            {
                                expressionRanges[index].SetDirty(true, true, ref nextIndex);
                                MoveToUntouchedCalcNode(index);
                            }

                            if (index == tailIndex)
                            {
                                break;
                            }

                            index = nextIndex;
                        } while (nextIndex != 0);

                        // If the predicates added dependent cells, the wrapper's data is copied
                        // back into the caller's struct. The wrapper stays alive because phase 2
                        // records dependents through it again.
                        if (dependentCellsCount != curAdjustExpr.AdjustData._dependentCells._size)
                        {
                            // Not call curAdjustExpr.Dispose() here, we need track dependent cells twice.
                            adjustExprData = curAdjustExpr.AdjustData;
                        }

                        // Release readonly
                        tailIndex = calcNode.TailExpressionRangeIndex;
                        // The tail index is read again after the walk before the flag is cleared,
                        // since ranges may have been moved while the walk ran.
                        expressionRanges[index = calcNode.HeadExpressionRangeIndex].State &= ~ExpressionRangeState.PreventMerging;
                        while (index != tailIndex)
                        {
                            index = expressionRanges[index]._nextIndex;
                            expressionRanges[index].State &= ~ExpressionRangeState.PreventMerging;
                        }
                    }

                    // Advancing happens only after the current node is fully processed. The loop
                    // ends once enumeratorIndex reaches the count, which is 1 for non-rename
                    // actions.
                    if (enumeratorIndex >= enumeratorCount)
                    {
                        break;
                    }

                    calcNode = allViewCalcNodes[enumeratorIndex++];
                }
            }

            // 2. Process expression ranges in dependency tree
            context.collectedIndices = EmptyArray<int>.Instance;
            // TryCollect fills collectedIndices and collectedCount during the tree walk. When
            // phase 2 is skipped, the count stays 0 and the phase 3 loop does nothing.
            context.collectedCount = 0;
            dependentCellsCount = adjustExprData._dependentCells._size;
            // Phase 2 is skipped for renames, for the external-workbook case with no worksheet,
            // and for a disposed worksheet.
            if (action != StructuredObjectAction.ChangeStructuredObjectName && worksheet != null && !worksheet.IsDisposed)
            {
                context.DependentCells = new DependentCellsData(this);
                // The dependency tree is queried over the rectangle from Row/Column to
                // Row2/Column2 of the adjusted area. Each dependent found goes through
                // context.TryCollect, which applies the predicate and records the index.
                // Table-related expression ranges gathered during the walk are then handled by
                // ProcessRemoveTable4ExprRanges.
                worksheet._dependencyTree.ProcessDependentCells(range.Row, range.Column, range.Row2, range.Column2, ref context.DependentCells, context.TryCollect);
                context.DependentCells.ProcessRemoveTable4ExprRanges();
            }

            // Not call curAdjustExpr.Dispose() here, we need track dependent cells twice.
            if (context.Wrapper != null && dependentCellsCount != context.Wrapper.AdjustData._dependentCells._size)
            {
                // As in phase 1, the wrapper's data replaces the caller's struct only when the
                // dependent-cell count grew during the tree walk.
                adjustExprData = context.Wrapper.AdjustData;
            }

            // 3. Adjust dependent ExpressionRange
            if (hasDefinedNames)
            {
                FinishAdjustNamesInWorkbook(workbook);
            }

            // Processing of untouched ranges is suspended while the collected dependents are
            // dirtied. The returned count is handed back to the resume call after the loop, so the
            // two calls must stay paired.
            var suspendedCount = SuspendProcessingUntouchedExpressionRanges();
			var expressionRanges1 = _expressionRanges;
			var adjustedCount = context.collectedCount;
            var adjustedIndexes = context.collectedIndices;
			for (var enumeratorIndex = 0; enumeratorIndex < adjustedCount; enumeratorIndex++)
            {
                var index = adjustedIndexes[enumeratorIndex];

                // Each collected range is handled by its calc node type: external variables are
                // dirtied only if evaluatable, untouched or waiting ranges are left alone, and all
                // others are dirtied and possibly moved.
                switch (expressionRanges1[index].CalcNodeType)
                {
                    case CalcNodeType.ExternalVariable:
                        {
                            var externalVariable = (ExternalVariable)expressionRanges1[index].Container;
                            // A non-evaluatable external variable is skipped, but its
                            // PreventDependentsProcessing flag is still cleared below.
                            if (!externalVariable.IsEvaluatable())
                            {
                                break;
                            }

                            externalVariable.SetDirty(true, false);
                            break;
                        }

                    case CalcNodeType.Untouched:
                    case CalcNodeType.UntouchedWaiting:
                        break;

                    default:
                        {
                            // A range whose node type is below Volatile after dirtying is moved to
                            // the untouched calc node.
                            expressionRanges1[index].SetDirty(false, false);
                            if (expressionRanges1[index].CalcNodeType < CalcNodeType.Volatile)
                            {
                                // The cellnode is removed, then move to untouch calcnode
                                MoveToUntouchedCalcNode(index);
                            }
                        }

                        break;
                }

                // After the switch, any collected range still typed below Volatile is dirtied
                // again and moved if its type remains below Volatile.
                if (expressionRanges1[index].CalcNodeType < CalcNodeType.Volatile)
                {
                    // The cellnode is removed, then move to untouch calcnode
                    expressionRanges1[index].SetDirty(false, false);
                    if (expressionRanges1[index].CalcNodeType < CalcNodeType.Volatile)
                    {
                        // The cellnode is removed, then move to untouch calcnode
                        MoveToUntouchedCalcNode(index);
                    }
                }

                // The PreventDependentsProcessing flag is cleared on every collected range,
                // including ranges skipped by the switch.
                expressionRanges1[index].State &= ~ExpressionRangeState.PreventDependentsProcessing;
            }

            // Resumes with the count taken at suspension; the three boolean arguments are passed
            // as false, true, false.
            ResumeProcessingUntouchedExpressionRanges(suspendedCount, false, true, false);

            // Stops whichever tracker was started at the top, chosen by the same captured flags.
            if (isCalculationOnDemandDisabled)
            {
                calcEngine.StopTrackingDirtyCells();
            }
            else if (isCellValueChangedEventAvailable)
            {
                workbookSet.StopTrackingValueChangedCells();
            }
        }

        /// <summary>
        /// Replaces references to structuredObject with plain range expressions. It returns false
        /// when no reference matched, which the converter signals by handing back the same
        /// instance. Otherwise it records the range as a dependent while it still holds the old
        /// expression, then installs the interned replacement. arg is not used.
        /// </summary>
        private bool ReplaceStructuredExpressionRange(ExpressionRange[] exprRanges, int index, IStructuredObject structuredObject, AdjustExpressionDataWrapper curAdjustExpr, object arg)
        {
            var expression = exprRanges[index].Expression;
            var container = exprRanges[index].Container;
            // The evaluation context is entered at the range's first row and its container's
            // column, because ConvertToRangeExpression reads _evaluationContext. ExitContext must
            // follow before returning.
            _evaluationContext.EnterContext(structuredObject.ReferenceSource, exprRanges[index]._startRow, exprRanges[index].Container.GetColumnIndex(), true);
            var newExpression = ConvertStructuredReferences(expression, structuredObject, container.GetWorkbook().FormulaEngine);

            _evaluationContext.ExitContext(true);

            if (ReferenceEquals(expression, newExpression))
            {
                return false;
            }

            if (curAdjustExpr != null && curAdjustExpr.AdjustData.IsTrackingDependentCells)
            {
                curAdjustExpr.AddDependentExpressionRange(ref exprRanges[index]);
            }

            exprRanges[index].ReplaceExpression(this, Intern(newExpression));

            return true;
        }

        /// <summary>
        /// arg must be an ExternalWorkbook. It returns true either when the expression was rebuilt,
        /// or when the walker reported an adjustment without producing a new instance, such as a
        /// matching external sheet or an already changed defined name.
        /// </summary>
        private bool AdjustExternalWorkbookRange(ExpressionRange[] exprRanges, int index, IStructuredObject structuredObject, AdjustExpressionDataWrapper curAdjustExpr, object arg)
        {
            var externalWorkbook = (ExternalWorkbook)arg;
            var expression = exprRanges[index].Expression;
            var container = exprRanges[index].Container;
            bool adjusted = AdjustExternalExpression(expression, externalWorkbook, container.GetWorkbook().FormulaEngine, out var newExpression, ref curAdjustExpr.AdjustData);
            if (!ReferenceEquals(expression, newExpression))
            {
                if (curAdjustExpr != null && curAdjustExpr.AdjustData.IsTrackingDependentCells)
                {
                    curAdjustExpr.AddDependentExpressionRange(ref exprRanges[index]);
                }

                exprRanges[index].ReplaceExpression(this, Intern(newExpression));

                return true;
            }

            return adjusted;
        }

        /// <summary>
        /// Walks an expression looking for references into externalWorkbook. It rebinds external
        /// structured references to the table of the same name in the workbook associated with that
        /// external workbook. The return value means "adjusted", and it can be true even when
        /// newExpression is the unchanged input.
        /// </summary>
        private bool AdjustExternalExpression(Expression expression, ExternalWorkbook externalWorkbook, FormulaEngine parser, out Expression newExpression, ref AdjustExpressionData curAdjustExpr)
        {
            switch (expression._exprType)
            {
                case ExpressionTypes.SourceOperator:
                    {
                        var binaryExpression = (BinaryOperatorExpression)expression;
                        // Two left-hand forms are accepted. The first is an external workbook
                        // reference equal to externalWorkbook, which proceeds to rebinding. The
                        // second is an external sheet reference whose workbook is
                        // externalWorkbook, which is reported as adjusted without change. Anything
                        // else leaves the expression alone.
                        if (binaryExpression._leftExpr._exprType == ExpressionTypes.ReferenceSource)
                        {
                            if (binaryExpression._leftExpr is not ExternalWorkbookReferenceExpression externalWorkbookExpression)
                            {
                                if (binaryExpression._leftExpr is not ExternalReferenceSourceExpression externalReferenceSourceExpression) break;
                                var referenceSource = externalReferenceSourceExpression.ConstantValue;
                                if (referenceSource is ExternalWorksheet externalWorksheet && externalWorksheet._externalWorkbook == externalWorkbook)
                                {
                                    newExpression = expression;
                                    return true;
                                }

                                break;
                            }
                            else
                            {
                                if (!ReferenceEquals(externalWorkbookExpression.ConstantValue, externalWorkbook))
                                {
                                    break;
                                }
                            }
                            // Without an associated workbook there is no table to bind to, so the
                            // expression stays unchanged and false is returned.
                            var workbook = externalWorkbook._associatedWorkbook;
                            if (workbook == null)
                            {
                                break;
                            }

                            if (binaryExpression._rightExpr._exprType != ExpressionTypes.StructuredReference) break;
                            var structuredReferenceExpression = binaryExpression._rightExpr as ExternalStructuredReferenceExpression;
                            if (structuredReferenceExpression == null)
                            {
                                break;
                            }

                            var externalTable = structuredReferenceExpression.StructuredObject as Spreadsheet.CalcEngine.ExternalTable;
                            if (externalTable == null)
                            {
                                break;
                            }

                            // The table is looked up by the external table's name. If the
                            // associated workbook has no table of that name, nothing changes.
                            var table = workbook.GetTable(externalTable.Name);
                            if (table == null)
                            {
                                break;
                            }

                            // Column names resolve to ids on the found table, and an empty or null
                            // name becomes -1. For example, Column1 "Price" with Column2 empty
                            // yields the table's id for Price and -1.
                            var columnId1 = string.IsNullOrEmpty(externalTable.Column1) ? -1 : ((IStructuredObject)table).GetColumnId(externalTable.Column1);
                            var columnId2 = string.IsNullOrEmpty(externalTable.Column2) ? -1 : ((IStructuredObject)table).GetColumnId(externalTable.Column2);
                            // The new expression keeps the original left-hand qualifier and binds
                            // to the found table through the external workbook's owner workbook.
                            newExpression = new SourceOperatorExpression(binaryExpression._leftExpr, new ExternalStructuredReferenceExpression(externalWorkbook._ownerWorkbook, table, structuredReferenceExpression.ItemSpecifiers, columnId1, columnId2));
                            return true;
                        }

                        break;
                    }
                // A defined name already changed in this pass, or data flagged to add to the
                // untouched calc node, reports adjusted with the same instance. The name's own
                // expression is not walked here.
                case ExpressionTypes.DefinedNameOrVariable:
                    var definedName = (DefinedName)((DefinedNameExpression)expression).GetDefinedName();
                    if (definedName.IsChangedWhenAdjusting || curAdjustExpr.NeedAddToUntouchCalNode)
                    {
                        newExpression = expression;
                        return true;
                    }
                    break;
                default:
                    {
                        // Copy-on-write: only children flagged External are visited, and the node
                        // is cloned once, on the first child that comes back as a different
                        // instance.
                        newExpression = expression;
                        bool newExpressionIsNull = true;
                        bool adjusted = false;
                        for (int exprIndex = 0, exprCount = expression.ExpressionCount; exprIndex < exprCount; exprIndex++)
                        {
                            var childExpression = expression.GetExpression(exprIndex);
                            if ((childExpression._exprFlags & ExpressionFlags.External) != 0)
                            {
                                adjusted |= AdjustExternalExpression(childExpression, externalWorkbook, parser, out var newChildExpression, ref curAdjustExpr);
                                if (!ReferenceEquals(newChildExpression, childExpression))
                                {
                                    if (newExpressionIsNull)
                                    {
                                        // Later changed children are written into the same clone,
                                        // so at most one clone is made per node.
                                        newExpression = expression.Clone(parser);
                                        newExpressionIsNull = false;
                                    }

                                    newExpression.SetExpression(exprIndex, newChildExpression);
                                }
                            }
                        }

                        if (!ReferenceEquals(newExpression, expression))
                        {
                            return true;
                        }

                        return adjusted;
                    }
            }

            newExpression = expression;
            return false;
        }

        /// <summary>
        /// Retargets references from structuredObject, the old object, to the IStructuredObject
        /// passed as arg. It follows the same record-then-replace sequence as the other predicates
        /// and returns the walker's flag when no new instance was produced.
        /// </summary>
        private bool AdjustWorksheetExpressionRange(ExpressionRange[] exprRanges, int index, IStructuredObject structuredObject, AdjustExpressionDataWrapper curAdjustExpr, object arg)
        {
            ref var exprRange = ref exprRanges[index];
            var expression = exprRange.Expression;
            var container = exprRange.Container;
            bool adjusted = AdjustWorksheetExpression(expression, structuredObject, (IStructuredObject)arg, container.GetWorkbook().FormulaEngine, out var newExpression);
            if (!ReferenceEquals(expression, newExpression))
            {
                if (curAdjustExpr != null && curAdjustExpr.AdjustData.IsTrackingDependentCells)
                {
                    curAdjustExpr.AddDependentExpressionRange(ref exprRange);
                }

                exprRange.ReplaceExpression(this, Intern(newExpression));

                return true;
            }

            return adjusted;
        }

        /// <summary>
        /// The worksheet and workbook come from the old object's reference source and are null if
        /// that source is not a Worksheet. The walk returns true when something matched, and
        /// newExpression carries the rebuilt tree.
        /// </summary>
        private bool AdjustWorksheetExpression(Expression expression, IStructuredObject oldStructuredObject, IStructuredObject newStructuredObject, FormulaEngine parser, out Expression newExpression)
        {
            var worksheet = oldStructuredObject.ReferenceSource as Worksheet;
            var workbook = worksheet?._workbook;
            switch (expression._exprType)
            {
                case ExpressionTypes.SourceOperator:
                    var sourceExpression = (SourceOperatorExpression)expression;
                    var leftExpression = sourceExpression._leftExpr;
                    if (leftExpression._exprType == ExpressionTypes.ReferenceSource)
                    {
                        // Only a qualifier applied to a structured reference is rewritten; any
                        // other source-operator form returns unchanged with false.
                        if (sourceExpression._rightExpr is StructuredReferenceExpression)
                        {
                            var found = false;
                            if (leftExpression is WorkbookReferenceExpression workbookExpression)
                            {
                                // For a workbook qualifier naming this workbook, the qualifier is
                                // re-resolved from the workbook name and combined with the
                                // rewritten right side. If resolution yields null, the method
                                // falls through and returns the original expression with false.
                                if (ReferenceEquals(workbookExpression.ConstantValue, workbook))
                                {
                                    found = AdjustWorksheetExpression(sourceExpression._rightExpr, oldStructuredObject, newStructuredObject, parser, out var rightExpr);
                                    if (found)
                                    {
                                        var refSource = parser.ResolveReferenceSource(null, workbook.Name, null);
                                        if (refSource != null)
                                        {
                                            newExpression = new SourceOperatorExpression(refSource.GetReferenceExpression(parser), rightExpr);
                                            return true;
                                        }
                                    }
                                }
                            }
                            else if (leftExpression is ReferenceSourceExpression referenceSourceExpression)
                            {
                                // For a sheet qualifier naming this worksheet, the same rebuild
                                // happens with both the workbook and sheet names.
                                if (ReferenceEquals(referenceSourceExpression.ConstantValue, worksheet))
                                {
                                    found = AdjustWorksheetExpression(sourceExpression._rightExpr, oldStructuredObject, newStructuredObject, parser, out var rightExpr);
                                    if (found)
                                    {
                                        var refSource = parser.ResolveReferenceSource(null, workbook.Name, worksheet.Name);
                                        if (refSource != null)
                                        {
                                            newExpression = new SourceOperatorExpression(refSource.GetReferenceExpression(parser), rightExpr);
                                            return true;
                                        }
                                    }
                                }
                            }
                            else if (leftExpression is ExternalWorkbookReferenceExpression)
                            {
                                var found1 = AdjustWorksheetExpression(sourceExpression._rightExpr, oldStructuredObject, newStructuredObject, parser, out var rightExpr);
                                if (found1)
                                {
                                    // If the right side was external but its replacement is not,
                                    // the external-workbook qualifier is dropped and the bare
                                    // reference is returned. Otherwise the node is cloned and slot
                                    // 1, the right side, is replaced.
                                    if (((sourceExpression._rightExpr._exprFlags & ExpressionFlags.External) != 0) && ((rightExpr._exprFlags & ExpressionFlags.External) == 0))
                                    {
                                        newExpression = rightExpr;
                                    }
                                    else
                                    {
                                        newExpression = expression.Clone(parser);
                                        ((SourceOperatorExpression)newExpression).SetExpression(1, rightExpr);
                                    }

                                    return true;
                                }
                            }
                        }
                    }

                    break;

                case ExpressionTypes.StructuredReference:
                    var expr = (StructuredReferenceExpression)expression;
                    // Matching is by reference to the old object. ReplaceObject produces the same
                    // reference pointed at the new object.
                    if (expr.StructuredObject != oldStructuredObject)
                    {
                        break;
                    }

                    newExpression = expr.ReplaceObject(newStructuredObject, parser);
                    return true;

                case ExpressionTypes.Delegate:
                    var delegateExpression = (DelegateExpression)expression;
                    var originalExpression = delegateExpression.Expression;
                    var found2 = AdjustWorksheetExpression(originalExpression, oldStructuredObject, newStructuredObject, parser, out var newDelegateRightExpression);
                    if (found2)
                    {
                        // A new delegate wraps the rewritten inner expression, and the default
                        // branch then walks its children. The out value can therefore differ from
                        // the input even when the return value is false, and callers detect that
                        // change by identity.
                        expression = new DelegateExpression(newDelegateRightExpression, delegateExpression._arguments);
                    }

                    goto default;

                case ExpressionTypes.DefinedNameOrVariable:
                    {
                        // A name already rewritten in this pass is reported adjusted, so shared
                        // names are not rewritten twice.
                        var definedName = (DefinedName)((DefinedNameExpression)expression).GetDefinedName();
                        if (definedName.IsChangedWhenAdjusting)
                        {
                            newExpression = expression;
                            return true;
                        }

                        // The name's own formula is rewritten in place. _refersTo is cleared and
                        // the changed flag is set, but the referring expression is returned
                        // unchanged with false.
                        var adjusted = AdjustWorksheetExpression(definedName._expression, oldStructuredObject, newStructuredObject, parser, out var exprExpression);
                        if (adjusted)
                        {
                            definedName._expression = exprExpression;
                            definedName._refersTo = null;
                            definedName._changedWhenAdjusting = true;
                        }

                        break;
                    }

                default:
                    {
                        newExpression = expression;
                        var newExpressionIsNull = true;
                        var adjusted = false;
                        for (int exprIndex = 0, exprCount = expression.ExpressionCount; exprIndex < exprCount; exprIndex++)
                        {
                            var childExpression = expression.GetExpression(exprIndex);
                            // The ContainerStructured flag prunes the walk to children that
                            // contain structured references.
                            if ((childExpression._exprFlags & ExpressionFlags.ContainerStructured) != 0)
                            {
                                adjusted |= AdjustWorksheetExpression(childExpression, oldStructuredObject, newStructuredObject, parser, out var newChildExpression);
                                if (!ReferenceEquals(newChildExpression, childExpression))
                                {
                                    if (newExpressionIsNull)
                                    {
                                        newExpression = expression.Clone(parser);
                                        newExpressionIsNull = false;
                                    }

                                    newExpression.SetExpression(exprIndex, newChildExpression);
                                }
                            }
                        }

                        if (!ReferenceEquals(newExpression, expression))
                        {
                            return true;
                        }

                        return adjusted;
                    }
            }

            newExpression = expression;
            return false;
        }

        /// <summary>
        /// Returns the same instance when no reference to structuredObject is found, and a rebuilt
        /// tree otherwise. It relies on the evaluation context entered by
        /// ReplaceStructuredExpressionRange.
        /// </summary>
        private Expression ConvertStructuredReferences(Expression expression, IStructuredObject structuredObject, FormulaEngine parser)
        {
            switch (expression._exprType)
            {
                case ExpressionTypes.SourceOperator:
                    var binaryExpression = (BinaryOperatorExpression)expression;
                    // A qualified reference to this object is replaced as a whole, including its
                    // qualifier, by the converted range. A qualified reference to another object
                    // stays as is. A non-structured right side goes to the child walk.
                    if (binaryExpression.RightExpression._exprType == ExpressionTypes.StructuredReference)
                    {
                        var structuredReferenceExpr = (StructuredReferenceExpression)binaryExpression.RightExpression;
                        if (ReferenceEquals(structuredReferenceExpr.StructuredObject, structuredObject))
                        {
                            return structuredReferenceExpr.ConvertToRangeExpression(_evaluationContext, parser, false);
                        }

                        break;
                    }

                    goto default;

                case ExpressionTypes.Delegate:
                    var delegateExpression = (DelegateExpression)expression;
                    var originalExpression = delegateExpression.Expression;
                    var newExpression = ConvertStructuredReferences(originalExpression, structuredObject, parser);
                    if (!ReferenceEquals(newExpression, originalExpression))
                    {
                        // The delegate is rebuilt around the converted inner expression before its
                        // children are walked in the default branch.
                        expression = new DelegateExpression(newExpression, delegateExpression._arguments);
                    }

                    goto default;

                case ExpressionTypes.StructuredReference:
                    var expr = (StructuredReferenceExpression)expression;
                    if (expr.StructuredObject == structuredObject)
                    {
                        return expr.ConvertToRangeExpression(_evaluationContext, parser, false);
                    }

                    break;

                default:
                    var newSubExpression = expression;
                    bool newSubExpressionIsNull = true;
                    for (int exprIndex = 0, exprCount = expression.ExpressionCount; exprIndex < exprCount; exprIndex++)
                    {
                        var childExpression = expression.GetExpression(exprIndex);
                        // Only children carrying ContainerStructured are converted, and one clone
                        // is made on the first change.
                        if ((childExpression._exprFlags & ExpressionFlags.ContainerStructured) != 0)
                        {
                            var newChildExpression = ConvertStructuredReferences(childExpression, structuredObject, parser);
                            if (!ReferenceEquals(newChildExpression, childExpression))
                            {
                                if (newSubExpressionIsNull)
                                {
                                    newSubExpression = expression.Clone(parser);
                                    newSubExpressionIsNull = false;
                                }

                                newSubExpression.SetExpression(exprIndex, newChildExpression);
                            }
                        }
                    }

                    if (!ReferenceEquals(newSubExpression, expression))
                    {
                        return newSubExpression;
                    }

                    break;
            }

            return expression;
        }

        /// <summary>
        /// Conflicting references become errors unless the adjust data is copying to another
        /// workbook set. curAdjustExpr is dereferenced directly here, so this predicate expects a
        /// wrapper.
        /// </summary>
        private bool AdjustTableExpressionRange(ExpressionRange[] exprRanges, int index, IStructuredObject structuredObject, AdjustExpressionDataWrapper curAdjustExpr, object arg)
        {
            ref var exprRange = ref exprRanges[index];
            var expression = exprRange.Expression;
            var container = exprRange.Container;
            bool adjusted = false;
            var newExpression = AdjustTableExpression(expression, structuredObject, container.GetWorkbook().FormulaEngine, !curAdjustExpr.AdjustData.IsCopyingToOtherWorkbookSet, ref adjusted);
            if (!ReferenceEquals(expression, newExpression))
            {
                if (curAdjustExpr.AdjustData.IsTrackingDependentCells)
                {
                    curAdjustExpr.AddDependentExpressionRange(ref exprRange);
                }

                exprRange.ReplaceExpression(this, Intern(newExpression));

                return true;
            }

            return adjusted;
        }

        /// <summary>
        /// Returns the rewritten expression, or the same instance when nothing changed. adjusted is
        /// set to true when a defined name was already rewritten earlier in the pass.
        /// </summary>
        private Expression AdjustTableExpression(Expression expression, IStructuredObject structuredObject, FormulaEngine parser, bool deleteWhenConflict, ref bool adjusted)
        {
            switch (expression._exprType)
            {
                case ExpressionTypes.StructuredReference:
                    var expr = (StructuredReferenceExpression)expression;
                    if (expr.StructuredObject == structuredObject)
                    {
                        // While the table is processing a MoveRange and has an illusion table,
                        // references move to the illusion table with the same item specifiers and
                        // column ids. External references keep their external workbook.
                        if (structuredObject is Table table && table._processingAction == StructuredObjectAction.MoveRange && table._illusionTable != null)
                        {
                            if (expression is ExternalStructuredReferenceExpression externalStructuredReference)
                            {
                                return new ExternalStructuredReferenceExpression(externalStructuredReference._externalWorkbook, table._illusionTable, expr.ItemSpecifiers, expr.ColumnId, expr.ColumnId2);
                            }
                            else
                            {
                                return new StructuredReferenceExpression((IStructuredObject)table._illusionTable, expr.ItemSpecifiers, expr.ColumnId, expr.ColumnId2);
                            }
                        }

                        // Otherwise, when conflicts delete, a reference to this table becomes a
                        // reference error. If deleteWhenConflict is false, it is left unchanged.
                        if (deleteWhenConflict) return ErrorExpression.Get(CalcError.Reference);
                    }

                    break;

                case ExpressionTypes.DefinedNameOrVariable:
                    DefinedName definedName;
                    // With the DefinedName flag set, the expression is cast to the
                    // ExternalVariable-typed form; otherwise it is cast to the DefinedName-typed
                    // form. Both expose _definedName.
                    if ((expression._exprFlags & ExpressionFlags.DefinedName) != 0)
                    {
                        definedName = ((DefinedNameExpression<ExternalVariable>)expression)._definedName;
                    }
                    else
                    {
                        definedName = ((DefinedNameExpression<DefinedName>)expression)._definedName;
                    }

                    {
                        // A name already rewritten in this pass only sets adjusted and is not
                        // walked again.
                        if (definedName._changedWhenAdjusting)
                        {
                            adjusted = true;
                            break;
                        }

                        var newExpression = AdjustTableExpression(definedName._expression, structuredObject, parser, deleteWhenConflict, ref adjusted);
                        if (ReferenceEquals(newExpression, definedName._expression))
                        {
                            break;
                        }

                        // The name's formula is replaced in place. Its cached _refersTo is cleared
                        // and it is flagged changed, while the referring expression itself is
                        // returned unchanged.
                        definedName._expression = newExpression;
                        definedName._refersTo = null;
                        definedName._changedWhenAdjusting = true;
                    }

                    break;

                case ExpressionTypes.Delegate:
                    var delegateExpression = (DelegateExpression)expression;
                    var originalExpression = delegateExpression.Expression;
                    var newSubExpression = AdjustTableExpression(originalExpression, structuredObject, parser, deleteWhenConflict, ref adjusted);
                    if (!ReferenceEquals(newSubExpression, originalExpression))
                    {
                        // The delegate is rebuilt around the new inner expression, and its
                        // children are then walked through the default branch.
                        expression = new DelegateExpression(newSubExpression, delegateExpression._arguments);
                    }

                    goto default;

                default:
                    var newExpression1 = expression;
                    bool newExpressionIsNull1 = true;
                    for (int exprIndex = 0, exprCount = expression.ExpressionCount; exprIndex < exprCount; exprIndex++)
                    {
                        var childExpression = expression.GetExpression(exprIndex);
                        // Child walk with copy-on-write, pruned to children flagged
                        // ContainerStructured.
                        if ((childExpression._exprFlags & ExpressionFlags.ContainerStructured) != 0)
                        {
                            var newChildExpression = AdjustTableExpression(childExpression, structuredObject, parser, deleteWhenConflict, ref adjusted);
                            if (!ReferenceEquals(newChildExpression, childExpression))
                            {
                                if (newExpressionIsNull1)
                                {
                                    newExpression1 = expression.Clone(parser);
                                    newExpressionIsNull1 = false;
                                }

                                newExpression1.SetExpression(exprIndex, newChildExpression);
                            }
                        }
                    }

                    if (!ReferenceEquals(newExpression1, expression))
                    {
                        return newExpression1;
                    }

                    break;
            }

            return expression;
        }
        #endregion

        #region RemoveExpression
        /// <summary>
        /// Remove expression.
        /// </summary>
        /// <param name="expression">The specified expression.</param>
        /// <overloads>
        /// Remove(GrapeCity.CalcEngine.Expression)
        /// Remove(GrapeCity.CalcEngine.Expression, Int32)
        /// </overloads>
        internal void Remove(GrapeCity.CalcEngine.Expression expression)
        {
            // Reference-counted release. A node's children are released only when its own count
            // reaches zero, and the node is then removed from the intern pool after them.
            switch (expression._exprType)
            {
                // These reference kinds return immediately without changing any count.
                case ExpressionTypes.Absolute:
                case ExpressionTypes.Relative:
                case ExpressionTypes.NotAbsoluteOrRelative:
                    return;

                case ExpressionTypes.ReferenceSource:
                    // A reference source still referenced elsewhere is left alone. At zero, any
                    // external workbook it names is released, and the source is removed from the
                    // pool without visiting sub-expressions.
                    if (expression.DecreaseRefCount() > 0)
                    {
                        return;
                    }

                    // If the expression is referring to an external workbook, decrement the reference count.
                    if ((expression._exprFlags & ExpressionFlags.External) != 0)
                    {
                        // An external source is either an ExternalWorksheet, whose workbook is
                        // used, or an ExternalWorkbook itself. When the workbook's own count drops
                        // to the point its DecreaseRefCount returns true, the owner workbook
                        // removes it.
                        var referenceSource = ((ConstantExpression<IReferenceSource>)expression).ConstantValue;
                        ExternalWorkbook externalWorkbook;
                        if (referenceSource is ExternalWorksheet externalWorksheet)
                        {
                            externalWorkbook = externalWorksheet._externalWorkbook;
                        }
                        else
                        {
                            externalWorkbook = referenceSource as ExternalWorkbook;
                        }

                        if (externalWorkbook.DecreaseRefCount())
                        {
                            externalWorkbook._ownerWorkbook.RemoveExternalWorkbook(externalWorkbook);
                        }
                    }

                    internPool.Remove(expression);

                    // Don't process sub expressions

                    return;

                case ExpressionTypes.Integer:
                case ExpressionTypes.FormulaTableReference:
                case ExpressionTypes.Local:
                    // These leaf kinds leave the pool at zero count, without any child walk.
                    if (expression.DecreaseRefCount() > 0)
                    {
                        return;
                    }

                    // Don't process sub expressions
                    internPool.Remove(expression);
                    return;

                case ExpressionTypes.ArrayOrArrayElementReference:
                case ExpressionTypes.UnionReference:
                    var arrayExpression = (ArrayFormulaExpression)expression;
                    // An array or union expression that is not accessible returns without
                    // decrementing. An accessible one at zero count is deleted, and its children
                    // are then released.
                    if (arrayExpression.IsAccessible())
                    {
                        if (expression.DecreaseRefCount() > 0)
                        {
                            return;
                        }

                        arrayExpression.Delete();
                    }
                    else
                    {
                        return;
                    }

                    break;

                default:
                    if (expression.DecreaseRefCount() > 0)
                    {
                        return;
                    }

                    break;
            }

            // Each child gets a single decrement through this overload. The do-while runs only
            // when there is at least one child.
            var childCount = expression.ExpressionCount;
            if (childCount != 0)
            {
                var exprIndex = 0;
                do
                {
                    Remove(expression.GetExpression(exprIndex));
                    exprIndex++;
                } while (exprIndex != childCount);
            }

            internPool.Remove(expression);
        }

        /// <summary>
        /// Remove expression.
        /// </summary>
        /// <param name="expression">The specified expression.</param>
        /// <param name="refCount">The reference count of the expression's owner.</param>
        internal void Remove(GrapeCity.CalcEngine.Expression expression, int refCount)
        {
            // Decrements the node by refCount in one step, while children are released one count
            // at a time through the single-argument overload.
            switch (expression._exprType)
            {
                case ExpressionTypes.Absolute:
                case ExpressionTypes.Relative:
                case ExpressionTypes.NotAbsoluteOrRelative:
                    return;

                case ExpressionTypes.Integer:
                    var intValue = ((IntegerExpression)expression).ConstantValue;
                    // Integer constants from 0 through 10 are never released. For example,
                    // ConstantValue 5 returns here, while 11 or -1 take the default decrement.
                    if (intValue >= 0 && intValue <= 10)
                    {
                        return;
                    }

                    goto default;

                case ExpressionTypes.ArrayOrArrayElementReference:
                case ExpressionTypes.UnionReference:
                    ((ArrayFormulaExpression)expression).Delete();
                    break;

                default:
                    if (expression.DecreaseRefCount(refCount) > 0)
                    {
                        return;
                    }

                    break;
            }

            var childCount = expression.ExpressionCount;
            // Children are released only after the node's own count reached zero or the node was
            // deleted, and the node then leaves the intern pool.
            for (var i = 0; i < childCount; i++)
            {
                Remove(expression.GetExpression(i));
            }

            internPool.Remove(expression);
        }
        #endregion
    }
}

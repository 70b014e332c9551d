/*
 * Recalculates formula ranges, records the cells and sources each formula depends on, and rewrites
 * stored expressions when sheets change. Expression ranges live in the shared `_expressionRanges`
 * array and are chained through `_nextIndex`. Index 0 ends a chain, and each calc node keeps head
 * and tail indices into that array. ProcessUntouchedExpressionRanges walks the untouched chain,
 * calculates each row's formula, and re-links each range into a processed, circular, full-stack,
 * spilled-array, volatile or external-variable chain. The AddDependencies overloads register a
 * formula's precedents in sheet dependency trees or on external variables and tables. The
 * remaining methods dirty volatile chains before a processing run, build union expressions,
 * dispatch row, column, table and source adjustments, and clear or replace array formulas across
 * their columns.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.UI;
using System;
using System.ComponentModel;
using System.Threading;

namespace GrapeCity.Spreadsheet
{
    public sealed partial class CalculationEngine
    {
        #region internal methods

        /// <summary>
        /// Returns false without doing anything when a run is already in progress, when the
        /// untouched chain is empty, or when calculation is suspended and forceCalculation is
        /// false. Otherwise it drains the untouched chain in passes and returns true. Each pass
        /// takes the engine lock unless UI blocking is enabled. A pass calculates every range that
        /// needs it and moves the range to the chain that matches its outcome. Ranges whose
        /// calculation failed are retried from the full-stack chain before the pass ends.
        /// </summary>
        internal bool ProcessUntouchedExpressionRanges(bool allowSpilling = true, bool notifyUI = true, bool forceCalculation = true)
        {
            // Masks tested against expression flags below; the names give their role in this
            // method.
            const ExpressionFlags calculationRequiredFlags = (ExpressionFlags)0x507018;
            const ExpressionFlags registerCalculationFlag = (ExpressionFlags)0x2;
            const ExpressionFlags volatileFlags = (ExpressionFlags)0x802;
            const ExpressionFlags loopingVerticallyFlag = (ExpressionFlags)0x4000000;
            // Byte codes returned by FormulaData.Calculate and matched in the switch after each
            // call.
            const byte calculationCircular = 1;
            const byte calculationFailed = 2;
            const byte calculationSucceeded = 3;

            // The node's head and tail are read again throughout, so ranges appended to it during
            // calculation are still visited.
            UntouchedCalcNode untouchedCalcNode = _untouchedCalcNode;
            // _isProcessingUntouched is set for the whole pass, so a nested call made during
            // calculation stops here.
            if (_isProcessingUntouched || untouchedCalcNode.HeadExpressionRangeIndex == 0 || (!forceCalculation && SuspendCalculation))
            {
                return false;
            }
            // Counts outer passes; at most 100 run even if the untouched chain keeps refilling.
            int reCalculateFinishedStack = 0;
            SpreadEvaluationContext context = _evaluationContext;
            // Caching is captured once for the whole call and released only after the final pass.
            bool useCaching = context.CacheOptions != 0;
            if (useCaching)
            {
                context.CaptureCaching();
            }
            // The monitor on this engine is held for each pass and released before the next pass
            // starts.
            bool locking = (_calcFeatures & _CalcFeatures.UIBlocking) == 0;
            WorkbookSet workbookSet;
            bool hadCircularRanges;
            do
            {
                if (locking)
                {
                    Monitor.Enter(this);
                }
                _isProcessingUntouched = true;
                _isCalculatingUntouchedCalcNode = true;
                // Cached locally, then reloaded after every call that can grow or replace the
                // shared array.
                ExpressionRange[] expressionRanges = _expressionRanges;
                bool spilledDynamicArraySupported = context._enableSpilledArray;
                workbookSet = _workbookSet;
                bool tracksCalculatedCell = workbookSet.IsTrackingCellValueChanges();
                bool isCalculationOnDemandDisabled = IsCalculationOnDemandDisabled();
                // Remembered so the UI is told about circular references only when their presence
                // changes.
                hadCircularRanges = _circularCalcNode.HeadExpressionRangeIndex != 0;
                CalcNode fullStackCalcNode = _fullStackCalcNode;
                bool hadCalculationError = false;
                int exprRangeIndex = untouchedCalcNode.HeadExpressionRangeIndex;
                while (true)
                {
                    // Index 0 means the untouched chain is exhausted for now: retry failed ranges,
                    // or wrap up the pass.
                    if (exprRangeIndex == 0)
                    {
                        // Failed ranges exist, so they are spliced onto the untouched chain and
                        // walked again. From now on, hadCalculationError makes later failures
                        // compute the full stack in place instead of queuing again.
                        if (fullStackCalcNode.HeadExpressionRangeIndex != 0)
                        {
                            hadCalculationError = true;
                            // The old tail is saved before appending so the walk resumes at the
                            // first appended range. Example: tail 7, then ranges 12..15 appended,
                            // so the walk resumes at expressionRanges[7]._nextIndex, which is 12.
                            // If the chain was empty (tail 0), the walk starts at the head.
                            exprRangeIndex = untouchedCalcNode.TailExpressionRangeIndex;
                            ((CalcNode)untouchedCalcNode).AppendExpressionRange(fullStackCalcNode.HeadExpressionRangeIndex, fullStackCalcNode.TailExpressionRangeIndex);
                            exprRangeIndex = exprRangeIndex == 0 ? untouchedCalcNode.HeadExpressionRangeIndex : expressionRanges[exprRangeIndex]._nextIndex;
                            bool mustRecalculateFromFirst = false;
                            context.CalculateFullStack(ref mustRecalculateFromFirst);
                            expressionRanges = _expressionRanges;
                            // After a full-stack calculation, the circular flag is cleared when no
                            // context is open and is set only while circular detection is active.
                            if (mustRecalculateFromFirst)
                            {
                                if (context._contextStackCount == 0)
                                {
                                    context._circularDetected = false;
                                }
                                else if (context._detectingCircularReferences)
                                {
                                    context._circularDetected = true;
                                }
                            }
                        }
                        else
                        {
                            // Nothing is left to calculate, so spilled-array ranges are folded
                            // into the processed chain and pending dependency and
                            // external-variable notifications are sent.
                            if (_spilledArrayCalcNode.HeadExpressionRangeIndex != 0)
                            {
                                _processedCalcNode.AppendUntouchedCalcNode(_spilledArrayCalcNode);
                            }
                            NotifyDependencyTreeCore(notifyUI, false);
                            DispatchDirtyingExternalVariables();
                            context._circularDetected = false;

                            // Ranges still linked in the untouched chain (those that needed no
                            // calculation and were not volatile) move in bulk to the processed
                            // chain here.
                            _processedCalcNode.AppendUntouchedCalcNode(untouchedCalcNode);
                            // Ranges parked in the waiting chain get a new walk. Without them the
                            // pass ends.
                            if (_untouchedWaitingCalcNode.HeadExpressionRangeIndex == 0) { break; }
                            MoveWaitingRangesToUntouchedCalcNode();
                            exprRangeIndex = untouchedCalcNode.HeadExpressionRangeIndex;
                            if (exprRangeIndex == 0) { break; }
                        }
                        continue;
                    }

                    // Read before the range can be re-linked, because moving it rewrites its
                    // _nextIndex.
                    int nextExprRangeIndex = expressionRanges[exprRangeIndex]._nextIndex;
                    ExpressionFlags flags = expressionRanges[exprRangeIndex].Expression._exprFlags;
                    // Ranges that need no calculation skip to the volatile check at the bottom of
                    // the loop.
                    if (isCalculationOnDemandDisabled || (flags & calculationRequiredFlags) != 0)
                    {
                        // External-variable ranges are only queued here, not calculated. Those
                        // with the register flag go into the node's first part.
                        if (expressionRanges[exprRangeIndex].Container.Type == ExpressionRangeType.ExternalVariable)
                        {
                            if ((flags & registerCalculationFlag) != 0)
                            {
                                _externalVariableCalcNode.AppendExpressionRangeInFirstPart(expressionRanges, exprRangeIndex);
                            }
                            else
                            {
                                _externalVariableCalcNode.AppendExpressionRange(expressionRanges, exprRangeIndex);
                            }
                            exprRangeIndex = nextExprRangeIndex;
                            continue;
                        }

                        // Finds the heap slot for the start row from the data entry covering it.
                        // Example: an entry with RowIndex 10 and ArrayIndex 40 maps start row 13
                        // to slot 43. The row loop then advances the row and the slot together.
                        ColumnData columnData = expressionRanges[exprRangeIndex].Container.ColumnData;
                        int range_startRow = expressionRanges[exprRangeIndex]._startRow;
                        ColumnData.DataEntry dataEntry = columnData._dataBlock.Values[columnData.GetDataEntryRawIndex(range_startRow)];
                        int arrayStartIndex = dataEntry.ArrayIndex + range_startRow - dataEntry.RowIndex;
                        FormulaData[] formulaDatas = columnData._formulaDataHeap.Values;
                        // Set when any row is found mid-calculation or circular, or when Calculate
                        // reports circular without a spill. The whole range then goes to the
                        // circular chain.
                        bool lastCalculated = false;
                        WorksheetBase worksheet = columnData._worksheet;
                        int columnIndex = columnData.ColumnIndex;
                        int range_endRow = expressionRanges[exprRangeIndex]._endRow;
                        Expression rangeExpression = expressionRanges[exprRangeIndex].Expression;
                        // A single-row range is treated as looping only when spilled arrays are
                        // enabled and the expression prefers caching. The chosen value is used
                        // both when entering and when exiting the context.
                        bool isExpressionLoopingVertically = (rangeExpression._exprFlags & loopingVerticallyFlag) != 0;
                        if (isExpressionLoopingVertically)
                        {
                            isExpressionLoopingVertically = !(range_startRow == range_endRow);
                            if (!isExpressionLoopingVertically && spilledDynamicArraySupported)
                            {
                                isExpressionLoopingVertically = rangeExpression.IsPreferredCaching(context);
                            }
                        }
                        // Set while the rows are calculated. If the flag is gone afterwards,
                        // something cleared it during calculation, and the range is re-queued
                        // instead of being filed.
                        ref ExpressionRangeState state = ref expressionRanges[exprRangeIndex].State;
                        state |= ExpressionRangeState.PreventMovingToUntouched;
                        // One context per range. Each row then gets its own contextless entry
                        // before Calculate.
                        context.EnterContext(worksheet, range_startRow, columnIndex, isExpressionLoopingVertically);
                        bool movedToFullStack = false;
                        for (;
                            range_startRow <= range_endRow;
                            ++range_startRow, ++arrayStartIndex)
                        {
                            // Rows only marked Calculated are skipped. Rows already calculating or
                            // circular mark the range for the circular chain. Rows with a
                            // full-stack error are skipped. Any other combination is calculated.
                            switch (formulaDatas[arrayStartIndex]._flags
                                & (FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.CircularReference | FormulaData.FormulaDataFlags.FullStackError))
                            {
                                case FormulaData.FormulaDataFlags.Calculated:
                                    continue;
                                case FormulaData.FormulaDataFlags.Calculating:
                                case FormulaData.FormulaDataFlags.CircularReference:
                                case FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.CircularReference:
                                    lastCalculated = true;
                                    continue;
                                case FormulaData.FormulaDataFlags.FullStackError:
                                    continue;
                            }

                            context.EnterContextless(worksheet, range_startRow, columnIndex);
                            byte calculationResult = formulaDatas[arrayStartIndex].Calculate(this, context, columnData, range_startRow, false, allowSpilling, true);
                            // Calculating can add expression ranges, which may replace the shared
                            // array.
                            expressionRanges = _expressionRanges;
                            switch (calculationResult)
                            {
                                case calculationSucceeded:
                                    // The slot and heap are looked up again because calculating,
                                    // and spilling in particular, can restructure the column's
                                    // storage. The tracked block spans the spill. Example: row 5,
                                    // column 2, spill of 3×2 gives rows 5..7 and columns 2..3.
                                    arrayStartIndex = columnData.GetArrayIndex(range_startRow);
                                    formulaDatas = columnData._formulaDataHeap.Values;
                                    if (tracksCalculatedCell)
                                    {
                                        int columnIndex2 = columnData.ColumnIndex;
                                        formulaDatas[arrayStartIndex].GetSpilledDynamicArraySize(out int spilledRowsCount, out int spilledColumnsCount);
                                        workbookSet.TrackCalculatedCell((Worksheet)worksheet, range_startRow, columnIndex2, range_startRow + spilledRowsCount - 1, columnIndex2 + spilledColumnsCount - 1);
                                    }
                                    continue;
                                // A circular result that still spilled is tracked like a success.
                                // Otherwise it falls through to single-cell tracking below.
                                case calculationCircular:
                                    lastCalculated = true;
                                    if (allowSpilling && context.SpilledDynamicArray)
                                    {
                                        arrayStartIndex = columnData.GetArrayIndex(range_startRow);
                                        formulaDatas = columnData._formulaDataHeap.Values;
                                        if (tracksCalculatedCell)
                                        {
                                            int columnIndex3 = columnData.ColumnIndex;
                                            formulaDatas[arrayStartIndex].GetSpilledDynamicArraySize(out int spilledRowsCount, out int spilledColumnsCount);
                                            workbookSet.TrackCalculatedCell((Worksheet)worksheet, range_startRow, columnIndex3, range_startRow + spilledRowsCount - 1, columnIndex3 + spilledColumnsCount - 1);
                                        }
                                        continue;
                                    }
                                    break;
                                // The context is exited first. If an earlier failure already
                                // enabled full-stack mode and the context allows it, the stack is
                                // computed now, the context is re-entered, and the loop moves on
                                // to the next row.
                                case calculationFailed:
                                    context.ExitContext(true);
                                    if (hadCalculationError && context.IsFullStackCalculatable)
                                    {
                                        context.CalculateFullStack(ref lastCalculated);
                                        if (lastCalculated)
                                        {
                                            if (context._contextStackCount == 0)
                                            {
                                                context._circularDetected = false;
                                            }
                                            else if (context._detectingCircularReferences)
                                            {
                                                context._circularDetected = true;
                                            }
                                        }
                                        context.EnterContext(worksheet, range_startRow, columnIndex, true);
                                        continue;
                                    }

                                    // Otherwise the range is queued on the full-stack chain, its
                                    // remaining rows are left undone, and it is retried when the
                                    // untouched chain runs out.
                                    expressionRanges[exprRangeIndex].State &= ~ExpressionRangeState.PreventMovingToUntouched;
                                    fullStackCalcNode.AppendExpressionRange(expressionRanges, exprRangeIndex);
                                    movedToFullStack = true;
                                    break;
                            }

                            if (movedToFullStack)
                            {
                                break;
                            }

                            // Reached only for circular results without a spill, so just this one
                            // cell is tracked.
                            if (tracksCalculatedCell)
                            {
                                workbookSet.TrackCalculatedCell((Worksheet)worksheet, range_startRow, columnIndex);
                            }
                        }

                        // The context was already exited on failure, so this path must not exit it
                        // again.
                        if (movedToFullStack)
                        {
                            exprRangeIndex = nextExprRangeIndex;
                            continue;
                        }

                        // Captured before the context is exited.
                        bool hasSpilled = context.SpilledDynamicArray;
                        context.ExitContext(isExpressionLoopingVertically);
                        if (lastCalculated)
                        {
                            expressionRanges[exprRangeIndex].State &= ~ExpressionRangeState.PreventMovingToUntouched;
                            CircularCalcNode circularStack = _circularCalcNode;
                            circularStack.AppendExpressionRange(expressionRanges, exprRangeIndex);
                            exprRangeIndex = nextExprRangeIndex;
                            continue;
                        }

                        if (spilledDynamicArraySupported)
                        {
                            // After a spill, the scan runs through the rest of the untouched
                            // chain. Every cell range that is already calculated is pulled out
                            // into the volatile or spilled-array chain, so the walk will not
                            // calculate it again.
                            if (hasSpilled && nextExprRangeIndex != 0)
                            {
                                if (_pendingNotifyDependencyTree.IsAvailable())
                                {
                                    PushSpilledArrayDependency(exprRangeIndex);
                                }

                                bool hasCurrentRange = false;
                                int expressionRangeIndex = nextExprRangeIndex;
                                // Shape a: on the first pass of this loop, expressionRangeIndex
                                // equals nextExprRangeIndex; later passes use the saved successor
                                // of the range just moved.
                                do
                                {
                                    ref ExpressionRange nextRange = ref expressionRanges[expressionRangeIndex];
                                    if (nextRange.Container.Type == default(ExpressionRangeType) && nextRange.IsCalculated())
                                    {
                                        int nextNextIndex = nextRange._nextIndex;
                                        ExpressionFlags nextFlag = nextRange.Expression._exprFlags;
                                        if ((nextFlag & volatileFlags) != 0)
                                        {
                                            if ((nextFlag & registerCalculationFlag) == 0)
                                            {
                                                _volatileAsyncCalcNode.AppendExpressionRangeInFirstPart(expressionRanges, expressionRangeIndex);
                                            }
                                            else
                                            {
                                                _volatileAsyncCalcNode.AppendExpressionRange(expressionRanges, expressionRangeIndex);
                                            }
                                        }
                                        else
                                        {
                                            _spilledArrayCalcNode.AppendExpressionRange(expressionRanges, expressionRangeIndex);
                                        }

                                        // Keeps nextExprRangeIndex pointing at a range that is
                                        // still in the untouched chain.
                                        if (nextExprRangeIndex == expressionRangeIndex) { nextExprRangeIndex = nextNextIndex; }
                                        // The current range can show up in this scan only if
                                        // calculation moved it after its old successor. If it was
                                        // pulled out here, it needs no further handling.
                                        if (expressionRangeIndex == exprRangeIndex) { hasCurrentRange = true; }
                                        expressionRangeIndex = nextNextIndex;
                                    }
                                    else
                                    {
                                        expressionRangeIndex = nextRange._nextIndex;
                                    }
                                } while (expressionRangeIndex != 0);
                                if (hasCurrentRange)
                                {
                                    exprRangeIndex = nextExprRangeIndex;
                                    continue;
                                }
                            }
                            // The flag was cleared during calculation, so the range is moved to
                            // the end of the untouched chain for another calculation, unless it
                            // now sits in the waiting chain.
                            if ((expressionRanges[exprRangeIndex].State & ExpressionRangeState.PreventMovingToUntouched) == 0)
                            {
                                if (expressionRanges[exprRangeIndex].CalcNodeType != CalcNodeType.UntouchedWaiting)
                                {
                                    untouchedCalcNode.MoveToEnd(expressionRanges, exprRangeIndex);
                                    // If the moved range was the last one, the index stays on it,
                                    // so the walk continues at its new position at the end.
                                    if (nextExprRangeIndex != 0) { exprRangeIndex = nextExprRangeIndex; }
                                    continue;
                                }
                                exprRangeIndex = nextExprRangeIndex;
                                continue;
                            }

                            // Normal completion, filed by kind. Volatile ranges without the
                            // register flag go into the volatile node's first part, which is the
                            // reverse of the external-variable rule above.
                            expressionRanges[exprRangeIndex].State &= ~ExpressionRangeState.PreventMovingToUntouched;
                            if ((flags & volatileFlags) != 0)
                            {
                                if ((flags & registerCalculationFlag) == 0)
                                {
                                    _volatileAsyncCalcNode.AppendExpressionRangeInFirstPart(expressionRanges, exprRangeIndex);
                                }
                                else
                                {
                                    _volatileAsyncCalcNode.AppendExpressionRange(expressionRanges, exprRangeIndex);
                                }
                            }
                            else if ((expressionRanges[exprRangeIndex].State & ExpressionRangeState.SpilledArray) != 0)
                            {
                                _spilledArrayCalcNode.AppendExpressionRange(expressionRanges, exprRangeIndex);
                            }
                            else
                            {
                                _processedCalcNode.AppendExpressionRange(expressionRanges, exprRangeIndex);
                            }

                            exprRangeIndex = nextExprRangeIndex;
                            continue;
                        }

                        // Spilled arrays are off, so the range stays linked in the untouched chain
                        // unless it is volatile. It then moves with the bulk append at the end of
                        // the walk.
                        expressionRanges[exprRangeIndex].State &= ~ExpressionRangeState.PreventMovingToUntouched;
                    }

                    // Volatile ranges are copied into the volatile node whether or not they were
                    // calculated in this pass.
                    if ((flags & volatileFlags) != 0)
                    {
                        if ((flags & registerCalculationFlag) == 0)
                        {
                            _volatileAsyncCalcNode.AppendExpressionRangeInFirstPart(expressionRanges, exprRangeIndex);
                        }
                        else
                        {
                            _volatileAsyncCalcNode.AppendExpressionRange(expressionRanges, exprRangeIndex);
                        }
                    }
                    exprRangeIndex = nextExprRangeIndex;
                }

                // The processing flags are cleared before the lock is released, so later calls are
                // accepted again.
                context.CleanPrecedentCache();
                _isProcessingUntouched = false;
                _isCalculatingUntouchedCalcNode = false;
                if (locking)
                {
                    Monitor.Exit(this);
                }

                // Another pass runs only while the untouched chain is still non-empty after this
                // one.
                if (untouchedCalcNode.HeadExpressionRangeIndex == 0)
                {
                    break;
                }
            } while (++reCalculateFinishedStack < 100);

            // UI notices are sent once after all passes: the circular-state change, the circular
            // cells, and then resumed data-changed events when notifyUI is set.
            if (workbookSet._isUIManagerAttached)
            {
                bool currentHasCircularRanges = _circularCalcNode.HeadExpressionRangeIndex != 0;
                if (hadCircularRanges != currentHasCircularRanges)
                {
                    workbookSet._uiManager.OnCircularChanged(currentHasCircularRanges);
                }
                _workbookSet._calcEngine.NotifyCircularCells();
                if (notifyUI)
                {
                    workbookSet._uiManager.ResumeDataChanged(false, true, false);
                }
            }

            if (useCaching)
            {
                context.ReleaseCaching();
            }

            return true;
        }

        /// <summary>
        /// Registers the range's rows in its single column as a spilled-array dependency for the
        /// range at the given index.
        /// </summary>
        private void PushSpilledArrayDependency(int index)
        {
            DependentCellsData data = new DependentCellsData(this);
            ref ExpressionRange expressionRange = ref _expressionRanges[index];
            IExpressionRangeContainer container = expressionRange.Container;
            int containerColumnIndex = container.GetColumnIndex();
            data.PushDependencySpilledArray(container.GetWorksheet(), expressionRange._startRow, containerColumnIndex, expressionRange._endRow, containerColumnIndex, index, 0);
        }

        internal void AddTrackingCellData(ITrackingCellData tracker)
        {
            _trackingCalcNode.Add(tracker);
        }

        /// <summary>
        /// Stops the tracker before its expression range is removed from the tracking node.
        /// </summary>
        internal void RemoveTrackingCellData(ITrackingCellData tracker, int exprRangeIndex)
        {
            tracker.StopTracking();
            _trackingCalcNode.Remove(exprRangeIndex);
        }

        /// <summary>
        /// Registers each precedent of an external variable. Sheet and workbook precedents get the
        /// variable's precedent flags plus the volatile flag, with the cell-dependent bit cleared.
        /// Precedents without a source are ignored.
        /// </summary>
        internal void AddDependencies(ExternalVariable externalVariable, PrecedentNode[] dependencyNodes, int dependencyLength)
        {
            const PrecedentFlags cellDependentFlag = (PrecedentFlags)0x40;
            const PrecedentFlags volatileExpressionFlag = (PrecedentFlags)0x80;

            if (dependencyLength == 0)
            {
                return;
            }
            // Shape a: every dependency entry below is keyed by the variable's own expression
            // range index.
            int exprRangeIndex = externalVariable._exprRangeIndex;
            PrecedentFlags flags = externalVariable.GetPrecedentFlags() | volatileExpressionFlag;
            int precedentIndex = 0;
            // Shape a: a do-while is used because the length was checked above and at least one
            // entry exists.
            do
            {
                PrecedentNode precedent = dependencyNodes[precedentIndex];
                if (precedent.Source != null)
                {
                    if (precedent.Source is WorksheetBase worksheet)
                    {
                        worksheet._dependencyTree?.AddDependency(precedent.Row, precedent.Column, precedent.Row2, precedent.Column2, (precedent.Flags & ~cellDependentFlag) | flags, exprRangeIndex, 0);
                    }
                    else if (precedent.Source is ExternalVariable variable)
                    {
                        variable.AddDependency(exprRangeIndex);
                    }
                    else if (precedent.Source is Workbook wb)
                    {
                        // A workbook source is registered against its active sheet's dependency
                        // tree.
                        wb.ActiveSheet._dependencyTree.AddDependency(precedent.Row, precedent.Column, precedent.Row2, precedent.Column2, (precedent.Flags & ~cellDependentFlag) | flags, exprRangeIndex, 0);
                    }
                }
            } while (++precedentIndex != dependencyLength);
        }

        /// <summary>
        /// Registers the precedents of the formula at the given row of a range. Evaluated
        /// precedents become one solid dependency, added at the range's first row. Other precedents
        /// are added for each row and keyed by that row. When cellRebuildOnly is set, the row's old
        /// precedents are removed first and evaluated precedents are left alone.
        /// </summary>
        internal void AddDependencies(WorksheetBase worksheet, int exprRangeIndex, int row, PrecedentNode[] dependencyNodes, int dependencyLength, ref DynamicArray<PrecedentNode> sortedArray, bool cellRebuildOnly = false, PrecedentFlags precedentSettings = default(PrecedentFlags))
        {
            const ExpressionTypes arrayFormulaExpressionType = (ExpressionTypes)35;
            const PrecedentFlags joinPrecedentFlag = (PrecedentFlags)0x1;
            const PrecedentFlags notifyRelativeRangeFlag = (PrecedentFlags)0x4;
            const PrecedentFlags evaluatedExpressionFlags = (PrecedentFlags)0x6;
            const PrecedentFlags usesSpilledArrayFlag = (PrecedentFlags)0x8;
            const PrecedentFlags cellDependentFlag = (PrecedentFlags)0x40;
            const PrecedentFlags rowIntersectFlag = (PrecedentFlags)0x4000;
            const PrecedentFlags cellDependentCheckFlags = (PrecedentFlags)0x10040;

            ExpressionRange[] expressionRanges = worksheet._workbookSet._calcEngine._expressionRanges;
            if (cellRebuildOnly)
            {
                RemovePrecedentsAtRow(exprRangeIndex, row);
            }

            // With more than one precedent, duplicates are dropped and the rest sorted into the
            // reusable buffer. Its size is reset so the next call starts empty, while this call
            // keeps reading its inner array. The join merge below only compares an entry with the
            // next one in this array.
            switch (dependencyLength)
            {
                case 0:
                    return;
                case 1:
                    break;
                default:
                    for (int precedentIndex = 0; precedentIndex < dependencyLength; precedentIndex++)
                    {
                        sortedArray.AddUniqueSorted(ref dependencyNodes[precedentIndex], PrecedentNode.Comparer);
                    }
                    dependencyNodes = sortedArray._innerArray;
                    dependencyLength = sortedArray._size;
                    sortedArray._size = 0;
                    break;
            }
            // For array formulas, every precedent takes the per-row path below.
            bool isArrayFormula = expressionRanges[exprRangeIndex].Expression._exprType == arrayFormulaExpressionType;
            for (int precedentIndex = 0; precedentIndex < dependencyLength; precedentIndex++)
            {
                PrecedentNode precedent = dependencyNodes[precedentIndex];
                bool isEvaluatedPrecedent = false;
                if (!isArrayFormula)
                {
                    // Classified by the join, spilled-array and cell-dependent bits.
                    // Cell-dependent precedents without the spilled-array bit are skipped. The
                    // evaluated test also requires the rowIntersectFlag bit to be clear, and join
                    // entries must cover a single cell.
                    switch (precedent.Flags & (joinPrecedentFlag | usesSpilledArrayFlag | cellDependentFlag))
                    {
                        case cellDependentFlag:
                        case cellDependentFlag | joinPrecedentFlag:
                            continue;
                        case 0:
                        case usesSpilledArrayFlag:
                        case cellDependentFlag | usesSpilledArrayFlag:
                            isEvaluatedPrecedent = (precedent.Flags & evaluatedExpressionFlags) != 0 && (precedent.Flags & rowIntersectFlag) == 0;
                            break;
                        case joinPrecedentFlag:
                        case joinPrecedentFlag | usesSpilledArrayFlag:
                            isEvaluatedPrecedent = precedent.IsSingleCell() && (precedent.Flags & evaluatedExpressionFlags) != 0 && (precedent.Flags & rowIntersectFlag) == 0;
                            break;
                        case joinPrecedentFlag | usesSpilledArrayFlag | cellDependentFlag:
                            // With all three bits set, the join bit is cleared before the
                            // evaluated test and the registration.
                            precedent.Flags &= ~joinPrecedentFlag;
                            isEvaluatedPrecedent = (precedent.Flags & evaluatedExpressionFlags) != 0 && (precedent.Flags & rowIntersectFlag) == 0;
                            break;
                    }
                }

                if (isEvaluatedPrecedent)
                {
                    if (cellRebuildOnly)
                    {
                        continue;
                    }

                    // A solid dependency covers the whole range, so it is added only while
                    // processing the range's first row.
                    int exprStartRow = expressionRanges[exprRangeIndex]._startRow;
                    if (row == exprStartRow)
                    {
                        if (precedent.Source == null)
                        {
                            PrecedentFlags flags = precedent.Flags | precedentSettings;
                            // The cell-dependent bit is dropped when it is the only bit of
                            // cellDependentCheckFlags that is set.
                            if ((flags & cellDependentCheckFlags) == cellDependentFlag) { flags &= ~cellDependentFlag; }
                            worksheet._dependencyTree.AddSolidDependency(precedent.Row, precedent.Column, precedent.Row2, precedent.Column2, flags, exprRangeIndex);
                        }
                        else if (precedent.Source is WorksheetBase sheetPrecedent)
                        {
                            DependencyTree precedentSolidDependents = sheetPrecedent._dependencyTree;
                            if (precedentSolidDependents != null)
                            {
                                PrecedentFlags flags = precedent.Flags | precedentSettings;
                                if ((flags & cellDependentCheckFlags) == cellDependentFlag) { flags &= ~cellDependentFlag; }
                                precedentSolidDependents.AddSolidDependency(precedent.Row, precedent.Column, precedent.Row2, precedent.Column2, flags, exprRangeIndex);
                            }
                        }
                        else if (precedent.Source is ExternalVariable extVariable)
                        {
                            extVariable.AddDependency(exprRangeIndex);
                        }
                        continue;
                    }

                    // On later rows, an evaluated precedent is also added for that row only when
                    // it is flagged for relative notification and lives on the formula's own
                    // sheet.
                    if ((precedent.Flags & notifyRelativeRangeFlag) == 0)
                    {
                        continue;
                    }
                    IExpressionRangeContainer container = expressionRanges[exprRangeIndex].Container;
                    Worksheet employerSheet = container.GetWorksheet();
                    bool isPrecedentOnEmployerSheet = ReferenceEquals(precedent.Source, employerSheet);
                    if (!isPrecedentOnEmployerSheet)
                    {
                        continue;
                    }

                    // Skipped when the precedent shifted back by the row offset stays inside the
                    // sheet. Example: start row 10, row 14 gives offset 4. Precedent rows 5..9 on
                    // a 1000-row sheet is skipped, since 5 ≥ 4 and 9 − 4 = 5 < 1000. Rows 2..6 is
                    // added, since 2 < 4.
                    int rowOffsets = row - exprStartRow;
                    if (precedent.Row >= rowOffsets && precedent.Row2 - rowOffsets < employerSheet.RowCount)
                    {
                        continue;
                    }
                }

                // When the next entry has the same coordinates and source and its flags equal
                // these plus join, the two are merged into one joined entry and the next is
                // skipped.
                if ((precedent.Flags & joinPrecedentFlag) == 0)
                {
                    int nextIndex = precedentIndex + 1;
                    if (nextIndex < dependencyLength
                        && dependencyNodes[nextIndex].Flags == (precedent.Flags | joinPrecedentFlag)
                        && dependencyNodes[nextIndex].Column == precedent.Column
                        && dependencyNodes[nextIndex].Row == precedent.Row
                        && dependencyNodes[nextIndex].Column2 == precedent.Column2
                        && dependencyNodes[nextIndex].Row2 == precedent.Row2
                        && ReferenceEquals(dependencyNodes[nextIndex].Source, precedent.Source))
                    {
                        precedent.Flags |= joinPrecedentFlag;
                        precedentIndex = nextIndex;
                    }
                }

                // A null source means the precedent is on the formula's own sheet.
                if (precedent.Source == null)
                {
                    worksheet._dependencyTree.AddDependency(precedent.Row, precedent.Column, precedent.Row2, precedent.Column2, precedent.Flags | precedentSettings, exprRangeIndex, row);
                    continue;
                }
                else if (precedent.Source is WorksheetBase booksheet)
                {
                    DependencyTree tree = booksheet._dependencyTree;
                    if (tree == null)
                    {
                        continue;
                    }

                    tree.AddDependency(precedent.Row, precedent.Column, precedent.Row2, precedent.Column2, precedent.Flags | precedentSettings, exprRangeIndex, row);
                    continue;
                }
                else if (precedent.Source is ExternalVariable globalValue)
                {
                    globalValue.AddDependency(exprRangeIndex);
                    continue;
                }
                else if (precedent.Source is ExternalTable externalValue)
                {
                    externalValue.AddDependency(exprRangeIndex);
                    continue;
                }
            }
        }

        /// <summary>
        /// Marks volatile ranges dirty, starting after the first part of the volatile list. Pending
        /// dynamic-array processing is held off while they are dirtied and restored afterwards.
        /// Nothing is done when no range follows the first part.
        /// </summary>
        private void MarkVolatileCellsDirty(bool notifyUI)
        {
            ExpressionRange[] expressionRanges = _expressionRanges;
            // Starts just after the first part of the volatile chain, or at its head when there is
            // no first part.
            int exprRangeIndex = _volatileAsyncCalcNode.FirstPartTailExpressionRangeIndex;
            if (exprRangeIndex != 0)
            {
                exprRangeIndex = expressionRanges[exprRangeIndex]._nextIndex;
            }
            else
            {
                exprRangeIndex = _volatileAsyncCalcNode.HeadExpressionRangeIndex;
            }
            if (exprRangeIndex == 0)
            {
                return;
            }
            // Saved and restored so that dirtying does not start pending dynamic-array processing,
            // while an outer suspension survives.
            bool oldSuspendsProcessPendingDynamicArray = _suspendsProcessPendingDynamicArray;
            _suspendsProcessPendingDynamicArray = true;
            WorkbookSet workbookSet = _workbookSet;
            // Both loops dirty only ranges whose expression contains a volatile function. The
            // first also queues a data-changed area for each range.
            if (workbookSet._isUIManagerAttached)
            {
                do
                {
                    ref ExpressionRange range = ref expressionRanges[exprRangeIndex];
                    if (range.Expression.ContainsVolatile())
                    {
                        IExpressionRangeContainer container = range.Container;
                        container.SetDirty(range._startRow, range._endRow, false, false);
                        int columnIndex = container.GetColumnIndex();
                        workbookSet._uiManager.AppendDataChanged((WorksheetBase)container.GetWorksheet(), range._startRow, columnIndex, range._endRow, columnIndex, ActionCategory.Data);
                    }
                    exprRangeIndex = range._nextIndex;
                } while (exprRangeIndex != 0);
            }
            else
            {
                do
                {
                    ref ExpressionRange range = ref expressionRanges[exprRangeIndex];
                    if (range.Expression.ContainsVolatile())
                    {
                        IExpressionRangeContainer container = range.Container;
                        container.SetDirty(range._startRow, range._endRow, false, false);
                    }
                    exprRangeIndex = range._nextIndex;
                } while (exprRangeIndex != 0);
            }
            _suspendsProcessPendingDynamicArray = oldSuspendsProcessPendingDynamicArray;
            // Tells the engine dirty cells are waiting. The general UI notice covers all sheets.
            _dirtyCellsAvailable = true;
            if (notifyUI && workbookSet._isUIManagerAttached)
            {
                workbookSet._uiManager.DataChangedInternal((Worksheet)null, -1, -1, -1, -1, ActionCategory.General);
            }
        }

        /// <summary>
        /// Dirties each range from the head through the first-part tail. The stop index is the
        /// range after that tail, or 0 when the tail is the last range. Callers check first that a
        /// first part exists.
        /// </summary>
        private void MarkTwinNodeDirty(TwinCalcNode asyncNode)
        {
            ExpressionRange[] expressionRanges = _expressionRanges;
            int exprRangeIndex = asyncNode.HeadExpressionRangeIndex;
            int tailIndex = expressionRanges[asyncNode.FirstPartTailExpressionRangeIndex]._nextIndex;
            do
            {
                ref ExpressionRange range = ref expressionRanges[exprRangeIndex];
                range.Container.SetDirty(range._startRow, range._endRow, false, false);
                exprRangeIndex = range._nextIndex;
            } while (exprRangeIndex != tailIndex);
        }

        /// <summary>
        /// Volatile ranges, view ranges and the first part of the external-variable chain are
        /// dirtied while untouched processing is suspended. Pending dependency notices are flushed,
        /// and circular ranges are recalculated iteratively when the engine is iterative and
        /// calculating automatically or manually. Processing runs only if it was not suspended
        /// before this call. Otherwise the method returns false.
        /// </summary>
        internal bool TriggerCalculatingVolatileCells(bool notifyUI = true)
        {
            bool oldSuspended = SuspendProcessingUntouchedExpressionRanges();

            _volatileCellsRecalculateRequired = false;
            _isTriggeringVolatileCells = true;

            if (_volatileAsyncCalcNode.HeadExpressionRangeIndex != 0) { MarkVolatileCellsDirty(notifyUI); }
            if (_viewCalcNode.FirstPartTailExpressionRangeIndex != 0) { MarkTwinNodeDirty(_viewCalcNode); }
            if (_externalVariableCalcNode.FirstPartTailExpressionRangeIndex != 0) { MarkTwinNodeDirty(_externalVariableCalcNode); }
            if (_pendingNotifyDependencyTree.IsAvailable()) { NotifyDependencyTree(notifyUI, true); }
            if (_circularCalcNode.HeadExpressionRangeIndex != 0 && (_calculationAutomatic || _manualCalculating))
            {
                if (_workbookSet.CalculationEngine.Iterative) { _circularCalcNode.Recalculate(); }
            }

            ResumeProcessingUntouchedExpressionRanges(oldSuspended, notifyUI, true, false);

            return !oldSuspended && ProcessUntouchedExpressionRanges(notifyUI: notifyUI);
        }

        /// <summary>
        /// Pending dependency-tree notices are flushed first, so their dirtied ranges are in the
        /// untouched chain before it is processed.
        /// </summary>
        internal bool FinalizePendingQueue(bool notifyUI, bool allowSpilling = true)
        {
            if (_pendingNotifyDependencyTree.IsAvailable()) { NotifyDependencyTree(notifyUI, true); }
            return ProcessUntouchedExpressionRanges(allowSpilling, notifyUI);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool FinalizePendingQueue_ReCheck(bool notifyUI, bool allowSpilling = true)
        {
            // This check is needed because the processing call forces calculation and would
            // otherwise ignore SuspendCalculation.
            if (SuspendCalculation) { return false; }
            return FinalizePendingQueue(notifyUI, allowSpilling);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsVolatileCellsAvailable_ReCheck()
        {
            return IsVolatileCellsAvailable();
        }

        /// <summary>
        /// Unlike TriggerCalculatingVolatileCells, this marks nothing dirty and does not suspend
        /// processing. It also runs the iterative circular recalculation without checking the
        /// calculation mode.
        /// </summary>
        internal void TriggerCalculatingVolatileCellsWhenDirtyAll()
        {
            _volatileCellsRecalculateRequired = false;
            _isTriggeringVolatileCells = true;

            ProcessUntouchedExpressionRanges();

            if (_circularCalcNode.HeadExpressionRangeIndex != 0)
            {
                if (_workbookSet.CalculationEngine.Iterative) { _circularCalcNode.Recalculate(); }
            }
        }

        /// <summary>
        /// Builds a left-nested union. Example: A, B, C gives Union(Union(A, B), C). At least one
        /// reference is required.
        /// </summary>
        internal Expression GetUnionExpressionForRanges(RangeReference[] rangeRefs)
        {
            Expression returnExpr = RangeReferenceExpression.Create(ref rangeRefs[0], null);
            for (int exIndex = 1; exIndex < rangeRefs.Length; exIndex++)
            {
                returnExpr = UnionOperatorExpression.Create(returnExpr, RangeReferenceExpression.Create(ref rangeRefs[exIndex], null));
            }

            return returnExpr;
        }

        internal Expression GetUnionExpressionForRanges(Reference[] rangeRefs)
        {
            // The first converted reference is written back to the array because Create receives
            // it by ref.
            RangeReference tempRef = (RangeReference)rangeRefs[0];
            Expression returnExpr = RangeReferenceExpression.Create(ref tempRef, null);
            rangeRefs[0] = (Reference)tempRef;
            for (int exIndex = 1; exIndex < rangeRefs.Length; exIndex++)
            {
                tempRef = (RangeReference)rangeRefs[exIndex];
                returnExpr = UnionOperatorExpression.Create(returnExpr, RangeReferenceExpression.Create(ref tempRef, null));
            }
            return returnExpr;
        }

        /// <summary>
        /// Only the source-retarget adjustment is handled: sheet references are retargeted from the
        /// old sheet to the new one, and then defined names are. Every other adjustment returns the
        /// expression unchanged.
        /// </summary>
        internal Expression SpreadWinAdjustExpression(Expression expression, AdjustExpressionData adjustData)
        {
            const AdjustType adjustSourceType = (AdjustType)14;

            AdjustType adjustType = adjustData.Type;
            switch (adjustType)
            {
                case adjustSourceType:
                    {
                        Worksheet oldReference = (Worksheet)adjustData.ReferenceSource;
                        Worksheet newReference = (Worksheet)adjustData.TargetSource;
                        expression = RetargetReferenceSource(
                            expression, adjustData.ReferenceSource, (IReferenceSource)adjustData.TargetSource,
                            adjustData.Engine, true, null, null);
                        expression = SpreadWinRetargetDefinedNameExpression(expression, oldReference, newReference, adjustData.Engine);
                        return expression;
                    }
            }

            return expression;
        }

        /// <summary>
        /// Routes an adjustment to the expression's matching transform. Unhandled types leave the
        /// expression unchanged and set NeedAddToUntouchCalNode so the caller re-queues it.
        /// </summary>
        internal Expression AdjustExpression(Expression expression, ref AdjustExpressionData adjustData)
        {
            const AdjustType insertRowType = (AdjustType)1;
            const AdjustType insertColumnType = (AdjustType)2;
            const AdjustType deleteRowType = (AdjustType)3;
            const AdjustType deleteColumnType = (AdjustType)4;
            const AdjustType swapType = (AdjustType)5;
            const AdjustType moveTableType = (AdjustType)7;
            const AdjustType refreshTableStructuredReferenceType = (AdjustType)8;
            const AdjustType refreshTableColumnStructuredReferenceType = (AdjustType)9;
            const AdjustType adjustWorksheetType = (AdjustType)12;
            const AdjustType adjustWholeType = (AdjustType)13;
            const AdjustType adjustSourceType = (AdjustType)14;
            const AdjustType adjustTargetSourceType = (AdjustType)15;

            switch (adjustData.Type)
            {
                case swapType: return expression.Swap(ref adjustData);
                case insertRowType: return expression.InsertRows(ref adjustData);
                case insertColumnType: return expression.InsertColumns(ref adjustData);
                case deleteRowType: return expression.RemoveRows(ref adjustData);
                case deleteColumnType: return expression.RemoveColumns(ref adjustData);
                case moveTableType: return expression.Move(ref adjustData);
                case refreshTableStructuredReferenceType:
                case refreshTableColumnStructuredReferenceType:
                    return expression.OnStructuredReferenceChanged(ref adjustData);
                case adjustWorksheetType:
                case adjustWholeType:
                case adjustSourceType:
                case adjustTargetSourceType:
                    return expression.OnReferenceSourcePositionChanged(ref adjustData);
                default:
                    adjustData.NeedAddToUntouchCalNode = true;
                    return expression;
            }
        }

        /// <summary>
        /// Clears the array formula's rows in each column from its first to its last column.
        /// exprRangeIndex is used only to find the worksheet. If a cleared range is the one
        /// employerRow points at, employerRow advances to that range's successor, or to 0 when the
        /// range equals endRow, so the caller never continues from a cleared range.
        /// </summary>
        private void ClearArrayFormulaRange(ArrayFormulaExpression arrayExpression, int exprRangeIndex, ref int employerRow, int endRow)
        {
            ExpressionRange[] ranges = _expressionRanges;
            Reference range = arrayExpression.Range;
            int row = range.Row;
            int rowCount = range.RowCount;
            WorksheetBase worksheet = ranges[exprRangeIndex].Container.ColumnData._worksheet;
            Workbook workbook = worksheet._workbook;
            WorksheetDataStorage dataStorage = worksheet._dataStorage;
            int column = range.Column; int column2 = range.Column2;
            long key = dataStorage.GetQuickAccessKey(column, out ColumnData columnData);
            do
            {
                int deleteTo = columnData.GetExpressionRangeIndex(row);
                if (deleteTo == employerRow)
                {
                    if (deleteTo == endRow)
                    {
                        employerRow = 0;
                    }
                    else
                    {
                        employerRow = ranges[deleteTo]._nextIndex;
                    }
                }
                columnData.Clear(row, rowCount, true);
                // A column left without a worksheet, or returned to the workbook as collectable,
                // is stepped past by key. Otherwise the next non-empty column is looked up, and -1
                // ends the loop.
                if (columnData._worksheet == null)
                {
                    key = dataStorage.GetQuickAccessKey(++column, out columnData);
                    continue;
                }
                if (columnData.IsCollectable())
                {
                    workbook.Return(columnData);
                    dataStorage.ResetColumn(key);
                    key = dataStorage.GetQuickAccessKey(++column, out columnData);
                    continue;
                }
                key = dataStorage.NextNonEmptyQuickAccessKey(key, out columnData, out column);
            } while (column != -1 && column <= column2);
        }

        /// <summary>
        /// Interns the new array expression. If that yields the old instance, nothing changes.
        /// Otherwise each column's expression range is dirtied, moved to the untouched chain if it
        /// is not already there, and switched to the interned expression, with employerRow advanced
        /// past it as in ClearArrayFormulaRange. Finally an action node for the new range is
        /// recorded.
        /// </summary>
        private void ReplaceArrayFormulaExpression(Worksheet worksheet, ArrayFormulaExpression oldArrExpr, ArrayFormulaExpression newArrExpr, int exprRangeIndex, ref int employerRow, int endRow)
        {
            newArrExpr._worksheet = worksheet;
            Expression interned = Intern(newArrExpr);
            if (ReferenceEquals(interned, oldArrExpr))
            {
                return;
            }

            ExpressionRange[] ranges = _expressionRanges;
            RangeReference range = (RangeReference)oldArrExpr.Range;
            int row = range.Row;
            int rowCount = range.ColumnCount;
            WorksheetDataStorage dataStorage = worksheet._dataStorage;
            // The reference counts shift by the range's column count, one for each column
            // retargeted below.
            interned.IncreaseRefCount(rowCount);
            Remove(oldArrExpr, rowCount);
            int column = range.Column; int column2 = range.Column2;
            long key = dataStorage.GetQuickAccessKey(column, out ColumnData columnData);
            do
            {
                int exprRangeTarget = columnData.GetExpressionRangeIndex(row);
                if (exprRangeTarget == employerRow)
                {
                    if (exprRangeTarget == endRow)
                    {
                        employerRow = 0;
                    }
                    else
                    {
                        employerRow = ranges[exprRangeTarget]._nextIndex;
                    }
                }
                ranges[exprRangeTarget].SetDirty(false, true);
                if (ranges[exprRangeTarget].CalcNodeType != CalcNodeType.Untouched)
                {
                    MoveToUntouchedCalcNode(exprRangeTarget);
                }
                ranges[exprRangeTarget].Expression = interned;
                key = dataStorage.NextNonEmptyQuickAccessKey(key, out columnData, out column);
            } while (column <= column2 && column != -1);

            worksheet._actionManager.AddRange(newArrExpr.Range, new ActionNode(newArrExpr));
        }

        #endregion
    }
}

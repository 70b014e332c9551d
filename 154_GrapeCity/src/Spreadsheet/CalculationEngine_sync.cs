/*
 * This code rewrites stored formulas after a range of cells is moved or copied, holds the
 * calculation settings, pushes some of them into each workbook's formula parser, and drives
 * recalculation for the workbook set. AdjustMoveRange and AdjustCopyRange walk the non-empty
 * columns and formula rows of a target rectangle and write back each expression that changed.
 * After each write they re-read the column storage, because a write can reshape it. Dirty-cell
 * tracking nests through a level counter, and only the outermost stop drains the collected
 * references. AcquireLock and ReleaseLock form a per-thread reentrant lock on the workbook set,
 * and Calculate recalculates every workbook and then notifies each UI.
 */
#pragma warning disable CS0414
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;
using ActionCategory = GrapeCity.Spreadsheet.UI.ActionCategory;

namespace GrapeCity.Spreadsheet
{
    public sealed partial class CalculationEngine
        : IAsyncFunctionManager, CalculationEngine.ICalculationEngineHost
    {
        /// <summary>
        /// Fixes formulas in the rectangle ToRow..ToRow2 by ToColumn..ToColumn2 of the target sheet
        /// after a move. Expressions that use defined names are retargeted, changed single-cell
        /// formulas are stored back in place, and array formulas are written once over their whole
        /// range and then skipped row by row. Formulas that retargeting leaves unchanged are not
        /// written, except table formulas, whose cells are re-marked.
        /// </summary>
        internal void AdjustMoveRange(AdjustExpressionData adjustData)
        {
            var targetSource = (Worksheet)adjustData.TargetSource;
            var referenceSource = (Worksheet)adjustData.ReferenceSource;
            // When copying into another workbook set, a sheet of the same name in the target
            // workbook replaces the reference sheet if one exists; otherwise the original
            // reference sheet is kept.
            if (adjustData.IsCopyingToOtherWorkbookSet)
            {
                var alternatedReferenceSource = targetSource._workbook._worksheets[referenceSource.Name];
                if (alternatedReferenceSource != null)
                    referenceSource = alternatedReferenceSource;
            }
            // The target workbook's formula engine is handed to defined-name copying and
            // retargeting as the parser to use.
            var retargetParser = targetSource.Workbook.FormulaEngine;
            var targetWorksheetDataStorage = targetSource._dataStorage;
            var toColumn = adjustData.ToColumn;
            var toColumn2 = adjustData.ToColumn2;
            // Asking for the key after toColumn - 1 yields the first non-empty column at or after
            // ToColumn; toColumn is overwritten with that column, or with -1 when none is left.
            var result = targetWorksheetDataStorage.NextNonEmptyQuickAccessKey(toColumn - 1, out var columnData, out toColumn);
            // Nothing is adjusted, and the action manager is never suspended, when the first
            // non-empty column lies past ToColumn2 or there is none.
            if (toColumn > toColumn2 || toColumn == -1)
                return;
            var actionManager = targetSource._actionManager;
            // The action manager stays suspended for the whole walk over all columns and is
            // resumed only after the last one.
            actionManager.Suspend();
            var toRow = adjustData.ToRow;
            var toRow2 = adjustData.ToRow2;
            // Local copy of the expression range list; it is re-read after each write, since
            // writes can replace the list.
            var expressionRanges = _expressionRanges;
            do
            {
                var dataBlock = columnData._dataBlock;
                var dataEntryList = dataBlock.Values;
                var dataBlockCount = dataEntryList.Length;
                // Finds the storage entry for toRow. If that entry's BottomRow is not past toRow,
                // the next entry is taken instead, and the column is skipped when no entry starts
                // at or before toRow2.
                var dataEntryRawIndex = columnData.GetDataEntryRawIndex(toRow);
                var hasEntry = true;
                if (dataEntryList[dataEntryRawIndex].BottomRow <= toRow)
                {
                    dataEntryRawIndex = dataBlock.GetNextRawIndex(dataEntryRawIndex);
                    hasEntry = dataEntryRawIndex < dataBlockCount && dataEntryList[dataEntryRawIndex].RowIndex <= toRow2;
                }
                if (hasEntry)
                {
                    // ContextColumn and CellSource tell the defined-name and translation code
                    // which column and sheet the formulas belong to.
                    adjustData.ContextColumn = toColumn;
                    var sheet = (ICalcWorksheet)columnData._worksheet;
                    adjustData.CellSource = sheet;
                    var startRow = toRow;
                    while (true)
                    {
                        // Entries that hold no formula are stepped over. The loop leaves the
                        // column once the next entry starts below toRow2 or the block ends.
                        if (dataEntryList[dataEntryRawIndex].DataType != ColumnData.DataType.Formula)
                        {
                            dataEntryRawIndex = dataBlock.GetNextRawIndex(dataEntryRawIndex);
                            if (dataEntryRawIndex >= dataBlockCount || dataEntryList[dataEntryRawIndex].RowIndex > toRow2)
                                break;
                            continue;
                        }
                        // An entry covers Length consecutive rows whose formula data start at
                        // ArrayIndex. formulaCount clips the entry at toRow2, and diff skips rows
                        // above startRow. Example: an entry at row 10 with Length 5, startRow 12
                        // and toRow2 20 gives formulaCount min(11, 5) = 5 and diff 2, so slots
                        // ArrayIndex+2 to ArrayIndex+4 for rows 12 to 14 are visited.
                        var contextRow = dataEntryList[dataEntryRawIndex].RowIndex;
                        var diff = startRow - contextRow;
                        var formulaIndex = dataEntryList[dataEntryRawIndex].ArrayIndex;
                        var formulaCount = Math.Min(toRow2 - dataEntryList[dataEntryRawIndex].RowIndex + 1, dataEntryList[dataEntryRawIndex].Length);
                        var formulaIndex2 = formulaIndex + formulaCount;
                        if (diff > 0)
                        {
                            formulaIndex += diff;
                            contextRow += diff;
                        }
                        var formulaDataList = columnData._formulaDataHeap.Values;
                        var reentry = false;
                        var columnDone = false;
                        while (formulaIndex < formulaIndex2)
                        {
                            // expression keeps the stored instance, so a later ReferenceEquals
                            // test shows whether retargeting produced a new one.
                            var rawExpression = expressionRanges[formulaDataList[formulaIndex]._exprRangeIndex].Expression;
                            var expression = rawExpression;
                            if ((rawExpression._exprFlags & ExpressionFlags.DefinedName) != 0)
                            {
                                // The defined names the formula uses are copied into the target
                                // first, and then the expression is rewritten to refer to them.
                                CopyDefinedName(rawExpression, referenceSource, targetSource, retargetParser, true);
                                rawExpression = RetargetDefinedNameExpression(rawExpression, referenceSource, targetSource, retargetParser, false, true, false);
                            }
                            if (rawExpression.IsArrayFormula())
                            {
                                var arrayExpr = (ArrayFormulaExpression)rawExpression;
                                // A retargeted array formula is written over its whole range, with
                                // processing of untouched expression ranges suspended around the
                                // write.
                                if (!ReferenceEquals(expression, rawExpression))
                                {
                                    var suspendedProcessingUntouchedExpressionRanges = this.SuspendProcessingUntouchedExpressionRanges();
                                    targetSource.SetExpression(arrayExpr.Range, arrayExpr);
                                    this.ResumeProcessingUntouchedExpressionRanges(suspendedProcessingUntouchedExpressionRanges, false);
                                }
                                else if (rawExpression._exprType == ExpressionTypes.TableFormula)
                                {
                                    // For an unchanged table formula, the range is shifted up and
                                    // left by one row and one column before its cells are marked.
                                    // old is true when either input of the table function is
                                    // flagged as deleted.
                                    var range = arrayExpr.Range;
                                    range.Row--;
                                    range.Column--;
                                    var tfex = (TableFormulaExpression)arrayExpr;
                                    var formulaFlags = TableFormulaExpression.GetFormulaFlags(tfex._tableFuncExpr);
                                    var old = (formulaFlags & (FormulaFlags.Input1Deleted | FormulaFlags.Input2Deleted)) != 0;
                                    targetSource.MarkTableCalculationFormulaCells(ref range, formulaFlags, null, old);
                                }
                                // The remaining rows of the array belong to the same expression,
                                // so formulaIndex and contextRow jump past Row2. Example:
                                // contextRow 5 and Row2 7 advance formulaIndex by 3 and set
                                // contextRow to 8.
                                var row2 = arrayExpr.Range.Row2;
                                formulaIndex += row2 + 1 - contextRow;
                                contextRow = row2 + 1;
                            }
                            else
                            {
                                if (!ReferenceEquals(expression, rawExpression))
                                {
                                    // With adjustData.values set, the stored cell value is kept;
                                    // otherwise the plain SetExpression path is used. In both
                                    // cases the expression is interned before storing.
                                    if (adjustData.values)
                                        columnData.SetExpressionWithoutChangingValue(contextRow, Intern(rawExpression));
                                    else
                                        columnData.SetExpression(contextRow, Intern(rawExpression));
                                    // A write can restructure the column's blocks and the
                                    // expression range list. After it, the block, the entry list
                                    // and _expressionRanges are re-read, and the walk restarts at
                                    // the next row through reentry. It ends the column instead
                                    // when that row is past toRow2 or no entry starts within the
                                    // range.
                                    ++contextRow;
                                    if (contextRow > toRow2)
                                    {
                                        columnDone = true;
                                        break;
                                    }
                                    dataBlock = columnData._dataBlock;
                                    dataEntryList = dataBlock.Values;
                                    dataBlockCount = dataEntryList.Length;
                                    dataEntryRawIndex = columnData.GetDataEntryRawIndex(contextRow);
                                    if (dataEntryRawIndex >= dataBlockCount || dataEntryList[dataEntryRawIndex].RowIndex > toRow2)
                                    {
                                        columnDone = true;
                                        break;
                                    }
                                    expressionRanges = _expressionRanges;
                                    startRow = contextRow;
                                    reentry = true;
                                    break;
                                }
                                // Unchanged formula: move to the next row's slot in the same
                                // entry.
                                ++formulaIndex;
                                ++contextRow;
                            }
                        }
                        if (columnDone)
                            break;
                        // reentry restarts the entry loop from the refreshed dataEntryRawIndex,
                        // with startRow set to the row after the write, so rows above it in that
                        // entry are skipped through diff.
                        if (reentry)
                            continue;
                        // Every wanted row of this entry has been visited, so the walk continues
                        // with the following entry.
                        dataEntryRawIndex = dataBlock.GetNextRawIndex(dataEntryRawIndex);
                        if (dataEntryRawIndex >= dataBlockCount)
                            break;
                    }
                }
                // Moves to the next non-empty column after the current key. The outer loop ends
                // past ToColumn2 or when the storage has no more columns.
                result = targetWorksheetDataStorage.NextNonEmptyQuickAccessKey(result, out columnData, out toColumn);
            } while (toColumn <= toColumn2 && toColumn != -1);
            actionManager.Resume();
        }

        /// <summary>
        /// Does the same walk as AdjustMoveRange, for a copy into the changing sheet. Formulas
        /// containing functions, operators or references are translated through adjustData. Defined
        /// names are copied only when copyDefinedNames is set. Array formulas are translated and
        /// written again, or, for table formulas under some copy types, cleared. retargetBook2Sheet
        /// is passed on to defined-name retargeting.
        /// </summary>
        internal void AdjustCopyRange(ref AdjustExpressionData adjustData, bool retargetBook2Sheet, bool copyDefinedNames, Worksheet.CopyType copyType)
        {
            // Dependent defined names are reloaded into adjustData before any retargeting reads
            // them.
            AdjustExpressionData.ReloadDependentDefinedNames(ref adjustData._dependentDefinedNames, adjustData._dependentIdefinedNames);

            var changingSource = (Worksheet)adjustData.ChangingSource;
            var referenceSource = (Worksheet)adjustData.ReferenceSource;
            if (adjustData.IsCopyingToOtherWorkbookSet)
            {
                var alternatedReferenceSource = changingSource._workbook._worksheets[referenceSource.Name];
                if (alternatedReferenceSource != null)
                    referenceSource = alternatedReferenceSource;
            }
            var retargetParser = changingSource.Workbook.FormulaEngine;
            var dataStorageInChangingSource = changingSource._dataStorage;
            var toColumn = adjustData.ToColumn;
            var toColumn2 = adjustData.ToColumn2;
            var result = dataStorageInChangingSource.NextNonEmptyQuickAccessKey(toColumn - 1, out var columnData, out toColumn);
            if (toColumn > toColumn2 || toColumn == -1)
                return;
            // Normal and CloneSheet copies count as copying the entire sheet when defined names
            // are copied and retargeted.
            var copyInEntireSheet = copyType == Worksheet.CopyType.Normal || copyType == Worksheet.CopyType.CloneSheet;
            // Collects each array formula written during the walk. Each carries IsArrayContent, so
            // later rows of the same array skip translation, and the flag is removed from all of
            // them at the end.
            ArrayFormulaExpression[] arrayFormulaExpressions = EmptyArray<ArrayFormulaExpression>.Instance;
            int arrayFormulaCount = 0;
            var actionManager = changingSource._actionManager;
            actionManager.Suspend();
            var toRow = adjustData.ToRow;
            var toRow2 = adjustData.ToRow2;
            var expressionRanges = _expressionRanges;
            do
            {
                var dataBlock = columnData._dataBlock;
                var dataEntryList = dataBlock.Values;
                var dataBlockCount = dataEntryList.Length;
                var dataEntryRawIndex = columnData.GetDataEntryRawIndex(toRow);
                var hasEntry = true;
                if (dataEntryList[dataEntryRawIndex].BottomRow <= toRow)
                {
                    dataEntryRawIndex = dataBlock.GetNextRawIndex(dataEntryRawIndex);
                    hasEntry = dataEntryRawIndex < dataBlockCount && dataEntryList[dataEntryRawIndex].RowIndex <= toRow2;
                }
                if (hasEntry)
                {
                    adjustData.ContextColumn = toColumn;
                    var sheet = (ICalcWorksheet)columnData._worksheet;
                    adjustData.CellSource = sheet;
                    var startRow = toRow;
                    while (true)
                    {
                        if (dataEntryList[dataEntryRawIndex].DataType != ColumnData.DataType.Formula)
                        {
                            dataEntryRawIndex = dataBlock.GetNextRawIndex(dataEntryRawIndex);
                            if (dataEntryRawIndex >= dataBlockCount || dataEntryList[dataEntryRawIndex].RowIndex > toRow2)
                                break;
                            continue;
                        }
                        var contextRow = dataEntryList[dataEntryRawIndex].RowIndex;
                        var diff = startRow - contextRow;
                        var formulaIndex = dataEntryList[dataEntryRawIndex].ArrayIndex;
                        var formulaCount = Math.Min(toRow2 - dataEntryList[dataEntryRawIndex].RowIndex + 1, dataEntryList[dataEntryRawIndex].Length);
                        var formulaIndex2 = formulaIndex + formulaCount;
                        if (diff > 0)
                        {
                            formulaIndex += diff;
                            contextRow += diff;
                        }
                        var formulaDataList = columnData._formulaDataHeap.Values;
                        var reentry = false;
                        var columnDone = false;
                        while (formulaIndex < formulaIndex2)
                        {
                            var rawExpression = expressionRanges[formulaDataList[formulaIndex]._exprRangeIndex].Expression;
                            var expression = rawExpression;
                            if ((rawExpression._exprFlags & ExpressionFlags.DefinedName) != 0)
                            {
                                // Defined names are copied only on request, but the expression is
                                // always retargeted to the changing sheet.
                                if (copyDefinedNames)
                                    CopyDefinedName(rawExpression, referenceSource, changingSource, retargetParser, copyInEntireSheet, false, true, adjustData.RefSources, adjustData.CopiedRefSources);
                                rawExpression = RetargetDefinedNameExpression(rawExpression, referenceSource, changingSource, retargetParser, retargetBook2Sheet, copyInEntireSheet, false);
                            }
                            if (rawExpression.IsArrayFormula())
                            {
                                // An array formula without IsArrayContent has not yet been handled
                                // in this call. Before translation, its illusion array link is
                                // cleared on the array, on the linked illusion, and on the stored
                                // instance when retargeting made a new one.
                                if ((rawExpression._exprFlags & ExpressionFlags.IsArrayContent) == 0)
                                {
                                    //当前可能是属于溢出数组 会导致出错 没必要修改数组公式的内存 AdjustCopyRange AdjustMoveRange
                                    var array = (ArrayFormulaExpression)rawExpression;
                                    var illusion = array._illusionArrayExpression;
                                    if (illusion != null)
                                    {
                                        illusion._illusionArrayExpression = null;
                                        array._illusionArrayExpression = null;
                                        if (!ReferenceEquals(expression, rawExpression))
                                        {
                                            ((ArrayFormulaExpression)expression)._illusionArrayExpression = null;
                                        }
                                    }

                                    // ContextRow is the row of the first visited cell of the
                                    // array, used by translation.
                                    adjustData.ContextRow = contextRow;
                                    var suspendedProcessingUntouchedExpressionRanges = this.SuspendProcessingUntouchedExpressionRanges();
                                    var isTable = array._exprType == ExpressionTypes.TableFormula;
                                    int lastRow;
                                    // For table formulas under Normal, SourceColumnsAndTargetRows
                                    // or SourceRowsAndTargetColumns copies, the translated range
                                    // is cleared of formulas instead of being written.
                                    // _ignoreEnsureCalculated is set only around that clear.
                                    if (isTable && (copyType == Worksheet.CopyType.Normal || copyType == Worksheet.CopyType.SourceColumnsAndTargetRows || copyType == Worksheet.CopyType.SourceRowsAndTargetColumns))
                                    {
                                        array.GetTranslatedRange(ref adjustData, out var row, out var column, out lastRow, out var lastColumn);
                                        adjustData._ignoreEnsureCalculated = true;
                                        changingSource.ClearInternal(row, column, lastRow - row + 1, lastColumn - column + 1, BaseManipulationOptions.Formulas, ref adjustData, false, false, out _);
                                        adjustData._ignoreEnsureCalculated = false;
                                    }
                                    else
                                    {
                                        // Other array formulas are translated, written over their
                                        // new range and flagged IsArrayContent. The collecting
                                        // array grows by doubling, from empty to 1, then 2, then
                                        // 4, and so on.
                                        var arrayExpr = (ArrayFormulaExpression)array.Translate(ref adjustData);
                                        lastRow = arrayExpr.Range.Row2;
                                        var range = arrayExpr.Range;
                                        changingSource.SetExpression(range, arrayExpr);
                                        arrayExpr._exprFlags |= ExpressionFlags.IsArrayContent;
                                        if (arrayFormulaExpressions.Length == arrayFormulaCount)
                                            Array.Resize(ref arrayFormulaExpressions, Math.Max(1, arrayFormulaExpressions.Length << 1));
                                        arrayFormulaExpressions[arrayFormulaCount++] = arrayExpr;
                                    }
                                    this.ResumeProcessingUntouchedExpressionRanges(suspendedProcessingUntouchedExpressionRanges, false);
                                    // _expressionRanges may have been replaced by the writes, so
                                    // the local copy is refreshed.
                                    expressionRanges = _expressionRanges;
                                    // The walk resumes on the row after the array's last row. If
                                    // the entry found there is a formula entry whose BottomRow is
                                    // not past that row, the next entry is taken. The column ends
                                    // when that entry starts past toRow2 or the block ends.
                                    var index = lastRow + 1;
                                    if (index > toRow2)
                                    {
                                        columnDone = true;
                                        break;
                                    }
                                    dataBlock = columnData._dataBlock;
                                    dataEntryList = dataBlock.Values;
                                    dataBlockCount = dataEntryList.Length;
                                    dataEntryRawIndex = columnData.GetDataEntryRawIndex(index);
                                    if (dataEntryRawIndex >= dataBlockCount)
                                    {
                                        columnDone = true;
                                        break;
                                    }
                                    if (dataEntryList[dataEntryRawIndex].DataType == ColumnData.DataType.Formula && dataEntryList[dataEntryRawIndex].BottomRow <= index)
                                    {
                                        dataEntryRawIndex = dataBlock.GetNextRawIndex(dataEntryRawIndex);
                                        if (dataEntryRawIndex >= dataBlockCount || dataEntryList[dataEntryRawIndex].RowIndex > toRow2)
                                        {
                                            columnDone = true;
                                            break;
                                        }
                                    }
                                    startRow = index;
                                    reentry = true;
                                    break;
                                }
                                else
                                {
                                    // An array already flagged IsArrayContent was written earlier
                                    // in this call. It is written again only when defined-name
                                    // retargeting produced a new instance, and in every case its
                                    // rows are skipped.
                                    var newArray = (ArrayFormulaExpression)rawExpression;
                                    if (!ReferenceEquals(expression, rawExpression))
                                    {
                                        var suspendedProcessingUntouchedExpressionRanges = this.SuspendProcessingUntouchedExpressionRanges();
                                        changingSource.SetExpression(newArray.Range, newArray);
                                        this.ResumeProcessingUntouchedExpressionRanges(suspendedProcessingUntouchedExpressionRanges, false);
                                    }
                                    var row2 = ((ArrayFormulaExpression)rawExpression).Range.Row2;
                                    formulaIndex += row2 + 1 - contextRow;
                                    contextRow = row2 + 1;
                                }
                            }
                            else
                            {
                                // Constants and other expressions with none of these flags are
                                // kept as they are. For the rest, ContextRow gives translation the
                                // current cell row.
                                const ExpressionFlags retargetFlags = ExpressionFlags.Function | ExpressionFlags.Operator | ExpressionFlags.Reference;
                                if ((rawExpression._exprFlags & retargetFlags) != 0)
                                {
                                    adjustData.ContextRow = contextRow;
                                    rawExpression = rawExpression.Translate(ref adjustData);
                                }
                                // A changed formula is stored, and the walk restarts at the next
                                // row exactly as in AdjustMoveRange, since the write may reshape
                                // the column storage and the expression range list.
                                if (!ReferenceEquals(expression, rawExpression))
                                {
                                    if (adjustData.values)
                                        columnData.SetExpressionWithoutChangingValue(contextRow, Intern(rawExpression));
                                    else
                                        columnData.SetExpression(contextRow, Intern(rawExpression));
                                    ++contextRow;
                                    if (contextRow > toRow2)
                                    {
                                        columnDone = true;
                                        break;
                                    }
                                    dataBlock = columnData._dataBlock;
                                    dataEntryList = dataBlock.Values;
                                    dataBlockCount = dataEntryList.Length;
                                    dataEntryRawIndex = columnData.GetDataEntryRawIndex(contextRow);
                                    if (dataEntryRawIndex >= dataBlockCount || dataEntryList[dataEntryRawIndex].RowIndex > toRow2)
                                    {
                                        columnDone = true;
                                        break;
                                    }
                                    expressionRanges = _expressionRanges;
                                    startRow = contextRow;
                                    reentry = true;
                                    break;
                                }
                                ++formulaIndex;
                                ++contextRow;
                            }
                        }
                        if (columnDone)
                            break;
                        if (reentry)
                            continue;
                        dataEntryRawIndex = dataBlock.GetNextRawIndex(dataEntryRawIndex);
                        if (dataEntryRawIndex >= dataBlockCount)
                            break;
                    }
                }
                result = dataStorageInChangingSource.NextNonEmptyQuickAccessKey(result, out columnData, out toColumn);
            } while (toColumn <= toColumn2 && toColumn != -1);
            // Removes IsArrayContent from every array formula written above, so later calls treat
            // them as unhandled again.
            if (arrayFormulaCount != 0)
            {
                int index = 0;
                do
                {
                    arrayFormulaExpressions[index]._exprFlags &= ~ExpressionFlags.IsArrayContent;
                }
                while (++index != arrayFormulaCount);
            }
            actionManager.Resume();
        }

        /// <summary>
        /// Disposes the evaluation context once and clears the field, so a second call leaves it
        /// alone. Finalization of the engine is suppressed in either case.
        /// </summary>
        internal void Dispose()
        {
            if (_evaluationContext != null)
            {
                _evaluationContext.Dispose();
                _evaluationContext = null;
            }
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// When async data changes, marks dirty each expression range on the volatile async node's
        /// list. The list is linked through _nextIndex, with 0 ending it, and
        /// FirstPartTailExpressionRangeIndex is the tail of its first part. The first loop runs
        /// from the head through that tail, stopping at the entry that follows it, and the second
        /// continues from there to the end. Nothing is marked when the first part's tail index is
        /// 0.
        /// </summary>
        void IAsyncFunctionManager.OnDataChanged(AsyncApplication application)
        {
            var exprRangeList = _expressionRanges;
            var entry = _volatileAsyncCalcNode.HeadExpressionRangeIndex;
            var firstPartEntry = _volatileAsyncCalcNode.FirstPartTailExpressionRangeIndex;
            if (firstPartEntry != 0)
            {
                var secondPartEntry = exprRangeList[firstPartEntry]._nextIndex;
                do
                {
                    exprRangeList[entry].Container.SetDirty(exprRangeList[entry]._startRow, exprRangeList[entry]._endRow, false, false);
                }
                while ((entry = exprRangeList[entry]._nextIndex) != secondPartEntry);
                if (entry != 0)
                {
                    do
                    {
                        exprRangeList[entry].Container.SetDirty(exprRangeList[entry]._startRow, exprRangeList[entry]._endRow, false, false);
                    }
                    while ((entry = exprRangeList[entry]._nextIndex) != 0);
                }
            }
        }

        public IEvaluationContext EvaluationContext => _evaluationContext;

        /// <summary>
        /// Requesting DynamicArray adds OptimalFlags; otherwise NonSpilledOptimalFlags are added.
        /// This setter writes _calcFeatures directly, so, unlike the _CalcFeatures property, it
        /// does not push settings into the evaluation context or the parsers.
        /// </summary>
        public CalcFeatures CalcFeatures { get => (CalcFeatures)_calcFeatures; set => _calcFeatures = (value & CalcFeatures.DynamicArray) != 0 ? ((_CalcFeatures)value | _CalcFeatures.OptimalFlags) : ((_CalcFeatures)value | _CalcFeatures.NonSpilledOptimalFlags); }

        /// <summary>
        /// True when the Optimal bit is set in the current features.
        /// </summary>
        internal bool IsOptimal => (_calcFeatures & _CalcFeatures.Optimal) != 0;

        /// <summary>
        /// Reads and writes pass straight through to the evaluation context.
        /// </summary>
        public GrapeCity.CalcEngine.CacheOptions CacheOptions { get => _evaluationContext.CacheOptions; set => _evaluationContext.CacheOptions = value; }

        internal _CalcFeatures _CalcFeatures
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => _calcFeatures;
            // Stores the flags and pushes them out. Spilled arrays are set on the evaluation
            // context, and dynamic arrays, field values and whitespace reservation are set on the
            // formula engine of each workbook currently in the set.
            set
            {
                _calcFeatures = value;
                var fieldValue = (value & _CalcFeatures.FieldValue) != 0;
                var dynamicArray = (value & _CalcFeatures.DynamicArray) != 0;
                var reserveWhiteSpaces = (value & _CalcFeatures.ReserveFormulaWhiteSpaces) != 0;

                _evaluationContext._enableSpilledArray = dynamicArray;
                foreach (var workbook in _workbookSet._workbooks)
                {
                    var parser = workbook._formulaEngine;
                    parser._enableDynamicArray = dynamicArray;
                    parser._enableFieldValue = fieldValue;
                    parser.ReserveWhitespaces = reserveWhiteSpaces;
                }
            }
        }

        public Calculation Calculation
        {
            get => _calculation;
            set
            {
                // With background calculation on, the change is made under the engine lock and the
                // background state is recomputed, so releasing the lock may then calculate. Any
                // mode other than Manual counts as automatic.
                if (_backgroundCalculation)
                {
                    AcquireLock();
                    _calculationAutomatic = (_calculation = value) != Calculation.Manual;
                    UpdateBackgroundState();
                    ReleaseLock();
                }
                else
                    _calculationAutomatic = (_calculation = value) != Calculation.Manual;
            }
        }

        /// <summary>
        /// The flag can be changed only while calculation is Manual; otherwise the assignment is
        /// ignored.
        /// </summary>
        public bool CalculateBeforeSave { get => _calculateBeforeSave; set { if (_calculation == Calculation.Manual) _calculateBeforeSave = value; } }

        /// <summary>
        /// Values from 0 to 32767 are accepted, and 0 is stored as 1; anything outside that range
        /// is ignored. Example: 0 stores 1, 100 stores 100, and 40000 leaves the old value.
        /// </summary>
        public int MaximumIterations { get => _maximumIterations; set { if (value >= 0 && value < short.MaxValue + 1) _maximumIterations = Math.Max(1, value); } }

        /// <summary>
        /// Negative values are ignored, and zero is accepted.
        /// </summary>
        public double MaximumChange { get => _maximumChange; set { if (value >= 0) _maximumChange = value; } }

        public bool Iterative { get => _iterative; set => _iterative = value; }

        // reset CalculationThreads if you need processors count information
        internal MultithreadedMode MultithreadedMode
        {
            get => _multithreadedMode;
            set
            {
                // Any mode but Disabled enables multithreading. Automatic also sets the thread
                // count to the current processor count.
                if ((_multithreadingEnabled = (_multithreadedMode = value) != MultithreadedMode.Disabled) && value == MultithreadedMode.Automatic)
                {
                    var processorCount = Environment.ProcessorCount;
                    if (processorCount != _calculationThreads)
                        _calculationThreads = processorCount;
                }
            }
        }

        internal int CalculationThreads
        {
            get => _calculationThreads;
            // The thread count can be set only in Manual mode and only to a positive value;
            // otherwise the assignment is ignored.
            set { if (_multithreadedMode == MultithreadedMode.Manual && value > 0 && _calculationThreads != value) _calculationThreads = value; }
        }

        /// <summary>
        /// [Obsolete], instead of property <c>CalculationOnDemandMode</c>
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Obsolete("This property is deprecated, please use CalculationOnDemandMode instead.")]
        public bool CalculationOnDemand
        {
            // Maps On to true and Semi to false, and in Off mode the getter throws
            // InvalidOperationException. The setter maps true to On and false to Semi, so it never
            // selects Off.
            get => _calculationOnDemandMode switch
            {
                CalculationOnDemandMode.On => true,
                CalculationOnDemandMode.Semi => false,
                _ => throw new System.InvalidOperationException(),
            };
            set => CalculationOnDemandMode = value ? CalculationOnDemandMode.On : CalculationOnDemandMode.Semi;
        }

        public CalculationOnDemandMode CalculationOnDemandMode
        {
            get => _calculationOnDemandMode;
            set
            {
                // Switching to Off runs a full calculation through the workbook set's engine;
                // setting the current mode again does nothing.
                if (_calculationOnDemandMode != value)
                {
                    _calculationOnDemandMode = value;
                    if (value == CalculationOnDemandMode.Off)
                        _workbookSet.CalculationEngine.Calculate();
                }
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool IsCalculationOnDemandDisabled() => _calculationOnDemandMode == CalculationOnDemandMode.Off;

        /// <summary>
        /// True while the painting external variable count is above zero.
        /// </summary>
        public bool IsTrackingVisualChange()
        {
            return _paintingExternalVariableCount > 0;
        }

        /// <summary>
        /// Tracking nests: each start raises the level. Value-change tracking starts only when the
        /// workbook set has the cell-value-changed event available.
        /// </summary>
        internal void StartTrackingDirtyCells()
        {
            if (_workbookSet.IsCellValueChangedEventAvailable())
                _workbookSet.StartTrackingValueChangedCells();
            ++_trackingDirtyCellsLevel;
        }

        /// <summary>
        /// Only the outermost stop, at level 1, does work: it processes pending untouched
        /// expression ranges and then calculates each tracked dirty reference. Calculation can add
        /// new dirty references, so passes repeat until one finds none, with
        /// _calculatingWithoutOnDemand forced true and restored afterwards. The level is lowered on
        /// every call, and value-change tracking is stopped whenever it is active.
        /// </summary>
        internal void StopTrackingDirtyCells()
        {
            var trackingDirtyCellsLevel = _trackingDirtyCellsLevel;
            if (trackingDirtyCellsLevel == 1)
            {
                if (!_isProcessingUntouched && _untouchedCalcNode.HeadExpressionRangeIndex != 0)
                    ProcessUntouchedExpressionRanges();
                var count = _dirtyCellReferences._size;
                if (count != 0)
                {
                    var origin = _calculatingWithoutOnDemand;
                    _calculatingWithoutOnDemand = true;
                    do
                    {
                        // The buffer is taken before the list is cleared, and this pass reads the
                        // count entries that were collected in it.
                        var innerArray = _dirtyCellReferences._innerArray;
                        _dirtyCellReferences.Clear();
                        for (var index = 0; index < count; ++index)
                        {
                            var reference = innerArray[index];
                            ref var range = ref reference._range;
                            reference.WorksheetInternal.EnsureCalculated(range.Row, range.Column, range.Row2, range.Column2);
                        }
                        if (!_isProcessingUntouched && _untouchedCalcNode.HeadExpressionRangeIndex != 0)
                            ProcessUntouchedExpressionRanges();
                        count = _dirtyCellReferences._size;
                        
                    }
                    while (count != 0);
                    _calculatingWithoutOnDemand = origin;
                }
            }
            _trackingDirtyCellsLevel = trackingDirtyCellsLevel - 1;
            if (_workbookSet.IsTrackingCellValueChanges())
                _workbookSet.StopTrackingValueChangedCells();
        }

        internal bool IsTrackingDirtyCells()
        {
            return _trackingDirtyCellsLevel != 0;
        }

        internal void TrackDirtyCell(Worksheet worksheet, int row, int column, int row2, int column2)
        {
            _dirtyCellReferences.Add(new WorksheetReference(worksheet, row, column, row2, column2));
        }

        internal void TrackDirtyCell(Worksheet worksheet, int row, int column)
        {
            _dirtyCellReferences.Add(new WorksheetReference(worksheet, row, column));
        }

        /// <summary>
        /// Tracks the rows an expression range covers, from its start row to its end row, in its
        /// container's column. Ranges whose container is not on a Worksheet are not tracked.
        /// </summary>
        internal void TrackDirtyCell(int exprRangeIndex)
        {
            ref var exprRange = ref _expressionRanges[exprRangeIndex];
            var container = exprRange.Container;
            if (container.GetWorksheet() is Worksheet worksheet)
            {
                var column = container.GetColumnIndex();
                TrackDirtyCell(worksheet, exprRange._startRow, column, exprRange._endRow, column);
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool BackgroundCalculation
        {
            get => _backgroundCalculation;
            set
            {
                // Only a real change takes the lock, stores the flag and recomputes the background
                // state.
                if (_backgroundCalculation != value)
                {
                    AcquireLock();
                    _backgroundCalculation = value;
                    UpdateBackgroundState();
                    ReleaseLock();
                }
            }
        }

        void UpdateBackgroundState()
        {
            // Background calculation runs only when it is requested and calculation is not Manual.
            IsBackgroundCalculationEnabled = _backgroundCalculation && Calculation != Calculation.Manual;
        }

        public ReferenceStyle ReferenceStyle
        {
            get => _referenceStyle;
            set
            {
                // On a change, the A1 flag is pushed to the formula engine of each workbook in the
                // set.
                if (_referenceStyle != value)
                {
                    var isA1Reference = (_referenceStyle = value) == ReferenceStyle.A1;
                    foreach (var workbook in _workbookSet._workbooks)
                        workbook._formulaEngine._isA1Reference = isA1Reference;
                }
            }
        }

        internal bool IsA1Reference => _referenceStyle == ReferenceStyle.A1;

        internal bool AutoCalculation => _calculationAutomatic && !SuspendCalculation;

        /// <summary>
        /// Decides whether reading a worksheet value should calculate, and returns false while a
        /// dependency step runs. Under unsuspended automatic calculation, with table formulas
        /// counting only when Calculation is Automatic, it returns true when on-demand is bypassed
        /// or the mode is On. With dirty cells pending, a value read outside untouched processing
        /// and value-change tracking runs a full Calculate and returns false; other cases return
        /// true. Without dirty cells it returns accessingValue. Otherwise a manual calculation
        /// accepts only its own worksheet or workbook.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool IsAutoCalculation(WorksheetBase worksheet, bool accessingValue = true, bool isTableFormula = false)
        {
            if (_processingDependencyStep == 0)
            {
                if (_calculationAutomatic)
                {
                    if (!isTableFormula || _calculation == Calculation.Automatic)
                    {
                        if (!SuspendCalculation)
                        {
                            if (_calculatingWithoutOnDemand || _calculationOnDemandMode == CalculationOnDemandMode.On)
                                return true;
                            if (_dirtyCellsAvailable)
                            {
                                if (accessingValue && !_isProcessingUntouched && !_workbookSet.IsTrackingCellValueChanges())
                                {
                                    Calculate();
                                    return false;
                                }
                                else
                                    return true;
                            }
                            else
                                return accessingValue;
                        }
                    }
                }
                if (_manualCalculating)
                    return worksheet == _manualCalculationWorksheet || worksheet._workbook == _manualCalculationWorkbook;
            }
            return false;
        }

        /// <summary>
        /// A reentrant lock over the workbook set. The owning thread only raises _lockCount. Other
        /// threads wait on the workbook set's monitor until the count is 0, counting themselves in
        /// _lockWaiters, and then take ownership with a count of 1.
        /// </summary>
        internal void AcquireLock()
        {
            var lockingThread = Thread.CurrentThread;
            if (lockingThread == _lockOwner)
                ++_lockCount;
            else
            {
                lock (_workbookSet)
                {
                    while (_lockCount != 0)
                    {
                        ++_lockWaiters;
                        System.Threading.Monitor.Wait(_workbookSet);
                        --_lockWaiters;
                    }
                    _lockCount = 1;
                    _lockOwner = lockingThread;
                }
            }
        }

        /// <summary>
        /// Must be called by the owning thread, once per AcquireLock. On the last release, unless
        /// calculation is Manual, the workbook set's engine calculates before ownership is dropped.
        /// Then one waiting thread is woken; with no waiters, a background pass is queued on the
        /// thread pool when that calculation returned true and background calculation is on.
        /// </summary>
        internal void ReleaseLock()
        {
            if (_lockOwner != Thread.CurrentThread)
                throw new InvalidOperationException("ReleaseLock() must matchs with AcquireLock().");
            var lockCount = _lockCount - 1;
            if (lockCount == 0)
            {
                var hasCalculated = _calculation != Calculation.Manual && _workbookSet._calcEngine.Calculate(false);
                lock (_workbookSet)
                {
                    if (_lockWaiters != 0)
                        System.Threading.Monitor.Pulse(_workbookSet);
                    else if (hasCalculated && _backgroundCalculation)
                        ThreadPool.QueueUserWorkItem(_backgroundCalculationCallback, this);
                    _lockOwner = null;
                    _lockCount = 0;
                }
            }
            else
                _lockCount = lockCount;
        }

        /// <summary>
        /// Thread-pool callback queued by ReleaseLock; its state is the engine itself, used through
        /// its host interface.
        /// </summary>
        static void RunBackgroundCalculation(object state)
        {
            ((ICalculationEngineHost)state).OnPendingFinalize();
        }

        public bool IsCircularCell(IWorksheet worksheet, int row, int column)
        {
            return IsCircularCell((Worksheet)worksheet, row, column);
        }

        /// <summary>
        /// Reports whether a formula cell was calculated and found in a circular reference. A cell
        /// whose formula value is still undefined is calculated on its own first. A missing column
        /// gives false, and so does a cell with no formula data.
        /// </summary>
        internal bool IsCircularCell(Worksheet worksheet, int row, int column)
        {
            var columnData = worksheet._dataStorage[column];
            if (columnData != null)
            {
                ref var formulaDataRef = ref columnData.TryGetFormulaDataRef(row, out var exists);
                if ((formulaDataRef._flags & FormulaData.FormulaDataFlags.UndefinedValue) != 0)
                    worksheet.EnsureCalculated(_evaluationContext, row, column, row, column, (_calcFeatures & _CalcFeatures.DynamicArray) != 0);
                return exists && (formulaDataRef._flags & (FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.CircularReference)) == (FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.CircularReference);
            }
            return false;
        }

        /// <summary>
        /// Recalculates every workbook in the set. Pending dirty state is cleared, and on-demand is
        /// bypassed for the run. The evaluation cache is captured and released around the run when
        /// CacheOptions is not None, and value-change tracking brackets it when the event is
        /// available. The finally block restores the on-demand flag and releases the cache even if
        /// a workbook throws. Each workbook's UI is then notified of a layout change.
        /// </summary>
        public void Calculate()
        {
            _dirtyCellsAvailable = false;
            _calculatingWithoutOnDemand = true;
            var workbookSet = _workbookSet;
            var workbooks = workbookSet._workbooks;
            var count = workbooks.Count;
            var calcContext = _evaluationContext;
            var useCache = calcContext.CacheOptions != CacheOptions.None;
            if (useCache)
                calcContext.CaptureCaching();
            try
            {
                var cellValueChangedEventEnabled = workbookSet.IsCellValueChangedEventAvailable();
                if (cellValueChangedEventEnabled)
                    workbookSet.StartTrackingValueChangedCells();
                for (var index = 0; index < count; ++index)
                    CalculateInternal(workbooks[index], -1, false, false);
                if (cellValueChangedEventEnabled)
                    workbookSet.StopTrackingValueChangedCells();
            }
            finally
            {
                _calculatingWithoutOnDemand = false;
                if (useCache)
                    calcContext.ReleaseCaching();
            }
            for (var index = 0; index < count; ++index)
                workbooks[index].NotifyUI(ActionCategory.Layout);
        }
    }
}

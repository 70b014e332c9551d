/*
 * Computes AVERAGE and AVERAGEA by building a running sum and a count across all arguments and
 * dividing only at the end. Both evaluation entry points funnel into EvaluateCoreInternal, which
 * picks the counting options and calls the expression-based Calculate. That overload evaluates
 * each argument and passes the resulting value to a per-value SumWithCount that dispatches on its
 * kind: scalars, single, multi-area and 3D references, and constant arrays. Range references are
 * walked block by block with ColumnDataJumper over stored cell data and formula results. Any
 * failure is reported by setting context.Error, which stops the loops early, and a count of zero
 * yields a division-by-zero error.
 */
using GrapeCity.CalcEngine;
using System;
using System.Runtime.CompilerServices;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// Aggregates numbers for the AVERAGE family; the static helpers are internal so they can be
    /// called with a caller-supplied GettingNumberOptions and argument range.
    /// </summary>
    internal sealed class AverageFunctionExpression : MultiArgumentsFunctionExpression
    {
        public AverageFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }
    
        /// <summary>
        /// Returns false for every argument index and context, so no argument of this function is
        /// evaluated as a single cell.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return false;
        }

        /// <summary>
        /// Returns false for every index, so no argument is wrapped in a single-value function.
        /// </summary>
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        /// <summary>
        /// Returns false for every index: arguments keep their full reference or array shape
        /// instead of being reduced to one cell.
        /// </summary>
        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        /// <summary>
        /// Returns true as soon as any argument carries an added implicit intersection operator;
        /// with no arguments, or none marked, it returns false.
        /// </summary>
        internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
        {
            for (int i = 0, j = ExpressionCount; i < j; i++)
            {
                if (GetExpression(i).IsImplicitIntersectionOperatorAdded())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// allowSpilling is not used here; the two entry points differ only in the rebuild flag,
        /// which makes arguments evaluate through EvaluateRebuild instead of EvaluateCore.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // RequestSingleCellEvaluating is called only inside an array formula because of the
            // short-circuit &&; its result is written to _isCalculatingSingleCellFormula after the
            // calculation finishes.
            bool isCalculatingArray = context.IsCalculatingArrayFormula;
            bool singleCell = isCalculatingArray && context.RequestSingleCellEvaluating();
            GettingNumberOptions options = GettingNumberOptions.Default;

            BuiltinFunction functionId = _function._functionId;
            // AVERAGEA also counts text and logicals: in a range holding 2, "x" and TRUE, AVERAGE
            // gives 2/1 = 2, while AVERAGEA gives (2 + 0 + 1)/3 = 1.
            if (functionId == GrapeCity.CalcEngine.BuiltinFunction.AVERAGEA)
                options.IncludeTextAndLogical = true;
            // Start index 0 means every argument takes part; the result is 0 when an error was
            // set, and the caller reads context.Error.
            result.SetValue(context, Calculate(context, result, _arguments, 0, ref options, rebuild));

            if (isCalculatingArray)
                context._isCalculatingSingleCellFormula = singleCell;
        }

        /// <summary>
        /// Reads argLength already computed argument values from the context instead of evaluating
        /// expressions. For example, a sum of 9 over a count of 3 returns 3.
        /// </summary>
        internal static double Calculate(EvaluationContext context, int argStartIndex, int argLength, ref GettingNumberOptions options, bool rebuild)
        {
            double tempSum;
            int count;
            SumWithCount(context, argStartIndex, argLength, out tempSum, out count, ref options, rebuild);

            // No countable value was found, for example when only empty cells or skipped text were
            // seen, so the average is undefined; 0 is returned alongside the error.
            if (count == 0)
            {
                context.Error = CalcError.DivisionByZero;
                return 0;
            }
            return tempSum / count;
        }

        /// <summary>
        /// Evaluates the expressions from argStartIndex to the end of _arguments, reusing result as
        /// the scratch value for every argument.
        /// </summary>
        internal static double Calculate(EvaluationContext context, Value result, Expression[] _arguments, int argStartIndex, ref GettingNumberOptions options, bool rebuild)
        {
            double tempSum;
            int count;
            SumWithCount(context, result, _arguments, argStartIndex, out tempSum, out count, ref options, rebuild);

            if (count == 0)
            {
                context.Error = CalcError.DivisionByZero;
                return 0;
            }
            return tempSum / count;
        }

        /// <summary>
        /// Adds up one already evaluated value; sum and count start at zero, so a value that
        /// contributes nothing leaves both at 0.
        /// </summary>
        internal static void SumWithCount(EvaluationContext context, Value temporaryValue, out double sum, out int count, ref GettingNumberOptions options, bool rebuild)
        {
            sum = 0;
            count = 0;

            ValueType valueType = temporaryValue._valueType;
            switch (valueType)
            {
                case ValueType.Error:
                    {
                        // An error argument passes its own error code on, with sum and count left
                        // at 0.
                        context.Error = temporaryValue._error;
                    }
                    break;

                case ValueType.Reference:
                case ValueType.AdjustableReference:
                case ValueType.SubReference:
                    {
                        // A reference without its own source is read from the context's reference
                        // source, i.e. the sheet the formula is evaluated on.
                        WorksheetBase worksheet = (WorksheetBase)(temporaryValue.ReferenceSource ?? context._contextRefSource);
                        RangeReference rangeReference = temporaryValue.GetAccessibleReference(context);
                        sum = Calculate(context, worksheet, rangeReference.Row, rangeReference.Column, rangeReference.Row2, rangeReference.Column2, out count, ref options, rebuild);
                    }
                    break;

                // Each area is summed separately and the partial counts are added, so a cell lying
                // in two areas is counted once for each area.
                case ValueType.MultiReference:
                    {
                        WorksheetBase worksheet = (WorksheetBase)(temporaryValue.ReferenceSource ?? context._contextRefSource);
                        for (int i = 0, j = temporaryValue.ReferenceCount; i < j; i++)
                        {
                            RangeReference rangeReference = temporaryValue.GetAccessibleMultiReference(context, i);
                            int tempCount;
                            sum += Calculate(context, worksheet, rangeReference.Row, rangeReference.Column, rangeReference.Row2, rangeReference.Column2, out tempCount, ref options, rebuild);
                            count += tempCount;
                        }
                    }
                    break;

                case ValueType.ValuesArray:
                    {
                        // Constant arrays only consult IncludeTextAndLogical; the other options
                        // apply to range walking.
                        ArrayConstants arrayConstants = temporaryValue.GetValuesArray();
                        sum = SumWithCount(context, arrayConstants, out count, options.IncludeTextAndLogical);
                    }
                    break;

                case ValueType.ExpressibleObject:
                    {
                        ArrayConstants arrayConstants = ((CellRange)temporaryValue._obj).ArrayValues;
                        sum = SumWithCount(context, arrayConstants, out count, options.IncludeTextAndLogical);
                    }
                    break;

                case ValueType.Reference3D:
                    {
                        // The bounds are inclusive: every sheet from Start3DReferenceIndex through
                        // End3DReferenceIndex is visited, with the area resolved per sheet.
                        for (int i = temporaryValue.Start3DReferenceIndex, j = temporaryValue.End3DReferenceIndex; i <= j; i++)
                        {
                            WorksheetBase worksheet = (WorksheetBase)context.GetReferenceSource(i);
                            RangeReference rangeReference = temporaryValue.GetAccessibleReference3D(context, worksheet);
                            int tempCount;
                            sum += Calculate(context, worksheet, rangeReference.Row, rangeReference.Column, rangeReference.Row2, rangeReference.Column2, out tempCount, ref options, rebuild);
                            count += tempCount;
                        }
                    }
                    break;

                default:
                    {
                        // GetNumber converts the scalar; when the conversion sets an error the
                        // method returns before counting, so a failed value never increases the
                        // count.
                        sum += temporaryValue.GetNumber(context, true);
                        if (context.Error != CalcError.None)
                            return;
                        count++;
                    }
                    break;
            }
        }

        /// <summary>
        /// Every argument is evaluated into the same temporaryValue and consumed at once, so its
        /// contents are only valid until the next argument is evaluated.
        /// </summary>
        internal static void SumWithCount(EvaluationContext context, Value temporaryValue, Expression[] _arguments, int argStartIndex, out double sum, out int count, ref GettingNumberOptions options, bool rebuild)
        {
            sum = 0;
            count = 0;
            int tempCount = 0;
            double tempSum = 0;
            for (int i = argStartIndex, length = _arguments.Length; i < length; i++)
            {
                if (rebuild)
                    _arguments[i].EvaluateRebuild(context, temporaryValue);
                else
                    _arguments[i].EvaluateCore(context, temporaryValue, true);
                // With AllowOnlyReference, any value whose type is ordered before Reference, i.e.
                // not a reference, fails: an error value keeps its own code and anything else
                // becomes #VALUE!.
                if (options.AllowOnlyReference && temporaryValue._valueType < ValueType.Reference)
                {
                    if (temporaryValue._valueType == ValueType.Error)
                    {
                        context.Error = temporaryValue._error;
                    }
                    else
                    {
                        context.Error = CalcError.Value;
                    }
                    if (rebuild)
                    {
                        // In rebuild mode the remaining arguments are still rebuilt, so every
                        // argument's EvaluateRebuild runs even after an early failure; their
                        // values are discarded.
                        while (++i < length) { _arguments[i].EvaluateRebuild(context, temporaryValue); }
                    }
                    return;
                }
                SumWithCount(context, temporaryValue, out tempSum, out tempCount, ref options, rebuild);
                sum += tempSum;
                count += tempCount;
                // Stops after an error or after a circular reference is detected when circular
                // evaluation is not allowed to continue.
                if (context._calcError != CalcError.None || (!context._continueIfCircular && context._circularDetected))
                {
                    if (rebuild)
                    {
                        while (++i < length) { _arguments[i].EvaluateRebuild(context, temporaryValue); }
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Same accumulation over values stored in the context; unlike the expression overload it
        /// does not rebuild the remaining arguments when it stops early.
        /// </summary>
        private static void SumWithCount(EvaluationContext context, int argStartIndex, int argLength, out double sum, out int count, ref GettingNumberOptions options, bool rebuild)
        {
            sum = 0;
            count = 0;
            int tempCount = 0;
            double tempSum = 0;
            // Turns the length into an exclusive end index: start 2 with length 3 gives 5, so
            // indexes 2, 3 and 4 are read.
            argLength += argStartIndex;
            for (int i = argStartIndex; i < argLength; i++)
            {
                Value temporaryValue = context.GetValue(i);
                if (options.AllowOnlyReference && temporaryValue._valueType < ValueType.Reference)
                {
                    if (temporaryValue._valueType == ValueType.Error)
                    {
                        context.Error = temporaryValue._error;
                    }
                    else
                    {
                        context.Error = CalcError.Value;
                    }
                    return;
                }

                SumWithCount(context, temporaryValue, out tempSum, out tempCount, ref options, rebuild);
                sum += tempSum;
                count += tempCount;

                if (context.Error != CalcError.None)
                    return;
            }
        }

        /// <summary>
        /// Sums one rectangular area of a sheet and returns its count through count; inside it, an
        /// error ends the walk and returns the sum gathered so far, with the error in
        /// context.Error.
        /// </summary>
        internal static double Calculate(EvaluationContext context, WorksheetBase worksheet, int row, int column, int row2, int column2,
            out int count, ref GettingNumberOptions options, bool rebuild)
        {
            bool continueIfCircular = context._continueIfCircular;
            // Once a circular reference has been detected and evaluation may not continue, the
            // area contributes nothing.
            if (!continueIfCircular && context._detectingCircularReferences && context._circularDetected)
            {
                count = 0;
                return 0;
            }

            int endRow;
            LayoutManager layoutManager;
            // Rows are processed in blocks from row to endRow; after each block
            // NextVisibleRowRange can move both forward so hidden rows are skipped.
            row = AggregateFunctionExpression.InitAggregateFunction(worksheet, row, row2, ref options, out endRow, out layoutManager);
            double sum = 0;
            count = 0;

            ColumnDataJumper columnDataJumper = default(ColumnDataJumper);
            bool enableSpilledArray = context._enableSpilledArray;
            // The formula expression table is only needed when aggregate functions must be
            // excluded; otherwise it stays null and is never read.
            ExpressionRange[] expressionRanges = options.AllowAggregateFunctions ? null : worksheet._workbookSet._calcEngine._expressionRanges;

            while (endRow <= row2)
            {
                // With spilled arrays enabled, every formula in the block is calculated before
                // reading, which is why the per-cell EnsureCalculated further down is skipped in
                // that mode.
                if (enableSpilledArray)
                {
                    worksheet._dataStorage.EnsureCalculated((SpreadEvaluationContext)context,
                        row, column, endRow, column2, true, true, true, false);
                    if (!continueIfCircular && context._detectingCircularReferences && context._circularDetected)
                        return 0;
                }

                ColumnData columnBlocks = columnDataJumper.Init(worksheet, column, column2, row, endRow,
                    false, options.AllowAggregateFunctions);
                // Fetched again after Init when the column uses data binding, so the table matches
                // what Init set up.
                if (columnDataJumper._isUsedDataBinding)
                    expressionRanges = options.AllowAggregateFunctions ? null : worksheet._workbookSet._calcEngine._expressionRanges;
                while (columnBlocks != null)
                {
                    while (columnDataJumper.MoveNextBlock())
                    {
                        // Data types ordered from Zero through TimeSpan are numeric-like blocks
                        // summed in bulk, and each cell in the block is counted.
                        if (columnDataJumper.DataType >= ColumnData.DataType.Zero && columnDataJumper.DataType <= ColumnData.DataType.TimeSpan)
                        {
                            sum += ColumnDataJumperHelper.Sum(ref columnDataJumper, context._date1904, context.ExcelDateTimeCompatible);
                            count += columnDataJumper.Length;
                        }
                        else
                        {
                            switch (columnDataJumper.DataType)
                            {
                                case ColumnData.DataType.Formula:
                                    {
                                        SpreadEvaluationContext spreadEvaluationContext = (SpreadEvaluationContext)context;
                                        FormulaData[] formulaDataArray = columnBlocks._formulaDataHeap.Values;
                                        int rowIndex = columnDataJumper.RowIndex;
                                        for (int i = columnDataJumper.ArrayIndex, endIndex = i + columnDataJumper.Length; i < endIndex; i++, rowIndex++)
                                        {
                                            // A formula whose expression contains an aggregate
                                            // function is skipped entirely: it adds neither to the
                                            // sum nor to the count.
                                            if (!options.AllowAggregateFunctions && expressionRanges[formulaDataArray[i]._exprRangeIndex].Expression.ContainsAggregateFunction())
                                                continue;
                                            if (!enableSpilledArray)
                                            {
                                                // Calculates the cell on demand; a circular result
                                                // is acted on only during a rebuild with circular
                                                // detection on, and a cancel request abandons the
                                                // area with 0.
                                                switch (formulaDataArray[i].EnsureCalculated(spreadEvaluationContext, columnBlocks, rowIndex))
                                                {
                                                    case FormulaData.CalculateResult.CircularReference:
                                                        if (rebuild && context._detectingCircularReferences)
                                                        {
                                                            if (columnDataJumper._isUsedDataBinding)
                                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                                            // Starts from the circular cell's own error when it
                                                            // holds one, otherwise from no error.
                                                            CalcError calcError = formulaDataArray[i]._valueType == FormulaData.ValueType.Error ? formulaDataArray[i].Error : CalcError.None;
                                                            // When evaluation continues past circular references
                                                            // a copy of the jumper is passed, so any change the
                                                            // helper makes through ref leaves the ongoing walk
                                                            // untouched; otherwise the walk ends here and the
                                                            // jumper itself can be passed.
                                                            if (continueIfCircular)
                                                            {
                                                                var columnJumper = columnDataJumper;
                                                                calcError = ColumnDataJumperHelper.GetExcelCompatibleError(ref columnJumper, worksheet, row, columnBlocks.ColumnIndex + 1,
                                                                    rowIndex - 1, column2, rowIndex - 1 + 1, calcError);
                                                            }
                                                            else
                                                            {
                                                                calcError = ColumnDataJumperHelper.GetExcelCompatibleError(ref columnDataJumper, worksheet, row, columnBlocks.ColumnIndex + 1,
                                                                    rowIndex - 1, column2, rowIndex - 1 + 1, calcError);
                                                            }
                                                            // An error from the helper is reported; without one,
                                                            // the reference is only flagged as circular.
                                                            if (calcError != CalcError.None)
                                                                context.Error = calcError;
                                                            else
                                                                context._circularDetected = true;
                                                            if (!continueIfCircular)
                                                                return 0;
                                                        }
                                                        break;

                                                    case FormulaData.CalculateResult.CancelRequested:
                                                        if (columnDataJumper._isUsedDataBinding)
                                                            columnDataJumper.ColumnData.ReleaseInternedStrings(); 
                                                        return 0;
                                                }
                                            }
                                            // Number, Date and TimeSpan results add their value
                                            // and count once; Zero counts without adding; error
                                            // kinds are ignored unless IncludeError is set.
                                            switch (formulaDataArray[i]._valueType)
                                            {
                                                case FormulaData.ValueType.Number:
                                                    sum += formulaDataArray[i].Value;
                                                    count++;
                                                    break;

                                                case FormulaData.ValueType.Error:
                                                    // When errors are not included the cell is skipped
                                                    // and the loop moves on to the next formula.
                                                    if (!options.IncludeError)
                                                        continue;
                                                    {
                                                        // The first error met ends the whole area walk,
                                                        // returning the sum so far with the error in
                                                        // context.Error.
                                                        context.Error = ColumnDataJumperHelper.GetExcelCompatibleError(ref columnDataJumper, worksheet, row, columnBlocks.ColumnIndex + 1,
                                                            rowIndex - 1, column2, rowIndex - 1 + 1, formulaDataArray[i].Error);
                                                        if (columnDataJumper._isUsedDataBinding)
                                                            columnDataJumper.ColumnData.ReleaseInternedStrings(); 
                                                        return sum;
                                                    }

                                                case FormulaData.ValueType.SpilledArrayError:
                                                    if (!options.IncludeError)
                                                        continue;
                                                    {
                                                        context.Error = ColumnDataJumperHelper.GetExcelCompatibleError(ref columnDataJumper, worksheet, row, columnBlocks.ColumnIndex + 1,
                                                            rowIndex - 1, column2, rowIndex - 1 + 1, CalcError.SpilledArrayError);
                                                        if (columnDataJumper._isUsedDataBinding)
                                                            columnDataJumper.ColumnData.ReleaseInternedStrings(); 
                                                        return sum;
                                                    }

                                                case FormulaData.ValueType.Zero:
                                                    count++;
                                                    break;

                                                case FormulaData.ValueType.Date:
                                                    // Dates become serial numbers under the workbook's
                                                    // 1904 date-system setting.
                                                    sum += CalcHelper.ToNumber(formulaDataArray[i].Date, context.Date1904, context.ExcelDateTimeCompatible);
                                                    count++;
                                                    break;

                                                case FormulaData.ValueType.TimeSpan:
                                                    sum += CalcHelper.ToNumber(formulaDataArray[i].TimeSpan);
                                                    count++;
                                                    break;

                                                case FormulaData.ValueType.SpilledArray:
                                                    // Only the first value of a spilled array is
                                                    // aggregated, and it counts as one value.
                                                    sum += AggregateFunctionExpression.AggregateValue(context, ref formulaDataArray[i].ArrayReference.FirstValue);
                                                    count++;
                                                    break;
                                            }
                                        }
                                    }
                                    break;

                                // Error cells keep their code in the byte heap at ArrayIndex; only
                                // the first cell of the block is reported, since the method
                                // returns at once.
                                case ColumnData.DataType.Error:
                                    {
                                        if (!options.IncludeError)
                                            break;
                                        if (columnDataJumper._isUsedDataBinding)
                                            columnDataJumper.ColumnData.ReleaseInternedStrings(); 
                                        context.Error = ColumnDataJumperHelper.GetExcelCompatibleError(ref columnDataJumper, worksheet, row, columnBlocks.ColumnIndex + 1,
                                            columnDataJumper.RowIndex - 1, column2, columnDataJumper.RowIndex - 1 + 1, (CalcError)columnBlocks._byteHeap.Values[columnDataJumper.ArrayIndex]);
                                         if (columnDataJumper._isUsedDataBinding)
                                            columnDataJumper.ColumnData?.ReleaseInternedStrings(); 
                                        return sum;
                                    }

                                case ColumnData.DataType.String:
                                    {
                                        // Text adds nothing to the sum, but under AVERAGEA each
                                        // string cell raises the count.
                                        if (!options.IncludeTextAndLogical)
                                            break;
                                        count += columnDataJumper.Length;
                                    }
                                    break;

                                // Each nonzero byte counts as TRUE: TRUE, FALSE, TRUE adds 2 to
                                // the sum and 3 to the count.
                                case ColumnData.DataType.Boolean:
                                    {
                                        if (!options.IncludeTextAndLogical)
                                            break;
                                        byte[] booleanArray = columnBlocks._byteHeap.Values;
                                        for (int i =  columnDataJumper.ArrayIndex, end = i+ columnDataJumper.Length; i < end; i++)
                                        {
                                            if (booleanArray[i] != 0)
                                                sum += 1;
                                        }
                                        count +=  columnDataJumper.Length;
                                    }
                                    break;
                            }
                        }
                    }
                    // Moves to the next column that has data within the same rows; null ends this
                    // row block.
                    columnBlocks = columnDataJumper.MoveNextNonEmptyColumn();
                }
                // When hidden rows are allowed the loop ends after this block; otherwise it
                // continues with the next visible row block and stops once none remains up to
                // row2.
                if (options.AllowHidden || !AggregateFunctionExpression.NextVisibleRowRange(out row, ref endRow, row2, layoutManager))
                    break;
            }
            return sum;
        }

        /// <summary>
        /// Walks the constant array in flat order over rowCount times columnCount items; the first
        /// error aborts with 0 and that error set.
        /// </summary>
        internal static double SumWithCount(EvaluationContext context, ArrayConstants valuesArray, out int count, bool includeText)
        {
            CellValue[] cellValues = valuesArray.GetArrayItems();
            double sum = 0;
            count = 0;
            for (int i = 0, j = valuesArray._rowCount * valuesArray._columnCount; i < j; i++)
            {
                // Kinds without a case, such as logicals, are neither summed nor counted: {1, "a",
                // 3} averages to 4/2 = 2, or to 4/3 when text is included.
                ValueType valueType = cellValues[i]._valueType;
                switch (valueType)
                {
                    case ValueType.Error:
                        {
                            context.Error = cellValues[i]._error;
                            return 0;
                        }

                    case ValueType.Number:
                        {
                            sum += cellValues[i]._number;
                            count++;
                        }
                        break;

                    case ValueType.String:
                        {
                            if (!includeText)
                                break;
                            count++;
                        }
                        break;

                    case ValueType.Date:
                        {
                            // Dates and times add their serial value to the sum and increase
                            // the count.
                            sum += CalcHelper.ToNumber(cellValues[i]._date, context.Date1904, context.ExcelDateTimeCompatible);
                            count++;
                        }
                        break;

                    case ValueType.Time:
                        {
                            sum += CalcHelper.ToNumber(cellValues[i]._timeSpan);
                            count++;
                        }
                        break;
                }
            }
            return sum;
        }

        /// <summary>
        /// Formatting is taken unchanged from the shared base implementation.
        /// </summary>
        internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            return base.GetAutoFormattingCore(worksheet,row,column,out isFromCell);
        }
    }
}

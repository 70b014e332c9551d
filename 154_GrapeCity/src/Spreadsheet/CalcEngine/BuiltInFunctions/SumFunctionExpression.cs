/*
 * Implements a summing aggregate over any mix of scalars, single-area, multi-area and 3D
 * references, and constant arrays, and exposes static helpers that take their own
 * GettingNumberOptions. Evaluation first fills a block of context value slots with the evaluated
 * arguments and then folds each slot into a running total. Any error stops the fold, and so does a
 * detected circular reference unless circular evaluation is allowed to continue. Reference
 * arguments are summed block by block through a ColumnDataJumper, which forces formulas to be
 * calculated first. The options decide whether hidden rows, aggregate formulas and error cells are
 * skipped. Errors are reported through context.Error.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class SumFunctionExpression : MultiArgumentsFunctionExpression
    {
        /// <summary>
        /// Flag values returned by the EnsureCalculated calls in the range summation.
        /// </summary>
        private const byte CircularReferenceDetected = 1;
        private const byte NonNumberValue = 2;

        public SumFunctionExpression(Function function, Expression[] args) : base(function, args) { }

        /// <summary>
        /// Arguments are never reduced to a single cell, wrapped by a single-value function or
        /// implicitly intersected, so whole ranges are summed.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex,
            int firstArgResultIndex) => false;

        internal override bool ShouldWrapBySingleFunction(int expressionIndex) => false;

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) => false;

        /// <summary>
        /// The formula is exported as an array formula when any argument carries an explicit
        /// implicit-intersection operator.
        /// </summary>
        internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
        {
            for (int i = 0, count = ExpressionCount; i < count; i++)
            {
                if (GetExpression(i).IsImplicitIntersectionOperatorAdded())
                {
                    return true;
                }
            }
            return false;
        }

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
            // Single-cell evaluation is requested only inside an array formula, and the previous
            // flag is restored afterwards; outside array formulas the flag is left untouched.
            bool isCalculatingArrayFormula = context.IsCalculatingArrayFormula;
            bool isCalculatingSingleCellFormula = isCalculatingArrayFormula && context.RequestSingleCellEvaluating();
            ((PrimitiveValue)result).SetValue(context, Calculate(context, _arguments, 0, ref GettingNumberOptions.Default, rebuild));

            if (isCalculatingArrayFormula)
            {
                context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormula;
            }
        }

        /// <summary>
        /// Sums the values already stored in context slots argumentStartIndex to argumentStartIndex
        /// + argumentLength - 1, stopping at the first slot that sets an error; the rebuild flag is
        /// not consulted here.
        /// </summary>
        internal static double Calculate(EvaluationContext context, int argumentStartIndex, int argumentLength, ref GettingNumberOptions options, bool rebuild)
        {
            double sum = 0;
            for (int i = argumentStartIndex, count = argumentStartIndex + argumentLength; i < count; i++)
            {
                Value argValue = context.GetValue(i);
                sum = Calculate(context, argValue, ref options, sum);
                if (context.Error != CalcError.None)
                {
                    break;
                }
            }
            return sum;
        }

        /// <summary>
        /// Adds one evaluated argument to sum and returns the new total; on error it sets
        /// context.Error and returns 0, so callers check the error rather than the total.
        /// </summary>
        internal static double Calculate(EvaluationContext context, Value argValue, ref GettingNumberOptions options, double sum)
        {
            RangeReference reference;
            WorksheetBase worksheet;

            // When only references are accepted, any value ordered before ValueType.Range is
            // rejected: an error value keeps its own error and anything else gives #VALUE!.
            if (options.AllowOnlyReference && ((PrimitiveValue)argValue)._valueType < ValueType.Range)
            {
                if (((PrimitiveValue)argValue)._valueType == ValueType.Error)
                {
                    context.Error = ((PrimitiveValue)argValue)._error;
                }
                else
                {
                    context.Error = CalcError.Value;
                }

                return 0;
            }

            // An error left by an earlier argument turns this call into a no-op that returns 0.
            if (context.Error != CalcError.None)
            {
                return 0;
            }

            switch (((PrimitiveValue)argValue)._valueType)
            {
                case ValueType.Error:
                    context.Error = ((PrimitiveValue)argValue)._error;
                    return 0;
                // Rich values cannot be summed and give #VALUE!; other objects are converted with
                // GetNumber.
                case ValueType.Object:
                    if (((PrimitiveValue)argValue)._obj is IRichValue)
                    {
                        context.Error = CalcError.Value;
                        return 0;
                    }
                    sum += ((PrimitiveValue)argValue).GetNumber(context, true);
                    break;
                // A single-area value is summed over its accessible rectangle on the value's own
                // sheet, or on the context's sheet when the value carries none.
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                case ValueType.Array:
                    reference = argValue.GetAccessibleReference(context);
                    sum += Calculate(context, (WorksheetBase)(argValue.ReferenceSource ?? context._contextRefSource),
                        reference.Row, reference.Column, reference.Row2, reference.Column2, ref options);
                    break;
                // All areas of a multi-area reference are read from one sheet, resolved once
                // before the loop.
                case ValueType.MultiReference:
                    worksheet = (WorksheetBase)(argValue.ReferenceSource ?? context._contextRefSource);
                    
                    for (int i = 0, count = argValue.ReferenceCount; i < count; i++)
                    {
                        reference = argValue.GetAccessibleMultiReference(context, i);
                        sum += Calculate(context, worksheet, reference.Row, reference.Column, reference.Row2, reference.Column2, ref options);
                    }
                    break;
                // The sheet index range is inclusive at both ends, so a reference spanning two
                // sheets sums the rectangle resolved for each of them in turn.
                case ValueType.Reference3D:
                    for (int i = argValue.Start3DReferenceIndex, count = argValue.End3DReferenceIndex; i <= count; i++)
                    {
                        worksheet = (WorksheetBase)argValue.GetReferenceSource(context, i);
                        reference = argValue.GetAccessibleReference3D(context, worksheet);

                        sum += Calculate(context, worksheet, reference.Row, reference.Column, reference.Row2, reference.Column2, ref options);
                    }

                    break;
                // Constant arrays and optimizable arrays are summed by Sum, which ignores
                // non-numeric items.
                case ValueType.ValuesArray:
                    sum += Sum(context, argValue.GetValuesArray());
                    break;
                case ValueType.OptimizableArray:
                    var ov = (CellRange)((PrimitiveValue)argValue)._obj;
                    sum += Sum(context, ov.ArrayValues);
                    break;
                // Remaining scalar types are converted by GetNumber.
                default:
                    sum += ((PrimitiveValue)argValue).GetNumber(context, true);
                    break;
            }

            return sum;
        }

        /// <summary>
        /// Evaluates the arguments from startIndex onward into a freshly allocated block of count
        /// slots and then folds them into a sum; every path leaves through early_termination, which
        /// releases the block.
        /// </summary>
        internal static double Calculate(EvaluationContext context, Expression[] _arguments, int startIndex, ref GettingNumberOptions options, bool rebuild)
        {
            double sum = 0;
            int count = _arguments.Length - startIndex;
            int valueIndex = context.AllocValue(count);
            int i = startIndex, end = i + count;
            int tempValueIndex = valueIndex;
            for (; i < end; i++)
            {
                if (rebuild)
                {
                    _arguments[i].EvaluateRebuild(context, context.GetValue(tempValueIndex));
                }
                else
                {
                    _arguments[i].EvaluateCore(context, context.GetValue(tempValueIndex), true);
                }

                // An error, or a circular reference when circular evaluation may not continue,
                // ends evaluation; in normal mode the fold is skipped and the still-zero sum is
                // returned.
                if (context._calcError != CalcError.None ||
                    !context._continueIfCircular && context._circularDetected)
                {
                    if (!rebuild)
                    {
                        goto early_termination;
                    }
                    else
                    {
                        // A rebuild still walks the remaining arguments so each of them is
                        // rebuilt, though none of their values is summed.
                        while ((i = i + 1) < end)
                        {
                            _arguments[i].EvaluateRebuild(context, context.GetValue(tempValueIndex++));
                        }
                        goto early_termination;
                    }
                }

                tempValueIndex++;
            }

            // Second pass: fold the evaluated slots in argument order, stopping at the first error
            // or blocking circular reference.
            for (i = valueIndex, end = valueIndex + count; i < end; i++)
            {
                Value argValue = context.GetValue(i);
                sum = Calculate(context, argValue, ref options, sum);

                if (context._calcError != CalcError.None ||
                    !context._continueIfCircular && context._circularDetected)
                {
                    break;
                }
            }

        early_termination:
            context.DeallocValue(count);
            return sum;
        }

        /// <summary>
        /// Sums the cells of one rectangle on worksheet, one row run at a time. A blocking circular
        /// reference returns 0 early. An included error cell sets context.Error and returns the sum
        /// gathered so far.
        /// </summary>
        internal static double Calculate(EvaluationContext context, WorksheetBase worksheet, int row, int column,
            int row2, int column2, ref GettingNumberOptions options)
        {
            bool _continueIfCircular = context._continueIfCircular;
            // A circular reference already recorded during detection stops this range before any
            // cell is read.
            if (!_continueIfCircular && context._detectingCircularReferences && context._circularDetected)
            {
                return 0;
            }
            SpreadEvaluationContext evaluationContext = (SpreadEvaluationContext)context;

            int rowIndex;
            LayoutManager layoutManager;
            row = AggregateFunctionExpression.InitAggregateFunction(worksheet, row, row2, ref options, out rowIndex, out layoutManager);
            double sum = 0;
            ColumnDataJumper jumper = default;
            bool enableSpillWorkbench = context._enableSpilledArray;
            // The run being summed spans row to rowIndex; NextVisibleRowRange moves both to the
            // next run.
            while (rowIndex <= row2)
            {
                // With spilled arrays enabled, the whole block of the current run is calculated up
                // front, so formula cells are not calculated one by one further down.
                if (enableSpillWorkbench)
                {
                    byte error = worksheet._dataStorage.EnsureCalculated(evaluationContext, row, column, rowIndex, column2, true, true, true, false);
                    // A circular flag is recorded only while detection is on, and it stops the sum
                    // unless circular evaluation may continue.
                    if (error == CircularReferenceDetected)
                    {
                        if (context._detectingCircularReferences)
                        {
                            context._circularDetected = true;
                            if (!_continueIfCircular)
                            {
                                return 0;
                            }
                        }
                    }
                    else if (!_continueIfCircular && context._detectingCircularReferences && context._circularDetected)
                    {
                        return 0;
                    }
                }
                // The jumper visits only non-empty columns and, within each, contiguous blocks of
                // cells that share one data type.
                ColumnData columnData = jumper.Init(worksheet, column, column2, row, rowIndex, false,
                    options.AllowAggregateFunctions);

                for (; columnData != null; columnData = jumper.MoveNextNonEmptyColumn())
                {
                    for (; jumper.MoveNextBlock();)
                    {
                        switch (jumper.DataType)
                        {
                            // Empty cells, logicals and text inside ranges add nothing.
                            case ColumnData.DataType.Empty:
                            case ColumnData.DataType.Boolean:
                            case ColumnData.DataType.String:
                            case ColumnData.DataType.RichText:
                                break;
                            case ColumnData.DataType.Error:
                                // Error cells are skipped unless the options include errors;
                                // otherwise the Excel-compatible error for the rectangle is
                                // reported and the sum so far returned.
                                if (!options.IncludeError)
                                {
                                    break;
                                }

                                // Interned strings of a data-bound column are released before any
                                // early return.
                                if (jumper._isUsedDataBinding)
                                {
                                    jumper.ColumnData.ReleaseInternedStrings();
                                }

                                context.Error = ColumnDataJumperHelper.GetExcelCompatibleError(
                                    ref jumper, worksheet, row, columnData.ColumnIndex + 1,
                                    (jumper.RowIndex - 1), column2, jumper.RowIndex,
                                    (CalcError)columnData._byteHeap.Values[jumper.ArrayIndex]);

                                if (jumper._isUsedDataBinding)
                                {
                                    jumper.ColumnData?.ReleaseInternedStrings();
                                }
                                return sum;
                            case ColumnData.DataType.Double:
                            case ColumnData.DataType.DateTime:
                            case ColumnData.DataType.TimeSpan:
                            case ColumnData.DataType.Decimal:
                            case ColumnData.DataType.Object:
                            default:
                                // A numeric block is summed in one call; dates are converted using
                                // the workbook's 1904 setting.
                                sum += ColumnDataJumperHelper.Sum(ref jumper, context._date1904, context.ExcelDateTimeCompatible);

                                break;
                            case ColumnData.DataType.Formula:
                                // Formula cells are handled one at a time, with rIndex tracking
                                // the sheet row and index the position in the formula heap.
                                var formulaDatas = columnData._formulaDataHeap.Values;
                                int rIndex = jumper.RowIndex, index = jumper.ArrayIndex, end = index + jumper.Length;
                                ExpressionRange[] exprRanges = options.AllowAggregateFunctions ? null : worksheet._workbookSet._calcEngine._expressionRanges;
                                for (; index < end; index++, rIndex++)
                                {
                                    // When aggregate functions are excluded, formulas that
                                    // themselves contain one are skipped entirely.
                                    if (!options.AllowAggregateFunctions && exprRanges[formulaDatas[index]._exprRangeIndex].Expression.ContainsAggregateFunction())
                                    {
                                        continue;
                                    }

                                    // Without spill support, each formula is calculated here on
                                    // demand before its value is read.
                                    if (!enableSpillWorkbench)
                                    {
                                        byte flag = formulaDatas[index]
                                            .EnsureCalculated(evaluationContext, columnData, rIndex);

                                        switch (flag)
                                        {
                                            // A circular formula cell reports its Excel-compatible
                                            // error when it has one; otherwise only the circular
                                            // flag is set.
                                            case CircularReferenceDetected:
                                                if (context._detectingCircularReferences)
                                                {
                                                    if (jumper._isUsedDataBinding)
                                                    {
                                                        jumper.ColumnData.ReleaseInternedStrings();
                                                    }

                                                    CalcError err = formulaDatas[index]._valueType ==
                                                                    FormulaData.ValueType.Error
                                                        ? (CalcError)formulaDatas[index].Error
                                                        : CalcError.None;

                                                    // When evaluation continues, the error lookup
                                                    // receives a copy of the jumper, so anything it
                                                    // changes through ref leaves this walk untouched;
                                                    // when evaluation stops, the jumper is passed
                                                    // directly because 0 is returned right after.
                                                    if (_continueIfCircular)
                                                    {
                                                        var loop = jumper;
                                                        err = ColumnDataJumperHelper.GetExcelCompatibleError(ref loop,
                                                            worksheet,
                                                            row, columnData.ColumnIndex + 1, rIndex - 1, column2,
                                                            rIndex,
                                                            err);
                                                    }
                                                    else
                                                    {
                                                        err = ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper,
                                                            worksheet,
                                                            row, columnData.ColumnIndex + 1, rIndex - 1, column2,
                                                            rIndex,
                                                            err);
                                                    }


                                                    if (err != CalcError.None)
                                                    {
                                                        context.Error = err;
                                                    }
                                                    else
                                                    {
                                                        context._circularDetected = true;
                                                    }

                                                    if (!_continueIfCircular)
                                                    {
                                                        return 0;
                                                    }

                                                }

                                                break;
                                            // A non-numeric outcome ends the whole sum with 0.
                                            case NonNumberValue:
                                                if (jumper._isUsedDataBinding)
                                                {
                                                    jumper.ColumnData.ReleaseInternedStrings();
                                                }
                                                return 0;
                                        }
                                    }

                                    // Logical and text results are ignored, and numbers, dates and
                                    // time spans are added. Error and spill-error results behave
                                    // like error cells.
                                    switch (formulaDatas[index]._valueType)
                                    {
                                        case FormulaData.ValueType.Logical:
                                        case FormulaData.ValueType.Text:
                                        case FormulaData.ValueType.EmptyText:
                                            break;
                                        case FormulaData.ValueType.Number:
                                            sum += (formulaDatas[index].Value);
                                            break;
                                        case FormulaData.ValueType.Date:
                                            sum += (CalcHelper.ToNumber(formulaDatas[index].Date, context.Date1904,
                                                context.ExcelDateTimeCompatible));
                                            break;
                                        case FormulaData.ValueType.TimeSpan:
                                            sum += (CalcHelper.ToNumber(formulaDatas[index].TimeSpan));
                                            break;
                                        case FormulaData.ValueType.Error:
                                            if (options.IncludeError)
                                            {
                                                context.Error = ColumnDataJumperHelper.GetExcelCompatibleError(
                                                    ref jumper,
                                                    worksheet,
                                                    row, columnData.ColumnIndex + 1, rIndex - 1, column2, rIndex,
                                                    formulaDatas[index].Error);

                                                if (jumper._isUsedDataBinding)
                                                {
                                                    jumper.ColumnData.ReleaseInternedStrings();
                                                }

                                                return sum;
                                            }

                                            break;
                                        case FormulaData.ValueType.SpilledArrayError:
                                            if (options.IncludeError)
                                            {
                                                context.Error = ColumnDataJumperHelper.GetExcelCompatibleError(
                                                    ref jumper,
                                                    worksheet,
                                                    row, columnData.ColumnIndex + 1, rIndex - 1, column2, rIndex,
                                                    CalcError.Spill);

                                                if (jumper._isUsedDataBinding)
                                                {
                                                    jumper.ColumnData.ReleaseInternedStrings();
                                                }

                                                return sum;
                                            }

                                            break;
                                        // A spilled array contributes the value AggregateValue
                                        // derives from its first value.
                                        case FormulaData.ValueType.SpilledArray:
                                            sum += AggregateFunctionExpression.AggregateValue(context,
                                                ref formulaDatas[index].ArrayReference.FirstValue);
                                            break;
                                    }
                                }

                                break;
                        }
                    }
                }

                // With hidden rows allowed, the loop stops after the first run; otherwise it moves
                // to the next visible run and ends when none is left.
                if (options.AllowHidden || !AggregateFunctionExpression.NextVisibleRowRange(out row, ref rowIndex, row2, layoutManager))
                {
                    break;
                }
            }

            return sum;
        }
        /// <summary>
        /// Sums a constant array: numbers are added as they are, dates and time spans are converted
        /// to numbers, and other items are ignored; the first error item sets context.Error and
        /// returns 0.
        /// </summary>
        internal static double Sum(EvaluationContext context, ArrayConstants valuesArray)
        {
            CellValue[] values = valuesArray.GetArrayItems();
            double sum = 0;
            for (int i = 0, count = valuesArray.Length; i < count; i++)
            {
                switch (values[i]._valueType)
                {
                    case ValueType.Error:
                        context.Error = values[i]._error;
                        return 0;
                    case ValueType.Number:
                        sum += values[i]._number;
                        break;
                    case ValueType.DateTime:
                        sum += CalcHelper.ToNumber(values[i]._date, context.Date1904,
                            context.ExcelDateTimeCompatible);
                        break;
                    case ValueType.TimeSpan:
                        sum += CalcHelper.ToNumber(values[i]._timeSpan);
                        break;
                }
            }

            return sum;
        }

        /// <summary>
        /// Auto-formatting comes from the base class's core logic.
        /// </summary>
        internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            return base.GetAutoFormattingCore(worksheet, row, column, out isFromCell);
        }
    }
}

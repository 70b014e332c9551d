/*
 * Computes the average absolute deviation of the numeric values in the arguments. A first pass,
 * AverageFunctionExpression.SumWithCount, totals and counts the values, and the mean is that total
 * over the count. A second pass evaluates every argument again and adds each value's absolute
 * distance from the mean through the SumAbs overloads. One overload walks the arguments by value
 * type, one handles array constants, one walks a sheet rectangle block by block, and one reads a
 * single run of stored cells. The result is the summed distance over the first-pass count, and the
 * single-cell flag is put back on exit.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class AveDevFunctionExpression : MultiArgumentsFunctionExpression
    {
        public AveDevFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        /// <summary>
        /// Returns false for every argument index, so implicit intersection is not applied to any
        /// argument.
        /// </summary>
        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        /// <summary>
        /// No argument is marked for wrapping by a single-value function, whatever the index.
        /// </summary>
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        /// <summary>
        /// allowSpilling is not passed on; evaluation is shared with the rebuild path through
        /// EvaluateCoreInternal.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        /// <summary>
        /// Example: arguments 2, 4 and 9 give a total of 15 and a count of 3, so the mean is 5. The
        /// second pass adds 3, 1 and 4 for 8, and the result is 8 / 3, about 2.667.
        /// </summary>
        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // Captured before evaluation and written back at returnLabel. Because of the &&,
            // RequestSingleCellEvaluating is only called during array-formula calculation.
            var allowSingleCellEvaluating = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();
            double mean;
            int count;
            var gettingOption = GettingNumberOptions.Default;
            double sum = 0;
            // rebuild only affects this first pass; SumAbs below always evaluates the arguments
            // through EvaluateCore.
            AverageFunctionExpression.SumWithCount(context, result, _arguments, 0, out var finalSum, out count, ref gettingOption, rebuild);
            // With nothing counted there is no mean, so the result is #NUM! rather than a division
            // by zero.
            if (count == 0)
            {
                context.Error = CalcError.Number;
                goto returnLabel;
            }
            mean = finalSum / count;
            sum = SumAbs(context, result, _arguments, mean);
            // The summed distance is divided by the count from the first pass; the second pass
            // does not count values.
            result.SetValue(context, sum / count);
        returnLabel:
            if (context.IsCalculatingArrayFormula)
            {
                context._isCalculatingSingleCellFormula = allowSingleCellEvaluating;
            }
        }

        /// <summary>
        /// Adds |x - mean| for each number, date and time span in a constant array. Dates become
        /// serial numbers under the context's 1904 and compatibility settings, and other item types
        /// are skipped. The first error item is stored in the context and 0 is returned.
        /// </summary>
        private static double SumAbs(EvaluationContext context, ArrayConstants valuesArray, double mean)
        {
            var values = valuesArray.GetArrayItems();
            double sum = 0;
            for (int i = 0, rowCnt = valuesArray._rowCount * valuesArray._columnCount; i < rowCnt; i++)
            {
                switch (values[i]._valueType)
                {
                    case ValueType.Error:
                        context.Error = values[i]._error;
                        return 0;
                    case ValueType.Number:
                        sum += Math.Abs(values[i]._number - mean);
                        break;
                    case ValueType.DateTime:
                        sum += Math.Abs(values[i]._date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) - mean);
                        break;
                    case ValueType.TimeSpan:
                        sum += Math.Abs(values[i]._timeSpan.ToNumber() - mean);
                        break;
                }
            }
            return sum;
        }

        /// <summary>
        /// Drives the second pass: evaluates each argument into the shared result Value and adds
        /// its distances according to its type. A direct error, or a scalar that fails to convert,
        /// returns 0 with the error in the context. An error inside a reference jumps to
        /// returnLabel and returns the partial sum, again with the error recorded in the context.
        /// </summary>
        internal static double SumAbs(EvaluationContext context, Value result, Expression[] _arguments, double mean)
        {
            double sum = 0;
            for (int i = 0; i < _arguments.Length; i++)
            {
                _arguments[i].EvaluateCore(context, result, true);
                switch (result._valueType)
                {
                    case ValueType.Error:
                        context.Error = result._error;
                        return 0;
                    // Single-cell and area references take their sheet from the reference source,
                    // falling back to the context's sheet.
                    case ValueType.SingleReference:
                    case ValueType.Reference:
                        {
                            var range = result.GetAccessibleReference(context);
                            var worksheet = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
                            sum += SumAbs(context, worksheet, range.Row, range.Column, range.Row2, range.Column2, mean);
                            if (context._calcError != CalcError.None)
                                goto returnLabel;
                        }
                        break;
                    case ValueType.MultiReference:
                        {
                            var worksheet = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
                            for (int j = 0; j < result.ReferenceCount; j++)
                            {
                                var range = result.GetAccessibleMultiReference(context, j);
                                sum += SumAbs(context, worksheet, range.Row, range.Column, range.Row2, range.Column2, mean);
                                if (context._calcError != CalcError.None)
                                    goto returnLabel;
                            }
                        }
                        break;
                    // Constant arrays go through the array overload; an error item found there is
                    // caught by the check after the switch.
                    case ValueType.ValuesArray:
                        sum += SumAbs(context, result.GetValuesArray(), mean);
                        break;
                    // 3D references walk each sheet from the start index to the end index
                    // inclusive.
                    case ValueType.Reference3D:
                        {
                            int start = result.Start3DReferenceIndex, end = result.End3DReferenceIndex;
                            for (int wsIdx = start; wsIdx <= end; wsIdx++)
                            {
                                WorksheetBase wb = (WorksheetBase)context.GetReferenceSource(wsIdx);
                                RangeReference range = result.GetAccessibleReference3D(context, wb);
                                sum += SumAbs(context, wb, range.Row, range.Column, range.Row2, range.Column2, mean);
                                if (context._calcError != CalcError.None)
                                    goto returnLabel;
                            }
                        }
                        break;
                    // Any other value is converted by GetNumber with its second argument true and
                    // contributes one distance; for example, 7 with mean 5 adds 2.
                    default:
                        sum += Math.Abs(result.GetNumber(context, true) - mean);
                        if (context.Error != CalcError.None)
                            return 0;
                        break;
                }
                // Catches errors left by the array branch or by a conversion before the next
                // argument is evaluated.
                if (context.Error != CalcError.None)
                    return 0;
            }
        returnLabel:
            return sum;
        }

        /// <summary>
        /// Sums distances over every non-empty cell of a rectangle on one sheet. The jumper yields
        /// non-empty columns and runs of cells with one storage type. Error runs stop with 0,
        /// formula and numeric runs go to the per-run overload, and other storage types are
        /// skipped.
        /// </summary>
        private static double SumAbs(EvaluationContext context, WorksheetBase worksheet, int row, int column, int row2, int column2, double mean)
        {
            double sum = 0;

            var jumper = new ColumnDataJumper();
            for (ColumnData columnData = jumper.Init(worksheet, column, column2, row, row2, false, true); columnData != null; columnData = jumper.MoveNextNonEmptyColumn())
            {
                for (; jumper.MoveNextBlock();)
                {
                    // An error run reports the error of its first cell, first releasing interned
                    // strings when the column is data bound.
                    if (jumper.DataType == ColumnData.DataType.Error)
                    {
                        context.Error = (CalcError)columnData._byteHeap.Values[jumper.ArrayIndex];
                        if (jumper._isUsedDataBinding)
                        {
                            jumper.ColumnData.ReleaseInternedStrings();
                        }
                        return 0;
                    }
                    if (jumper.DataType == ColumnData.DataType.Formula)
                    {
                        sum += SumAbs(context, ref jumper, mean);
                        // The per-run overload records formula errors in the context; this check
                        // turns that into an early return of 0.
                        if (context._calcError != CalcError.None)
                        {
                            if (jumper._isUsedDataBinding)
                            {
                                jumper.ColumnData.ReleaseInternedStrings();
                            }
                            return 0;
                        }
                    }
                    else if (jumper.DataType >= ColumnData.DataType.SByte && jumper.DataType <= ColumnData.DataType.DateTime || jumper.DataType == ColumnData.DataType.TimeSpan)
                    {
                        // Stored numeric runs set no error in the per-run overload, so no check
                        // follows here.
                        sum += SumAbs(context, ref jumper, mean);
                    }
                }
            }
            return sum;
        }

        /// <summary>
        /// Adds |x - mean| over one run: Length heap slots starting at ArrayIndex, with the storage
        /// type read from the data block at EntryIndex. Types with no case give 0.
        /// </summary>
        private static double SumAbs(EvaluationContext context, ref ColumnDataJumper jumper, double mean)
        {
            var column = jumper.ColumnData;
            var dataBlock = column._dataBlock.Values;

            int start = jumper.ArrayIndex;
            int end = start + jumper.Length;
            var dataType = dataBlock[jumper.EntryIndex].DataType;
            switch (dataType)
            {
                // Signed and unsigned types of one width share a heap, and the cast picks the
                // reading: a stored byte 255 in an SByte run counts as -1 and adds |-1 - mean|.
                case ColumnData.DataType.SByte:
                    {
                        var heap = column._byteHeap.Values;
                        double sum = 0;
                        for (; start < end; start++)
                        {
                            sum += Math.Abs(((sbyte)heap[start]) - mean);
                        }
                        return sum;
                    }
                case ColumnData.DataType.Byte:
                    {
                        var heap = column._byteHeap.Values;
                        double sum = 0;
                        for (; start < end; start++)
                        {
                            sum += Math.Abs(heap[start] - mean);
                        }
                        return sum;
                    }
                case ColumnData.DataType.Int16:
                    {
                        var heap = column._shortHeap.Values;
                        double sum = 0;
                        for (; start < end; start++)
                        {
                            sum += Math.Abs(heap[start] - mean);
                        }
                        return sum;
                    }
                case ColumnData.DataType.UInt16:
                    {
                        var heap = column._shortHeap.Values;
                        double sum = 0;
                        for (; start < end; start++)
                        {
                            sum += Math.Abs(((ushort)heap[start]) - mean);
                        }
                        return sum;
                    }
                case ColumnData.DataType.Int32:
                    {
                        var heap = column._intHeap.Values;
                        double sum = 0;
                        for (; start < end; start++)
                        {
                            sum += Math.Abs(heap[start] - mean);
                        }
                        return sum;
                    }
                case ColumnData.DataType.UInt32:
                    {
                        var heap = column._intHeap.Values;
                        double sum = 0;
                        for (; start < end; start++)
                        {
                            sum += Math.Abs(((uint)heap[start]) - mean);
                        }
                        return sum;
                    }
                case ColumnData.DataType.Int64:
                    {
                        var heap = jumper.GetInt64Array();
                        double sum = 0;
                        for (; start < end; start++)
                        {
                            sum += Math.Abs(heap[start] - mean);
                        }
                        return sum;
                    }
                case ColumnData.DataType.UInt64:
                    {
                        var heap = jumper.GetUInt64Array();
                        double sum = 0;
                        for (; start < end; start++)
                        {
                            sum += Math.Abs(heap[start] - mean);
                        }
                        return sum;
                    }
                case ColumnData.DataType.Single:
                    {
                        var heap = jumper.GetFloatArray();
                        double sum = 0;
                        for (; start < end; start++)
                        {
                            sum += Math.Abs(heap[start] - mean);
                        }
                        return sum;
                    }
                case ColumnData.DataType.Double:
                    {
                        var heap = column._doubleHeap.Values;
                        double sum = 0;
                        for (; start < end; start++)
                        {
                            sum += Math.Abs(heap[start] - mean);
                        }
                        return sum;
                    }
                case ColumnData.DataType.Decimal:
                    {
                        var heap = column._decimalHeap.Values;
                        double sum = 0;
                        for (; start < end; start++)
                        {
                            sum += Math.Abs(((double)heap[start]) - mean);
                        }
                        return sum;
                    }
                // Stored DateTime values are longs in DateTime binary form; FromBinary restores
                // each one before it is converted to a serial number under the context's date
                // settings.
                case ColumnData.DataType.DateTime:
                    {
                        var heap = jumper.GetInt64Array();
                        double sum = 0;
                        for (; start < end; start++)
                        {
                            sum += Math.Abs(DateTime.FromBinary(heap[start]).ToNumber(context.Date1904, context.ExcelDateTimeCompatible) - mean);
                        }
                        return sum;
                    }
                // Formula runs calculate each cell through EnsureCalculated with its row, which
                // advances in step with resultIndex. The context must be a SpreadEvaluationContext
                // for the cast to succeed.
                case ColumnData.DataType.Formula:
                    {
                        var columnData = (SpreadEvaluationContext)context;
                        var heap = column._formulaDataHeap.Values;
                        double sum = 0;
                        for (int resultIndex = start, index = jumper.RowIndex; resultIndex < end; resultIndex++)
                        {
                            switch (heap[resultIndex].EnsureCalculated(columnData, column, index++))
                            {
                                // A circular reference is only flagged on the context while
                                // detection is on, and the cell's current value is still read
                                // below.
                                case FormulaData.CalculateResult.CircularReference:
                                    if (context._detectingCircularReferences)
                                    {
                                        context._circularDetected = true;
                                    }
                                    break;
                                // A cancel discards the run's partial sum and returns 0.
                                case FormulaData.CalculateResult.CancelRequested:
                                    return 0;
                            }
                            switch (heap[resultIndex]._valueType)
                            {
                                case FormulaData.ValueType.Number:
                                    sum += Math.Abs(heap[resultIndex].Value - mean);
                                    break;
                                case FormulaData.ValueType.Error:
                                    context.Error = heap[resultIndex].Error;
                                    return 0;
                                // A Zero result counts as the value 0, so it adds |0 - mean|,
                                // which is |mean|.
                                case FormulaData.ValueType.Zero:
                                    sum += Math.Abs(mean);
                                    break;
                                case FormulaData.ValueType.Date:
                                    sum += Math.Abs(heap[resultIndex].Date.ToNumber(context.Date1904, context.ExcelDateTimeCompatible) - mean);
                                    break;
                                case FormulaData.ValueType.TimeSpan:
                                    sum += Math.Abs(heap[resultIndex].TimeSpan.ToNumber() - mean);
                                    break;
                            }
                        }
                        return sum;
                    }
                // TimeSpan runs turn each stored long into a number through ToTimeSpanNumber.
                case ColumnData.DataType.TimeSpan:
                    {
                        var heap = jumper.GetInt64Array();
                        double sum = 0;
                        for (; start < end; start++)
                        {
                            sum += Math.Abs(heap[start].ToTimeSpanNumber() - mean);
                        }
                        return sum;
                    }
            }

            // Reached only for storage types that have no case above.
            return 0;
        }
    }
}

/*
 * Computes the sample (SKEW) and population (SKEW.P) skewness spreadsheet functions.
 * SkewFunctionExpression streams every argument into a running count, Σx, Σx² and Σx³. It does
 * this through a chain of overloads: per argument, per array constant, per worksheet range and per
 * stored column block. It then derives the third central moment algebraically from those four
 * sums, so the values themselves are never stored. SKEW_PFunctionExpression instead appends the
 * numbers to a new segment of the context's shared double buffer, makes a second pass over it for
 * squared and cubed deviations, and restores the buffer afterwards. Both give CalcError.Div0 for
 * fewer than three numbers or zero spread, and both write back the single-cell flag they may have
 * changed.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    #region Skew

    /// <summary>
    /// Represents the SKEW function.
    /// </summary>
    /// <include file="..\Doc\DistributionFunctions.xml" path='docs/member[@name="SkewFunctionExpression"]/*' />
    internal sealed class SkewFunctionExpression : MultiArgumentsFunctionExpression
    {
        public SkewFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// Normal evaluation path. It shares EvaluateCoreInternal with EvaluateRebuild; the only
        /// difference is which evaluation method is called on each argument.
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
        /// Computes n/((n−1)(n−2)) · Σ(x−mean)³ / s³, where s is the sample standard deviation.
        /// Worked: values 1, 2, 4 give n=3, Σx=7, Σx²=21, Σx³=73, mean≈2.333, s=√(14/6)≈1.528 and
        /// Σ(x−mean)³≈2.222. That gives 2.222/3.564≈0.624, and the result is 3·0.624/(2·1)≈0.935.
        /// </summary>
        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // Single-cell evaluation is requested only inside an array formula. The previous flag
            // value is kept so it can be written back at the end, and because this method has no
            // early return, that write-back always runs.
            var isSingleCellOldValue = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();

            double sumx, sumx2, sumx3;
            double count;
            // Arguments are evaluated one after another into result, which serves as scratch
            // storage until the final SetValue.
            GetCountSumxSumx2Sumx3(context, result, this._arguments, out sumx, out sumx2, out sumx3, out count, rebuild);
            // At least three numbers are required because the final factor divides by
            // (count−1)(count−2); with two numbers that product is zero.
            if (count <= 2)
                context.Error = CalcError.Div0;
            else
            {
                double average = sumx / count;
                // Sample standard deviation from the raw sums: (nΣx² − (Σx)²)/(n(n−1)) equals the
                // sample variance.
                double fsigma = Math.Sqrt((count * sumx2 - sumx * sumx) / (count * (count - 1)));
                // Identical values give zero spread, and the cube of zero would be the divisor
                // below.
                if (fsigma == 0)
                    context.Error = CalcError.Div0;
                else
                {
                    // Despite its name, this holds Σ(x−mean)³ / s³. The cubed deviations come from
                    // the binomial expansion Σx³ − 3·mean·Σx² + 3·mean²·Σx − n·mean³, so only the
                    // four sums are needed.
                    double variance = (sumx3 - 3 * sumx2 * average + 3 * sumx * average * average - count * average * average * average) / (fsigma * fsigma * fsigma);
                    ((PrimitiveValue)result).SetValue(context, count * variance / ((count - 1) * (count - 2)));
                }
            }

            if (context.IsCalculatingArrayFormula)
            {
                context._isCalculatingSingleCellFormula = isSingleCellOldValue;
            }
        }

        /// <summary>
        /// Evaluates each argument and folds its numbers into the four accumulators, dispatching on
        /// the kind of value produced. Arrays, single references, multi-area references and 3D
        /// references go to the matching overloads; anything else is converted as one scalar. The
        /// first error stops the walk with context.Error set, leaving the partial sums in the out
        /// parameters.
        /// </summary>
        private static void GetCountSumxSumx2Sumx3(EvaluationContext context, Value result, Expression[] _arguments, out double sumx, out double sumx2, out double sumx3, out double count, bool rebuild)
        {
            sumx = 0;
            sumx2 = 0;
            sumx3 = 0;
            count = 0;
            double sumx_1;
            double sumx2_1;
            double sumx3_1;
            double count_1;
            for (int i = 0; i < _arguments.Length; i++)
            {
                if (rebuild)
                {
                    _arguments[i].EvaluateRebuild(context, result);
                }
                else
                {
                    _arguments[i].EvaluateCore(context, result, true);
                }

                switch (result._valueType)
                {
                    // An argument that itself evaluated to an error is propagated unchanged.
                    case ValueType.Error:
                        context.Error = result._error;
                        return;
                    case ValueType.ValuesArray:
                        GetCountSumxSumx2Sumx3(context, result.GetValuesArray(), out sumx_1, out sumx2_1, out sumx3_1, out count_1);
                        sumx += sumx_1;
                        sumx2 += sumx2_1;
                        sumx3 += sumx3_1;
                        count += count_1;
                        break;
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                    case ValueType.ArrayConstantsReference:
                        var reference = result.GetAccessibleReference(context);
                        // A reference without its own source is read from the context's reference
                        // source.
                        GetCountSumxSumx2Sumx3(context, (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource), reference.Row, reference.Column, reference.Row2, reference.Column2, out sumx_1, out sumx2_1, out sumx3_1, out count_1);
                        sumx += sumx_1;
                        sumx2 += sumx2_1;
                        sumx3 += sumx3_1;
                        count += count_1;
                        break;
                    case ValueType.MultiReference:
                        // Every area of a multi-reference is read from this one worksheet.
                        var worksheet = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
                        for (int j = 0, refCount = result.ReferenceCount; j < refCount; j++)
                        {
                            reference = result.GetAccessibleMultiReference(context, j);
                            GetCountSumxSumx2Sumx3(context, worksheet, reference.Row, reference.Column, reference.Row2, reference.Column2, out sumx_1, out sumx2_1, out sumx3_1, out count_1);
                            sumx += sumx_1;
                            sumx2 += sumx2_1;
                            sumx3 += sumx3_1;
                            count += count_1;
                        }
                        break;
                    case ValueType.Reference3D:
                        // The sheet index bounds are inclusive, so the same area is summed on each
                        // sheet from Start3DReferenceIndex to End3DReferenceIndex.
                        for (int j = result.Start3DReferenceIndex, endIndex = result.End3DReferenceIndex; j <= endIndex; j++)
                        {
                            worksheet = (WorksheetBase)context.GetReferenceSource(j);
                            reference = result.GetAccessibleReference3D(context, worksheet);
                            GetCountSumxSumx2Sumx3(context, worksheet, reference.Row, reference.Column, reference.Row2, reference.Column2, out sumx_1, out sumx2_1, out sumx3_1, out count_1);
                            sumx += sumx_1;
                            sumx2 += sumx2_1;
                            sumx3 += sumx3_1;
                            count += count_1;
                        }
                        break;
                    default:
                        {
                            // A scalar argument counts as exactly one value after conversion by
                            // GetNumber.
                            var doubleValue = result.GetNumber(context, true);
                            sumx += doubleValue;
                            sumx2 += doubleValue * doubleValue;
                            sumx3 += doubleValue * doubleValue * doubleValue;
                            count += 1;
                        }
                        break;
                }

                // Any error left in context by this argument ends the walk, so later arguments are
                // never evaluated.
                if (context.Error != CalcError.None)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Sums the items of an array constant. Only Number, DateTime and TimeSpan items count;
        /// DateTime is converted using the context's 1904 setting and compatibility flag. Items of
        /// any other type fall through the switch and are ignored. The first error item sets
        /// context.Error and ends the scan.
        /// </summary>
        private static void GetCountSumxSumx2Sumx3(EvaluationContext context, ArrayConstants valuesArray, out double sumx, out double sumx2, out double sumx3, out double count)
        {
            var values = valuesArray.GetArrayItems();
            sumx = 0;
            sumx2 = 0;
            sumx3 = 0;
            count = 0;

            double number;
            foreach (var cell in values)
            {
                switch (cell._valueType)
                {
                    case ValueType.TimeSpan:
                        number = CalcHelper.ToNumber(cell._timeSpan);
                        sumx += number;
                        sumx2 += number * number;
                        sumx3 += number * number * number;
                        count += 1;
                        break;
                    case ValueType.DateTime:
                        number = CalcHelper.ToNumber(cell._date, context._date1904, context.ExcelDateTimeCompatible);
                        sumx += number;
                        sumx2 += number * number;
                        sumx3 += number * number * number;
                        count += 1;
                        break;
                    case ValueType.Number:
                        number = cell._number;
                        sumx += number;
                        sumx2 += number * number;
                        sumx3 += number * number * number;
                        count += 1;
                        break;
                    case ValueType.Error:
                        context.Error = cell._error;
                        return;
                }
            }
        }

        /// <summary>
        /// Walks the cell range column by column with a ColumnDataJumper that visits stored blocks,
        /// so cells with no data are neither summed nor counted. Numeric, formula and time-span
        /// blocks are summed by the block overload; other block types are skipped. An error block
        /// copies its error code into context and stops the walk. When the jumper uses data
        /// binding, interned strings are released before each early exit.
        /// </summary>
        private static void GetCountSumxSumx2Sumx3(EvaluationContext context, WorksheetBase worksheet, int row, int column, int row2, int column2, out double sumx, out double sumx2, out double sumx3, out double count)
        {
            ColumnDataJumper jumper = new ColumnDataJumper();
            sumx = 0;
            sumx2 = 0;
            sumx3 = 0;
            count = 0;

            var columnData = jumper.Init(worksheet, column, column2, row, row2, false, true);
            while (columnData != null)
            {
                while (jumper.MoveNextBlock())
                {
                    if (jumper.DataType == ColumnData.DataType.Error)
                    {
                        // For an error block, the error code is read from the byte heap at the
                        // block's array index.
                        context.Error = (CalcError)columnData._byteHeap.Values[jumper.ArrayIndex];
                        if (jumper._isUsedDataBinding)
                        {
                            jumper.ColumnData.ReleaseInternedStrings();
                        }
                        return;
                    }

                    // The range check covers every data type ordered between SByte and Decimal in
                    // the enum; Formula and TimeSpan are added explicitly.
                    if (jumper.DataType >= ColumnData.DataType.SByte && jumper.DataType <= ColumnData.DataType.Decimal
                        || jumper.DataType == ColumnData.DataType.Formula || jumper.DataType == ColumnData.DataType.TimeSpan)
                    {
                        // A true result means the scan must stop; the partial sums of this block
                        // are then discarded and not added.
                        if (GetCountSumxSumx2Sumx3(context, ref jumper, out var sumx_1, out var sumx2_1, out var sumx3_1, out var count_1))
                        {
                            if (jumper._isUsedDataBinding)
                            {
                                jumper.ColumnData.ReleaseInternedStrings();
                            }
                            return;
                        }
                        sumx += sumx_1;
                        sumx2 += sumx2_1;
                        sumx3 += sumx3_1;
                        count += count_1;
                    }
                }
                // Moves to the next column holding data; null ends the walk.
                columnData = jumper.MoveNextNonEmptyColumn();
            }
        }

        /// <summary>
        /// Sums one run of Length consecutive values starting at ArrayIndex, reading the heap that
        /// matches the block's storage type and widening each value to double. Returns true only
        /// when the scan must stop (an error result, or EnsureCalculated returning 2); otherwise
        /// returns false. Block types with no case contribute nothing and return false.
        /// </summary>
        private static bool GetCountSumxSumx2Sumx3(EvaluationContext context, ref ColumnDataJumper jumper, out double sumx, out double sumx2, out double sumx3, out double count)
        {
            var columnData = jumper.ColumnData;
            var entry = columnData._dataBlock.Values;
            var index = jumper.ArrayIndex;
            var end = index + jumper.Length;
            sumx = 0;
            sumx2 = 0;
            sumx3 = 0;
            count = 0;

            // The block entry's storage type selects which typed heap the run lives in.
            switch (entry[jumper.EntryIndex].DataType)
            {
                case ColumnData.DataType.SByte:
                    {
                        var buffer = columnData._byteHeap.Values;
                        for (; index < end; index++)
                        {
                            // Bytes are reinterpreted as signed. The powers are computed in int
                            // arithmetic, which stays in range for magnitudes up to 255 (255³ =
                            // 16,581,375).
                            var number = (sbyte)buffer[index];
                            sumx += number;
                            sumx2 += number * number;
                            sumx3 += number * number * number;
                            count += 1;
                        }
                    }
                    break;
                case ColumnData.DataType.Byte:
                    {
                        var buffer = columnData._byteHeap.Values;
                        for (; index < end; index++)
                        {
                            var number = buffer[index];
                            sumx += number;
                            sumx2 += number * number;
                            sumx3 += number * number * number;
                            count += 1;
                        }
                    }
                    break;
                case ColumnData.DataType.Int16:
                    {
                        var buffer = columnData._shortHeap.Values;
                        for (; index < end; index++)
                        {
                            double number = buffer[index];
                            sumx += number;
                            sumx2 += number * number;
                            sumx3 += number * number * number;
                            count += 1;
                        }
                    }
                    break;
                case ColumnData.DataType.UInt16:
                    {
                        var buffer = columnData._shortHeap.Values;
                        for (; index < end; index++)
                        {
                            // Unsigned 16-bit values share the short heap and are reinterpreted
                            // through ushort, so a stored −1 reads as 65535.
                            double number = (ushort)buffer[index];
                            sumx += number;
                            sumx2 += number * number;
                            sumx3 += number * number * number;
                            count += 1;
                        }
                    }
                    break;
                case ColumnData.DataType.Int32:
                    {
                        var buffer = columnData._intHeap.Values;
                        for (; index < end; index++)
                        {
                            double number = buffer[index];
                            sumx += number;
                            sumx2 += number * number;
                            sumx3 += number * number * number;
                            count += 1;
                        }
                    }
                    break;
                case ColumnData.DataType.UInt32:
                    {
                        var buffer = columnData._intHeap.Values;
                        for (; index < end; index++)
                        {
                            // The int heap is reinterpreted through uint in the same way, so a
                            // stored −1 reads as 4294967295.
                            double number = (uint)buffer[index];
                            sumx += number;
                            sumx2 += number * number;
                            sumx3 += number * number * number;
                            count += 1;
                        }
                    }
                    break;
                case ColumnData.DataType.Int64:
                    {
                        var buffer = jumper.GetInt64Array();
                        for (; index < end; index++)
                        {
                            double number = buffer[index];
                            sumx += number;
                            sumx2 += number * number;
                            sumx3 += number * number * number;
                            count += 1;
                        }
                    }
                    break;
                case ColumnData.DataType.UInt64:
                    {
                        var buffer = jumper.GetUInt64Array();
                        for (; index < end; index++)
                        {
                            double number = buffer[index];
                            sumx += number;
                            sumx2 += number * number;
                            sumx3 += number * number * number;
                            count += 1;
                        }
                    }
                    break;
                case ColumnData.DataType.Single:
                    {
                        var buffer = jumper.GetFloatArray();
                        for (; index < end; index++)
                        {
                            double number = buffer[index];
                            sumx += number;
                            sumx2 += number * number;
                            sumx3 += number * number * number;
                            count += 1;
                        }
                    }
                    break;
                case ColumnData.DataType.Double:
                    {
                        var buffer = columnData._doubleHeap.Values;
                        for (; index < end; index++)
                        {
                            var number = buffer[index];
                            sumx += number;
                            sumx2 += number * number;
                            sumx3 += number * number * number;
                            count += 1;
                        }
                    }
                    break;
                case ColumnData.DataType.Decimal:
                    {
                        var buffer = columnData._decimalHeap.Values;
                        for (; index < end; index++)
                        {
                            var number = (double)buffer[index];
                            sumx += number;
                            sumx2 += number * number;
                            sumx3 += number * number * number;
                            count += 1;
                        }
                    }
                    break;
                case ColumnData.DataType.DateTime:
                    {
                        var excelDateTimeCompatible = context.ExcelDateTimeCompatible;
                        var date1904 = context._date1904;
                        // Dates are stored as the 64-bit binary form of DateTime and converted
                        // back to serial numbers under the context's 1904 and compatibility
                        // settings.
                        var buffer = jumper.GetInt64Array();
                        for (; index < end; index++)
                        {
                            var number = CalcHelper.ToNumber(DateTime.FromBinary(buffer[index]), date1904, excelDateTimeCompatible);
                            sumx += number;
                            sumx2 += number * number;
                            sumx3 += number * number * number;
                            count += 1;
                        }
                    }
                    break;
                case ColumnData.DataType.Formula:
                    {
                        // Formula cells are calculated on demand, which requires the spreadsheet
                        // evaluation context.
                        SpreadEvaluationContext spreadContext = (SpreadEvaluationContext)context;
                        var buffer = columnData._formulaDataHeap.Values;
                        // rowIndex advances together with index, so each formula is calculated
                        // against its own row.
                        var rowIndex = jumper.RowIndex;
                        for (; index < end; index++)
                        {
                            ref var formula = ref buffer[index];
                            // A result of 1 flags a circular reference when detection is on, and
                            // the formula's current value is still read below. A result of 2
                            // aborts the whole scan.
                            switch (formula.EnsureCalculated(spreadContext, columnData, rowIndex++))
                            {
                                case 1:
                                    if (context._detectingCircularReferences)
                                    {
                                        context._circularDetected = true;
                                    }
                                    break;
                                case 2:
                                    return true;
                            }

                            switch (buffer[index]._valueType)
                            {
                                case FormulaData.ValueType.TimeSpan:
                                    {
                                        var number = CalcHelper.ToNumber(buffer[index].TimeSpan);
                                        sumx += number;
                                        sumx2 += number * number;
                                        sumx3 += number * number * number;
                                        count += 1;
                                    }
                                    continue;
                                case FormulaData.ValueType.Date:
                                    {
                                        var number = CalcHelper.ToNumber(buffer[index].Date, context._date1904, context.ExcelDateTimeCompatible);
                                        sumx += number;
                                        sumx2 += number * number;
                                        sumx3 += number * number * number;
                                        count += 1;
                                    }
                                    continue;
                                case FormulaData.ValueType.Number:
                                    {
                                        var number = buffer[index].Value;
                                        sumx += number;
                                        sumx2 += number * number;
                                        sumx3 += number * number * number;
                                        count += 1;
                                    }
                                    continue;
                                case FormulaData.ValueType.Error:
                                    context.Error = buffer[index].Error;
                                    return true;
                                // A Zero result breaks out of the switch into the count increment
                                // below: it adds nothing to the sums but counts as one value.
                                case FormulaData.ValueType.Zero:
                                    break;
                                // Any other result type is skipped and not counted.
                                default:
                                    continue;
                            }
                            count += 1;
                        }
                    }
                    break;
                case ColumnData.DataType.TimeSpan:
                    {
                        var buffer = jumper.GetInt64Array();
                        for (; index < end; index++)
                        {
                            // Time-span cells are stored as 64-bit values and converted by
                            // SpreadsheetHelper.ToTimeSpanNumber.
                            var number = SpreadsheetHelper.ToTimeSpanNumber(buffer[index]);
                            sumx += number;
                            sumx2 += number * number;
                            sumx3 += number * number * number;
                            count += 1;
                        }
                    }
                    break;
            }

            return false;
        }
    }

    #endregion

    #region Skew.p

    /// <summary>
    /// Represents the SKEW.P function.
    /// </summary>
    /// <include file="..\Doc\DistributionFunctions.xml" path='docs/member[@name="SKEW_PFunctionExpression"]/*' />
    internal sealed class SKEW_PFunctionExpression : MultiArgumentsFunctionExpression
    {
        public SKEW_PFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        /// <summary>
        /// Computes (Σ(x−mean)³/n) / σ³, where σ is the population standard deviation. Worked:
        /// values 1, 2, 4 give mean 7/3, squared deviations summing to 4.667 (so σ²≈1.556 and
        /// σ≈1.247), and cubed deviations summing to 2.222. The result is (2.222/3)/1.940≈0.382.
        /// </summary>
        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            var isSingleCellOldValue = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();

            // Opens a new segment in the shared double buffer. The returned state is used by
            // Variance to locate the values and by Restore at the end, which runs on every path so
            // the buffer is handed back.
            var state = context._doubleArray.StartNewSegment();
            var options = GettingNumberOptions.Default;
            // With this option off, text and logical values given directly do not raise an error.
            options.DirectTextAndLogicalAsError = false;

            double sum = 0;
            int count = 0;
            for (int i = 0, endIndex = this._arguments.Length; i < endIndex; i++)
            {
                if (rebuild)
                {
                    this._arguments[i].EvaluateRebuild(context, result);
                }
                else
                {
                    this._arguments[i].EvaluateCore(context, result, true);
                }

                // Appends this argument's numbers to the current segment; an error stops reading
                // further arguments.
                context.AddNumbers(result, ref options);
                if (context.Error != CalcError.None)
                {
                    break;
                }
            }

            // count is the segment length, that is, the values appended since StartIndex.
            count += context._doubleArray.UsedCount - context._doubleArray.StartIndex;
            var array = context._doubleArray.Values;
            for (int i = context._doubleArray.StartIndex, endIndex = context._doubleArray.UsedCount; i < endIndex; i++)
            {
                sum += array[i];
            }

            // Fewer than three numbers gives CalcError.Div0, the same minimum as SKEW, even though
            // this formula divides only by count.
            if (count < 3)
                context.Error = CalcError.Div0;
            else
            {
                double average = sum / count;
                double variance3;
                // Variance returns σ² and, in the same pass, sets variance3 to the undivided
                // Σ(x−mean)³.
                double fsigma = Math.Sqrt(Variance(context, average, out variance3, state, count));
                // Values that are all equal give σ = 0.
                if (fsigma == 0)
                    context.Error = CalcError.Div0;
                else
                {
                    ((PrimitiveValue)result).SetValue(context, variance3 / count / fsigma / fsigma / fsigma);
                }
            }

            context._doubleArray.Restore(ref state);

            if (context.IsCalculatingArrayFormula)
            {
                context._isCalculatingSingleCellFormula = isSingleCellOldValue;
            }
        }

        /// <summary>
        /// Second pass over the buffered values, from state.UsedCount to the buffer's current
        /// UsedCount. For each value it accumulates the squared deviation and, by reusing it, the
        /// cubed one. Returns the sum of squares divided by count (the population variance);
        /// variance3 is left as the raw sum of cubes.
        /// </summary>
        private double Variance(EvaluationContext context, double faverage, out double variance3, DoubleArray.State state, int count)
        {
            double v, v2;
            double fValue = 0;
            variance3 = 0;
            var array = context._doubleArray.Values;
            for (int i = state.UsedCount; i < context._doubleArray.UsedCount; i++)
            {
                v = array[i] - faverage;
                fValue += v2 = v * v;
                variance3 += v2 * v;
            }
            return fValue / count;
        }
    }

    #endregion
}

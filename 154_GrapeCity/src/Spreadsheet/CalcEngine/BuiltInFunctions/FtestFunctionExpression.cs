/*
 * Computes the two-tailed F-test probability that two samples have different variances. Each
 * argument is evaluated, and Stat gathers its count, running mean and sum of squared deviations.
 * Stat uses the one-pass update mean += delta/(n+1), M2 += n·delta·step, and accepts a scalar
 * value, an array constant, or a worksheet range. Ranges are walked column by column and block by
 * block with a ColumnDataJumper, and plain numeric storage is read by the ref-jumper overload. The
 * two sample variances give a ratio that goes to context.FDist. A second Value is allocated for
 * the second argument and deallocated at the end.
 */
#nullable disable
using GrapeCity.CalcEngine;
using System;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class FtestFunctionExpression : TwoArgumentsFunctionExpression
    {
        public FtestFunctionExpression(Function function, Expression[] args)
          : base(function, args)
        {
        }

        internal override void EvaluateCore(
          EvaluationContext context,
          Value result,
          bool allowSpilling)
        {
            this.EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            this.EvaluateCoreInternal(context, result, true);
        }

        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            bool isCalculatingSingleCellFormula = context.RequestSingleCellEvaluating();
            // It holds the second argument, while result holds the first one and later the answer;
            // DeallocValue at the end balances this allocation.
            Value operand2 = context.AllocValue();
            if (rebuild)
            {
                FirstArgument.EvaluateRebuild(context, result);
                SecondArgument.EvaluateRebuild(context, operand2);
            }
            else
            {
                FirstArgument.EvaluateCore(context, result, true);
                SecondArgument.EvaluateCore(context, operand2, true);
            }
            // Stat can set context.Error itself, for example for a blank or text scalar or an
            // error inside an array.
            FtestFunctionExpression.Stat_closure_t closure1 = this.Stat(result, context);
            // A first argument that is a one-cell reference and holds no number gives #VALUE!.
            // Other empty inputs go on and end as #DIV/0! below.
            if (closure1.Count == 0 && ((result._valueType == GrapeCity.CalcEngine.ValueType.TableRange || result._valueType == GrapeCity.CalcEngine.ValueType.ArrayFormulaRange) && result.IsReferredOneCell()))
            {
                context.Error = CalcError.Value;
            }
            else
            {
                FtestFunctionExpression.Stat_closure_t closure2 = this.Stat(operand2, context);
                if (closure2.Count == 0 && (operand2._valueType == GrapeCity.CalcEngine.ValueType.TableRange || operand2._valueType == GrapeCity.CalcEngine.ValueType.ArrayFormulaRange) && operand2.IsReferredOneCell())
                {
                    context.SetErrorDirect(CalcError.Value);
                }
                else
                {
                    // Degrees of freedom are sample size minus one, passed to FDist as doubles.
                    int degrees1 = closure1.Count - 1;
                    int degrees2 = closure2.Count - 1;
                    double variance1;
                    double variance2;
                    // Variances are sample variances (divided by n − 1). With n = 0 the quotient
                    // is 0/−1 = −0.0, which compares equal to 0.0, so an empty sample also gives
                    // #DIV/0!. The else branch runs only after every test has been evaluated and
                    // failed, so both variances are assigned there.
                    if (closure1.Count == 1 || (variance1 = closure1.SumOfSquaredDeviations / (double)(closure1.Count - 1)) == 0.0 || (closure2.Count == 1 || (variance2 = closure2.SumOfSquaredDeviations / (double)(closure2.Count - 1)) == 0.0))
                    {
                        context.Error = CalcError.Div0;
                    }
                    else
                    {
                        // The one-sided value is folded into a two-tailed one. Values of 0.1 and
                        // 0.9 both give 0.2.
                        double probability = context.FDist(variance1 / variance2, (double)degrees1, (double)degrees2);
                        if (probability < 0.5)
                            result.SetValue(context, probability * 2.0);
                        else
                            result.SetValue((1.0 - probability) * 2.0);
                    }
                }
            }
            // No path in this method returns early, so this deallocation always pairs with the
            // AllocValue above.
            context.DeallocValue();
            context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormula;
        }

        /// <summary>
        /// Returns the statistics for one evaluated argument. Number, date and time-span scalars
        /// count as a single sample. Blank, boolean, text and NaN scalars set #VALUE!. Arrays and
        /// ranges are handed to the overloads. Any other value type, such as an error, leaves the
        /// closure empty and sets nothing here.
        /// </summary>
        internal FtestFunctionExpression.Stat_closure_t Stat(
          Value result,
          EvaluationContext context)
        {
            FtestFunctionExpression.Stat_closure_t closure = new FtestFunctionExpression.Stat_closure_t();
            double number;
            double delta;
            double step;
            switch (result._valueType)
            {
                case GrapeCity.CalcEngine.ValueType.Date:
                    number = CalcHelper.ToNumber(result._date, context.Date1904, context.ExcelDateTimeCompatible);
                    delta = number - closure.Mean;
                    // Worked trace for samples 2 then 4. First value: n = 0, delta 2, step 2, so
                    // mean 2 and M2 unchanged. Second value: delta 2, step 1, so mean 3 and M2 +=
                    // 1·2·1 = 2. The variance is then 2/(2−1) = 2.
                    step = delta / ((double)closure.Count + 1.0);
                    closure.Mean += step;
                    closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                    ++closure.Count;
                    closure.sum += number;
                    break;
                case GrapeCity.CalcEngine.ValueType.TimeSpan:
                    number = CalcHelper.ToNumber(result._timeSpan);
                    delta = number - closure.Mean;
                    step = delta / ((double)closure.Count + 1.0);
                    closure.Mean += step;
                    closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                    ++closure.Count;
                    closure.sum += number;
                    break;
                case GrapeCity.CalcEngine.ValueType.Number:
                    number = result._number;
                    delta = number - closure.Mean;
                    step = delta / ((double)closure.Count + 1.0);
                    closure.Mean += step;
                    closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                    ++closure.Count;
                    closure.sum += number;
                    break;
                // Unlike values inside arrays, which are skipped, these scalar kinds are errors.
                case GrapeCity.CalcEngine.ValueType.Blank:
                case GrapeCity.CalcEngine.ValueType.Boolean:
                case GrapeCity.CalcEngine.ValueType.Text:
                case GrapeCity.CalcEngine.ValueType.NaN:
                    context.Error = CalcError.Value;
                    break;
                case GrapeCity.CalcEngine.ValueType.ArrayValue:
                    this.Stat(ref closure, context, result.GetValuesArray());
                    break;
                case GrapeCity.CalcEngine.ValueType.TableRange:
                case GrapeCity.CalcEngine.ValueType.ArrayFormulaRange:
                    RangeReference accessibleReference = result.GetAccessibleReference(context);
                    // The range is read from the value's own reference source, or from the
                    // context's when it has none.
                    this.Stat(ref closure, context, (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource), accessibleReference.Row, accessibleReference.Column, accessibleReference.Row2, accessibleReference.Column2, ref GettingNumberOptions.Default);
                    break;
            }
            return closure;
        }

        /// <summary>
        /// Walks a rectangular range of a worksheet. jumper.Init gives the first column with data,
        /// MoveNextBlock yields runs of cells sharing one storage type, and MoveNextNonEmptyColumn
        /// advances. Formulas are calculated on demand, and dates and time spans are converted to
        /// numbers. Text is ignored. Errors end the walk only when options.IncludeError is set.
        /// Every early return first releases interned strings when the jumper uses data binding; a
        /// new exit must do the same.
        /// </summary>
        private void Stat(
          ref FtestFunctionExpression.Stat_closure_t closure,
          EvaluationContext context,
          WorksheetBase worksheet,
          int row,
          int column,
          int row2,
          int column2,
          ref GettingNumberOptions options)
        {
            // The flag is read once, so the circular handling below sees one value for the whole
            // walk.
            bool continueIfCircular = context._continueIfCircular;
            ColumnDataJumper jumper = new ColumnDataJumper();
            double number;
            double delta;
            double step;
            ColumnData columnData = jumper.Init(worksheet, column, column2, row, row2, false, true);
            while (columnData != null)
            {
                while (jumper.MoveNextBlock())
                {
                    ColumnData.DataType dataType = jumper.DataType;
                    // Blocks whose type code is 2 or below are skipped without being read.
                    if ((byte)dataType <= 2)
                        continue;
                    switch (dataType)
                    {
                        // Text cells are not samples and set no error.
                        case ColumnData.DataType.Char:
                        case ColumnData.DataType.String:
                            break;
                        case ColumnData.DataType.Error:
                            if (!options.IncludeError)
                                break;
                            // The error is passed through GetExcelCompatibleError together with
                            // the range bounds and the current row before it becomes the result.
                            context.Error = ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper, worksheet, row, columnData.ColumnIndex + 1, jumper.RowIndex - 1, column2, jumper.RowIndex, (CalcError)columnData._byteHeap.Values[jumper.ArrayIndex]);
                            if (jumper._isUsedDataBinding)
                                jumper.ColumnData.ReleaseInternedStrings();
                            return;
                        case ColumnData.DataType.Formula:
                        {
                            // Formula blocks need the spreadsheet context for EnsureCalculated, so
                            // this cast assumes that context type.
                            SpreadEvaluationContext spreadContext = (SpreadEvaluationContext)context;
                            FormulaData[] formulas = columnData._formulaDataHeap.Values;
                            // rowIndex is post-incremented in the call below. After it, rowIndex -
                            // 1 is the current formula's row and rowIndex the next one, which is
                            // why the error helpers are given that pair.
                            int rowIndex = jumper.RowIndex;
                            int end = jumper.ArrayIndex + jumper.Length;
                            for (int index = jumper.ArrayIndex; index < end; ++index)
                            {
                                switch (formulas[index].EnsureCalculated(spreadContext, columnData, rowIndex++))
                                {
                                    // For result 1 this branch runs only while circular references
                                    // are being detected; otherwise it falls through and reads the
                                    // formula's value.
                                    case 1:
                                        if (context._detectingCircularReferences)
                                        {
                                            if (jumper._isUsedDataBinding)
                                                jumper.ColumnData.ReleaseInternedStrings();
                                            CalcError error = formulas[index]._valueType != FormulaData.ValueType.Error ? CalcError.None : formulas[index].Error;
                                            if (continueIfCircular)
                                            {
                                                // When the walk continues, the helper is given
                                                // jumperCopy rather than jumper, so the ref
                                                // parameter works on jumperCopy. When the walk
                                                // stops, jumper itself is passed.
                                                ColumnDataJumper jumperCopy = jumper;
                                                error = ColumnDataJumperHelper.GetExcelCompatibleError(ref jumperCopy, worksheet, row, columnData.ColumnIndex + 1, rowIndex - 1, column2, rowIndex, error);
                                            }
                                            else
                                                error = ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper, worksheet, row, columnData.ColumnIndex + 1, rowIndex - 1, column2, rowIndex, error);
                                            // An error found for the cell becomes the result
                                            // error; with none, only the circular flag is raised.
                                            if (error != CalcError.None)
                                                context.Error = error;
                                            else
                                                context._circularDetected = true;
                                            if (!continueIfCircular)
                                                return;
                                        }
                                        break;
                                    // Result 2 ends the walk at once, without reading this
                                    // formula's value.
                                    case 2:
                                        if (jumper._isUsedDataBinding)
                                            jumper.ColumnData.ReleaseInternedStrings();
                                        return;
                                }
                                // After calculation, only number, date and time-span results are
                                // sampled; other result types are skipped.
                                switch (formulas[index]._valueType)
                                {
                                    case FormulaData.ValueType.Number:
                                        number = formulas[index].Value;
                                        delta = number - closure.Mean;
                                        step = delta / ((double)closure.Count + 1.0);
                                        closure.Mean += step;
                                        closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                                        ++closure.Count;
                                        closure.sum += number;
                                        break;
                                    case FormulaData.ValueType.Date:
                                        number = CalcHelper.ToNumber(formulas[index].Date, context.Date1904, context.ExcelDateTimeCompatible);
                                        delta = number - closure.Mean;
                                        step = delta / ((double)closure.Count + 1.0);
                                        closure.Mean += step;
                                        closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                                        ++closure.Count;
                                        closure.sum += number;
                                        break;
                                    case FormulaData.ValueType.TimeSpan:
                                        number = CalcHelper.ToNumber(formulas[index].TimeSpan);
                                        delta = number - closure.Mean;
                                        step = delta / ((double)closure.Count + 1.0);
                                        closure.Mean += step;
                                        closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                                        ++closure.Count;
                                        closure.sum += number;
                                        break;
                                    case FormulaData.ValueType.Error:
                                        if (options.IncludeError)
                                        {
                                            context.Error = ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper, worksheet, row, jumper.ColumnData.ColumnIndex + 1, rowIndex - 1, column2, rowIndex, formulas[index].Error);
                                            if (jumper._isUsedDataBinding)
                                                jumper.ColumnData.ReleaseInternedStrings();
                                            return;
                                        }
                                        break;
                                }
                            }
                            break;
                        }
                        // Both settings are read once per block, not once per cell.
                        case ColumnData.DataType.DateTime:
                        {
                            bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
                            bool date1904 = context._date1904;
                            long[] int64Array = jumper.GetInt64Array();
                            int end = jumper.ArrayIndex + jumper.Length;
                            for (int index = jumper.ArrayIndex; index < end; ++index)
                            {
                                // Values stored as binary Int64 are rebuilt with
                                // DateTime.FromBinary, then turned into serial numbers under the
                                // workbook's 1904 setting.
                                number = CalcHelper.ToNumber(DateTime.FromBinary(int64Array[index]), date1904, excelDateTimeCompatible);
                                delta = number - closure.Mean;
                                step = delta / ((double)closure.Count + 1.0);
                                closure.Mean += step;
                                closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                                ++closure.Count;
                                closure.sum += number;
                            }
                            break;
                        }
                        case ColumnData.DataType.TimeSpan:
                        {
                            long[] int64Array = jumper.GetInt64Array();
                            int end = jumper.ArrayIndex + jumper.Length;
                            for (int index = jumper.ArrayIndex; index < end; ++index)
                            {
                                // Time spans are stored as Int64 and converted by
                                // ToTimeSpanNumber.
                                number = SpreadsheetHelper.ToTimeSpanNumber(int64Array[index]);
                                delta = number - closure.Mean;
                                step = delta / ((double)closure.Count + 1.0);
                                closure.Mean += step;
                                closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                                ++closure.Count;
                                closure.sum += number;
                            }
                            break;
                        }
                        // The remaining storage kinds are plain numbers, read by the typed
                        // overload.
                        default:
                            this.Stat(ref closure, ref jumper);
                            break;
                    }
                }
                // A null result ends the walk.
                columnData = jumper.MoveNextNonEmptyColumn();
            }
        }

        /// <summary>
        /// Adds every value of the jumper's current block to the closure, reading from the heap
        /// that matches its storage type. Types not listed add nothing.
        /// </summary>
        private void Stat(
          ref FtestFunctionExpression.Stat_closure_t closure,
          ref ColumnDataJumper jumper)
        {
            ColumnData columnData = jumper.ColumnData;
            int index = jumper.ArrayIndex;
            int end = index + jumper.Length;
            switch (jumper.DataType)
            {
                // SByte shares the byte heap, and each byte is reinterpreted as signed: a stored
                // 0xFF reads as −1.
                case ColumnData.DataType.SByte:
                    byte[] sbyteValues = columnData._byteHeap.Values;
                    while (index < end)
                    {
                        double number = (double)(sbyte)sbyteValues[index];
                        double delta = number - closure.Mean;
                        double step = delta / ((double)closure.Count + 1.0);
                        closure.Mean += step;
                        closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                        ++closure.Count;
                        closure.sum += number;
                        ++index;
                    }
                    break;
                case ColumnData.DataType.Byte:
                    byte[] byteValues = columnData._byteHeap.Values;
                    while (index < end)
                    {
                        double number = (double)byteValues[index];
                        double delta = number - closure.Mean;
                        double step = delta / ((double)closure.Count + 1.0);
                        closure.Mean += step;
                        closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                        ++closure.Count;
                        closure.sum += number;
                        ++index;
                    }
                    break;
                case ColumnData.DataType.Int16:
                    short[] shortValues = columnData._shortHeap.Values;
                    while (index < end)
                    {
                        double number = (double)shortValues[index];
                        double delta = number - closure.Mean;
                        double step = delta / ((double)closure.Count + 1.0);
                        closure.Mean += step;
                        closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                        ++closure.Count;
                        closure.sum += number;
                        ++index;
                    }
                    break;
                // UInt16 shares the short heap; casting to ushort turns a stored −1 into 65535.
                case ColumnData.DataType.UInt16:
                    short[] ushortValues = columnData._shortHeap.Values;
                    while (index < end)
                    {
                        double number = (double)(ushort)ushortValues[index];
                        double delta = number - closure.Mean;
                        double step = delta / ((double)closure.Count + 1.0);
                        closure.Mean += step;
                        closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                        ++closure.Count;
                        closure.sum += number;
                        ++index;
                    }
                    break;
                case ColumnData.DataType.Int32:
                    int[] intValues = columnData._intHeap.Values;
                    while (index < end)
                    {
                        double number = (double)intValues[index];
                        double delta = number - closure.Mean;
                        double step = delta / ((double)closure.Count + 1.0);
                        closure.Mean += step;
                        closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                        ++closure.Count;
                        closure.sum += number;
                        ++index;
                    }
                    break;
                // UInt32 shares the int heap, so the cast to uint gives the unsigned value.
                case ColumnData.DataType.UInt32:
                    int[] uintValues = columnData._intHeap.Values;
                    while (index < end)
                    {
                        double number = (double)(uint)uintValues[index];
                        double delta = number - closure.Mean;
                        double step = delta / ((double)closure.Count + 1.0);
                        closure.Mean += step;
                        closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                        ++closure.Count;
                        closure.sum += number;
                        ++index;
                    }
                    break;
                case ColumnData.DataType.Int64:
                    long[] int64Array = jumper.GetInt64Array();
                    while (index < end)
                    {
                        double number = (double)int64Array[index];
                        double delta = number - closure.Mean;
                        double step = delta / ((double)closure.Count + 1.0);
                        closure.Mean += step;
                        closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                        ++closure.Count;
                        closure.sum += number;
                        ++index;
                    }
                    break;
                case ColumnData.DataType.UInt64:
                    ulong[] uint64Array = jumper.GetUInt64Array();
                    while (index < end)
                    {
                        double number = (double)uint64Array[index];
                        double delta = number - closure.Mean;
                        double step = delta / ((double)closure.Count + 1.0);
                        closure.Mean += step;
                        closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                        ++closure.Count;
                        closure.sum += number;
                        ++index;
                    }
                    break;
                case ColumnData.DataType.Single:
                    float[] floatArray = jumper.GetFloatArray();
                    while (index < end)
                    {
                        double number = (double)floatArray[index];
                        double delta = number - closure.Mean;
                        double step = delta / ((double)closure.Count + 1.0);
                        closure.Mean += step;
                        closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                        ++closure.Count;
                        closure.sum += number;
                        ++index;
                    }
                    break;
                case ColumnData.DataType.Double:
                    double[] doubleValues = columnData._doubleHeap.Values;
                    while (index < end)
                    {
                        double number = doubleValues[index];
                        double delta = number - closure.Mean;
                        double step = delta / ((double)closure.Count + 1.0);
                        closure.Mean += step;
                        closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                        ++closure.Count;
                        closure.sum += number;
                        ++index;
                    }
                    break;
                case ColumnData.DataType.Decimal:
                    decimal[] decimalValues = columnData._decimalHeap.Values;
                    while (index < end)
                    {
                        double number = (double)decimalValues[index];
                        double delta = number - closure.Mean;
                        double step = delta / ((double)closure.Count + 1.0);
                        closure.Mean += step;
                        closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                        ++closure.Count;
                        closure.sum += number;
                        ++index;
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds the numbers of an array constant, read row by row over rowCount × columnCount
        /// items. The first error item ends the walk with that error, and the samples already added
        /// stay in the closure.
        /// </summary>
        internal void Stat(
          ref FtestFunctionExpression.Stat_closure_t closure,
          EvaluationContext context,
          ArrayConstants valuesArray)
        {
            CellValue[] arrayItems = valuesArray.GetArrayItems();
            int itemCount = valuesArray._rowCount * valuesArray._columnCount;
            double number;
            double delta;
            double step;
            for (int index = 0; index < itemCount; ++index)
            {
                CellValue cellValue = arrayItems[index];
                // Text, booleans and blanks inside an array are skipped silently, unlike the
                // scalar case in Stat(Value, …).
                switch (cellValue._valueType)
                {
                    case GrapeCity.CalcEngine.ValueType.Error:
                        context.Error = cellValue._error;
                        return;
                    case GrapeCity.CalcEngine.ValueType.TimeSpan:
                        number = CalcHelper.ToNumber(cellValue._timeSpan);
                        delta = number - closure.Mean;
                        step = delta / ((double)closure.Count + 1.0);
                        closure.Mean += step;
                        closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                        ++closure.Count;
                        closure.sum += number;
                        continue;
                    case GrapeCity.CalcEngine.ValueType.Number:
                        number = cellValue._number;
                        delta = number - closure.Mean;
                        step = delta / ((double)closure.Count + 1.0);
                        closure.Mean += step;
                        closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                        ++closure.Count;
                        closure.sum += number;
                        continue;
                    case GrapeCity.CalcEngine.ValueType.Date:
                        number = CalcHelper.ToNumber(cellValue._date, context.Date1904, context.ExcelDateTimeCompatible);
                        delta = number - closure.Mean;
                        step = delta / ((double)closure.Count + 1.0);
                        closure.Mean += step;
                        closure.SumOfSquaredDeviations += (double)closure.Count * delta * step;
                        ++closure.Count;
                        closure.sum += number;
                        continue;
                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// Running statistics for one sample, starting from all zeros. Count, Mean and
        /// SumOfSquaredDeviations are updated together by the one-pass formula, so one field must
        /// not be changed without the others.
        /// </summary>
        internal struct Stat_closure_t
        {
            public int Count;
            public double Mean;
            /// <summary>
            /// Divided by Count − 1 in EvaluateCoreInternal, this gives the sample variance.
            /// </summary>
            public double SumOfSquaredDeviations;
            public double sum;
        }
    }
}

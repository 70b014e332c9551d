/*
 * KurtFunctionExpression computes sample excess kurtosis over all of its arguments using two
 * passes. The first pass gathers the sum, the sum of squares and the count through
 * AccumulateExpressionStatistics. Those three values give the mean and the sample standard
 * deviation. The second pass evaluates every argument again and adds up the fourth powers of the
 * deviations from the mean. That pass has separate paths for array values, single values, single,
 * multi-area and 3D ranges, and worksheet column blocks, one per storage type. Errors found on
 * either pass are stored in context.Error, and an error stops the second pass at the next check.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using System;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal class KurtFunctionExpression : MultiArgumentsFunctionExpression
    {
        public KurtFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        /// <summary>
        /// The normal path and the rebuild path share one body and differ only in the rebuild flag
        /// passed to the first-pass accumulator.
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
            // While an array formula is being calculated, single-cell evaluation is requested
            // here, and the previous flag value is kept so that it can be put back at the end.
            var formerSingleCellEvaluating = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();

            double sum = 0d;
            double sumSquare = 0d;
            int cnt = 0;
            // Fills sum, sumSquare and cnt; the rebuild flag reaches only this first pass, since
            // getSum4x takes no such flag.
            AggregateArgumentExtensions.AccumulateExpressionStatistics(context, result, _arguments, 0, ref sum, ref sumSquare, ref cnt, ref GettingNumberOptions.Default, rebuild);
            if (context.Error == CalcError.None)
            {
                // The formula divides by (cnt - 1), (cnt - 2) and (cnt - 3), so at least four
                // values are required; three or fewer give #DIV/0!.
                if (cnt <= 3)
                    context.Error = CalcError.DivisionByZero;
                else
                {
                    double mean = sum / cnt;
                    // Sample standard deviation from the running sums: for values 1, 2, 3, 4 the
                    // sums are 10 and 30, (4 * 30 - 100) / (4 * 3) = 1.667, and stdev is about
                    // 1.29.
                    double stdev = Math.Sqrt((cnt * sumSquare - sum * sum) / (cnt * (cnt - 1d)));
                    // Identical values give zero spread, and dividing by stdev^4 is then
                    // impossible, so the result is #DIV/0!.
                    if (stdev == 0d)
                        context.Error = CalcError.DivisionByZero;
                    else
                    {
                        double stdevSquared = stdev * stdev;
                        // The second pass evaluates every argument again; it can set
                        // context.Error, and any such error is left on the context.
                        getSum4x(context, result, _arguments, mean, out var sum4x);
                        // Sample excess kurtosis: n(n+1) * sum4x / (stdev^4 * (n-1)(n-2)(n-3))
                        // minus 3(n-1)^2 / ((n-2)(n-3)).
                        result.SetValue(context,
                        (cnt * (cnt + 1d) * sum4x / (stdevSquared * stdevSquared) / ((cnt - 1d) * (cnt - 2) * (cnt - 3))) -
                        (3d * (cnt - 1) * (cnt - 1) / ((cnt - 2d) * (cnt - 3))));
                    }
                }
            }

            // Restores the single-cell flag saved at the start; nothing in this method returns
            // early, so the restore is always reached.
            if (context.IsCalculatingArrayFormula) // restore
            {
                context._isCalculatingSingleCellFormula = formerSingleCellEvaluating;
            }
        }

        /// <summary>
        /// Adds (x - mean)^4 over the values of every argument, reusing result as a scratch value
        /// for each argument's evaluation.
        /// </summary>
        private static void getSum4x(EvaluationContext context, Value result, Expression[] _arguments, double mean, out double sum4x)
        {
            sum4x = 0d;
            for (int i = 0; i < _arguments.Length; i++)
            {
                // Spilling is allowed here, so an argument that produces an array arrives as an
                // array value and goes to the array path.
                _arguments[i].EvaluateCore(context, result, allowSpilling: true);
                switch (result._valueType)
                {
                    case ValueType.Error:
                        context.Error = result._error;
                        return;

                    // Within an inline array, only number items contribute, and an error item
                    // stops the whole sum.
                    case ValueType.Value:
                        GetSum4x(context, result.GetValuesArray(), mean, out var vsum4x);
                        sum4x += vsum4x;
                        break;

                    case ValueType.Reference:
                    case ValueType.ReferenceCore:
                        RangeReference range = result.GetAccessibleReference(context);
                        // A single range is read from its own reference source, or from the
                        // context's source when it has none.
                        GetSum4x(context, (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource), range.Row, range.Column, range.Row2, range.Column2, mean, out var sum4x_);
                        sum4x += sum4x_;
                        break;

                    case ValueType.MultiReference:
                        var worksheet = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
                        for (int j = 0, rangeCount = result.ReferenceCount; j < rangeCount; j++)
                        {
                            var reference = result.GetAccessibleMultiReference(context, j);
                            // A true return means a range hit an error or was interrupted, and the
                            // method stops without adding that range's partial sum.
                            if (GetSum4x(context, worksheet, reference.Row, reference.Column, reference.Row2, reference.Column2, mean, out var sum4x_r))
                                return;
                            sum4x += sum4x_r;
                        }
                        break;

                    // Each sheet in a 3D reference is walked in turn, from the start sheet index
                    // to the end sheet index inclusive.
                    case ValueType.Reference3DMulti:
                        for (int i3d = result.Start3DReferenceIndex, end3D = result.End3DReferenceIndex; i3d <= end3D; i3d++)
                        {
                            worksheet = (WorksheetBase)context.GetReferenceSource(i3d);
                            RangeReference r3d = result.GetAccessibleReference3D(context, worksheet);
                            if (GetSum4x(context, worksheet, r3d.Row, r3d.Column, r3d.Row2, r3d.Column2, mean, out var s3d))
                                return;
                            sum4x += s3d;
                        }
                        break;

                    // Any other value is converted with GetNumber, and its deviation is raised to
                    // the fourth power by squaring twice.
                    default:
                        var value = result.GetNumber(context);
                        var diff = value - mean;
                        diff *= diff;
                        sum4x += diff * diff;
                        break;
                }

                // Stops before the next argument once the context holds an error, including an
                // error set by GetNumber.
                if (context.Error != CalcError.None)
                    break;
            }
        }

        /// <summary>
        /// Walks a rectangular range column by column and block by block; it returns true when
        /// summing must stop, because of an error cell or a stop request from a formula block.
        /// </summary>
        private static bool GetSum4x(EvaluationContext context, WorksheetBase worksheet, int row, int column, int row2, int column2, double mean, out double sum4x)
        {
            ColumnDataJumper jumper = default;
            sum4x = 0d;

            // Init returns the first column's data, or null when there is nothing to walk;
            // MoveNextNonEmptyColumn then advances until it also returns null.
            var data = jumper.Init(worksheet, column, column2, row, row2);
            while (data != null)
            {
                while (jumper.MoveNextBlock())
                {
                    // The first error block ends the walk, and its stored error code becomes the
                    // context error.
                    if (jumper.DataType == ColumnData.DataType.Error)
                    {
                        context.Error = (CalcError)data._byteHeap.Values[jumper.ArrayIndex];
                        // Interned strings are released on every early exit when the column uses
                        // data binding.
                        if (jumper._isUsedDataBinding)
                            jumper.ColumnData.ReleaseInternedStrings();
                        return true;
                    }

                    // Only numeric, formula and time-span blocks are summed; blocks of any other
                    // type are skipped.
                    if (jumper.DataType >= ColumnData.DataType.SByte && jumper.DataType <= ColumnData.DataType.Decimal ||
                        jumper.DataType == ColumnData.DataType.Formula || jumper.DataType == ColumnData.DataType.TimeSpan)
                    {
                        if (GetSum4x(context, ref jumper, mean, out var psum4x))
                        {
                            if (jumper._isUsedDataBinding)
                                jumper.ColumnData.ReleaseInternedStrings();
                            return true;
                        }
                        sum4x += psum4x;
                    }
                }
                data = jumper.MoveNextNonEmptyColumn();
            }

            return false;
        }

        /// <summary>
        /// Array counterpart of the range walk: only Number items contribute, an Error item sets
        /// the context error and stops, and every other item type is ignored.
        /// </summary>
        internal static void GetSum4x(EvaluationContext context, ArrayConstants valuesArray, double mean, out double sum4x)
        {
            var values = valuesArray.GetArrayItems();
            sum4x = 0d;
            for (int i = 0, len = valuesArray.Length; i < len; i++)
            {
                var value = values[i];
                switch (value._valueType)
                {
                    case ValueType.Error:
                        context.Error = value._error;
                        return;

                    case ValueType.Number:
                        var number = value._number;
                        var diff = number - mean;
                        diff *= diff;
                        sum4x += diff * diff;
                        break;
                }
            }
        }

        /// <summary>
        /// Sums one contiguous block of a single type, from ArrayIndex over Length entries, reading
        /// each value from the typed heap that matches the block's data type.
        /// </summary>
        private static bool GetSum4x(EvaluationContext context, ref ColumnDataJumper jumper, double mean, out double sum4x)
        {
            var data = jumper.ColumnData;
            var values = data._dataBlock.Values;
            int i = jumper.ArrayIndex;
            int end = i + jumper.Length;
            sum4x = 0d;

            // The block's data type is read from its entry in the data block and selects the
            // storage heap.
            var type = values[jumper.EntryIndex].DataType;
            switch (type)
            {
                // Signed and unsigned variants share a heap, and the cast decides how the stored
                // bits are read; a byte stored as 255 reads as -1 under the SByte case.
                case ColumnData.DataType.SByte:
                    var sbValues = data._byteHeap.Values;
                    while (i < end)
                    {
                        var number = (sbyte)sbValues[i];
                        var diff = number - mean;
                        diff *= diff;
                        sum4x += diff * diff;
                        i++;
                    }
                    break;

                case ColumnData.DataType.Byte:
                    var byValues = data._byteHeap.Values;
                    while (i < end)
                    {
                        var number = byValues[i];
                        var diff = number - mean;
                        diff *= diff;
                        sum4x += diff * diff;
                        i++;
                    }
                    break;

                case ColumnData.DataType.Int16:
                    var i16Values = data._shortHeap.Values;
                    while (i < end)
                    {
                        var number = i16Values[i];
                        var diff = number - mean;
                        diff *= diff;
                        sum4x += diff * diff;
                        i++;
                    }
                    break;

                case ColumnData.DataType.UInt16:
                    var u16Values = data._shortHeap.Values;
                    while (i < end)
                    {
                        var number = (ushort)u16Values[i];
                        var diff = number - mean;
                        diff *= diff;
                        sum4x += diff * diff;
                        i++;
                    }
                    break;

                case ColumnData.DataType.Int32:
                    var i32Values = data._intHeap.Values;
                    while (i < end)
                    {
                        var number = i32Values[i];
                        var diff = number - mean;
                        diff *= diff;
                        sum4x += diff * diff;
                        i++;
                    }
                    break;

                case ColumnData.DataType.UInt32:
                    var u32Values = data._intHeap.Values;
                    while (i < end)
                    {
                        var number = (uint)u32Values[i];
                        var diff = number - mean;
                        diff *= diff;
                        sum4x += diff * diff;
                        i++;
                    }
                    break;

                case ColumnData.DataType.Int64:
                    var i64Values = jumper.GetInt64Array();
                    while (i < end)
                    {
                        var number = i64Values[i];
                        var diff = number - mean;
                        diff *= diff;
                        sum4x += diff * diff;
                        i++;
                    }
                    break;

                case ColumnData.DataType.UInt64:
                    var u64Values = jumper.GetUInt64Array();
                    while (i < end)
                    {
                        var number = (ulong)u64Values[i];
                        var diff = number - mean;
                        diff *= diff;
                        sum4x += diff * diff;
                        i++;
                    }
                    break;

                case ColumnData.DataType.Single:
                    var sgValues = jumper.GetFloatArray();
                    while (i < end)
                    {
                        var number = sgValues[i];
                        var diff = number - mean;
                        diff *= diff;
                        sum4x += diff * diff;
                        i++;
                    }
                    break;

                case ColumnData.DataType.Double:
                    var dValues = data._doubleHeap.Values;
                    while (i < end)
                    {
                        var number = (double)dValues[i];
                        var diff = number - mean;
                        diff *= diff;
                        sum4x += diff * diff;
                        i++;
                    }
                    break;

                case ColumnData.DataType.Decimal:
                    var decValues = data._decimalHeap.Values;
                    while (i < end)
                    {
                        var number = (double)decValues[i];
                        var diff = number - mean;
                        diff *= diff;
                        sum4x += diff * diff;
                        i++;
                    }
                    break;

                // Stored date-times are binary DateTime values, converted to serial numbers using
                // the context's 1904 date setting and its Excel compatibility setting.
                case ColumnData.DataType.DateTime:
                    var date1904 = context._date1904;
                    var excelDateTimeCompatible = context.ExcelDateTimeCompatible;
                    var dtValues = jumper.GetInt64Array();
                    while (i < end)
                    {
                        var number = CalcHelper.ToNumber(DateTime.FromBinary(dtValues[i]), date1904, excelDateTimeCompatible);
                        var diff = number - mean;
                        diff *= diff;
                        sum4x += diff * diff;
                        i++;
                    }
                    break;

                // A formula block may be uncalculated, so each cell is calculated on demand;
                // rowIndex advances together with i so that each formula is calculated for its own
                // row.
                case ColumnData.DataType.Formula:
                    var ctx = (SpreadEvaluationContext)context;
                    var formulas = data._formulaDataHeap.Values;
                    int rowIndex = jumper.RowIndex;
                    while (i < end)
                    {
                        ref var f = ref formulas[i];
                        var detection = f.EnsureCalculated(ctx, data, rowIndex++);
                        switch (detection)
                        {
                            // During circular-reference detection, a circular result stops the sum
                            // if a calc error is already recorded; otherwise it is only flagged,
                            // and the cell's current value is still used.
                            case FormulaData.CalculateResult.CircularReference:
                                if (context._detectingCircularReferences)
                                {
                                    if (context._calcError != CalcError.None)
                                        return true;
                                    else
                                        context._circularDetected = true;
                                }
                                break;

                            // A cancel request stops the sum at once, reporting it as an early
                            // exit.
                            case FormulaData.CalculateResult.CancelRequested:
                                return true;
                        }

                        var v = formulas[i];
                        // Number, date and time-span results contribute; an error result stops the
                        // sum, and any other result type is skipped.
                        switch (v._valueType)
                        {
                            case FormulaData.ValueType.Number:
                                var fvalue = formulas[i].Value;
                                var diff = fvalue - mean;
                                diff *= diff;
                                sum4x += diff * diff;
                                break;

                            case FormulaData.ValueType.Date:
                                var dvalue = CalcHelper.ToNumber(formulas[i].Date, context._date1904, context.ExcelDateTimeCompatible);
                                diff = dvalue - mean;
                                diff *= diff;
                                sum4x += diff * diff;
                                break;

                            case FormulaData.ValueType.TimeSpan:
                                var tsvalue = CalcHelper.ToNumber(formulas[i].TimeSpan);
                                diff = tsvalue - mean;
                                diff *= diff;
                                sum4x += diff * diff;
                                break;

                            case FormulaData.ValueType.Error:
                                context.Error = formulas[i].Error;
                                return true;
                        }
                        i++;
                    }
                    break;

                // Time-span cells are stored as 64-bit values and are turned into numbers by
                // SpreadsheetHelper.ToTimeSpanNumber.
                case ColumnData.DataType.TimeSpan:
                    var tsValues = jumper.GetInt64Array();
                    while (i < end)
                    {
                        var number = SpreadsheetHelper.ToTimeSpanNumber(tsValues[i]);
                        var diff = number - mean;
                        diff *= diff;
                        sum4x += diff * diff;
                        i++;
                    }
                    break;
            }
            return false;
        }
    }
}

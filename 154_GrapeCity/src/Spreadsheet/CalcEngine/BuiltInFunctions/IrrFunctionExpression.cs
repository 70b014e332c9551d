/*
 * Computes the internal rate of return of a series of cash flows. The first argument is flattened
 * into a list of doubles from cell ranges, multi-area references, an inline array or a lone
 * scalar, noting whether any value is positive and any negative. Without both signs the result is
 * NumberError; otherwise an optional second argument gives a starting rate, with 0.1 used when it
 * is absent or larger than 1 in magnitude. The root of the net present value is sought first by
 * Newton steps from the guess. If that fails, rates around the guess are probed to bracket a sign
 * change, and the bracket is narrowed by a mix of interpolation, Newton and bisection steps, all
 * sharing one GoalSeekData passed by reference.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    sealed class IrrFunctionExpression : MultiArgumentsFunctionExpression
    {
        public IrrFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// Search state shared by the goal-seek helpers: the allowed rate range, the stopping
        /// tolerance, the best rate seen with positive NPV and the best with negative NPV, each
        /// with its NPV, and the root once found.
        /// </summary>
        private struct GoalSeekData
        {
            public double xmin;
            public double xmax;
            public double precision;
            /// <summary>
            /// xpos and ypos mean something only once havexpos is true; xneg, yneg and havexneg
            /// follow the same rule.
            /// </summary>
            public bool havexpos;
            public double xpos;
            public double ypos;
            public bool havexneg;
            public double xneg;
            public double yneg;
            public double root;
        }

        /// <summary>
        /// Only the guess argument at index 1 can be wrapped, and only when the base helper says so
        /// for that expression; the cash-flow argument always stays a whole series.
        /// </summary>
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return expressionIndex == 1 && IsAppliedImplicitIntersection(_arguments[1]);
        }

        /// <summary>
        /// Same test as ShouldWrapBySingleFunction.
        /// </summary>
        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return expressionIndex == 1 && IsAppliedImplicitIntersection(_arguments[1]);
        }

        /// <summary>
        /// allowSpilling is ignored; arguments are always evaluated with spilling enabled.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // The previous single-cell flag is restored at EXIT on every path.
            var current = context.RequestSingleCellEvaluating();

            // Cash flows in reading order; a flow's position is its discount period, so order
            // matters.
            List<double> list = new List<double>();

            if (rebuild)
            {
                // result is reused: it holds the cash-flow argument first, then the guess, then
                // the answer.
                _arguments[0].EvaluateRebuild(context, result);
            }
            else
            {
                _arguments[0].EvaluateCore(context, result, true);
            }

            // pos and neg record whether any flow is strictly positive or strictly negative; zeros
            // set neither.
            bool pos = false;
            bool neg = false;

            double guess;
            GoalSeekData data;
            bool isconverged;

            switch (result._valueType)
            {
                case ValueType.Error:
                    context.Error = result._error;
                    goto EXIT;

                case ValueType.Reference:
                case ValueType.AdjustableReference:
                case ValueType.ExternalRange:
                    {
                        var r = result.GetAccessibleReference(context);
                        // The sheet comes from the reference itself or, when it has none, from the
                        // context; any error the helper meets is left in context.Error for the
                        // later checks.
                        AddElementtoList(list, ref pos, ref neg, context, (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource), r.Row, r.Column, r.Row2, r.Column2);
                        break;
                    }

                case ValueType.MultiReference:
                    {
                        WorksheetBase source = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
                        // Areas are appended in order, so the flows of the first area precede
                        // those of the second.
                        for (int index = 0, count = result.ReferenceCount; index < count; index++)
                        {
                            var r = result.GetAccessibleMultiReference(context, index);
                            AddElementtoList(list, ref pos, ref neg, context, source, r.Row, r.Column, r.Row2, r.Column2);
                        }
                        break;
                    }

                case ValueType.ValuesArray:
                    {
                        // Items are read in array order: a number is added, an error item records
                        // ValueError while scanning continues, and any other kind is skipped.
                        var arrylst = result.GetValuesArray().GetArrayItems();

                        var len = result.GetValuesArray().Length;
                        for (int index = 0; index < len; index++)
                        {
                            switch (arrylst[index]._valueType)
                            {
                                case ValueType.Error:
                                    context.Error = CalcError.ValueError;
                                    break;
                                case ValueType.Number:
                                    var n = arrylst[index]._number;
                                    if (n > 0)
                                    {
                                        pos = true;
                                    }
                                    else if (n < 0)
                                    {
                                        neg = true;
                                    }
                                    list.Add(n);
                                    break;
                            }
                        }
                        break;
                    }

                case ValueType.ExternalArray:
                    context.Error = CalcError.ValueError;
                    goto EXIT;

                // A lone scalar gives one flow, which cannot carry both signs, so this case and
                // the date and time-span cases always end in NumberError at the sign check.
                case ValueType.Number:
                    {
                        var n = result._number;
                        if (n > 0)
                        {
                            pos = true;
                        }
                        else if (n < 0)
                        {
                            neg = true;
                        }
                        list.Add(n);
                        break;
                    }

                case ValueType.Date:
                    {
                        // A date counts as its serial number under the context's 1904 and
                        // compatibility settings.
                        var n = CalcHelper.ToNumber(result._date, context.Date1904, context.ExcelDateTimeCompatible);
                        if (n > 0)
                        {
                            pos = true;
                        }
                        else if (n < 0)
                        {
                            neg = true;
                        }
                        list.Add(n);
                        break;
                    }

                case ValueType.TimeSpan:
                    {
                        // A time span counts as its length in days, so 36 hours is 1.5.
                        var n = result._timeSpan.TotalDays;
                        if (n > 0)
                        {
                            pos = true;
                        }
                        else if (n < 0)
                        {
                            neg = true;
                        }
                        list.Add(n);
                        break;
                    }

                // Text, booleans, empty values and any other kind give ValueError.
                default:
                    context.Error = CalcError.ValueError;
                    goto EXIT;
            }

            // The flows need a sign change: {-100, 0, 0} has no positive value, so the answer is
            // NumberError.
            if (pos == false || neg == false)
            {
                context.Error = CalcError.NumberError;
                goto EXIT;
            }

            // The guess is evaluated into result, overwriting the cash-flow value, which the list
            // has already captured.
            if (_arguments.Length == 2)
            {
                if (rebuild)
                {
                    _arguments[1].EvaluateRebuild(context, result);
                }
                else
                {
                    _arguments[1].EvaluateCore(context, result, true);
                }
                guess = result.GetNumber(context, true);

                // A guess outside [-1, 1] is replaced: 1.5 becomes 0.1, while -0.5 is kept.
                if (Math.Abs(guess) > 1)
                    guess = 0.1;
            }
            else
            {
                guess = 0.1;
            }

            // Any error from the flows or the guess skips the search and leaves that error in
            // place.
            if (context.Error == CalcError.Zero)
            {
                // Every field is assigned so the local struct is definitely assigned before it is
                // passed by ref.
                data.xmin = 0;
                data.xmax = 0;
                data.precision = 0;
                data.havexpos = false;
                data.xpos = 0;
                data.ypos = 0;
                data.havexneg = false;
                data.xneg = 0;
                data.yneg = 0;
                data.root = 0;

                // Sets the ±1e10 range and the 1e-10 precision; the lower bound is then raised to
                // -1, so rates below -1 are rejected.
                GoalSeekInitialise(ref data);
                data.xmin = -1.0;
                // Caps the rate so that (1 + rate) raised to the number of flows stays within the
                // literal bound; with 2 flows the cap exceeds 1e10 and the 1e10 limit stays, with
                // 100 flows it is about 959.6.
                data.xmax = Math.Min(data.xmax, Math.Pow(1.7976931348623157e+298, 1.0 / list.Count) - 1.0);

                // While Newton runs, UpdateData also records each visited rate as a positive or
                // negative point, which the fallback below can reuse.
                isconverged = GoalSeekNewton(ref data, list, guess);

                if (isconverged == false)
                {
                    // Widens around the guess by factors 2, 4, 8, 16, 32 and 64 until both a
                    // positive and a negative point are known; with guess 0.1 the probes are 0.2
                    // and 0.05, then 0.4 and 0.025, and so on.
                    for (int g = 2; (data.havexneg == false || data.havexpos == false) && g < 100; g *= 2)
                    {
                        GoalSeekPoint(ref data, list, guess * g);
                        GoalSeekPoint(ref data, list, guess / g);
                    }

                    // Bisection needs both sides; without them it returns false and the answer is
                    // NumberError.
                    isconverged = GoalSeekBisection(ref data, list);
                }

                if (isconverged)
                {
                    // The rate is written as a plain fraction, for example 0.1 for ten percent.
                    result.SetValue(context, data.root);
                }
                else
                {
                    context.Error = CalcError.NumberError;
                }
            }
        EXIT:
            context._isCalculatingSingleCellFormula = current;
        }

        /// <summary>
        /// Walks the rectangle row..row2 by column..column2 one non-empty column at a time and
        /// block by block within each column, adding numeric cells to list and updating pos and
        /// neg. An error block stores its code in context.Error and stops the walk. A true result
        /// means the walk stopped early; false means every column was read.
        /// </summary>
        static bool AddElementtoList(List<double> list, ref bool pos, ref bool neg, EvaluationContext context, WorksheetBase worksheet, int row, int column, int row2, int column2)
        {
            ColumnDataJumper jumper = default(ColumnDataJumper);
            // The outer loop runs until the column data, returned first by Init and then by
            // MoveNextNonEmptyColumn, is null.
            var data = jumper.Init(worksheet, column, column2, row, row2, false, true);

            while (data != null)
            {
                while (jumper.MoveNextBlock())
                {
                    if (jumper.DataType == ColumnData.DataType.Error)
                    {
                        // The error code is read from the byte heap at the block's start index and
                        // cast to CalcError.
                        context.Error = (CalcError)data._byteHeap.Values[jumper.ArrayIndex];
                        // When the jumper uses data binding, interned strings are released before
                        // this early return and before the one below.
                        if (jumper._isUsedDataBinding)
                        {
                            jumper.ColumnData.ReleaseInternedStrings();
                        }
                        return true;
                    }

                    // Blocks whose type lies in the SByte..Decimal span of the enum, formula
                    // blocks and time-span blocks are read; blocks of any other type are skipped.
                    if ((jumper.DataType >= ColumnData.DataType.SByte && jumper.DataType <= ColumnData.DataType.Decimal)
                        || jumper.DataType == ColumnData.DataType.Formula
                        || jumper.DataType == ColumnData.DataType.TimeSpan)
                    {
                        // A true result from the inner overload stops the whole walk.
                        if (AddElementtoList(context, ref jumper, list, ref neg, ref pos))
                        {
                            if (jumper._isUsedDataBinding)
                            {
                                jumper.ColumnData.ReleaseInternedStrings();
                            }

                            return true;
                        }
                    }
                }

                data = jumper.MoveNextNonEmptyColumn();
            }

            return false;
        }

        /// <summary>
        /// Appends the values of one run of cells, from jumper.ArrayIndex for jumper.Length
        /// entries, reading the typed heap that matches the block's data type, and sets pos and neg
        /// from each value's sign. It returns true only from the formula case, when the scan must
        /// stop; otherwise it returns false once the run is consumed. A data type without a case
        /// adds nothing.
        /// </summary>
        static bool AddElementtoList(EvaluationContext context, ref ColumnDataJumper jumper, List<double> list, ref bool neg, ref bool pos)
        {
            var columnData = jumper.ColumnData;
            var types = columnData._dataBlock.Values;
            int i = jumper.ArrayIndex;
            // count is one past the run's last heap index; ArrayIndex 5 with Length 3 covers 5, 6
            // and 7.
            int count = i + jumper.Length;

            switch (types[jumper.EntryIndex].DataType)
            {
                // Each numeric case handles the first item before its loop and then the rest, with
                // the same effect as one loop over the whole run.
                case ColumnData.DataType.SByte:
                    {
                        var array = columnData._byteHeap.Values;
                        // The byte heap stores raw bytes; casting to sbyte reinterprets them, so a
                        // stored 0xFF reads as -1.
                        var v = (sbyte)array[i];
                        list.Add(v);
                        if (v > 0)
                        {
                            pos = true;
                        }
                        else if (v < 0)
                        {
                            neg = true;
                        }

                        i++;

                        for (; i < count; i++)
                        {
                            v = (sbyte)array[i];
                            list.Add(v);
                            if (v > 0)
                            {
                                pos = true;
                            }
                            else if (v < 0)
                            {
                                neg = true;
                            }
                        }
                    }
                    break;

                case ColumnData.DataType.Byte:
                    {
                        var array = columnData._byteHeap.Values;
                        list.Add(array[i]);
                        // Byte values are never negative, so a Byte block can only set pos; the
                        // same holds for the UInt16, UInt32 and UInt64 cases below.
                        if (array[i] > 0)
                        {
                            pos = true;
                        }
                        else if (array[i] < 0)
                        {
                            neg = true;
                        }

                        i++;
                        for (; i < count; i++)
                        {
                            list.Add(array[i]);
                            if (array[i] > 0)
                            {
                                pos = true;
                            }
                            else if (array[i] < 0)
                            {
                                neg = true;
                            }
                        }
                    }
                    break;

                case ColumnData.DataType.Int16:
                    {
                        var array = columnData._shortHeap.Values;
                        list.Add(array[i]);
                        if (array[i] > 0)
                        {
                            pos = true;
                        }
                        else if (array[i] < 0)
                        {
                            neg = true;
                        }

                        i++;

                        for (; i < count; i++)
                        {
                            list.Add(array[i]);
                            if (array[i] > 0)
                            {
                                pos = true;
                            }
                            else if (array[i] < 0)
                            {
                                neg = true;
                            }
                        }
                    }
                    break;

                case ColumnData.DataType.UInt16:
                    {
                        var array = columnData._shortHeap.Values;
                        // Unsigned 16-bit values share the short heap, and the cast reinterprets
                        // the bits, so a stored -1 reads as 65535.
                        var v = (ushort)array[i];
                        list.Add(v);
                        if (v > 0)
                        {
                            pos = true;
                        }
                        else if (v < 0)
                        {
                            neg = true;
                        }

                        i++;

                        for (; i < count; i++)
                        {
                            v = (ushort)array[i];
                            list.Add(v);
                            if (v > 0)
                            {
                                pos = true;
                            }
                            else if (v < 0)
                            {
                                neg = true;
                            }
                        }
                    }
                    break;

                case ColumnData.DataType.Int32:
                    {
                        var array = columnData._intHeap.Values;
                        list.Add(array[i]);
                        if (array[i] > 0)
                        {
                            pos = true;
                        }
                        else if (array[i] < 0)
                        {
                            neg = true;
                        }

                        i++;

                        for (; i < count; i++)
                        {
                            list.Add(array[i]);
                            if (array[i] > 0)
                            {
                                pos = true;
                            }
                            else if (array[i] < 0)
                            {
                                neg = true;
                            }
                        }
                    }
                    break;

                case ColumnData.DataType.UInt32:
                    {
                        var array = columnData._intHeap.Values;
                        // Same reinterpretation for 32-bit values: a stored -1 reads as
                        // 4294967295.
                        var v = (uint)array[i];
                        list.Add(v);
                        if (v > 0)
                        {
                            pos = true;
                        }
                        else if (v < 0)
                        {
                            neg = true;
                        }

                        i++;

                        for (; i < count; i++)
                        {
                            v = (uint)array[i];
                            list.Add(v);
                            if (v > 0)
                            {
                                pos = true;
                            }
                            else if (v < 0)
                            {
                                neg = true;
                            }
                        }
                    }
                    break;

                case ColumnData.DataType.Int64:
                    {
                        var array = jumper.GetInt64Array();
                        list.Add(array[i]);
                        if (array[i] > 0)
                        {
                            pos = true;
                        }
                        else if (array[i] < 0)
                        {
                            neg = true;
                        }

                        i++;

                        for (; i < count; i++)
                        {
                            list.Add(array[i]);
                            if (array[i] > 0)
                            {
                                pos = true;
                            }
                            else if (array[i] < 0)
                            {
                                neg = true;
                            }
                        }
                    }
                    break;

                case ColumnData.DataType.UInt64:
                    {
                        var array = jumper.GetUInt64Array();
                        var v = array[i];
                        // A ulong above 2^53 can lose low digits when converted to double.
                        list.Add((double)v);
                        if (v > 0)
                        {
                            pos = true;
                        }
                        else if (v < 0)
                        {
                            neg = true;
                        }

                        i++;

                        for (; i < count; i++)
                        {
                            v = array[i];
                            list.Add((double)v);
                            if (v > 0)
                            {
                                pos = true;
                            }
                            else if (v < 0)
                            {
                                neg = true;
                            }
                        }
                    }
                    break;

                case ColumnData.DataType.Single:
                    {
                        var array = jumper.GetFloatArray();
                        list.Add(array[i]);
                        if (array[i] > 0)
                        {
                            pos = true;
                        }
                        else if (array[i] < 0)
                        {
                            neg = true;
                        }

                        i++;

                        for (; i < count; i++)
                        {
                            list.Add(array[i]);
                            if (array[i] > 0)
                            {
                                pos = true;
                            }
                            else if (array[i] < 0)
                            {
                                neg = true;
                            }
                        }
                    }
                    break;

                case ColumnData.DataType.Double:
                    {
                        var array = columnData._doubleHeap.Values;
                        list.Add(array[i]);
                        if (array[i] > 0)
                        {
                            pos = true;
                        }
                        else if (array[i] < 0)
                        {
                            neg = true;
                        }

                        i++;

                        for (; i < count; i++)
                        {
                            list.Add(array[i]);
                            if (array[i] > 0)
                            {
                                pos = true;
                            }
                            else if (array[i] < 0)
                            {
                                neg = true;
                            }
                        }
                    }
                    break;

                case ColumnData.DataType.Decimal:
                    {
                        var array = columnData._decimalHeap.Values;
                        // Decimal is converted to double, keeping only about 15 to 17 significant
                        // digits.
                        double v = (double)array[i];
                        list.Add(v);
                        if (v > 0)
                        {
                            pos = true;
                        }
                        else if (v < 0)
                        {
                            neg = true;
                        }

                        i++;

                        for (; i < count; i++)
                        {
                            v = (double)array[i];
                            list.Add(v);
                            if (v > 0)
                            {
                                pos = true;
                            }
                            else if (v < 0)
                            {
                                neg = true;
                            }
                        }
                    }
                    break;

                // Date cells hold DateTime binary values, which are converted to serial numbers
                // with the context's 1904 and compatibility settings.
                case ColumnData.DataType.DateTime:
                    {
                        bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
                        var date1904 = context._date1904;

                        var array = jumper.GetInt64Array();
                        for (; i < count; i++)
                        {
                            var date = DateTime.FromBinary(array[i]);
                            double n = CalcHelper.ToNumber(date, date1904, excelDateTimeCompatible);
                            list.Add(n);
                            if (n > 0)
                            {
                                pos = true;
                            }
                            else if (n < 0)
                            {
                                neg = true;
                            }
                        }
                    }
                    break;

                case ColumnData.DataType.Formula:
                    {
                        // j tracks the row of the current cell and is passed to EnsureCalculated
                        // along with the spreadsheet context.
                        var ctx = (SpreadEvaluationContext)context;
                        var array = columnData._formulaDataHeap.Values;
                        int j = jumper.RowIndex;
                        for (; i < count; i++)
                        {
                            ref var v = ref array[i];
                            // Each formula is brought up to date before its value is read, and the
                            // returned code decides whether the scan goes on.
                            byte calculateResult = v.EnsureCalculated(ctx, columnData, j++);

                            switch (calculateResult)
                            {
                                case 1:
                                    // Code 1: while circular references are being detected, an
                                    // existing calculation error stops the scan; otherwise the
                                    // circularity is recorded and the value is still read.
                                    if (context._detectingCircularReferences)
                                    {
                                        if (context._calcError != CalcError.Zero)
                                            return true;
                                        context._circularDetected = true;
                                    }
                                    break;
                                case 2:
                                    // Code 2 stops the scan at once without setting an error here.
                                    return true;
                                case 3:
                                    // Code 3: Values is fetched again so the reads below use the
                                    // heap's current array, not the one captured before
                                    // calculating.
                                    array = columnData._formulaDataHeap.Values;
                                    break;
                            }

                            double n;
                            switch (array[i]._valueType)
                            {
                                // Skipped results leave the series, so each later flow moves one
                                // period earlier than its cell position would suggest.
                                case FormulaData.ValueType.Logical:
                                case FormulaData.ValueType.Text:
                                case FormulaData.ValueType.EmptyText:
                                    continue;

                                case FormulaData.ValueType.Number:
                                    n = array[i].Value;
                                    break;

                                case FormulaData.ValueType.Date:
                                    n = CalcHelper.ToNumber(array[i].Date, context._date1904, context.ExcelDateTimeCompatible);
                                    break;

                                case FormulaData.ValueType.TimeSpan:
                                    n = CalcHelper.ToNumber(array[i].TimeSpan);
                                    break;

                                case FormulaData.ValueType.SpilledArray:
                                    // Only a number, date or time span held in FirstValue counts; other
                                    // kinds are skipped.
                                    var a = array[i].ArrayReference.FirstValue;
                                    switch (a._valueType)
                                    {
                                        case ValueType.Number:
                                            n = a._number;
                                            break;

                                        case ValueType.Date:
                                            n = CalcHelper.ToNumber(a._date, context._date1904, context.ExcelDateTimeCompatible);
                                            break;

                                        case ValueType.TimeSpan:
                                            n = CalcHelper.ToNumber(a._timeSpan);
                                            break;

                                        default:
                                            continue;
                                    }
                                    break;

                                // A spill error or a stored error ends the scan with that error in
                                // context.Error.
                                case FormulaData.ValueType.SpilledArrayError:
                                    context.Error = CalcError.SpilledError;
                                    return true;

                                case FormulaData.ValueType.Error:
                                    context.Error = array[i].Error;
                                    return true;

                                default:
                                    continue;
                            }

                            list.Add(n);
                            if (n > 0)
                            {
                                pos = true;
                            }
                            else if (n < 0)
                            {
                                neg = true;
                            }
                        }
                    }
                    break;
                case ColumnData.DataType.TimeSpan:
                    {
                        // Time-span cells hold 64-bit values, which
                        // SpreadsheetHelper.ToTimeSpanNumber converts.
                        var array = jumper.GetInt64Array();
                        for (; i < count; i++)
                        {
                            var n = SpreadsheetHelper.ToTimeSpanNumber(array[i]);
                            list.Add(n);
                            if (n > 0)
                            {
                                pos = true;
                            }
                            else if (n < 0)
                            {
                                neg = true;
                            }
                        }
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Clears both bracket flags and sets the default range ±1e10 and precision 1e-10; the
        /// caller then narrows the range.
        /// </summary>
        static void GoalSeekInitialise(ref GoalSeekData data)
        {
            data.havexpos = data.havexneg = false;
            data.xmin = -1e+10;
            data.xmax = +1e+10;
            data.precision = 1e-10;
        }

        /// <summary>
        /// Runs at most 20 Newton steps from x0 and records every visited rate in data. It returns
        /// true with data.root set when NPV is exactly zero, when a step leaves x unchanged, or
        /// when the relative change drops below half of data.precision. It returns false when x
        /// leaves [xmin, xmax], the slope is zero, or the steps run out.
        /// </summary>
        static bool GoalSeekNewton(ref GoalSeekData data, List<double> vals, double x0)
        {
            const int maxiter = 20;
            // Half the search precision: 5e-11 with the default settings.
            double precision = data.precision / 2.0;
            int iter;

            for (iter = 0; iter < maxiter; iter++)
            {
                double x1, dx;
                bool hadError;
                double fx = 0.0;
                double dfx = 0.0;

                if (x0 < data.xmin || x0 > data.xmax)
                    return false;

                hadError = IrrNpv(x0, ref fx, vals);

                if (!hadError)
                    return hadError;

                // An exact zero NPV ends the search, with data.root already set by UpdateData.
                if (UpdateData(x0, fx, ref data))
                    return true;

                hadError = IrrNpvDf(x0, ref dfx, vals);

                if (!hadError)
                    return hadError;

                if (dfx == 0.0)
                    return false;

                // The step is scaled by 1.000001, slightly past the plain Newton step fx / dfx.
                x1 = x0 - 1.000001 * fx / dfx;

                // This check comes before the relative change, so two zero rates never divide 0 by
                // 0.
                if (x1 == x0)
                {
                    data.root = x0;
                    return true;
                }

                // Going from 0.1 to 0.1000000001 gives about 1e-10 / 0.2 = 5e-10, still above
                // 5e-11, so another step runs.
                dx = Math.Abs(x1 - x0) / (Math.Abs(x0) + Math.Abs(x1));
                x0 = x1;

                if (dx < precision)
                {
                    data.root = x0;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Net present value at rate: each vals[i] is divided by (1 + rate)^i, so the first flow is
        /// not discounted. With {-100, 110} at rate 0.1 the sum is -100 + 110 / 1.1 = 0. It always
        /// returns true.
        /// </summary>
        static bool IrrNpv(double rate, ref double y, List<double> vals)
        {
            int count = vals.Count;
            double sum = 0.0;
            double v = 1.0;
            // v holds (1 + rate)^-i for the current i, built by repeated multiplication.
            double x1 = 1.0 / (rate + 1.0);
            int i;

            for (i = 0; i < count; i++)
            {
                sum += vals[i] * v;
                v *= x1;
            }

            y = sum;
            return true;
        }

        /// <summary>
        /// Slope value for the Newton step. For each i ≥ 1 it adds -i·vals[i]/(1 + rate)^(i + 1);
        /// the first flow contributes nothing. Always returns true.
        /// </summary>
        static bool IrrNpvDf(double rate, ref double y, List<double> vals)
        {
            int count = vals.Count;
            double sum = 0.0;
            // v starts at (1 + rate)^-2, the factor for i = 1, and gains one power per step; with
            // {-100, 110} at 0.1 the sum is -110 / 1.21 ≈ -90.91.
            double v = 1.0 / ((rate + 1.0) * (rate + 1.0));
            double x1 = 1.0 / (rate + 1.0);
            int i;

            for (i = 1; i < count; i++)
            {
                sum += vals[i] * -i * v;
                v *= x1;
            }

            y = sum;
            return true;
        }

        /// <summary>
        /// Files the visited rate x with NPV y as the positive or negative side of the bracket.
        /// When y is neither above nor below zero it sets data.root to x and returns true;
        /// otherwise it returns false after possibly replacing one side.
        /// </summary>
        static bool UpdateData(double x, double y, ref GoalSeekData data)
        {
            if (y > 0.0)
            {
                // With both sides known, a new positive point replaces xpos only if it lies closer
                // to xneg than xpos does; with xneg 0.2 and xpos 0.1, a new x of 0.15 replaces it.
                if (data.havexpos)
                {
                    if (data.havexneg)
                    {
                        if (Math.Abs(x - data.xneg) < Math.Abs(data.xpos - data.xneg))
                        {
                            data.xpos = x;
                            data.ypos = y;
                        }
                    }
                    else if (y < data.ypos)
                    {
                        // With only positives known, the point whose NPV is nearest zero is kept.
                        data.xpos = x;
                        data.ypos = y;
                    }
                }
                else
                {
                    data.xpos = x;
                    data.ypos = y;
                    data.havexpos = true;
                }

                return false;
            }

            if (y < 0.0)
            {
                if (data.havexneg)
                {
                    if (data.havexpos)
                    {
                        // Mirror rule: a new negative point replaces xneg only when it lies closer
                        // to xpos than xneg does.
                        if (Math.Abs(x - data.xpos) < Math.Abs(data.xpos - data.xneg))
                        {
                            data.xneg = x;
                            data.yneg = y;
                        }
                    }
                    else if (-y < -data.yneg)
                    {
                        // -y < -yneg means y > yneg, so among negatives the one nearest zero is
                        // kept.
                        data.xneg = x;
                        data.yneg = y;
                    }
                }
                else
                {
                    data.xneg = x;
                    data.yneg = y;
                    data.havexneg = true;
                }

                return false;
            }

            data.root = x;
            return true;
        }

        /// <summary>
        /// Evaluates NPV at one rate inside [xmin, xmax] and records it through UpdateData,
        /// returning true only when y is neither above nor below zero; a rate outside the range is
        /// ignored.
        /// </summary>
        static bool GoalSeekPoint(ref GoalSeekData data, List<double> vals, double x0)
        {
            bool hadError;
            double fx = 0.0;

            if (x0 < data.xmin || x0 > data.xmax)
                return false;

            hadError = IrrNpv(x0, ref fx, vals);

            if (!hadError)
                return hadError;

            if (UpdateData(x0, fx, ref data))
                return true;

            return false;
        }

        /// <summary>
        /// Narrows the bracket between xneg and xpos for at most 160 rounds and needs both points
        /// to start. Each round picks a candidate rate by one of three methods, evaluates it and
        /// records it. The search stops when NPV is exactly zero or when the bracket's relative
        /// width falls below data.precision.
        /// </summary>
        static bool GoalSeekBisection(ref GoalSeekData data, List<double> vals)
        {
            const int maxiter = 160;
            int iter, newtonStep = 0;
            double znuc;

            if (!data.havexpos || !data.havexneg)
                return false;

            // Relative bracket width: with xpos 0.1 and xneg 0.2 it is 0.1 / 0.3 ≈ 0.333.
            znuc = Math.Abs(data.xpos - data.xneg) / (Math.Abs(data.xpos) + Math.Abs(data.xneg));

            for (iter = 0; iter < maxiter; iter++)
            {
                double x, dfx;
                double fx = 0.0;
                bool hadError;
                int itzmeth;

                // Over each four rounds: round 0 uses method 1, round 2 uses method 2, and rounds
                // 1 and 3 use method 3.
                if ((iter & 3) == 0)
                    itzmeth = 1;
                else if ((iter & 3) == 2)
                    itzmeth = 2;
                else
                    itzmeth = 3;

                // Newton is used only once the bracket is relatively narrow; while znuc is above
                // 0.1, as with 0.333 above, that round bisects instead.
                if (itzmeth == 2 && znuc > 0.1)
                    itzmeth = 3;

                switch (itzmeth)
                {
                    case 0: // Crude Interpolate
                        x = data.xpos - data.ypos * ((data.xneg - data.xpos) / (data.yneg - data.ypos));
                        break;

                    case 1: // Halve Interval Geometric Mean
                        // NPV at the midpoint is corrected by a step scaled with fx / √(fx² −
                        // ypos·yneg); because ypos > 0 > yneg, the value under the root is larger
                        // than fx².
                        x = (data.xpos + data.xneg) * 0.5;
                        hadError = IrrNpv(x, ref fx, vals);

                        // A continue inside this switch moves to the next round of the for loop
                        // and skips the evaluation below.
                        if (!hadError)
                            continue;

                        if (fx == 0)
                        {
                            UpdateData(x, fx, ref data);
                            return true; // Root found
                        }

                        dfx = Math.Sqrt(fx * fx - data.ypos * data.yneg);

                        if (dfx == 0)
                            continue;

                        x += (x - data.xpos) * fx / dfx;
                        break;

                    case 2: // Newton Raphson
                        {
                            double ys, xa, ya = 0.0;
                            dfx = 0.0;

                            // newtonStep rotates the anchor across Newton rounds: xpos, then the
                            // midpoint, then xneg, then the midpoint again.
                            switch (newtonStep++ & 3)
                            {
                                case 0:
                                    xa = data.xpos;
                                    ya = data.ypos;
                                    break;

                                case 2:
                                    xa = data.xneg;
                                    ya = data.yneg;
                                    break;

                                default:
                                    xa = (data.xpos + data.xneg) * 0.5;
                                    hadError = IrrNpv(xa, ref ya, vals);
                                    if (!hadError)
                                        continue;
                                    break;
                            }

                            // The finite-difference step is a millionth of the bracket width, so a
                            // width of 0.01 gives 1e-8.
                            ys = Math.Abs(data.xpos - data.xneg) / 1e+6;
                            hadError = FakeDf(xa, ref dfx, ys, ref data, vals);
                            if (!hadError || dfx == 0)
                                continue;

                            // The step is scaled by 1.01, and a candidate outside the bracket on
                            // either side is discarded for this round.
                            x = xa - 1.01 * ya / dfx;

                            if ((x < data.xpos && x < data.xneg) || (x > data.xpos && x > data.xneg))
                                continue;
                        }
                        break;

                    case 3: // Bisection
                        x = (data.xpos + data.xneg) * 0.5;
                        break;

                    default:
                        return false;
                }

                // Every candidate is recorded so the bracket can shrink, and an exact zero ends
                // the search.
                hadError = IrrNpv(x, ref fx, vals);
                if (hadError)
                {
                    if (UpdateData(x, fx, ref data))
                        return true;

                    znuc = Math.Abs(data.xpos - data.xneg) / (Math.Abs(data.xpos) + Math.Abs(data.xneg));

                    // Once the relative width drops below data.precision (1e-10 by default), the
                    // positive-side endpoint xpos is reported as the root.
                    if (znuc < data.precision)
                    {
                        if (data.yneg < fx)
                            fx = data.yneg;

                        x = data.xneg;

                        if (data.ypos < fx)
                            fx = data.ypos;

                        x = data.xpos;
                        data.root = x;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Central-difference slope of NPV around x. An end outside [xmin, xmax] is replaced by x,
        /// which gives a one-sided difference, and false is returned when both ends collapse onto
        /// x. With x 0.1 and xstep 1e-7 the slope is (f(0.1000001) − f(0.0999999)) / 2e-7.
        /// </summary>
        static bool FakeDf(double x, ref double dfx, double xstep, ref GoalSeekData data, List<double> vals)
        {
            double x1, x2;
            bool hadError;
            double fx1 = 0.0;
            double fx2 = 0.0;

            x1 = x - xstep;

            if (x1 < data.xmin)
                x1 = x;

            x2 = x + xstep;

            if (x2 > data.xmax)
                x2 = x;

            if (x1 == x2)
                return false;

            hadError = IrrNpv(x1, ref fx1, vals);

            if (!hadError)
                return hadError;

            hadError = IrrNpv(x2, ref fx2, vals);

            if (!hadError)
                return hadError;

            dfx = (fx2 - fx1) / (x2 - x1);
            return true;
        }

        /// <summary>
        /// Always reports format code 9 and never takes the format from a cell.
        /// </summary>
        internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            isFromCell = false;

            return 9;
        }
    }
}

/*
 * Ranks a number against the numeric cells of one or more worksheet ranges. GetRankParts converts
 * the target, decides the order from the optional third argument, and hands each referenced area
 * to GetRankPrivate. GetRankPrivate walks the stored column data block by block and adds to
 * less-than, equal and greater-than counters passed by reference, so counts from several areas
 * sum. EvaluateAsMultiCellsCore turns the counters into a rank, and the averaging subclass reuses
 * the same counters to average the ranks of tied values. A target that equals no cell gives a
 * not-available error in both classes.
 */
using GrapeCity.CalcEngine;
using System;
using GrapeCity.Spreadsheet.Data;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// Arguments are laid out from startIndex: the target number, then at startIndex + 1 the
    /// reference to rank within, then at startIndex + 2 the optional order.
    /// </summary>
    internal class RankFunctionExpression : MultiArgumentsFunctionExpression
    {
        public RankFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// Argument 1 must stay a whole reference because its cells are scanned, so only the other
        /// arguments may be evaluated as single cells, and only when spilled arrays are enabled in
        /// the context.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, 
            int expressionIndex, int firstArgResultIndex)
        {
            return expressionIndex != 1 && context._enableSpilledArray;
        }

        /// <summary>
        /// As above, every argument except the reference at index 1 is wrapped for single-value
        /// evaluation.
        /// </summary>
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return expressionIndex != 1;
        }

        /// <summary>
        /// Implicit intersection likewise reduces every argument except the reference at index 1 to
        /// one cell.
        /// </summary>
        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return expressionIndex != 1;
        }

        /// <summary>
        /// Computes the rank as the count of values ahead of the target plus one. For example,
        /// ranking 5 in {3, 5, 7, 9} gives 1 smaller, 1 equal and 2 larger, so the descending rank
        /// is 2 + 1 = 3 and the ascending rank is 1 + 1 = 2. Nothing is written when GetRankParts
        /// returns false, and the error it recorded stays in the context.
        /// </summary>
        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            int lessThanCount;
            int greaterThanCount;
            int equalsToCount;
            bool descending;
            if (this.GetRankParts(context, startIndex, out lessThanCount, out greaterThanCount,
                out equalsToCount, out descending))
            {
                // A target that matches no cell has no rank. This branch is also reached when
                // GetRankParts returned true after recording an argument error, because its
                // counters then stay at zero.
                if (equalsToCount == 0)
                {
                    context.Error = CalcError.NotAvailable;
                }
                else
                {
                    // Tied values share the lowest rank of their run, since only strictly larger
                    // or strictly smaller values are added.
                    result.SetValue(context, descending ? (double)(greaterThanCount + 1) : (double)(lessThanCount + 1));
                }
            }
        }

        /// <summary>
        /// Fills the counters for the target at startIndex against the reference at startIndex + 1,
        /// and sets descending from the optional argument at startIndex + 2. Returns false when the
        /// order argument is an error or when a cell scan stops early. Every other path returns
        /// true, including paths that record an argument error, where the counters are left at
        /// zero.
        /// </summary>
        protected bool GetRankParts(EvaluationContext context, int startIndex,
            out int lessThanCount, out int greaterThanCount, out int equalsToCount, out bool descending)
        {
            // The target is read as a number before the order is read. The l1 check then skips the
            // scan if any error is already recorded in the context.
            double number = ((PrimitiveValue)context.GetValue(startIndex)).GetNumber(context, true);
            lessThanCount = 0;
            equalsToCount = 0;
            greaterThanCount = 0;

            // Only a three-argument call reads the order; with two arguments the rank is
            // descending.
            switch (this.ExpressionCount)
            {
                case 3:
                    // These date settings are used to convert a DateTime order value to its serial
                    // number.
                    bool dateTimeCompatible = context.ExcelDateTimeCompatible;
                    bool date1904 = context._date1904;
                    var orderValue = context.GetValue(startIndex + 2);
                    // Loops until the order value is primitive. A value of any other type is read
                    // into primitive form at the bottom of the loop, and the switch runs again.
                    // Each matched case either jumps to l1 or returns.
                    while (true)
                    {
                        switch (((PrimitiveValue)orderValue)._valueType)
                        {
                            // An empty order counts as zero, which means descending.
                            case ValueType.Empty:
                                descending = true;
                                goto l1;
                            // An error order is recorded, and the rank ends with false.
                            case ValueType.Error:
                                context.Error = ((PrimitiveValue)orderValue)._error;
                                descending = true;
                                return false;
                            // TRUE means ascending and FALSE means descending, matching the rule
                            // for nonzero and zero numbers.
                            case ValueType.Boolean:
                                descending = !((PrimitiveValue)orderValue)._boolean;
                                goto l1;
                            // Text is converted by the context to a boolean and then follows the
                            // boolean rule.
                            case ValueType.Text:
                                descending = !context.ConvertToBoolean(((PrimitiveValue)orderValue)._text);
                                goto l1;
                            // Any nonzero number, for example 1 or -2, selects ascending; only
                            // exactly 0.0 selects descending.
                            case ValueType.Number:
                                descending = (((PrimitiveValue)orderValue)._number == 0.0);
                                goto l1;
                            // Dates and time spans are turned into numbers and then follow the
                            // number rule.
                            case ValueType.DateTime:
                                descending = CalcHelper.ToNumber(((PrimitiveValue)orderValue)._date, date1904, dateTimeCompatible) == 0;
                                goto l1;
                            case ValueType.TimeSpan:
                                descending = CalcHelper.ToNumber(((PrimitiveValue)orderValue)._timeSpan) == 0;
                                goto l1;
                        }
                        orderValue.ReadValueFromNonPrimitive(context, false);
                    }
                default:
                    descending = true;
                    break;
            }
        // Counting starts only if no error has been recorded so far.
        l1:
            if (context._calcError == CalcError.None)
            {
                // Single-area reference types are scanned directly, and a multi-area reference is
                // scanned area by area. An error value is passed on, and every other value type
                // ends in a value error.
                var argValue = context.GetValue(startIndex + 1);
                switch (((PrimitiveValue)argValue)._valueType)
                {
                    case ValueType.ReferenceSingle:
                    case ValueType.AdjustableReference:
                    case ValueType.ArrayReferenceSingle:
                        // Cells are read from the reference's own worksheet, or from the context's
                        // reference source when ReferenceSource is null.
                        var ws = (WorksheetBase)(argValue.ReferenceSource ?? context._contextRefSource);
                        var rr = argValue.GetAccessibleReference(context);
                        if (GetRankPrivate(context, ws, 
                            rr.Column, rr.Column2, rr.Row, rr.Row2, 
                            number, ref lessThanCount, ref greaterThanCount, ref equalsToCount))
                        {
                            goto l2;
                        }
                        return false;

                    // Each area adds to the same counters, so a cell covered by two overlapping
                    // areas is counted twice.
                    case ValueType.ReferenceMulti:
                        var ws2 = (WorksheetBase)(argValue.ReferenceSource ?? context._contextRefSource);
                        for (int i = 0, c = argValue.ReferenceCount; i < c; i++)
                        {
                            var rr2 = argValue.GetAccessibleMultiReference(context, i);
                            if (!GetRankPrivate(context, ws2, rr2.Column, rr2.Column2,
                                rr2.Row, rr2.Row2, number, ref lessThanCount, ref greaterThanCount, ref equalsToCount))
                            {
                                return false;
                            }
                        }

                        goto l2;

                    // Multi-area array references are rejected with a reference error; true is
                    // still returned with zero counters.
                    case ValueType.ArrayReferenceMulti:
                        context.Error = CalcError.Reference;
                        goto l2;

                    // An error value given as the reference is recorded in the context.
                    case ValueType.Error:
                        context.Error = ((PrimitiveValue)argValue)._error;
                        goto l2;
                }
                context.Error = CalcError.Value;
            }
        l2:
            return true;
        }

        /// <summary>
        /// Scans one rectangular area and compares each numeric value with number, adding to the
        /// counters passed by reference. For example, 4 in {2, 4, 4, 9} adds 1 to lessThanCount, 2
        /// to equalToCount and 1 to greaterThanCount. Returns false as soon as it meets an error
        /// cell, a failing formula or a spill error, with the error left in the context. Blocks
        /// whose data type has no case are not counted.
        /// </summary>
        private static bool GetRankPrivate(EvaluationContext context, WorksheetBase worksheet, 
            int column, int column2, int row, int row2, double number,
            ref int lessThanCount, ref int greaterThanCount, ref int equalToCount)
        {
            // Init returns the data of the first column to scan, or null, in which case nothing is
            // counted and true is returned.
            var jumper = new ColumnDataJumper();
            var c = jumper.Init(worksheet, column, column2, row, row2, false, true);
            while (c != null)
            {
                // Within one column, MoveNextBlock steps through runs of cells of one data type.
                // Each run is read from its storage array starting at ArrayIndex, for Length
                // entries, and RowIndex is the row of the run's first cell.
                while (jumper.MoveNextBlock())
                {
                    int copyCount = jumper.Length;
                    switch (jumper.DataType)
                    {
                        // Formula cells are calculated on demand before their cached result is
                        // read. The context is cast to SpreadEvaluationContext here without a
                        // check.
                        case ColumnData.DataType.Formula:
                            {
                                var ctx = (SpreadEvaluationContext)context;
                                var formulaDataHeap = c._formulaDataHeap.Values;
                                int n = jumper.ArrayIndex;
                                int m = jumper.RowIndex;
                                for (; n < copyCount + jumper.ArrayIndex; n++, m++)
                                {
                                    // When detection is on, a return of 1 marks the context as
                                    // having found a circular reference, unless an error is
                                    // already recorded, which ends the scan. A return of 2 ends
                                    // the scan with false, and any other value goes on to read the
                                    // result.
                                    byte f = formulaDataHeap[n].EnsureCalculated(ctx, c, m);
                                    if (f == 1)
                                    {
                                        if (context._detectingCircularReferences)
                                        {
                                            if (context._calcError != CalcError.None)
                                            {
                                                if (jumper._isUsedDataBinding)
                                                {
                                                    jumper.ColumnData.ReleaseInternedStrings();
                                                }
                                                return false;
                                            }
                                            context._circularDetected = true;
                                        }
                                    }
                                    else if (f == 2)
                                    {
                                        // Each early exit from the scan releases the column's
                                        // interned strings when the jumper uses data binding.
                                        if (jumper._isUsedDataBinding)
                                        {
                                            jumper.ColumnData.ReleaseInternedStrings();
                                        }
                                        return false;
                                    }

                                    double num;
                                    // Only numeric results are compared. Result types without a
                                    // case fall to the default case, and the cell is skipped
                                    // without touching the counters.
                                    switch (formulaDataHeap[n]._valueType)
                                    {
                                        case FormulaData.ValueType.Number:
                                            num = formulaDataHeap[n].Value;
                                            break;
                                        case FormulaData.ValueType.TimeSpan:
                                            num = CalcHelper.ToNumber(formulaDataHeap[n].TimeSpan);
                                            break;
                                        case FormulaData.ValueType.Date:
                                            num = CalcHelper.ToNumber(formulaDataHeap[n].Date, context._date1904,
                                                context.ExcelDateTimeCompatible);
                                            break;
                                        case FormulaData.ValueType.Error:
                                            context.Error = formulaDataHeap[n].Error;
                                            if (jumper._isUsedDataBinding)
                                            {
                                                jumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return false;
                                        // A zero result or empty text is counted as the number 0
                                        // through the l2 block.
                                        case FormulaData.ValueType.Zero:
                                        case FormulaData.ValueType.EmptyText:
                                            goto l2;
                                        case FormulaData.ValueType.SpilledArrayError:
                                            context.Error = CalcError.Spill;
                                            if (jumper._isUsedDataBinding)
                                            {
                                                jumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return false;
                                        // A spilled-array result is ranked by its first value
                                        // only.
                                        case FormulaData.ValueType.SpilledArray:
                                            {
                                                ref var v = ref formulaDataHeap[n].ArrayReference.FirstValue;
                                                switch (v._valueType)
                                                {
                                                    // An empty first value counts as 0, and booleans are
                                                    // skipped.
                                                    case ValueType.Empty:
                                                        goto l2;
                                                    case ValueType.Boolean:
                                                        continue;
                                                    case ValueType.Error:
                                                        context.Error = v._error;
                                                        if (jumper._isUsedDataBinding)
                                                        {
                                                            jumper.ColumnData.ReleaseInternedStrings();
                                                        }
                                                        return false;
                                                    // A reference as the first value is not accepted and
                                                    // gives a value error.
                                                    case ValueType.ReferenceSingle:
                                                        context.Error = CalcError.Value;
                                                        if (jumper._isUsedDataBinding)
                                                        {
                                                            jumper.ColumnData.ReleaseInternedStrings();
                                                        }
                                                        return false;
                                                    // Empty text counts as 0; any other text is skipped.
                                                    case ValueType.Text:
                                                        if (String.IsNullOrEmpty(v._text))
                                                        {
                                                            goto l2;
                                                        }
                                                        continue;
                                                    case ValueType.Number:
                                                        num = v._number;
                                                        break;
                                                    case ValueType.DateTime:
                                                        num = CalcHelper.ToNumber(v._date, context._date1904,
                                                            context.ExcelDateTimeCompatible);
                                                        break;
                                                    case ValueType.TimeSpan:
                                                        num = CalcHelper.ToNumber(v._timeSpan);
                                                        break;
                                                    default:
                                                        continue;
                                                }
                                                break;
                                            }
                                        default:
                                            continue;
                                    }

                                    // Three-way comparison: a value below the target, equal to it,
                                    // or otherwise above it.
                                    if (num < number)
                                    {
                                        ++lessThanCount;
                                    }
                                    else if (number == num)
                                    {
                                        ++equalToCount;
                                    }
                                    else
                                    {
                                        ++greaterThanCount;
                                    }
                                    continue;
                                // Compares 0 with number in place of a cell value. For a target of
                                // 3 the zero counts as smaller, for 0 it counts as equal, and for
                                // -1 it counts as larger.
                                l2: if (0.0 < number)
                                    {
                                        ++lessThanCount;
                                    }
                                    else
                                    {
                                        if (number == 0.0)
                                        {
                                            ++equalToCount;
                                        }
                                        else
                                        {
                                            ++greaterThanCount;
                                        }
                                    }
                                }
                                break;
                            }
                        // An error block ends the scan with the error code stored for the first
                        // cell of the block.
                        case ColumnData.DataType.Error:
                            context.Error = (CalcError) c._byteHeap.Values[jumper.ArrayIndex];
                            if (jumper._isUsedDataBinding)
                            {
                                jumper.ColumnData.ReleaseInternedStrings();
                            }
                            return false;
                        // The stored byte is reinterpreted as signed, so a stored 255 compares as
                        // -1.
                        case ColumnData.DataType.SByte:
                            {
                                var array = c._byteHeap.Values;
                                int n = jumper.ArrayIndex;
                                int m = jumper.RowIndex;
                                while (n < copyCount + jumper.ArrayIndex)
                                {
                                    var num = (double)(sbyte)array[n];
                                    if (num < number)
                                    {
                                        ++lessThanCount;
                                    }
                                    else if (number == num)
                                    {
                                        ++equalToCount;
                                    }
                                    else
                                    {
                                        ++greaterThanCount;
                                    }

                                    ++n;
                                    ++m;
                                }

                                break;
                            }
                        case ColumnData.DataType.Byte:
                            {
                                var array = c._byteHeap.Values;
                                int n = jumper.ArrayIndex;
                                int m = jumper.RowIndex;
                                while (n < copyCount + jumper.ArrayIndex)
                                {
                                    var num = (double)array[n];
                                    if (num < number)
                                    {
                                        ++lessThanCount;
                                    }
                                    else if (number == num)
                                    {
                                        ++equalToCount;
                                    }
                                    else
                                    {
                                        ++greaterThanCount;
                                    }

                                    ++n;
                                    ++m;
                                }

                                break;
                            }
                        case ColumnData.DataType.Int16:
                            {
                                var array = c._shortHeap.Values;
                                int n = jumper.ArrayIndex;
                                int m = jumper.RowIndex;
                                while (n < copyCount + jumper.ArrayIndex)
                                {
                                    var num = (double)array[n];
                                    if (num < number)
                                    {
                                        ++lessThanCount;
                                    }
                                    else if (number == num)
                                    {
                                        ++equalToCount;
                                    }
                                    else
                                    {
                                        ++greaterThanCount;
                                    }

                                    ++n;
                                    ++m;
                                }

                                break;
                            }
                        // Shares the short storage with Int16 but reads it as unsigned, so the bit
                        // pattern of -1 compares as 65535.
                        case ColumnData.DataType.UInt16:
                            {
                                var array = c._shortHeap.Values;
                                int n = jumper.ArrayIndex;
                                int m = jumper.RowIndex;
                                while (n < copyCount + jumper.ArrayIndex)
                                {
                                    var num = (double)(ushort)array[n];
                                    if (num < number)
                                    {
                                        ++lessThanCount;
                                    }
                                    else if (number == num)
                                    {
                                        ++equalToCount;
                                    }
                                    else
                                    {
                                        ++greaterThanCount;
                                    }

                                    ++n;
                                    ++m;
                                }

                                break;
                            }
                        case ColumnData.DataType.Int32:
                            {
                                var array = c._intHeap.Values;
                                int n = jumper.ArrayIndex;
                                int m = jumper.RowIndex;
                                while (n < copyCount + jumper.ArrayIndex)
                                {
                                    var num = (double)array[n];
                                    if (num < number)
                                    {
                                        ++lessThanCount;
                                    }
                                    else if (number == num)
                                    {
                                        ++equalToCount;
                                    }
                                    else
                                    {
                                        ++greaterThanCount;
                                    }

                                    ++n;
                                    ++m;
                                }

                                break;
                            }
                        // The int storage is read as unsigned here, so the bit pattern of -1
                        // compares as 4294967295.
                        case ColumnData.DataType.UInt32:
                            {
                                var array = c._intHeap.Values;
                                int n = jumper.ArrayIndex;
                                int m = jumper.RowIndex;
                                while (n < copyCount + jumper.ArrayIndex)
                                {
                                    var num = (double)(uint)array[n];
                                    if (num < number)
                                    {
                                        ++lessThanCount;
                                    }
                                    else if (number == num)
                                    {
                                        ++equalToCount;
                                    }
                                    else
                                    {
                                        ++greaterThanCount;
                                    }

                                    ++n;
                                    ++m;
                                }

                                break;
                            }
                        case ColumnData.DataType.Int64:
                            {
                                var array = jumper.GetInt64Array();
                                int n = jumper.ArrayIndex;
                                int m = jumper.RowIndex;
                                while (n < copyCount + jumper.ArrayIndex)
                                {
                                    var num = (double)array[n];
                                    if (num < number)
                                    {
                                        ++lessThanCount;
                                    }
                                    else if (number == num)
                                    {
                                        ++equalToCount;
                                    }
                                    else
                                    {
                                        ++greaterThanCount;
                                    }

                                    ++n;
                                    ++m;
                                }

                                break;
                            }
                        case ColumnData.DataType.UInt64:
                            {
                                var array = jumper.GetUInt64Array();
                                int n = jumper.ArrayIndex;
                                int m = jumper.RowIndex;
                                while (n < copyCount + jumper.ArrayIndex)
                                {
                                    var num = (double)array[n];
                                    if (num < number)
                                    {
                                        ++lessThanCount;
                                    }
                                    else if (number == num)
                                    {
                                        ++equalToCount;
                                    }
                                    else
                                    {
                                        ++greaterThanCount;
                                    }

                                    ++n;
                                    ++m;
                                }

                                break;
                            }
                        case ColumnData.DataType.Single:
                            {
                                var array = jumper.GetFloatArray();
                                int n = jumper.ArrayIndex;
                                int m = jumper.RowIndex;
                                while (n < copyCount + jumper.ArrayIndex)
                                {
                                    var num = (double)array[n];
                                    if (num < number)
                                    {
                                        ++lessThanCount;
                                    }
                                    else if (number == num)
                                    {
                                        ++equalToCount;
                                    }
                                    else
                                    {
                                        ++greaterThanCount;
                                    }

                                    ++n;
                                    ++m;
                                }

                                break;
                            }
                        case ColumnData.DataType.Double:
                            {
                                var array = c._doubleHeap.Values;
                                int n = jumper.ArrayIndex;
                                int m = jumper.RowIndex;
                                while (n < copyCount + jumper.ArrayIndex)
                                {
                                    var num = array[n];
                                    if (num < number)
                                    {
                                        ++lessThanCount;
                                    }
                                    else if (number == num)
                                    {
                                        ++equalToCount;
                                    }
                                    else
                                    {
                                        ++greaterThanCount;
                                    }

                                    ++n;
                                    ++m;
                                }

                                break;
                            }
                        // Decimals are converted to double before the comparison.
                        case ColumnData.DataType.Decimal:
                            {
                                var array = c._decimalHeap.Values;
                                int n = jumper.ArrayIndex;
                                int m = jumper.RowIndex;
                                while (n < copyCount + jumper.ArrayIndex)
                                {
                                    var num = (double)array[n];
                                    if (num < number)
                                    {
                                        ++lessThanCount;
                                    }
                                    else if (number == num)
                                    {
                                        ++equalToCount;
                                    }
                                    else
                                    {
                                        ++greaterThanCount;
                                    }

                                    ++n;
                                    ++m;
                                }

                                break;
                            }
                        // DateTime cells hold DateTime binary values in Int64 storage. They are
                        // decoded with DateTime.FromBinary and turned into serial numbers using
                        // the context's 1904 setting.
                        case ColumnData.DataType.DateTime:
                            {
                                bool dateTimeCompatible = context.ExcelDateTimeCompatible;
                                bool date1904 = context._date1904;
                                var array = jumper.GetInt64Array();
                                int n = jumper.ArrayIndex;
                                int m = jumper.RowIndex;
                                while (n < copyCount + jumper.ArrayIndex)
                                {
                                    var num = CalcHelper.ToNumber(DateTime.FromBinary(array[n]), date1904,
                                        dateTimeCompatible);
                                    if (num < number)
                                    {
                                        ++lessThanCount;
                                    }
                                    else if (number == num)
                                    {
                                        ++equalToCount;
                                    }
                                    else
                                    {
                                        ++greaterThanCount;
                                    }

                                    ++n;
                                    ++m;
                                }

                                break;
                            }
                        // TimeSpan cells also use Int64 storage and are converted by
                        // SpreadsheetHelper.ToTimeSpanNumber.
                        case ColumnData.DataType.TimeSpan:
                            {
                                var array = jumper.GetInt64Array();
                                int n = jumper.ArrayIndex;
                                int m = jumper.RowIndex;
                                while (n < copyCount + jumper.ArrayIndex)
                                {
                                    var num = SpreadsheetHelper.ToTimeSpanNumber(array[n]);
                                    if (num < number)
                                    {
                                        ++lessThanCount;
                                    }
                                    else if (number == num)
                                    {
                                        ++equalToCount;
                                    }
                                    else
                                    {
                                        ++greaterThanCount;
                                    }

                                    ++n;
                                    ++m;
                                }

                                break;
                            }
                    }
                }

                // After all blocks of a column, the jumper moves to the next non-empty column;
                // null ends the scan.
                c = jumper.MoveNextNonEmptyColumn();
            }

            // The counters are only ever added to, so calls for several areas sum their counts.
            return true;
        }
    }

    /// <summary>
    /// Averages the ranks of tied values instead of giving them all the lowest rank, using the same
    /// counters as the base class.
    /// </summary>
    internal class Rank_AVGFunctionExpression : RankFunctionExpression
    {
        public Rank_AVGFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// For 5 in {3, 5, 5, 9} ascending, 1 value is smaller and 2 are equal. The tied cells
        /// share ranks 2 and 3, so the result is 2.5.
        /// </summary>
        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            int lessThanCount;
            int greaterThanCount;
            int equalsToCount;
            bool descending;
            if (this.GetRankParts(context, startIndex, out lessThanCount, out greaterThanCount,
                out equalsToCount, out descending))
            {
                // The values ahead of the target: larger ones when descending, smaller ones when
                // ascending.
                int relativeIndex = descending ? greaterThanCount : lessThanCount;
                if (equalsToCount == 0)
                {
                    context.Error = CalcError.NotAvailable;
                }
                else if (equalsToCount == 1)
                {
                    // A single match needs no averaging and gives the plain rank.
                    result.SetValue((double)(relativeIndex + 1));
                }
                else
                {
                    // The tied values hold ranks relativeIndex+1 through last, and the formula
                    // averages that run. For example, with 1 value ahead and 3 ties, the ranks are
                    // 2, 3 and 4: last = 4, (20 - 2) / (2 * 3) = 3, the exact mean of the run.
                    int last = relativeIndex + equalsToCount;
                    relativeIndex += 1;
                    result.SetValue((double)(last * (last + 1) - relativeIndex * (relativeIndex - 1)) / (2.0 * equalsToCount));
                }
            }
        }
    }
}

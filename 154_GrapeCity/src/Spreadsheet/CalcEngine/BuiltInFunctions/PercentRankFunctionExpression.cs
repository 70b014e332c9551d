/*
 * Computes a percent rank of x within a data set given by the first argument, which may be a
 * single value, an inline array, one range, several ranges or a range spanning sheets. The
 * evaluator counts the numeric items below, above and equal to x, and tracks the nearest item on
 * each side. Array items are counted by one helper. Worksheet ranges go to a column-walking helper
 * that passes each storage block to a per-type counting helper. The range helpers return true
 * after setting an error or seeing a cancellation, and the evaluator then stops without a result.
 * From the counts, the rank is either an exact ratio or a linear interpolation between the two
 * neighbours, adjusted to the requested digits.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class PercentRankFunctionExpression : MultiArgumentsFunctionExpression
    {
        public PercentRankFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// Index 0 is the data set and is used whole. Only x and digits (indexes 1 and 2) may be
        /// reduced to a single cell.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return expressionIndex != 0;
        }

        /// <summary>
        /// Only the scalar arguments are wrapped for single-value evaluation; the data set at index
        /// 0 is never wrapped.
        /// </summary>
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return expressionIndex != 0;
        }

        /// <summary>
        /// Implicit intersection applies to x and digits only, so a range given as the data set
        /// keeps all its cells.
        /// </summary>
        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return expressionIndex != 0;
        }

        /// <summary>
        /// Per-cell reevaluation is requested when x, or digits if given, refers to cells; a
        /// reference in the data set alone does not trigger it. Since &amp;&amp; binds tighter than
        /// ||, the third argument is checked only when three arguments exist.
        /// </summary>
        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
        {
            return this._arguments[1].ContainsReference()
                || this._arguments.Length == 3 && this._arguments[2].ContainsReference();
        }

        /// <summary>
        /// The evaluated arguments sit in the context from startIndex: the data set, then x, then
        /// digits. A result is written only on success; every failure leaves its code in
        /// context.Error instead.
        /// </summary>
        protected override void EvaluateAsMultiCellsCore(
            EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            Value argument0 = context.GetValue(startIndex);
            // An error given as the data set is propagated before x is read, so it takes
            // precedence over an error in x.
            if (argument0._valueType == ValueType.Error)
            {
                context.Error = argument0._error;
                return;
            }

            // x is converted to a number here. A conversion failure is not tested until the error
            // check below.
            double x = context.GetValue(startIndex + 1).GetNumber(context, true);

            int digits;
            // digits defaults to 3 when omitted. A given value is cast to int, and anything below
            // 1, such as 0 or -2, ends with an operation error at once.
            if (this._arguments.Length == 3)
            {
                digits = context.CastToInt(context.GetValue(startIndex + 2).GetNumber(context, true));
                if (digits < 1)
                {
                    context.Error = CalcError.Operation;
                    return;
                }
            }
            else
            {
                digits = 3;
            }

            // If reading x or digits left an error in the context, nothing is counted and no
            // result is set.
            if (context.Error == CalcError.NoError)
            {
                double result1;
                // smaller, greater and equal count data items below, above and equal to x.
                int smaller = 0, greater = 0, equal = 0;

                // smaller_x ends as the largest item below x and greater_x as the smallest item
                // above x. Starting them at the extreme doubles lets the multi-area merges below
                // take a plain max and min without a special first case.
                double smaller_x = double.MinValue, greater_x = double.MaxValue;

                switch (argument0._valueType)
                {
                    // An empty data set has nothing to rank against, so the result is not
                    // available.
                    case ValueType.Empty:
                        context.Error = CalcError.NotAvailable;
                        return;

                    case ValueType.Error:
                        context.Error = argument0._error;
                        return;

                    // A single scalar forms a one-item data set. Text and booleans are converted
                    // through GetNumber here, whereas inline arrays count only numbers, dates and
                    // time spans.
                    case ValueType.Boolean:
                    case ValueType.Text:
                    case ValueType.Number:
                    case ValueType.DateTime:
                    case ValueType.TimeSpan:
                        double value = argument0.GetNumber(context, true);
                        if (value < x)
                        {
                            smaller++;
                            smaller_x = value;
                        }
                        else if (value > x)
                        {
                            greater++;
                            greater_x = value;
                        }
                        else
                        {
                            // equal is set rather than incremented, because one value can match at
                            // most once.
                            equal = 1;
                        }

                        break;

                    case ValueType.ValuesArray:
                        // The array helper overwrites all five outputs. When nothing lies below x,
                        // smaller_x comes back equal to x; this does no harm, because smaller is
                        // then 0 and the early return below fires before any interpolation.
                        GetPercentRank(
                            context, argument0.GetValuesArray(), x,
                            out smaller, out greater, out equal, out smaller_x, out greater_x);
                        break;

                    case ValueType.Reference:
                    case ValueType.ReferenceArea:
                        // The area is read from the sheet behind the reference, or from the
                        // context's own sheet when the reference names none. A true return means
                        // an error or a cancellation has already ended evaluation.
                        RangeReference reference = argument0.GetAccessibleReference(context);
                        if (GetPercentRank(
                            context, (WorksheetBase)(argument0.ReferenceSource ?? context._contextRefSource),
                            reference.Row, reference.Column, reference.Row2, reference.Column2, x,
                            out smaller, out greater, out equal, out smaller_x, out greater_x))
                        {
                            return;
                        }

                        break;

                    case ValueType.MultiReferences:
                        // Every area of a multi-area reference is counted on the same sheet, and
                        // the per-area counts are summed.
                        WorksheetBase worksheet = (WorksheetBase)(argument0.ReferenceSource
                            ?? context._contextRefSource);
                        int count = argument0.ReferenceCount;
                        for (int i = 0; i < count; i++)
                        {
                            reference = argument0.GetAccessibleMultiReference(context, i);
                            if (GetPercentRank(
                                context, worksheet,
                                reference.Row, reference.Column, reference.Row2, reference.Column2, x,
                                out int local_smaller, out int local_greater, out int local_equal, out double local_smaller_x, out double local_greater_x))
                            {
                                return;
                            }

                            smaller += local_smaller;
                            greater += local_greater;
                            equal += local_equal;

                            // Neighbours are merged only from areas that had items on that side,
                            // because an area with none returns x itself. Example: areas whose
                            // nearest-below values are 2 and 4 leave smaller_x at 4.
                            if (local_smaller > 0 && smaller_x < local_smaller_x)
                            {
                                smaller_x = local_smaller_x;
                            }

                            if (local_greater > 0 && greater_x > local_greater_x)
                            {
                                greater_x = local_greater_x;
                            }
                        }

                        break;

                    case ValueType.Reference3D:
                        // A 3D reference repeats the same area on each sheet from the start to the
                        // end index inclusive. Counts and neighbours are merged exactly as for
                        // multiple areas.
                        int start = argument0.Start3DReferenceIndex;
                        int end = argument0.End3DReferenceIndex;
                        for (int i = start; i <= end; i++)
                        {
                            worksheet = (WorksheetBase)context.GetReferenceSource(i);
                            reference = argument0.GetAccessibleReference3D(context, worksheet);
                            if (GetPercentRank(
                                context, worksheet,
                                reference.Row, reference.Column, reference.Row2, reference.Column2, x,
                                out int local_smaller, out int local_greater, out int local_equal, out double local_smaller_x, out double local_greater_x))
                            {
                                return;
                            }

                            smaller += local_smaller;
                            greater += local_greater;
                            equal += local_equal;

                            if (local_smaller > 0 && smaller_x < local_smaller_x)
                            {
                                smaller_x = local_smaller_x;
                            }

                            if (local_greater > 0 && greater_x > local_greater_x)
                            {
                                greater_x = local_greater_x;
                            }
                        }

                        break;
                }

                // An x outside the data gives #N/A, because there is no item at or below it, or
                // none at or above it. Example: data {1,2,3} with x = 5 has greater + equal = 0.
                if (smaller + equal == 0 || greater + equal == 0)
                {
                    context.Error = CalcError.NotAvailable;
                    return;
                }

                // With nothing below x, x is the minimum. The rank is 1 when every item equals x,
                // otherwise 0. Example: data {2,3} with x = 2 gives 0, and data {2,2} with x = 2
                // gives 1.
                if (smaller == 0)
                {
                    if (greater == 0 && equal != 0)
                    {
                        result.SetValue(1d);
                    }
                    else
                    {
                        result.SetZero();
                    }
                    return;
                }

                // A single exact match ranks as the count below over the count of the other items.
                // Example: data {1,2,3,4} with x = 3 gives 2 / 3 = 0.666... before the digits
                // step.
                if (equal == 1)
                {
                    result1 = (double)smaller / (double)(smaller + greater);
                }
                else if (equal == 0)
                {
                    // With no match, both neighbours exist here, because the checks above leave
                    // smaller and greater above 0. xRange is x's fraction of the gap between the
                    // neighbours, and it is added to the rank of smaller_x. Example: data
                    // {1,2,3,4} with x = 2.5 gives smaller 2 (smaller_x 2) and greater 2
                    // (greater_x 3), so xRange = 0.5 and the rank is (2 + 0.5 - 1) / 3 = 0.5.
                    double xRange = (x - smaller_x) / (greater_x - smaller_x);
                    result1 = (smaller + xRange - 1) / (greater + smaller - 1);
                }
                else
                {
                    // With several matches, the rank is likewise the count below x over one less
                    // than the count of values.
                    result1 = (double)smaller / (double)(smaller + equal + greater - 1);
                }

                // The rank goes through context.Trunc with digits capped at 15, so a request for
                // 20 digits uses 15.
                result.SetValue(context, context.Trunc(result1, digits > 15 ? 15 : digits));
            }
        }

        /// <summary>
        /// Counts the items of an inline array against xval. Numbers, dates and time spans take
        /// part, and any other item type is skipped. Both neighbours start at xval, which serves as
        /// a not-yet-found mark, because an item strictly below or above xval can never equal it.
        /// An error item stores its code in context.Error and ends the scan, leaving the counts
        /// gathered so far.
        /// </summary>
        private static void GetPercentRank(
            EvaluationContext context, ArrayConstants valuesArray, double xval,
            out int smaller, out int greater, out int equal, out double smaller_x, out double greater_x)
        {
            CellValue[] values = valuesArray.GetArrayItems();

            smaller = 0;
            greater = 0;
            equal = 0;
            smaller_x = xval;
            greater_x = xval;

            // The date settings are read once, so every DateTime item converts with the same 1904
            // base and compatibility mode.
            bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
            bool date1904 = context._date1904;
            for (int i = 0; i < values.Length; i++)
            {
                double value;
                CellValue item = values[i];
                switch (item._valueType)
                {
                    case ValueType.TimeSpan:
                        value = CalcHelper.ToNumber(item._timeSpan);
                        if (value < xval)
                        {
                            smaller++;
                            // Keeps the largest value below xval: it is replaced when still unset
                            // or when this item is closer. Example: with xval 5, items 1 and then
                            // 3 leave smaller_x at 3.
                            if (smaller_x == xval || smaller_x < value)
                            {
                                smaller_x = value;
                            }
                        }
                        else if (value > xval)
                        {
                            greater++;
                            // Keeps the smallest value above xval in the same way. With xval 5,
                            // items 9 and then 7 leave greater_x at 7.
                            if (greater_x == xval || greater_x > value)
                            {
                                greater_x = value;
                            }
                        }
                        else
                        {
                            equal++;
                        }

                        break;

                    case ValueType.DateTime:
                        // A date becomes a serial number under the workbook's date base and
                        // compatibility flag before it is compared.
                        value = CalcHelper.ToNumber(item._date, date1904, excelDateTimeCompatible);
                        if (value < xval)
                        {
                            smaller++;
                            if (smaller_x == xval || smaller_x < value)
                            {
                                smaller_x = value;
                            }
                        }
                        else if (value > xval)
                        {
                            greater++;
                            if (greater_x == xval || greater_x > value)
                            {
                                greater_x = value;
                            }
                        }
                        else
                        {
                            equal++;
                        }

                        break;

                    case ValueType.Number:
                        value = item._number;
                        if (value < xval)
                        {
                            smaller++;
                            if (smaller_x == xval || smaller_x < value)
                            {
                                smaller_x = value;
                            }
                        }
                        else if (value > xval)
                        {
                            greater++;
                            if (greater_x == xval || greater_x > value)
                            {
                                greater_x = value;
                            }
                        }
                        else
                        {
                            equal++;
                        }

                        break;

                    case ValueType.Error:
                        // The first error item ends the scan; items after it are not counted.
                        context.Error = item._error;
                        return;
                }
            }
        }

        /// <summary>
        /// Walks the rectangle from row to row2 and column to column2 of a worksheet, column by
        /// column (skipping columns with no data) and then block by block within each column.
        /// Counts are summed over blocks. smaller_x and greater_x pass by ref, so the nearest
        /// neighbours carry across blocks and columns. Returns true when evaluation must stop after
        /// an error value or a cancellation, and false after a full scan.
        /// </summary>
        private static bool GetPercentRank(
            EvaluationContext context, WorksheetBase worksheet, int row, int column,
            int row2, int column2, double xval, out int smaller, out int greater, out int equal,
            out double smaller_x, out double greater_x)
        {
            ColumnDataJumper jumper = default(ColumnDataJumper);
            smaller = 0;
            greater = 0;
            equal = 0;
            smaller_x = xval;
            greater_x = xval;
            for (ColumnData cd = jumper.Init(worksheet, column, column2, row, row2, false, true); cd != null; cd = jumper.MoveNextNonEmptyColumn())
            {
                while (jumper.MoveNextBlock())
                {
                    // An error cell ends the scan with that error. Its code is read from the
                    // column's byte heap at the block's array index.
                    if (jumper.DataType == ColumnData.DataType.Error)
                    {
                        context.Error = (CalcError)cd._byteHeap.Values[jumper.ArrayIndex];
                        // A data-bound column releases its interned strings before this early
                        // exit, as it also does on the exit below.
                        if (jumper._isUsedDataBinding) jumper.ColumnData.ReleaseInternedStrings();
                        return true;
                    }

                    // Only blocks whose data type code lies from 4 through 16, or that hold
                    // formulas or time spans, are counted; blocks of any other type are skipped.
                    if (((byte)jumper.DataType >= 4 && (byte)jumper.DataType <= 16)
                        || jumper.DataType == ColumnData.DataType.Formula
                        || jumper.DataType == ColumnData.DataType.TimeSpan)
                    {
                        if (GetPercentRank(
                            context, ref jumper, xval, out int local_smaller, out int local_greater, out int local_equal,
                            ref smaller_x, ref greater_x))
                        {
                            if (jumper._isUsedDataBinding) jumper.ColumnData.ReleaseInternedStrings();
                            return true;
                        }

                        smaller += local_smaller;
                        greater += local_greater;
                        equal += local_equal;
                    }
                }
            }

            // A completed scan returns false, so the caller merges these counts.
            return false;
        }

        /// <summary>
        /// Counts one contiguous block of a column: jumper.Length entries starting at
        /// jumper.ArrayIndex, read from the heap that matches the block's storage type. Counts
        /// start at zero for each block. smaller_x and greater_x are updated in place and keep xval
        /// as their unset mark. Returns true only when a formula reports cancellation or yields an
        /// error. A storage type without a case leaves all counts at zero.
        /// </summary>
        private static bool GetPercentRank(
            EvaluationContext context, ref ColumnDataJumper jumper, double xval,
            out int smaller, out int greater, out int equal,
            ref double smaller_x, ref double greater_x)
        {
            bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
            bool date1904 = context.Date1904;
            ColumnData columnData = jumper.ColumnData;
            ColumnData.DataEntry[] dataEntries = columnData._dataBlock.Values;
            int itemIndex = jumper.ArrayIndex;
            // endIndex is exclusive: a block at array index 10 with length 3 covers heap slots 10,
            // 11 and 12.
            int endIndex = itemIndex + jumper.Length;
            smaller = 0;
            greater = 0;
            equal = 0;
            switch (dataEntries[jumper.EntryIndex].DataType)
            {
                case ColumnData.DataType.SByte:
                    byte[] sbyteHeap = columnData._byteHeap.Values;
                    for (; itemIndex < endIndex; itemIndex++)
                    {
                        // Signed bytes share the byte heap and are reinterpreted by the cast, so a
                        // stored 255 reads as -1.
                        double value = (sbyte)sbyteHeap[itemIndex];
                        if (value < xval)
                        {
                            smaller++;
                            if (smaller_x == xval || smaller_x < value)
                            {
                                smaller_x = value;
                            }
                        }
                        else if (value > xval)
                        {
                            greater++;
                            if (greater_x == xval || greater_x > value)
                            {
                                greater_x = value;
                            }
                        }
                        else
                        {
                            equal++;
                        }
                    }

                    break;

                case ColumnData.DataType.Byte:
                    byte[] byteHeap = columnData._byteHeap.Values;
                    for (; itemIndex < endIndex; itemIndex++)
                    {
                        double value = byteHeap[itemIndex];
                        if (value < xval)
                        {
                            smaller++;
                            if (smaller_x == xval || smaller_x < value)
                            {
                                smaller_x = value;
                            }
                        }
                        else if (value > xval)
                        {
                            greater++;
                            if (greater_x == xval || greater_x > value)
                            {
                                greater_x = value;
                            }
                        }
                        else
                        {
                            equal++;
                        }
                    }

                    break;

                case ColumnData.DataType.Int16:
                    short[] shortHeap = columnData._shortHeap.Values;
                    for (; itemIndex < endIndex; itemIndex++)
                    {
                        double value = shortHeap[itemIndex];
                        if (value < xval)
                        {
                            smaller++;
                            if (smaller_x == xval || smaller_x < value)
                            {
                                smaller_x = value;
                            }
                        }
                        else if (value > xval)
                        {
                            greater++;
                            if (greater_x == xval || greater_x > value)
                            {
                                greater_x = value;
                            }
                        }
                        else
                        {
                            equal++;
                        }
                    }

                    break;

                case ColumnData.DataType.UInt16:
                    short[] ushortHeap = columnData._shortHeap.Values;
                    for (; itemIndex < endIndex; itemIndex++)
                    {
                        // Unsigned 16-bit values share the short heap, and the ushort cast reads a
                        // stored -1 as 65535.
                        double value = (ushort)ushortHeap[itemIndex];
                        if (value < xval)
                        {
                            smaller++;
                            if (smaller_x == xval || smaller_x < value)
                            {
                                smaller_x = value;
                            }
                        }
                        else if (value > xval)
                        {
                            greater++;
                            if (greater_x == xval || greater_x > value)
                            {
                                greater_x = value;
                            }
                        }
                        else
                        {
                            equal++;
                        }
                    }

                    break;

                case ColumnData.DataType.Int32:
                    int[] intHeap = columnData._intHeap.Values;
                    for (; itemIndex < endIndex; itemIndex++)
                    {
                        double value = intHeap[itemIndex];
                        if (value < xval)
                        {
                            smaller++;
                            if (smaller_x == xval || smaller_x < value)
                            {
                                smaller_x = value;
                            }
                        }
                        else if (value > xval)
                        {
                            greater++;
                            if (greater_x == xval || greater_x > value)
                            {
                                greater_x = value;
                            }
                        }
                        else
                        {
                            equal++;
                        }
                    }

                    break;

                case ColumnData.DataType.UInt32:
                    int[] uintHeap = columnData._intHeap.Values;
                    for (; itemIndex < endIndex; itemIndex++)
                    {
                        // Unsigned 32-bit values share the int heap, and the uint cast reads a
                        // stored -1 as 4294967295.
                        double value = (uint)uintHeap[itemIndex];
                        if (value < xval)
                        {
                            smaller++;
                            if (smaller_x == xval || smaller_x < value)
                            {
                                smaller_x = value;
                            }
                        }
                        else if (value > xval)
                        {
                            greater++;
                            if (greater_x == xval || greater_x > value)
                            {
                                greater_x = value;
                            }
                        }
                        else
                        {
                            equal++;
                        }
                    }

                    break;

                case ColumnData.DataType.Int64:
                    // The Int64, UInt64, Single, DateTime and TimeSpan arrays come from the
                    // jumper's accessors rather than from a heap field of the column data.
                    long[] longHeap = jumper.GetInt64Array();
                    for (; itemIndex < endIndex; itemIndex++)
                    {
                        double value = longHeap[itemIndex];
                        if (value < xval)
                        {
                            smaller++;
                            if (smaller_x == xval || smaller_x < value)
                            {
                                smaller_x = value;
                            }
                        }
                        else if (value > xval)
                        {
                            greater++;
                            if (greater_x == xval || greater_x > value)
                            {
                                greater_x = value;
                            }
                        }
                        else
                        {
                            equal++;
                        }
                    }

                    break;

                case ColumnData.DataType.UInt64:
                    ulong[] ulongHeap = jumper.GetUInt64Array();
                    for (; itemIndex < endIndex; itemIndex++)
                    {
                        double value = ulongHeap[itemIndex];
                        if (value < xval)
                        {
                            smaller++;
                            if (smaller_x == xval || smaller_x < value)
                            {
                                smaller_x = value;
                            }
                        }
                        else if (value > xval)
                        {
                            greater++;
                            if (greater_x == xval || greater_x > value)
                            {
                                greater_x = value;
                            }
                        }
                        else
                        {
                            equal++;
                        }
                    }

                    break;

                case ColumnData.DataType.Single:
                    float[] singleHeap = jumper.GetFloatArray();
                    for (; itemIndex < endIndex; itemIndex++)
                    {
                        double value = singleHeap[itemIndex];
                        if (value < xval)
                        {
                            smaller++;
                            if (smaller_x == xval || smaller_x < value)
                            {
                                smaller_x = value;
                            }
                        }
                        else if (value > xval)
                        {
                            greater++;
                            if (greater_x == xval || greater_x > value)
                            {
                                greater_x = value;
                            }
                        }
                        else
                        {
                            equal++;
                        }
                    }

                    break;

                case ColumnData.DataType.Double:
                    double[] doubleHeap = columnData._doubleHeap.Values;
                    for (; itemIndex < endIndex; itemIndex++)
                    {
                        double value = doubleHeap[itemIndex];
                        if (value < xval)
                        {
                            smaller++;
                            if (smaller_x == xval || smaller_x < value)
                            {
                                smaller_x = value;
                            }
                        }
                        else if (value > xval)
                        {
                            greater++;
                            if (greater_x == xval || greater_x > value)
                            {
                                greater_x = value;
                            }
                        }
                        else
                        {
                            equal++;
                        }
                    }

                    break;

                case ColumnData.DataType.Decimal:
                    decimal[] decimalHeap = columnData._decimalHeap.Values;
                    for (; itemIndex < endIndex; itemIndex++)
                    {
                        // Decimal values are converted to double before they are compared with
                        // xval.
                        double value = (double)decimalHeap[itemIndex];
                        if (value < xval)
                        {
                            smaller++;
                            if (smaller_x == xval || smaller_x < value)
                            {
                                smaller_x = value;
                            }
                        }
                        else if (value > xval)
                        {
                            greater++;
                            if (greater_x == xval || greater_x > value)
                            {
                                greater_x = value;
                            }
                        }
                        else
                        {
                            equal++;
                        }
                    }

                    break;

                case ColumnData.DataType.DateTime:
                    long[] dateHeap = jumper.GetInt64Array();
                    for (; itemIndex < endIndex; itemIndex++)
                    {
                        // Dates are stored in their 64-bit binary form. They are restored with
                        // DateTime.FromBinary and then turned into serial numbers under the date
                        // base and compatibility flag.
                        double value = CalcHelper.ToNumber(
                            DateTime.FromBinary(dateHeap[itemIndex]), date1904, excelDateTimeCompatible);

                        if (value < xval)
                        {
                            smaller++;
                            if (smaller_x == xval || smaller_x < value)
                            {
                                smaller_x = value;
                            }
                        }
                        else if (value > xval)
                        {
                            greater++;
                            if (greater_x == xval || greater_x > value)
                            {
                                greater_x = value;
                            }
                        }
                        else
                        {
                            equal++;
                        }
                    }

                    break;

                case ColumnData.DataType.Formula:
                    // Formula cells are calculated on demand before their values are read.
                    // rowIndex starts at the block's first row and advances with each item, so
                    // every formula is calculated for its own row.
                    SpreadEvaluationContext sc = (SpreadEvaluationContext)context;
                    FormulaData[] formulaHeap = columnData._formulaDataHeap.Values;
                    int rowIndex = jumper.RowIndex;
                    for (; itemIndex < endIndex; itemIndex++)
                    {
                        switch (formulaHeap[itemIndex].EnsureCalculated(sc, columnData, rowIndex++))
                        {
                            case FormulaData.CalculateResult.CircularReference:
                                // A circular reference is only flagged, and only while detection
                                // is on. The cell's current value is still counted below.
                                if (context._detectingCircularReferences)
                                {
                                    context._circularDetected = true;
                                }
                                break;

                            case FormulaData.CalculateResult.CancelRequested:
                                // Cancellation stops the scan at once and returns true with the
                                // counts gathered so far.
                                return true;
                        }

                        // Of the formula results, only dates, time spans, numbers and the zero
                        // form are counted. An error result aborts, and any other result type is
                        // skipped.
                        switch (formulaHeap[itemIndex]._valueType)
                        {
                            case FormulaData.ValueType.Date:
                                double value = CalcHelper.ToNumber(
                                    formulaHeap[itemIndex].Date, date1904, excelDateTimeCompatible);

                                if (value < xval)
                                {
                                    smaller++;
                                    if (smaller_x == xval || smaller_x < value)
                                    {
                                        smaller_x = value;
                                    }
                                }
                                else if (value > xval)
                                {
                                    greater++;
                                    if (greater_x == xval || greater_x > value)
                                    {
                                        greater_x = value;
                                    }
                                }
                                else
                                {
                                    equal++;
                                }

                                break;

                            case FormulaData.ValueType.TimeSpan:
                                value = CalcHelper.ToNumber(formulaHeap[itemIndex].TimeSpan);
                                if (value < xval)
                                {
                                    smaller++;
                                    if (smaller_x == xval || smaller_x < value)
                                    {
                                        smaller_x = value;
                                    }
                                }
                                else if (value > xval)
                                {
                                    greater++;
                                    if (greater_x == xval || greater_x > value)
                                    {
                                        greater_x = value;
                                    }
                                }
                                else
                                {
                                    equal++;
                                }

                                break;

                            case FormulaData.ValueType.Number:
                                value = formulaHeap[itemIndex].Value;
                                if (value < xval)
                                {
                                    smaller++;
                                    if (smaller_x == xval || smaller_x < value)
                                    {
                                        smaller_x = value;
                                    }
                                }
                                else if (value > xval)
                                {
                                    greater++;
                                    if (greater_x == xval || greater_x > value)
                                    {
                                        greater_x = value;
                                    }
                                }
                                else
                                {
                                    equal++;
                                }

                                break;

                            case FormulaData.ValueType.Zero:
                                // A Zero result holds no stored number and is compared as 0.
                                // Example: with xval 2 it counts as below, and it sets smaller_x
                                // to 0 when smaller_x is still unset or negative.
                                if (0 < xval)
                                {
                                    smaller++;
                                    if (smaller_x == xval || smaller_x < 0)
                                    {
                                        smaller_x = 0;
                                    }
                                }
                                else if (0 > xval)
                                {
                                    greater++;
                                    if (greater_x == xval || greater_x > 0)
                                    {
                                        greater_x = 0;
                                    }
                                }
                                else
                                {
                                    equal++;
                                }

                                break;

                            case FormulaData.ValueType.Error:
                                context.Error = formulaHeap[itemIndex].Error;
                                return true;
                        }
                    }

                    break;

                case ColumnData.DataType.TimeSpan:
                    long[] tsHeap = jumper.GetInt64Array();
                    for (; itemIndex < endIndex; itemIndex++)
                    {
                        // Time-span blocks are stored as longs and converted with the
                        // compatibility flag alone, since no date base applies.
                        double value = CalcHelper.ToNumber(tsHeap[itemIndex], excelDateTimeCompatible);
                        if (value < xval)
                        {
                            smaller++;
                            if (smaller_x == xval || smaller_x < value)
                            {
                                smaller_x = value;
                            }
                        }
                        else if (value > xval)
                        {
                            greater++;
                            if (greater_x == xval || greater_x > value)
                            {
                                greater_x = value;
                            }
                        }
                        else
                        {
                            equal++;
                        }
                    }

                    break;
            }

            // Normal completion returns false, so the range walker adds this block's counts.
            return false;
        }
    }
}

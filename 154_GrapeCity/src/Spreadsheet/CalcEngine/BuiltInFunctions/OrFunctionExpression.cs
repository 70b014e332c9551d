/*
 * Computes a percentile of the numbers in the first argument at the fraction given by the second,
 * by way of GetPercentileQuartile with its second flag false and its third flag true. The work is
 * in the static Calculate method. It first passes on an error held in the data argument, then
 * reads the fraction. It then collects the data's numbers into a fresh segment of the context's
 * shared double array, asks for the result, and restores the array.
 */
#nullable disable
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    // Implements the logical OR function.
    // The function returns TRUE if any of the arguments is TRUE; otherwise the function returns FALSE.
    internal sealed class OrFunctionExpression : MultiArgumentsFunctionExpression
    {
        /// <summary>
        /// These zero constants of each stored numeric type are compared against the raw column
        /// storage in OrNumber and OrReference. ZERO_DATETIME is the value that DateTime and
        /// TimeSpan slots are compared against, and a slot equal to it counts as FALSE.
        /// </summary>
        internal const byte ZERO_BYTE = 0;
        internal const sbyte ZERO_SBYTE = 0;
        internal const ushort ZERO_UINT16 = 0;
        internal const short ZERO_INT16 = 0;
        internal const uint ZERO_UNINT32 = 0;
        internal const long ZERO_INT64 = 0;
        internal const ulong ZERO_UNIT64 = 0;
        internal const decimal ZERO_DECIMAL = 0m;
        internal const float ZERO_FLOAT = 0.0f;
        internal const double ZERO_DOUBLE = 0.0;
        internal const long ZERO_DATETIME = 599265216000000000L;

        public OrFunctionExpression(GrapeCity.CalcEngine.Function function, GrapeCity.CalcEngine.Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// Returning false for every argument index keeps the three argument hooks uniform. OR
        /// never asks for a single-cell, wrapped or implicitly intersected argument, so each
        /// argument is taken whole.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return false;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        /// <summary>
        /// Exports as an array exactly when some argument has an implicit intersection operator
        /// added. The first such argument ends the scan.
        /// </summary>
        internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
        {
            for (int i = 0, count = this.ExpressionCount; i < count; ++i)
            {
                if (this.GetExpression(i).IsImplicitIntersectionOperatorAdded())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Normal evaluation and rebuild share one path. The flag only picks which evaluate call is
        /// made on each argument.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            this.EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            this.EvaluateCoreInternal(context, result, true);
        }

        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // The && keeps RequestSingleCellEvaluating from being called outside array formulas.
            // The value saved here is written back into _isCalculatingSingleCellFormula at the
            // end, under the same IsCalculatingArrayFormula test.
            bool isCalculatingArrayFormula = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();

            // orResult accumulates the OR, and set records whether any argument or cell
            // contributed a value at all. exit stops the argument loop after an error.
            bool orResult = false;
            bool set = false;
            bool exit = false;

            // Every argument is evaluated into the same result Value. Each case below must
            // therefore read what it needs from result before the next iteration overwrites it.
            Expression[] args = _arguments;
            for (int i = 0; i < args.Length && !exit; ++i)
            {
                if (rebuild)
                    args[i].EvaluateRebuild(context, result);
                else
                    args[i].EvaluateCore(context, result, allowSpilling: true);
                // An error raised while evaluating the argument itself ends the loop, and the
                // final check then leaves result unset.
                if (context.Error != CalcError.None)
                    break;
                switch (result._valueType)
                {
                    // An error value in an argument becomes the formula's error even if an earlier
                    // argument was already TRUE, because the loop never stops on TRUE.
                    case ValueType.Error:
                        context.Error = result._error;
                        exit = true;
                        break;
                    case ValueType.Logical:
                        orResult = orResult || result._boolean;
                        set = true;
                        break;
                    // Direct number and text arguments are converted through GetLogical with
                    // catchError set, so the conversion itself sets the context error when the
                    // text cannot be read as a logical.
                    case ValueType.Number:
                    case ValueType.Text:
                        orResult |= result.GetLogical(context, true);
                        set = true;
                        break;
                    // An empty argument still counts as a contributed value. An OR over empty
                    // arguments therefore gives whatever GetLogical yields rather than #VALUE!.
                    case ValueType.Empty:
                        orResult |= result.GetLogical(context, true);
                        set = true;
                        break;
                    case ValueType.ReferenceSingle:
                    case ValueType.ReferenceArea:
                        {
                            // A reference without its own source is read from the context's sheet.
                            // Because |= still calls OrReference when orResult is already TRUE,
                            // error cells in later ranges still surface.
                            WorksheetBase worksheet = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
                            RangeReference range = result.GetAccessibleReference(context);
                            orResult |= OrReference(context, worksheet, range.Row, range.Column, range.Row2, range.Column2, ref set);
                            if (context._calcError != CalcError.None)
                                exit = true;
                        }
                        break;
                    case ValueType.ReferenceMulti:
                        {
                            WorksheetBase worksheet = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
                            RangeReference[] rangeReferences = result._rangeReferences;
                            // Each area of a multi-area reference is scanned on the same
                            // worksheet, and the loop stops at the first area that leaves an
                            // error.
                            for (int j = 0, refCount = result.ReferenceCount; j < refCount && !exit; ++j)
                            {
                                RangeReference rangeRef = result.GetAccessibleMultiReference(context, j);
                                orResult |= OrReference(context, worksheet, rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, ref set);
                                if (context._calcError != CalcError.None)
                                    exit = true;
                            }
                        }
                        break;
                    case ValueType.ReferenceMulti3D:
                        {
                            // The index range is inclusive and each index names one worksheet, on
                            // which the area is resolved through GetAccessibleReference3D. For
                            // indexes 2 to 4, three sheets are scanned.
                            for (int j = result.Start3DReferenceIndex, lastIdx = result.End3DReferenceIndex; j <= lastIdx && !exit; ++j)
                            {
                                WorksheetBase worksheet = (WorksheetBase)context.GetReferenceSource(j);
                                RangeReference rangeRef = result.GetAccessibleReference3D(context, worksheet);
                                orResult |= OrReference(context, worksheet, rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, ref set);
                                if (context._calcError != CalcError.None)
                                    exit = true;
                            }
                            break;
                        }
                    case ValueType.ValuesArray:
                        // OrValuesArray reports an error only through context.Error and exit stays
                        // false. If another argument follows, the loop breaks on that error after
                        // evaluating it, and the final check skips SetValue.
                        orResult |= this.OrValuesArray(context, result.GetValuesArray(), ref set);
                        break;
                    default:
                        context.Error = CalcError.Value;
                        exit = true;
                        break;
                }
            }
            // A result is written only when there is no error. If nothing set the set flag, for
            // example when every argument was a reference whose cells matched none of
            // OrReference's branches, the answer is #VALUE! instead of FALSE.
            if (!exit && context.Error == CalcError.None)
            {
                if (!set)
                    context.Error = CalcError.Value;
                else
                    result.SetValue(orResult);
            }
            if (context.IsCalculatingArrayFormula)
                context._isCalculatingSingleCellFormula = isCalculatingArrayFormula;
        }

        /// <summary>
        /// Returns the OR over one rectangle by walking its columns and, within each column, the
        /// storage blocks that ColumnDataJumper reports. Formula blocks are read cell by cell even
        /// after a TRUE is found, so their errors and cycles are still handled, while numeric and
        /// boolean blocks are skipped once orResult is TRUE. Each early return gives false and
        /// first releases interned strings when the jumper uses data binding; any new exit path
        /// must do the same.
        /// </summary>
        private bool OrReference(EvaluationContext context,
            WorksheetBase worksheet, int row, int column, int row2, int column2,
            ref bool set)
        {
            bool orResult = false;
            ColumnDataJumper dataJumper = new ColumnDataJumper();
            ColumnData curColumnData = dataJumper.Init(worksheet, column, column2, row, row2, false, true);
            for (; curColumnData != null; curColumnData = dataJumper.MoveNextNonEmptyColumn())
            {
                while (dataJumper.MoveNextBlock())
                {
                    if (dataJumper.DataType == ColumnData.DataType.Formula)
                    {
                        SpreadEvaluationContext spreadContext = (SpreadEvaluationContext)context;
                        FormulaData[] formulaArray = curColumnData._formulaDataHeap.Values;
                        int endIndex = dataJumper.ArrayIndex + dataJumper.Length;
                        // ArrayIndex indexes the formula heap and RowIndex the sheet row, and the
                        // two advance together. For ArrayIndex 5, RowIndex 10 and Length 3, heap
                        // items 5 to 7 are rows 10 to 12.
                        for (int i = dataJumper.ArrayIndex, rowIndex = dataJumper.RowIndex; i < endIndex; ++i, ++rowIndex)
                        {
                            switch (formulaArray[i].EnsureCalculated(spreadContext, curColumnData, rowIndex))
                            {
                                case FormulaData.CalculateResult.CircularReference:
                                    // While cycles are being detected, a cycle that has already
                                    // produced an error aborts the scan. Otherwise the cycle is
                                    // recorded in _circularDetected and the formula's cached value
                                    // is still read below.
                                    if (context._detectingCircularReferences)
                                    {
                                        if (context._calcError != CalcError.None)
                                        {
                                            if (dataJumper._isUsedDataBinding)
                                                dataJumper.ColumnData.ReleaseInternedStrings();
                                            return false;
                                        }
                                        context._circularDetected = true;
                                    }
                                    break;
                                case FormulaData.CalculateResult.CancelRequested:
                                    {
                                        if (dataJumper._isUsedDataBinding)
                                            dataJumper.ColumnData.ReleaseInternedStrings();
                                        return false;
                                    }
                            }
                            // Only number, error, logical, date and time-span results are read. A
                            // formula with any other result type is skipped and does not mark set.
                            switch (formulaArray[i]._valueType)
                            {
                                case FormulaData.ValueType.Number:
                                    orResult = orResult || formulaArray[i].Value != 0.0;
                                    set = true;
                                    break;
                                case FormulaData.ValueType.Error:
                                    context.Error = formulaArray[i].Error;
                                    if (dataJumper._isUsedDataBinding)
                                        dataJumper.ColumnData.ReleaseInternedStrings();
                                    return false;
                                case FormulaData.ValueType.Logical:
                                    orResult = orResult || formulaArray[i].Boolean;
                                    set = true;
                                    break;
                                // Date and TimeSpan results count as TRUE when their Ticks are
                                // non-zero, compared against plain 0 here rather than
                                // ZERO_DATETIME.
                                case FormulaData.ValueType.Date:
                                    orResult = orResult || formulaArray[i].Date.Ticks != 0;
                                    set = true;
                                    break;
                                case FormulaData.ValueType.TimeSpan:
                                    orResult = orResult || formulaArray[i].TimeSpan.Ticks != 0;
                                    set = true;
                                    break;
                            }
                        }
                    }
                    else if (dataJumper.DataType == ColumnData.DataType.Error)
                    {
                        // The error code is taken from the byte heap at the block's first index,
                        // so a run of error cells reports the first cell's error.
                        context.Error = (CalcError)curColumnData._byteHeap.Values[dataJumper.ArrayIndex];
                        if (dataJumper._isUsedDataBinding)
                            dataJumper.ColumnData.ReleaseInternedStrings();
                        return false;
                    }
                    else if ((ColumnData.DataType.SByte <= dataJumper.DataType && dataJumper.DataType <= ColumnData.DataType.FormulaDataStorage)
                        || dataJumper.DataType == ColumnData.DataType.TimeSpan)
                    {
                        if (!orResult)
                        {
                            orResult = OrNumber(context, ref dataJumper);
                            set = true;
                        }
                    }
                    else if (dataJumper.DataType == ColumnData.DataType.Boolean)
                    {
                        // Boolean cells take one byte each. Any non-zero byte in the block means
                        // TRUE, and the scan stops at the first one.
                        byte[] array = curColumnData._byteHeap.Values;
                        if (!orResult)
                        {
                            int i = dataJumper.ArrayIndex;
                            int endIndex = i + dataJumper.Length;
                            for (; i < endIndex; i++)
                                if (array[i] != ZERO_BYTE)
                                {
                                    orResult = true;
                                    break;
                                }
                            set = true;
                        }
                    }
                }
            }
            return orResult;
        }

        /// <summary>
        /// Tests whether any item in the jumper's current block is non-zero. It scans the typed
        /// storage from ArrayIndex for Length items and returns at the first hit, so an Int16 block
        /// of 0, 0, 5 returns true on the third item. Every case except DateTime reads the first
        /// item before its loop, so those cases assume Length is at least one.
        /// </summary>
        internal static bool OrNumber(EvaluationContext context, ref ColumnDataJumper jumper)
        {
            ColumnData columnData = jumper.ColumnData;
            ColumnData.DataEntry[] dataEntries = columnData._dataBlock.Values;
            int i = jumper.ArrayIndex;
            int end = i + jumper.Length;
            // The type comes from the block's data entry at EntryIndex. Any type without a case
            // below is reported as TRUE without reading the block.
            switch (dataEntries[jumper.EntryIndex].DataType)
            {
                case ColumnData.DataType.SByte:
                    {
                        byte[] array = columnData._byteHeap.Values;
                        if (array[i++] != ZERO_SBYTE)
                            return true;
                        for (; i < end; ++i)
                            if (array[i] != ZERO_SBYTE)
                                return true;
                        return false;
                    }
                case ColumnData.DataType.Byte:
                    {
                        byte[] array = columnData._byteHeap.Values;
                        if (array[i++] != ZERO_BYTE)
                            return true;
                        for (; i < end; ++i)
                            if (array[i] != ZERO_BYTE)
                                return true;
                        return false;
                    }
                case ColumnData.DataType.Int16:
                    {
                        short[] array = columnData._shortHeap.Values;
                        if (array[i++] != ZERO_INT16)
                            return true;
                        for (; i < end; ++i)
                            if (array[i] != ZERO_INT16)
                                return true;
                        return false;
                    }
                // UInt16 and UInt32 blocks share the signed short and int storage. A test against
                // zero gives the same answer whatever the sign.
                case ColumnData.DataType.UInt16:
                    {
                        short[] array = columnData._shortHeap.Values;
                        if (array[i++] != ZERO_UINT16)
                            return true;
                        for (; i < end; ++i)
                            if (array[i] != ZERO_UINT16)
                                return true;
                        return false;
                    }
                case ColumnData.DataType.Int32:
                    {
                        int[] array = columnData._intHeap.Values;
                        if (array[i++] != ZERO_INT16)
                            return true;
                        for (; i < end; ++i)
                            if (array[i] != ZERO_INT16)
                                return true;
                        return false;
                    }
                case ColumnData.DataType.UInt32:
                    {
                        int[] array = columnData._intHeap.Values;
                        if (array[i++] != ZERO_UNINT32)
                            return true;
                        for (; i < end; ++i)
                            if (array[i] != ZERO_UNINT32)
                                return true;
                        return false;
                    }
                // Int64, UInt64, Single, DateTime and TimeSpan arrays come from the jumper rather
                // than straight from a ColumnData heap.
                case ColumnData.DataType.Int64:
                    {
                        long[] array = jumper.GetInt64Array();
                        if (array[i++] != ZERO_INT64)
                            return true;
                        for (; i < end; ++i)
                            if (array[i] != ZERO_INT64)
                                return true;
                        return false;
                    }
                case ColumnData.DataType.UInt64:
                    {
                        ulong[] array = jumper.GetUInt64Array();
                        if (array[i++] != ZERO_UNIT64)
                            return true;
                        for (; i < end; ++i)
                            if (array[i] != ZERO_UNIT64)
                                return true;
                        return false;
                    }
                case ColumnData.DataType.Single:
                    {
                        float[] array = jumper.GetFloatArray();
                        if (array[i++] != ZERO_FLOAT)
                            return true;
                        for (; i < end; ++i)
                            if (array[i] != ZERO_FLOAT)
                                return true;
                        return false;
                    }
                case ColumnData.DataType.Double:
                    {
                        double[] array = columnData._doubleHeap.Values;
                        if (array[i++] != ZERO_DOUBLE)
                            return true;
                        for (; i < end; ++i)
                            if (array[i] != ZERO_DOUBLE)
                                return true;
                        return false;
                    }
                case ColumnData.DataType.Decimal:
                    {
                        decimal[] array = columnData._decimalHeap.Values;
                        if (array[i++] != ZERO_DECIMAL)
                            return true;
                        for (; i < end; ++i)
                            if (array[i] != ZERO_DECIMAL)
                                return true;
                        return false;
                    }
                // A DateTime slot counts as TRUE when it differs from ZERO_DATETIME rather than
                // from 0, and the TimeSpan case below uses the same constant.
                case ColumnData.DataType.DateTime:
                    {
                        long[] array = jumper.GetInt64Array();
                        for (; i < end; ++i)
                            if (array[i] != ZERO_DATETIME)
                                return true;
                        return false;
                    }
                case ColumnData.DataType.TimeSpan:
                    {
                        long[] array = jumper.GetInt64Array();
                        if (array[i++] != ZERO_DATETIME)
                            return true;
                        for (; i < end; ++i)
                            if (array[i] != ZERO_DATETIME)
                                return true;
                        return false;
                    }
                default:
                    return true;
            }
        }

        /// <summary>
        /// Folds an array constant over _rowCount * _columnCount items, so a 2 by 3 array gives 6.
        /// Only numbers, where non-zero is TRUE, and logicals contribute and mark set; other item
        /// types are ignored. The first error item is stored in context.Error and returns false at
        /// once, so it wins even over an earlier TRUE.
        /// </summary>
        private bool OrValuesArray(EvaluationContext context, ArrayConstants valuesArray, ref bool set)
        {
            bool orResult = false;
            CellValue[] values = valuesArray.GetArrayItems();
            for (int i = 0, count = valuesArray._rowCount * valuesArray._columnCount; i < count; ++i)
            {
                switch (values[i]._valueType)
                {
                    case ValueType.Error:
                        context.Error = values[i]._error;
                        return false;
                    case ValueType.Number:
                        orResult = orResult || values[i]._number != 0;
                        set = true;
                        break;
                    case ValueType.Logical:
                        orResult = orResult || values[i]._boolean;
                        set = true;
                        break;
                }
            }
            return orResult;
        }
    }
}

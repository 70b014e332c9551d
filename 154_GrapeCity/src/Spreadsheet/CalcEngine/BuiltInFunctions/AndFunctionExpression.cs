/*
 * Evaluates a logical AND over a formula's arguments, folding each argument's truth into one
 * result in order. Scalars are handled directly in EvaluateCoreInternal. Cell ranges go through
 * AndReference, which walks column data block by block and hands stored numeric blocks to
 * AndNumber; array constants go through AndValuesArray. A ref flag shared by these helpers records
 * whether any argument gave a usable logical or numeric value, and if none did the result is
 * #VALUE!. An error found in any argument is stored in the context and the result is not set, and
 * the single-cell evaluation flag is put back on every exit.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class AndFunctionExpression : GrapeCity.CalcEngine.BuiltInFunctions.AndFunctionExpression
    {
        /// <summary>
        /// Zero of each column storage type, so each heap element in AndNumber is compared against
        /// zero in its own type.
        /// </summary>
        internal const byte ZERO_BYTE = 0;
        internal const sbyte ZERO_SBYTE = 0;
        internal const ushort ZERO_UINT16 = 0;
        internal const short ZERO_INT16 = 0;
        internal const uint ZERO_UNINT32 = 0;
        internal const long ZERO_INT64 = 0;
        internal const ulong ZERO_UNIT64 = 0;
        internal static readonly decimal ZERO_DECIMAL = 0;
        internal const float ZERO_FLOAT = 0;
        internal const double ZERO_DOUBLE = 0;
        /// <summary>
        /// Value that DateTime and TimeSpan heap entries are compared against in AndNumber; an
        /// entry equal to it counts as false.
        /// </summary>
        internal const long ZERO_DATETIME = 599265216000000000;

        public AndFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// Returns false for every argument index, so no argument of AND is treated as allowable
        /// for single-cell evaluation.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return false;
        }

        /// <summary>
        /// Returns false for every argument index, so no argument is marked for wrapping by a
        /// single-value function.
        /// </summary>
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        /// <summary>
        /// Implicit intersection is reported as not applied to any argument, whatever the index.
        /// </summary>
        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        /// <summary>
        /// Exports as an array when at least one argument already carries an added
        /// implicit-intersection operator. The loop stops at the first such argument, and with no
        /// arguments the answer is false.
        /// </summary>
        internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
        {
            var argCount = ExpressionCount;
            for (int i = 0; i < argCount; i++)
            {
                if (GetExpression(i).IsImplicitIntersectionOperatorAdded())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The allowSpilling flag is not passed on; each argument is evaluated with spilling
        /// allowed inside EvaluateCoreInternal.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        /// <summary>
        /// Same fold as EvaluateCore, but each argument is evaluated through EvaluateRebuild
        /// instead.
        /// </summary>
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        /// <summary>
        /// The one result Value is reused as the output slot for every argument and, at the end,
        /// for the Boolean answer. Each argument's value must therefore be consumed before the next
        /// argument overwrites it.
        /// </summary>
        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // Captured before any argument is evaluated and written back into
            // _isCalculatingSingleCellFormula at returnLabel. Because of the &&,
            // RequestSingleCellEvaluating is only called while an array formula is being
            // calculated.
            var allowSingleCellEvaluating = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();
            // value starts true, the identity for AND. set stays false until some argument
            // contributes a logical or numeric value.
            bool value = true;
            bool set = false;
            for (var i = 0; i < _arguments.Length; i++)
            {
                if (rebuild)
                {
                    _arguments[i].EvaluateRebuild(context, result);
                }
                else
                {
                    _arguments[i].EvaluateCore(context, result, true);
                }
                // An error raised while evaluating the argument leaves the loop; the check after
                // the loop then skips setting a result.
                if (context.Error != CalcError.None)
                {
                    break;
                }
                switch (result._valueType)
                {
                    case ValueType.Error:
                        // A direct error ends evaluation at once, going through the restore of the
                        // single-cell flag at returnLabel.
                        context.Error = result._error;
                        goto returnLabel;
                    case ValueType.Boolean:
                        value &= result._boolean;
                        set = true;
                        break;
                    // Null and Number are turned into a logical by GetLogical, so a Null argument
                    // also marks set.
                    case ValueType.Null:
                    case ValueType.Number:
                        value &= result.GetLogical(context, true);
                        set = true;
                        break;
                    case ValueType.Text:
                        value &= result.GetLogical(context, true);
                        set = true;
                        break;
                    // For single-cell and area references the sheet is the reference's own source,
                    // or the context's sheet when the reference has none. The cells are then
                    // folded in by AndReference, which also updates set.
                    case ValueType.SingleReference:
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        {
                            var worksheet = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
                            var range = result.GetAccessibleReference(context);
                            value &= AndReference(context, worksheet, range.Row, range.Column, range.Row2, range.Column2, ref set);
                            // AndReference records cell errors in the context; this check jumps
                            // out so no later argument is evaluated.
                            if (context._calcError != CalcError.None)
                                goto returnLabel;
                        }
                        break;
                    // Each area of a multi-area reference is folded in turn on the same sheet,
                    // stopping at the first area that records an error.
                    case ValueType.MultiReference:
                        {
                            var worksheet = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
                            for (int i2 = 0, cnt = result.ReferenceCount; i2 < cnt; i2++)
                            {
                                var range = result.GetAccessibleMultiReference(context, i2);
                                value &= AndReference(context, worksheet, range.Row, range.Column, range.Row2, range.Column2, ref set);
                                if (context._calcError != CalcError.None)
                                    goto returnLabel;
                            }
                        }
                        break;
                    // 3D references walk the sheets from the start index to the end index
                    // inclusive, taking the accessible part of the range on each sheet.
                    case ValueType.Reference3D:
                        {
                            int start = result.Start3DReferenceIndex, end = result.End3DReferenceIndex;
                            for (int wsIdx = start; wsIdx <= end; wsIdx++)
                            {
                                WorksheetBase wb = (WorksheetBase)context.GetReferenceSource(wsIdx);
                                RangeReference range = result.GetAccessibleReference3D(context, wb);
                                value &= AndReference(context, wb, range.Row, range.Column, range.Row2, range.Column2, ref set);
                                if (context._calcError != CalcError.None)
                                    goto returnLabel;
                            }
                        }
                        break;
                    // Array constants are folded by AndValuesArray. An error it finds is left in
                    // context.Error, and the check after the loop then keeps the result from being
                    // set.
                    case ValueType.ValuesArray:
                        value &= AndValuesArray(context, result.GetValuesArray(), ref set);
                        break;
                    // Any other value type records #VALUE! in the context and ends evaluation.
                    default:
                        context.Error = CalcError.Value;
                        goto returnLabel;
                }
            }
            if (context.Error == CalcError.None)
            {
                // Here no argument supplied a usable value, for example AND over a range holding
                // only text, so the result is #VALUE! rather than TRUE.
                if (!set)
                {
                    context.Error = CalcError.Value;
                    goto returnLabel;
                }
                result.SetValue(value);
            }
        // Reached on every exit, including the error jumps above, so the single-cell flag captured
        // at the start is put back.
        returnLabel:
            if (context.IsCalculatingArrayFormula)
            {
                context._isCalculatingSingleCellFormula = allowSingleCellEvaluating;
            }
        }

        /// <summary>
        /// Folds every non-empty cell of a rectangle on one sheet. The jumper yields each non-empty
        /// column and, within it, runs of cells that share one storage type. Formula runs are
        /// calculated and read cell by cell, and error runs stop at once. Numeric and Boolean runs
        /// are read straight from the column heaps, and other storage types are skipped. set is
        /// only ever raised here. The method returns false on an error or a cancel, with any error
        /// left in the context.
        /// </summary>
        private bool AndReference(EvaluationContext context, WorksheetBase worksheet, int row, int column, int row2, int column2, ref bool set)
        {
            bool value = true;
            var jumper = new ColumnDataJumper();
            for (ColumnData columnData = jumper.Init(worksheet, column, column2, row, row2, false, true); columnData != null; columnData = jumper.MoveNextNonEmptyColumn())
            {
                for (; jumper.MoveNextBlock();)
                {
                    // Formula cells are read even when value is already false, so an error in any
                    // formula still comes to light.
                    if (jumper.DataType == ColumnData.DataType.Formula)
                    {
                        var heap = columnData._formulaDataHeap.Values;
                        var end = jumper.ArrayIndex + jumper.Length;
                        // EnsureCalculated takes the spreadsheet context, so the context passed in
                        // must be a SpreadEvaluationContext or this cast throws.
                        var newContext = (SpreadEvaluationContext)context;
                        // resultIndex walks the formula heap while index tracks the matching row
                        // passed to EnsureCalculated.
                        for (int resultIndex = jumper.ArrayIndex, index = jumper.RowIndex; resultIndex < end; resultIndex++, index++)
                        {
                            switch (heap[resultIndex].EnsureCalculated(newContext, columnData, index))
                            {
                                case FormulaData.CalculateResult.CircularReference:
                                    // While circular references are being detected, one that has
                                    // already raised an error ends the scan. Otherwise the cycle
                                    // is only flagged on the context and the cell's current value
                                    // is used.
                                    if (context._detectingCircularReferences)
                                    {
                                        if (context._calcError != CalcError.None)
                                        {
                                            // Each early return first releases the column's
                                            // interned strings when data binding is in use.
                                            if (jumper._isUsedDataBinding)
                                            {
                                                jumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return false;
                                        }
                                        context._circularDetected = true;
                                    }
                                    break;
                                // A cancelled calculation ends the scan with false.
                                case FormulaData.CalculateResult.CancelRequested:
                                    if (jumper._isUsedDataBinding)
                                    {
                                        jumper.ColumnData.ReleaseInternedStrings();
                                    }
                                    return false;
                            }

                            // Formula result types not listed here leave both value and set
                            // unchanged.
                            switch (heap[resultIndex]._valueType)
                            {
                                case FormulaData.ValueType.Number:
                                    value &= heap[resultIndex].Value != 0;
                                    set = true;
                                    break;
                                case FormulaData.ValueType.Error:
                                    context.Error = heap[resultIndex].Error;
                                    if (jumper._isUsedDataBinding)
                                    {
                                        jumper.ColumnData.ReleaseInternedStrings();
                                    }
                                    return false;
                                case FormulaData.ValueType.Logical:
                                    value &= heap[resultIndex].Boolean;
                                    set = true;
                                    break;
                                case FormulaData.ValueType.Date:
                                    // Date and TimeSpan formula results count as false only when
                                    // their tick count is zero.
                                    value &= heap[resultIndex].Date.Ticks != 0L;
                                    set = true;
                                    break;
                                case FormulaData.ValueType.TimeSpan:
                                    value &= heap[resultIndex].TimeSpan.Ticks != 0L;
                                    set = true;
                                    break;
                            }
                        }
                    }
                    else if (jumper.DataType == ColumnData.DataType.Error)
                    {
                        // An error run reports the error stored for its first cell, at ArrayIndex
                        // in the byte heap.
                        context.Error = (CalcError)columnData._byteHeap.Values[jumper.ArrayIndex];
                        if (jumper._isUsedDataBinding)
                        {
                            jumper.ColumnData.ReleaseInternedStrings();
                        }
                        return false;
                    }
                    else if (jumper.DataType >= ColumnData.DataType.SByte && jumper.DataType <= ColumnData.DataType.DateTime || jumper.DataType == ColumnData.DataType.TimeSpan)
                    {
                        // Once value is false the run need not be scanned, since AND cannot turn
                        // true again. set is already true in that case, because value only turns
                        // false in this method together with raising set.
                        if (value)
                        {
                            value = AndNumber(context, ref jumper);
                            set = true;
                        }
                    }
                    else if (jumper.DataType == ColumnData.DataType.Boolean)
                    {
                        // Boolean cells are stored one byte each; a zero byte is FALSE and ends
                        // the scan of the run.
                        byte[] heap = columnData._byteHeap.Values;
                        if (value)
                        {
                            for (int i = jumper.ArrayIndex, end = i + jumper.Length; i < end; i++)
                            {
                                if (heap[i] == 0)
                                {
                                    value = false;
                                    break;
                                }
                            }
                            set = true;
                        }
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Scans one run of stored numbers and returns false at the first element equal to zero in
        /// the run's own storage type, or true if there is none. The run covers Length heap slots
        /// starting at ArrayIndex, and its storage type is read from the data block at EntryIndex.
        /// A type with no case returns true. For example, an Int32 run holding 5, 0, 7 returns
        /// false at its second slot.
        /// </summary>
        internal static bool AndNumber(EvaluationContext context, ref ColumnDataJumper jumper)
        {
            var column = jumper.ColumnData;
            var dataBlock = column._dataBlock.Values;

            var start = jumper.ArrayIndex;
            var end = start + jumper.Length;
            var dataType = dataBlock[jumper.EntryIndex].DataType;
            switch (dataType)
            {
                // SByte and Byte values share the byte heap; a zero byte is zero under either
                // reading.
                case ColumnData.DataType.SByte:
                    {
                        var heap = column._byteHeap.Values;
                        for (; start < end; start++)
                        {
                            if (heap[start] == 0)
                                return false;
                        }
                    }
                    break;
                case ColumnData.DataType.Byte:
                    {
                        var heap = column._byteHeap.Values;
                        for (; start < end; start++)
                        {
                            if (heap[start] == ZERO_BYTE)
                                return false;
                        }
                    }
                    break;
                case ColumnData.DataType.Int16:
                    {
                        var heap = column._shortHeap.Values;
                        for (; start < end; start++)
                        {
                            if (heap[start] == 0)
                                return false;
                        }
                    }
                    break;
                // UInt16 shares the short heap with Int16; the cast to ushort still maps only a
                // stored zero to zero.
                case ColumnData.DataType.UInt16:
                    {
                        var heap = column._shortHeap.Values;
                        for (; start < end; start++)
                        {
                            if ((ushort)heap[start] == ZERO_UINT16)
                                return false;
                        }
                    }
                    break;
                case ColumnData.DataType.Int32:
                    {
                        var heap = column._intHeap.Values;
                        for (; start < end; start++)
                        {
                            if (heap[start] == 0)
                                return false;
                        }
                    }
                    break;
                case ColumnData.DataType.UInt32:
                    {
                        var heap = column._intHeap.Values;
                        for (; start < end; start++)
                        {
                            if ((uint)heap[start] == ZERO_UNINT32)
                                return false;
                        }
                    }
                    break;
                // Int64 and UInt64 data are fetched through the jumper rather than from a heap
                // field of the column.
                case ColumnData.DataType.Int64:
                    {
                        var heap = jumper.GetInt64Array();
                        for (; start < end; start++)
                        {
                            if (heap[start] == 0)
                                return false;
                        }
                    }
                    break;
                case ColumnData.DataType.UInt64:
                    {
                        var heap = jumper.GetUInt64Array();
                        for (; start < end; start++)
                        {
                            if ((ulong)heap[start] == ZERO_UNIT64)
                                return false;
                        }
                    }
                    break;
                case ColumnData.DataType.Single:
                    {
                        var heap = jumper.GetFloatArray();
                        for (; start < end; start++)
                        {
                            if (heap[start] == ZERO_FLOAT)
                                return false;
                        }
                    }
                    break;
                case ColumnData.DataType.Double:
                    {
                        var heap = column._doubleHeap.Values;
                        for (; start < end; start++)
                        {
                            if (heap[start] == ZERO_DOUBLE)
                                return false;
                        }
                    }
                    break;
                case ColumnData.DataType.Decimal:
                    {
                        var heap = column._decimalHeap.Values;
                        for (; start < end; start++)
                        {
                            if (heap[start] == ZERO_DECIMAL)
                                return false;
                        }
                    }
                    break;
                // DateTime and TimeSpan runs both read 64-bit values from GetInt64Array and treat
                // an element equal to ZERO_DATETIME as false.
                case ColumnData.DataType.DateTime:
                    {
                        var heap = jumper.GetInt64Array();
                        for (; start < end; start++)
                        {
                            if (heap[start] == ZERO_DATETIME)
                                return false;
                        }
                    }
                    break;
                case ColumnData.DataType.TimeSpan:
                    {
                        var heap = jumper.GetInt64Array();
                        for (; start < end; start++)
                        {
                            if (heap[start] == ZERO_DATETIME)
                                return false;
                        }
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Folds the rowCount times columnCount items of a constant array. Booleans and numbers
        /// contribute, and a number counts as true when it is nonzero. Other item types are skipped
        /// and leave set alone. The first error item is stored in the context, and the method
        /// returns false. Example: items 1, 0, TRUE, "a" give true, then false, stay false on TRUE
        /// and skip "a", for a result of false with set raised.
        /// </summary>
        private bool AndValuesArray(EvaluationContext context, ArrayConstants valuesArray, ref bool set)
        {
            var values = valuesArray.GetArrayItems();

            bool result = true;
            for (int i = 0, cnt = valuesArray._rowCount * valuesArray._columnCount; i < cnt; i++)
            {
                switch (values[i]._valueType)
                {
                    case ValueType.Error:
                        context.Error = values[i]._error;
                        return false;
                    case ValueType.Boolean:
                        result &= values[i]._boolean;
                        set = true;
                        break;
                    case ValueType.Number:
                        result &= values[i]._number != 0;
                        set = true;
                        break;
                }
            }
            return result;
        }
    }
}

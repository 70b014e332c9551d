/*
 * Evaluates the CONCAT spreadsheet function. Each argument is evaluated in turn into one shared
 * result value, and its text is appended to a single StringBuilder. Scalars add their text form
 * and constant arrays add their items. Single, multi-area and 3D references are walked run by run
 * over the worksheet's column storage with a ColumnDataJumper. When context.Error ends up set, the
 * result is an empty string. During array-formula calculation, single-cell mode is requested for
 * the evaluation and the earlier flag is restored afterwards.
 */
using GrapeCity.CalcEngine;
using System;
using System.Text;
using ValueType = GrapeCity.CalcEngine.ValueType;
namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// Concatenates the list or range of text data that is stored in the specified references and text strings into a single text string.
    /// </summary>
    /// <filterpriority>1</filterpriority>
    internal sealed class CONCATFunctionExpression : MultiArgumentsFunctionExpression
    {
        /// <summary>
        /// Intializes a new instance of the <see cref="T:GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions.CONCATFunctionExpression"/> class.
        /// </summary>
        /// <param name="function">The <see cref="T:GrapeCity.CalcEngine.Function"/> instance.</param>
        /// <param name="args">an <see cref="T:GrapeCity.CalcEngine.Expression"/> array.</param>
        public CONCATFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        /// <summary>
        /// All three hooks answer false for every argument index, so no argument is treated as
        /// single-cell allowable, wrapped by a single function or implicitly intersected as far as
        /// these hooks decide.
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
        /// Answers true as soon as any argument carries an added implicit-intersection operator;
        /// with no such argument, or no arguments at all, it answers false.
        /// </summary>
        internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
        {
            int count = ExpressionCount;
            for (int i = 0; i < count; i++)
            {
                if (GetExpression(i).IsImplicitIntersectionOperatorAdded())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Concatenates the list or range of text data that is stored in the specified references and text strings into a single text string.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            // Normal and rebuild evaluation share one body; the flag only selects which evaluate
            // method is called on each argument.
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // Single-cell mode is requested only inside an array formula, and the previous state
            // is kept for restoring; outside array formulas oldSingleCell is false and the flag is
            // left untouched.
            bool oldSingleCell = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();
            ((PrimitiveValue)result).SetValue(CONCAT(context, result, _arguments, rebuild));
            if (context.IsCalculatingArrayFormula)
            {
                context._isCalculatingSingleCellFormula = oldSingleCell;
            }
        }

        /// <summary>
        /// The result value is reused as a scratch slot: each argument overwrites it before its
        /// type is examined, and the caller writes the final string into it afterwards. Returns the
        /// joined text, or an empty string whenever context.Error was set, whether here, in
        /// ConcatArray, ConcatReference or ConcatNumber.
        /// </summary>
        private string CONCAT(EvaluationContext context, Value result, Expression[] _arguments, bool rebuild)
        {
            StringBuilder concatTem = new StringBuilder();
            int length = _arguments.Length;
            for (int i = 0; i < length; i++)
            {
                if (rebuild)
                {
                    _arguments[i].EvaluateRebuild(context, result);
                }
                else
                {
                    // Arguments are evaluated with spilling allowed, so a spilling argument can
                    // arrive here as an array or reference.
                    _arguments[i].EvaluateCore(context, result, true);
                }
                switch (((PrimitiveValue)result)._valueType)
                {
                    // The first error argument stops the join, and arguments after it are not
                    // evaluated.
                    case ValueType.Error:
                        context.Error = ((PrimitiveValue)result)._error;
                        return "";
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                    case ValueType.SingleCellReference:
                        // The accessible reference gives the rectangle to join. The sheet is the
                        // value's own reference source, or the context's sheet when the value
                        // carries none.
                        RangeReference rangeReference = result.GetAccessibleReference(context);
                        WorksheetBase worksheet = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
                        // A true result means an error or a stop signal from a formula cell; the
                        // jump skips all remaining arguments and returns an empty string.
                        if (ConcatReference(context, worksheet, rangeReference.Row, rangeReference.Column, rangeReference.Row2, rangeReference.Column2, ref concatTem))
                        {
                            goto LEND;
                        }
                        break;
                    // Each area of a multi-area reference is joined in order on the same sheet.
                    // For example, (A1:A2,C1) gives A1, A2, then C1.
                    case ValueType.MultiReference:
                        worksheet = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
                        for (int j = 0, count = result.ReferenceCount; j < count; j++)
                        {
                            rangeReference = result.GetAccessibleMultiReference(context, j);
                            if (ConcatReference(context, worksheet, rangeReference.Row, rangeReference.Column, rangeReference.Row2, rangeReference.Column2, ref concatTem))
                            {
                                goto LEND;
                            }
                        }
                        break;
                    case ValueType.ValuesArray:
                        // An error item only sets context.Error here. Later arguments are still
                        // joined, but the check after the loop discards the text.
                        ConcatArray(context, result.GetValuesArray(), ref concatTem);
                        break;
                    case ValueType.DataColumn:
                        // A data column argument cannot be joined and yields #VALUE!.
                        context.Error = CalcError.Value;
                        return "";
                    case ValueType.Reference3D:
                        // A 3D reference spans sheet indices from start to end inclusive, and the
                        // rectangle is resolved again on each sheet. For example, indices 2..4
                        // join three sheets in index order.
                        int startIndex = result.Start3DReferenceIndex;
                        int endIndex = result.End3DReferenceIndex;
                        WorksheetBase textWorksheet;
                        for (int j = startIndex; j <= endIndex; j++)
                        {
                            textWorksheet = (WorksheetBase)context.GetReferenceSource(j);
                            rangeReference = result.GetAccessibleReference3D(context, textWorksheet);
                            if (ConcatReference(context, textWorksheet, rangeReference.Row, rangeReference.Column, rangeReference.Row2, rangeReference.Column2, ref concatTem))
                            {
                                goto LEND;
                            }
                        }
                        break;
                    default:
                        // Remaining scalar types contribute the text GetText returns for them.
                        concatTem.Append(((PrimitiveValue)result).GetText(context, true));
                        break;
                }
            }
            // Errors recorded without an early jump, such as from ConcatArray or ConcatNumber, are
            // caught here so partial text is never returned.
            if (context.Error == CalcError.None)
                return concatTem.ToString();
        LEND:
            return "";
        }

        /// <summary>
        /// Walks the rowCount*columnCount items in the order GetArrayItems returns them; a 2x3
        /// array gives six items. The first error item sets context.Error and stops this array.
        /// </summary>
        private void ConcatArray(EvaluationContext context, ArrayConstants valuesArray, ref StringBuilder concatTem)
        {
            int length = valuesArray._rowCount * valuesArray._columnCount;
            var array = valuesArray.GetArrayItems();
            for (int i = 0; i < length; i++)
            {
                var cellValue = array[i];
                switch (cellValue._valueType)
                {
                    case ValueType.Error:
                        context.Error = cellValue._error;
                        return;
                    default:
                        concatTem.Append(cellValue.GetText(context));
                        break;
                }
            }
        }

        /// <summary>
        /// Joins the stored values in the rectangle row..row2, column..column2 of one sheet and
        /// returns true when the caller must stop. The jumper yields one column's data at a time
        /// and, within it, runs of one data type: ArrayIndex is the run's first heap slot, Length
        /// its size and RowIndex its first row. Before each early true return, strings interned for
        /// a data-bound column are released.
        /// </summary>
        private bool ConcatReference(EvaluationContext context, WorksheetBase worksheet, int row, int column, int row2, int column2, ref StringBuilder concatTem)
        {
            ColumnDataJumper jumper = new ColumnDataJumper();
            // A null result from Init skips the loop, so the method returns false with nothing
            // appended.
            ColumnData column2Data = jumper.Init(worksheet, column, column2, row, row2, false, true);
            while (column2Data != null)
            {
                while (jumper.MoveNextBlock())
                {
                    int index1;
                    switch (jumper.DataType)
                    {
                        case ColumnData.DataType.Formula:
                            var contextEvalContext = (SpreadEvaluationContext)context;
                            FormulaData[] formulaHeap = column2Data._formulaDataHeap.Values;
                            // index1 is one past the run's last heap slot. The heap index and row
                            // index advance together, so EnsureCalculated learns each formula's
                            // row.
                            index1 = jumper.ArrayIndex + jumper.Length;
                            int formulaArrayIndex = jumper.ArrayIndex, formulaRowIndex = jumper.RowIndex;
                            for (; formulaArrayIndex < index1; formulaArrayIndex++, formulaRowIndex++)
                            {
                                // Two return codes are handled. Code 1 during circular-reference
                                // detection marks the cycle and still reads the cell's current
                                // value. Code 2 stops the whole join. Any other code goes straight
                                // on to reading the value.
                                switch (formulaHeap[formulaArrayIndex].EnsureCalculated(contextEvalContext, column2Data, formulaRowIndex))
                                {
                                    case 1:
                                        if (context._detectingCircularReferences)
                                        {
                                            // If a calc error is already pending, strings of a
                                            // data-bound column are released here too.
                                            if (context._calcError != CalcError.None && jumper._isUsedDataBinding)
                                            {
                                                jumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            context._circularDetected = true;
                                        }
                                        break;
                                    case 2:
                                        // Code 2 ends the join at once, after releasing data-bound
                                        // strings.
                                        if (jumper._isUsedDataBinding)
                                        {
                                            jumper.ColumnData.ReleaseInternedStrings();
                                        }
                                        return true;
                                }
                                // Cases that append text use continue to move to the next formula
                                // in the run, and unlisted value types append nothing. Cases that
                                // set an error break out to the release-and-return-true code
                                // below.
                                switch (formulaHeap[formulaArrayIndex]._valueType)
                                {
                                    case FormulaData.ValueType.SpilledArrayError:
                                        context.Error = CalcError.Spill;
                                        break;
                                    case FormulaData.ValueType.SpilledArray:
                                        // Only the spilled array's first value is joined; a
                                        // formula spilling {1,2,3} adds just 1. An error value
                                        // propagates, and a reference gives #VALUE!.
                                        CellValue cellValue = formulaHeap[formulaArrayIndex].ArrayReference.FirstValue;
                                        switch (cellValue._valueType)
                                        {
                                            case ValueType.Error:
                                                context.Error = cellValue._error;
                                                break;
                                            case ValueType.Reference:
                                                context.Error = CalcError.Value;
                                                break;
                                            case ValueType.Logical:
                                                concatTem.Append(cellValue._boolean ? BuiltInDatas.TRUE : BuiltInDatas.FALSE);
                                                continue;
                                            case ValueType.String:
                                                concatTem.Append(cellValue._text);
                                                continue;
                                            case ValueType.Number:
                                                concatTem.Append(context.ConvertToString(cellValue._number));
                                                continue;
                                            case ValueType.Date:
                                                // Dates and times use .NET's default ToString here
                                                // rather than a serial number.
                                                concatTem.Append(cellValue._date.ToString());
                                                continue;
                                            case ValueType.Time:
                                                concatTem.Append(cellValue._timeSpan.ToString());
                                                continue;
                                            default:
                                                continue;
                                        }
                                        break;
                                    case FormulaData.ValueType.Error:
                                        context.Error = formulaHeap[formulaArrayIndex].Error;
                                        break;
                                    case FormulaData.ValueType.Number:
                                        // Numbers are formatted through context.ConvertToString.
                                        // Zero has its own value type and is written as the
                                        // literal 0.
                                        concatTem.Append(context.ConvertToString(formulaHeap[formulaArrayIndex].Value));
                                        continue;
                                    case FormulaData.ValueType.Zero:
                                        concatTem.Append("0");
                                        continue;
                                    case FormulaData.ValueType.Text:
                                        concatTem.Append(formulaHeap[formulaArrayIndex].TextValue);
                                        continue;
                                    case FormulaData.ValueType.Logical:
                                        if (formulaHeap[formulaArrayIndex].Boolean)
                                        {
                                            concatTem.Append(BuiltInDatas.TRUE);
                                        }
                                        else
                                        {
                                            concatTem.Append(BuiltInDatas.FALSE);
                                        }
                                        continue;
                                    default:
                                        continue;
                                }
                                // Reached only from the error-setting cases above. It releases
                                // data-bound strings and tells the caller to stop.
                                if (jumper._isUsedDataBinding)
                                {
                                    jumper.ColumnData.ReleaseInternedStrings();
                                }
                                return true;
                            }
                            break;
                        case ColumnData.DataType.Error:
                            // An error cell's code is read from the byte heap at the run's start,
                            // and it ends the join.
                            context.Error = (CalcError)column2Data._byteHeap.Values[jumper.ArrayIndex];
                            if (jumper._isUsedDataBinding)
                            {
                                jumper.ColumnData.ReleaseInternedStrings();
                            }
                            return true;
                        case ColumnData.DataType.String:
                            {
                                index1 = jumper.ArrayIndex + jumper.Length;
                                // String cells hold indexes into the workbook's shared string
                                // storage; each index is resolved, and empty strings add nothing.
                                GenericStorage<string> stringStorage = column2Data._worksheet._workbook._sharedStrings._stringStorage;
                                int[] intHeap = column2Data._intHeap.Values;
                                for (int stringIndex = jumper.ArrayIndex; stringIndex < index1; stringIndex++)
                                {
                                    string text = stringStorage.Get(intHeap[stringIndex]);
                                    if (text != "")
                                    {
                                        concatTem.Append(text);
                                    }
                                }
                                break;
                            }
                        case ColumnData.DataType.Boolean:
                            {
                                // Booleans are stored one byte per cell, and any nonzero byte
                                // counts as TRUE.
                                byte[] boolHeap = column2Data._byteHeap.Values;
                                var blockIndex = jumper.ArrayIndex;
                                var blockIndex1 = blockIndex + jumper.Length;
                                for (; blockIndex < blockIndex1; blockIndex++)
                                {
                                    if (boolHeap[blockIndex] != 0)
                                    {
                                        concatTem.Append(BuiltInDatas.TRUE);
                                    }
                                    else
                                    {
                                        concatTem.Append(BuiltInDatas.FALSE);
                                    }
                                }

                                break;
                            }
                        // Runs of numeric, decimal, date-time through time-span, and object type
                        // are formatted as a whole by ConcatNumber.
                        case var _dataType when (_dataType >= ColumnData.DataType.SByte && _dataType <= ColumnData.DataType.Double || _dataType == ColumnData.DataType.Decimal || (_dataType >= ColumnData.DataType.DateTime && _dataType <= ColumnData.DataType.TimeSpan) || _dataType == ColumnData.DataType.Object):
                            concatTem.Append(ConcatNumber(context, ref jumper));
                            break;
                    }
                }
                // After all runs of this column, the jumper moves on. A null column ends the walk
                // with false, meaning the caller continues.
                column2Data = jumper.MoveNextNonEmptyColumn();
            }
            return false;
        }

        /// <summary>
        /// Formats one run of the jumper's current column. The type is read from the column's data
        /// entry at EntryIndex, and values come from the heap that type is stored in. Unsigned
        /// types share the signed heaps and are cast back, so a UInt16 cell stored as short -1 is
        /// written as 65535. Values are appended with no separator through StringBuilder.Append, so
        /// each uses its type's default formatting.
        /// </summary>
        private string ConcatNumber(EvaluationContext context, ref ColumnDataJumper jumper)
        {
            ColumnData columnData = jumper.ColumnData;
            ColumnData.DataEntry[] dataBlocks = columnData._dataBlock.Values;
            int blockIndex = jumper.ArrayIndex;
            int blockIndex1 = blockIndex + jumper.Length;
            StringBuilder tempStr = new StringBuilder();
            switch (dataBlocks[jumper.EntryIndex].DataType)
            {
                case ColumnData.DataType.SByte:
                    byte[] sbHeap = columnData._byteHeap.Values;
                    tempStr.Append((sbyte)sbHeap[blockIndex++]);
                    for (; blockIndex < blockIndex1; blockIndex++)
                    {
                        tempStr.Append((sbyte)sbHeap[blockIndex]);
                    }
                    break;
                case ColumnData.DataType.Byte:
                    byte[] bHeap = columnData._byteHeap.Values;
                    tempStr.Append(bHeap[blockIndex++]);
                    for (; blockIndex < blockIndex1; blockIndex++)
                    {
                        tempStr.Append(bHeap[blockIndex]);
                    }
                    break;
                case ColumnData.DataType.Int16:
                    short[] sHeap = columnData._shortHeap.Values;
                    tempStr.Append(sHeap[blockIndex++]);
                    for (; blockIndex < blockIndex1; blockIndex++)
                    {
                        tempStr.Append(sHeap[blockIndex]);
                    }
                    break;
                case ColumnData.DataType.UInt16:
                    short[] usHeap = columnData._shortHeap.Values;
                    tempStr.Append((ushort)usHeap[blockIndex++]);
                    for (; blockIndex < blockIndex1; blockIndex++)
                    {
                        tempStr.Append((ushort)usHeap[blockIndex]);
                    }
                    break;
                case ColumnData.DataType.Int32:
                    int[] iHeap = columnData._intHeap.Values;
                    tempStr.Append(iHeap[blockIndex++]);
                    for (; blockIndex < blockIndex1; blockIndex++)
                    {
                        tempStr.Append(iHeap[blockIndex]);
                    }
                    break;
                case ColumnData.DataType.UInt32:
                    int[] uiHeap = columnData._intHeap.Values;
                    tempStr.Append((uint)uiHeap[blockIndex++]);
                    for (; blockIndex < blockIndex1; blockIndex++)
                    {
                        tempStr.Append((uint)uiHeap[blockIndex]);
                    }
                    break;
                case ColumnData.DataType.Int64:
                    long[] lHeap = jumper.GetInt64Array();
                    tempStr.Append(lHeap[blockIndex++]);
                    for (; blockIndex < blockIndex1; blockIndex++)
                    {
                        tempStr.Append(lHeap[blockIndex]);
                    }
                    break;
                case ColumnData.DataType.UInt64:
                    ulong[] ulHeap = jumper.GetUInt64Array();
                    tempStr.Append(ulHeap[blockIndex++]);
                    for (; blockIndex < blockIndex1; blockIndex++)
                    {
                        tempStr.Append(ulHeap[blockIndex]);
                    }
                    break;
                case ColumnData.DataType.Single:
                    float[] fHeap = jumper.GetFloatArray();
                    tempStr.Append(fHeap[blockIndex++]);
                    for (; blockIndex < blockIndex1; blockIndex++)
                    {
                        tempStr.Append(fHeap[blockIndex]);
                    }
                    break;
                case ColumnData.DataType.Double:
                    double[] dHeap = columnData._doubleHeap.Values;
                    tempStr.Append(dHeap[blockIndex++]);
                    for (; blockIndex < blockIndex1; blockIndex++)
                    {
                        tempStr.Append(dHeap[blockIndex]);
                    }
                    break;
                case ColumnData.DataType.Decimal:
                    decimal[] deHeap = columnData._decimalHeap.Values;
                    // Decimals are converted to double before formatting, so digits beyond double
                    // precision are lost.
                    tempStr.Append((double)deHeap[blockIndex++]);
                    for (; blockIndex < blockIndex1; blockIndex++)
                    {
                        tempStr.Append((double)deHeap[blockIndex]);
                    }
                    break;
                case ColumnData.DataType.DateTime:
                    // Date-times are held as ToBinary longs. They are written as spreadsheet
                    // serial numbers using the context's date1904 and ExcelDateTimeCompatible
                    // settings.
                    bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
                    bool date1904 = context._date1904;
                    long[] dtHeap = jumper.GetInt64Array();
                    for (; blockIndex < blockIndex1; blockIndex++)
                    {
                        tempStr.Append((CalcHelper.ToNumber(DateTime.FromBinary(dtHeap[blockIndex]), date1904, excelDateTimeCompatible)));
                    }
                    break;
                // For formula runs, EnsureCalculated code 1 during detection returns an empty run
                // if a calc error is pending, otherwise it marks the cycle. Code 2 returns an
                // empty run.
                case ColumnData.DataType.Formula:
                    var contextEvalContext = (SpreadEvaluationContext)context;
                    FormulaData[] formulaHeap = columnData._formulaDataHeap.Values;
                    var rowIndex = jumper.RowIndex;
                    for (; blockIndex < blockIndex1; blockIndex++)
                    {
                        ref FormulaData fd = ref formulaHeap[blockIndex];
                        switch (fd.EnsureCalculated(contextEvalContext, columnData, rowIndex++))
                        {
                            case 1:
                                if (context._detectingCircularReferences)
                                {
                                    if (context._calcError != CalcError.None)
                                        return "";
                                    else
                                        context._circularDetected = true;
                                }
                                break;
                            case 2:
                                return "";
                        }
                        // Only numeric results are appended. An error result sets context.Error
                        // and returns empty, which CONCAT's final check turns into an empty
                        // result.
                        switch (formulaHeap[blockIndex]._valueType)
                        {
                            case FormulaData.ValueType.Number:
                                tempStr.Append(formulaHeap[blockIndex].Value);
                                break;
                            case FormulaData.ValueType.Error:
                                context.Error = formulaHeap[blockIndex].Error;
                                return "";
                        }
                    }

                    break;
                case ColumnData.DataType.TimeSpan:
                    var ttHeap = jumper.GetInt64Array();
                    // Time spans are stored as longs and converted by ToTimeSpanNumber before
                    // formatting.
                    tempStr.Append(SpreadsheetHelper.ToTimeSpanNumber(ttHeap[blockIndex++]));
                    for (; blockIndex < blockIndex1; blockIndex++)
                    {
                        tempStr.Append(SpreadsheetHelper.ToTimeSpanNumber(ttHeap[blockIndex]));
                    }
                    break;
                case ColumnData.DataType.Object:
                    var objectHeap = jumper.GetObjectArray();
                    for (; blockIndex < blockIndex1; blockIndex++)
                    {
                        var objValue = objectHeap[blockIndex];
                        // Objects implementing IReadonlyPrimitiveValue supply their own text; any
                        // other object falls back to ToString.
                        if (objValue is IReadonlyPrimitiveValue valueItem)
                        {
                            tempStr.Append(valueItem.GetText(context, true));
                        }
                        else
                        {
                            tempStr.Append(objValue.ToString());
                        }
                    }
                    break;
            }
            return tempStr.ToString();
        }
    }
}

/*
 * Implements matrix multiplication of two operands. EvaluateCoreInternal evaluates both arguments
 * and sizes each one: arrays and single references use their own dimensions, and anything else
 * counts as 1x1. It requires the first operand's column count to equal the second's row count,
 * turns both into double[,] grids through InitializeArrays, multiplies them, and writes the
 * product back into result as a values array. InitializeArrays handles errors, scalars, values
 * arrays and several reference kinds, and hands stored cell data to AddElementtoList.
 * AddElementtoList walks that data block by block, calculating formula cells when needed and
 * rejecting gaps, blanks, booleans and errors. Failures are reported through context.Error, with
 * the helpers returning null or true.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions;

sealed class MmultFunctionExpression : TwoArgumentsFunctionExpression
{
    public MmultFunctionExpression(Function function, Expression[] args)
        : base(function, args)
    {
    }

    /// <summary>
    /// Returns false for every argument index whatever the context, so this function opts both
    /// operands out of the base class's single-cell handling.
    /// </summary>
    internal override bool IsSingleCellAllowable(
        EvaluationContext context, int expressionIndex, int firstArgResultIndex)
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
    /// The allowSpilling flag is not used here. Each argument is instead evaluated with spilling
    /// allowed inside EvaluateCoreInternal, so a range or array operand arrives whole.
    /// </summary>
    internal override void EvaluateCore(
        EvaluationContext context, Value result, bool allowSpilling)
    {
        this.EvaluateCoreInternal(context, result, false);
    }

    /// <summary>
    /// Rebuild evaluation takes the same path as EvaluateCore; only the way the two arguments are
    /// evaluated changes.
    /// </summary>
    internal override void EvaluateRebuild(EvaluationContext context, Value result)
    {
        this.EvaluateCoreInternal(context, result, true);
    }

    private void EvaluateCoreInternal(
        EvaluationContext context, Value result, bool rebuild)
    {
        // The single-cell flag returned here is restored on the last line. AllocValue is paired
        // with the DeallocValue call near the end. There is no early return between them, so both
        // restores run on the success path and on every error path.
        var isCalculatingSingleCellFormula = context.RequestSingleCellEvaluating();
        var resultArg2 = context.AllocValue();

        if (rebuild)
        {
            // The first argument is evaluated straight into result, so result holds the first
            // operand until the product replaces it at the end.
            this.FirstArgument.EvaluateRebuild(context, result);
            this.SecondArgument.EvaluateRebuild(context, resultArg2);
        }
        else
        {
            // Passing true for allowSpilling lets each operand come back as a full values array or
            // reference rather than one value.
            this.FirstArgument.EvaluateCore(context, result, true);
            this.SecondArgument.EvaluateCore(context, resultArg2, true);
        }

        // The dimensions of the first operand are read from result, and those of the second from
        // resultArg2.
        int resultRowCount, resultColumnCount, resultArg2RowCount, resultArg2ColumnCount;

        // Anything that is not array-shaped, such as a scalar, an error or a multi-area reference, is sized
        // as 1x1 here. Its real contents are checked later in InitializeArrays.
        if ((resultArg2._valueType == GrapeCity.CalcEngine.ValueType.ValuesArray) ||
            (resultArg2._valueType == GrapeCity.CalcEngine.ValueType.Reference) ||
            (resultArg2._valueType == GrapeCity.CalcEngine.ValueType.AdjustableReference))
        {
            resultArg2RowCount = resultArg2.GetRowCount(context, false);
            resultArg2ColumnCount = resultArg2.GetColumnCount(context);
        }
        else
        {
            resultArg2RowCount = 1;
            resultArg2ColumnCount = 1;
        }

        if ((result._valueType == GrapeCity.CalcEngine.ValueType.ValuesArray) ||
            (result._valueType == GrapeCity.CalcEngine.ValueType.Reference) ||
            (result._valueType == GrapeCity.CalcEngine.ValueType.AdjustableReference))
        {
            resultRowCount = result.GetRowCount(context, false);
            resultColumnCount = result.GetColumnCount(context);
        }
        else
        {
            resultRowCount = 1;
            resultColumnCount = 1;
        }

        // Matrix rule: an m x n operand can only multiply an n x p operand. For example, 2x3 times
        // 3x4 is accepted and gives 2x4, while 2x3 times 2x3 gives #VALUE!.
        if (resultColumnCount != resultArg2RowCount)
        {
            context.Error = CalcError.Value;
        }
        else
        {
            // The second operand is only converted when the first converted without error, so the
            // first error found is the one reported.
            double[,] resultArray = InitializeArrays(
                resultRowCount, resultColumnCount, result,
                context, GettingNumberOptions.Default);

            if (context.Error == CalcError.None)
            {
                double[,] resultArrayArg2 = InitializeArrays(
                    resultArg2RowCount, resultArg2ColumnCount, resultArg2,
                    context, GettingNumberOptions.Default);

                if (context.Error == CalcError.None)
                {
                    // The AddElementtoList helpers return true on a cancel request without setting
                    // an error, so a null grid can reach this point with Error still None.
                    if (resultArray == null || resultArrayArg2 == null)
                    {
                        // Can be because of invalid operand or blank cell.
                        context.Error = CalcError.Value;
                    }
                    else if (resultColumnCount != resultArg2RowCount)
                    {
                        context.Error = CalcError.Value;
                    }
                    else
                    {
                        // Each product cell [i, j] is the dot product of row i of the first grid
                        // and column j of the second. For example, [[1,2],[3,4]] times [[5],[6]]
                        // gives 1*5+2*6 = 17 and 3*5+4*6 = 39, a 2x1 result.
                        double[,] mMultResultArray = new double[resultRowCount, resultArg2ColumnCount];

                        for (int i = 0; i < resultRowCount; i++)
                        {
                            for (int j = 0; j < resultArg2ColumnCount; j++)
                            {
                                double value = 0;

                                for (int k = 0; k < resultArg2RowCount; k++)
                                {
                                    double i11 = resultArray[i, k];
                                    double i12 = resultArrayArg2[k, j];
                                    value += i11*i12;
                                }

                                mMultResultArray[i, j] = value;
                            }
                        }

                        // The values array is filled in row-major order, so the cell (m, n) lands
                        // at index m * resultArg2ColumnCount + n. For a 2x2 product the order is
                        // [0,0], [0,1], [1,0], [1,1].
                        var valuesArray = result.CreateValuesArray(resultRowCount, resultArg2ColumnCount);
                        CellValue[] array = valuesArray.GetArrayItems();
                        int spillArrayIndex = 0;

                        for (int m = 0; m < resultRowCount; m++)
                        {
                            for (int n = 0; n < resultArg2ColumnCount; n++)
                            {
                                array[spillArrayIndex].SetValue(mMultResultArray[m, n]);
                                spillArrayIndex++;
                            }
                        }

                        // The first operand's value in result can be overwritten here because its
                        // numbers were already copied into resultArray.
                        result.SetValue(valuesArray);
                    }
                }
            }
        }

        // This releases resultArg2 from AllocValue and puts back the caller's single-cell state.
        context.DeallocValue();
        context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormula;
    }

    /// <summary>
    /// Builds a rowCount x columnCount grid of doubles from one evaluated operand. It returns null
    /// after recording an error in context, or when a reference walk stops early. References are
    /// loaded column by column through AddElementtoList, values arrays item by item, and scalars
    /// into [0,0]. For the ValuesArray case the returned grid can still carry an error in context,
    /// so callers must check context.Error before using the grid.
    /// </summary>
    internal static double[,] InitializeArrays(
        int rowCount, int columnCount, Value result, EvaluationContext context, GettingNumberOptions options)
    {
        double[,] returnArray = new double[rowCount, columnCount];

        switch (result._valueType)
        {
            // An error operand is passed through unchanged, so for example a #DIV/0! operand makes
            // the whole result #DIV/0!.
            case GrapeCity.CalcEngine.ValueType.Error:
                context.Error = result._error;
                return null;
            case GrapeCity.CalcEngine.ValueType.Reference:
            case GrapeCity.CalcEngine.ValueType.AdjustableReference:
            {
                // The cells are read from the worksheet the reference carries, or from the
                // context's sheet when it carries none.
                RangeReference reference = result.GetAccessibleReference(context);

                if (AddElementtoList(returnArray, context,
                        (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource),
                        reference.Row,
                        reference.Column,
                        reference.Row2,
                        reference.Column2,
                        options))
                {
                    return null;
                }
            }
            break;
            case GrapeCity.CalcEngine.ValueType.MultiReference:
            {
                // All areas are read from one reference source, and each area is loaded into the
                // same grid starting at its top-left corner.
                int end = result.ReferenceCount;
				WorksheetBase referenceSource = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);

                for (int i = 0, end2 = end; i < end2; i++)
                {
                    RangeReference reference = result.GetAccessibleMultiReference(context, i);

                    if (AddElementtoList(returnArray, context,
                            referenceSource,
                            reference.Row,
                            reference.Column,
                            reference.Row2,
                            reference.Column2,
                            options))
                    {
                        return null;
                    }
                }
            }
            break;
            case GrapeCity.CalcEngine.ValueType.Reference3D:
            {
                // The sheets from Start3DReferenceIndex to End3DReferenceIndex, both included, are
                // visited in order. Each sheet's range is loaded into the same grid from its
                // top-left corner.
                int start = result.Start3DReferenceIndex;
                int end = result.End3DReferenceIndex;

                for (int i = start; i <= end; i++)
                {
                    WorksheetBase referenceSource = (WorksheetBase)(context.GetReferenceSource(i));

                    RangeReference reference = result.GetAccessibleReference3D(context, referenceSource);

                    if (AddElementtoList(returnArray, context,
                            referenceSource,
                            reference.Row,
                            reference.Column,
                            reference.Row2,
                            reference.Column2,
                            options))
                    {
                        return null;
                    }
                }

                break;
            }
            case GrapeCity.CalcEngine.ValueType.ValuesArray:
            {
                // The date settings are read once here, before the loop, and then reused for every
                // Date item.
                bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
                bool isDate1904System = context._date1904;
                var arrayItems = result.GetValuesArray().GetArrayItems();
                int i = 0;
                int j = 0;

                // Items are placed in row-major order: j counts across a row and wraps to the next
                // row at columnCount. With columnCount 2, items 0 to 3 go to [0,0], [0,1], [1,0]
                // and [1,1].
                for (int m = 0, end = result.GetValuesArray().Length; m < end; m++)
                {
                    switch (arrayItems[m]._valueType)
                    {
                        case GrapeCity.CalcEngine.ValueType.Error:
                            context.Error = arrayItems[m]._error;
                            return null;
                        case GrapeCity.CalcEngine.ValueType.Number:
                            returnArray[i, j] = arrayItems[m]._number;
                            j++;
                            if (j == columnCount)
                            {
                                j = 0;
                                i++;
                            }

                            break;
                        case GrapeCity.CalcEngine.ValueType.TimeSpan:
                            returnArray[i, j] = (arrayItems[m]._timeSpan).ToNumber();
                            j++;
                            if (j == columnCount)
                            {
                                j = 0;
                                i++;
                            }

                            break;
                        case GrapeCity.CalcEngine.ValueType.Date:
                            returnArray[i, j] = (arrayItems[m]._date).ToNumber(isDate1904System, excelDateTimeCompatible);
                            j++;
                            if (j == columnCount)
                            {
                                j = 0;
                                i++;
                            }

                            break;
                        // A rejected item records #VALUE! but does not stop the loop or advance i
                        // and j. EvaluateCoreInternal then drops the grid because Error is set.
                        default:
                            context.Error = CalcError.Value;
                            break;
                    }
                }

                break;
            }
            case GrapeCity.CalcEngine.ValueType.Number:
            case GrapeCity.CalcEngine.ValueType.Date:
            case GrapeCity.CalcEngine.ValueType.TimeSpan:
                // A plain number, date or time span fills only [0,0], which matches the 1x1 size
                // EvaluateCoreInternal gives to scalars.
                returnArray[0, 0] = result.GetNumber(context, true);
                break;
            case GrapeCity.CalcEngine.ValueType.Empty:
            {
                // An empty operand fills the grid with 1, 2, 3 and so on in row-major order: a 2x2
                // grid becomes [[1,2],[3,4]], and a 1x1 grid becomes 1.
                double value = 1;

                for (int i = 0; i < rowCount; i++)
                {
                    for (int j = 0; j < columnCount; j++)
                    {
                        returnArray[i, j] = value;
                        value++;
                    }
                }

                break;
            }
            // Any other value type, such as a boolean or text, gives #VALUE!.
            default:
                context.Error = CalcError.Value;
                return null;
        }

        return returnArray;
    }

    /// <summary>
    /// Copies the cells of the range row..row2 by column..column2 from stored column data into
    /// array, starting at [0,0]. It returns false on success and true on failure, with the error,
    /// if any, recorded in context. The range must be fully populated: a missing column, a row gap,
    /// a blank, a boolean, an error cell or a rejected formula result fails the whole operand. Each
    /// failure return from this method first releases interned strings when data binding is in use,
    /// because the jumper was opened with an external string heap.
    /// </summary>
    private static bool AddElementtoList(
        double[,] array, EvaluationContext context, WorksheetBase worksheet, int row, int column, int row2, int column2,
        GettingNumberOptions options)
    {
        ColumnDataJumper columnDataJumper = default;
        int colRef = 0;
        // colNum starts one before the first column, so the first non-empty column found must be
        // exactly column.
        int colNum = column - 1;
        ColumnData columnData =
            columnDataJumper.Init(worksheet, column, column2, row, row2, false, useExternalStringHeap: true);

        // A null column means the range has no stored data, so it fails as #VALUE!.
        if (columnData == null)
        {
            context.Error = CalcError.Value;

            if (columnDataJumper._isUsedDataBinding)
            {
                columnDataJumper.ColumnData?.ReleaseInternedStrings();
            }

            return true;
        }

        do
        {
            // Columns must follow one another with no gap. With column = 3, the first column must
            // have index 3 and the next index 4; if the jumper skips to 5, column 4 was wholly
            // empty and the operand is rejected.
            if (colNum + 1 != columnData.ColumnIndex)
            {
                context.Error = CalcError.Value;

                if (columnDataJumper._isUsedDataBinding)
                {
                    columnData.ReleaseInternedStrings();
                }

                return true;
            }

            colNum = columnData.ColumnIndex;
            int rowRef = 0;
            // num3 is the next row expected in this column. It starts at the top of the range, and
            // rowRef restarts at 0 for each column.
            int num3 = row;

            while (columnDataJumper.MoveNextBlock())
            {
                // A block that starts below the expected row means the rows between them are
                // empty, which counts as a blank cell.
                if (columnDataJumper.RowIndex > num3)
                {
                    context.Error = CalcError.Value;

                    if (columnDataJumper._isUsedDataBinding)
                    {
                        columnDataJumper.ColumnData.ReleaseInternedStrings();
                    }

                    return true;
                }

                switch (columnDataJumper.DataType)
                {
                    case ColumnData.DataType.Error:
                        // For error cells the byte heap holds the error code at the block's array
                        // index, and it is reported as is.
                        context.Error = (CalcError)columnData._byteHeap.Values[columnDataJumper.ArrayIndex];

                        if (columnDataJumper._isUsedDataBinding)
                        {
                            columnDataJumper.ColumnData.ReleaseInternedStrings();
                        }

                        return true;
                    case ColumnData.DataType.Empty:
                    case ColumnData.DataType.Boolean:
                        context.Error = CalcError.Value;

                        if (columnDataJumper._isUsedDataBinding)
                        {
                            columnDataJumper.ColumnData.ReleaseInternedStrings();
                        }

                        return true;
                    case ColumnData.DataType.Object:
                    case ColumnData.DataType.String:
                    case ColumnData.DataType.InternedString:
                        // Text counts as 0 only when the options allow text. In that case a single
                        // grid row is advanced for the block.
                        if (!options.AllowText)
                        {
                            context.Error = CalcError.Value;

                            if (columnDataJumper._isUsedDataBinding)
                            {
                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                            }

                            return true;
                        }

                        array[rowRef, colRef] = 0;
                        rowRef++;
                        break;
                    case ColumnData.DataType.Formula:
                        // Each formula in the block is calculated if needed, using its own sheet
                        // row, and its cached result is then read.
                        SpreadEvaluationContext formulaContext = (SpreadEvaluationContext)context;
                        FormulaData[] datas = columnData._formulaDataHeap.Values;
                        int num4 = columnDataJumper.ArrayIndex + columnDataJumper.Length;
                        int num5 = columnDataJumper.ArrayIndex;
                        int num6 = columnDataJumper.RowIndex;

                        for (; num5 < num4; num5++, num6++)
                        {
                            // On a circular reference the stored value is still read, and the
                            // detection is only flagged in context. On a cancel request the walk
                            // stops with no error set.
                            switch (datas[num5].EnsureCalculated(formulaContext, columnData, num6))
                            {
                                case FormulaData.CalculateResult.CircularReference:
                                    {
                                        if (context._detectingCircularReferences)
                                        {
                                            if ((context._calcError != 0) && columnDataJumper._isUsedDataBinding)
                                            {
                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                            }

                                            context._circularDetected = true;
                                        }

                                        break;
                                    }

                                case FormulaData.CalculateResult.CancelRequested:
                                    if (columnDataJumper._isUsedDataBinding)
                                    {
                                        columnDataJumper.ColumnData.ReleaseInternedStrings();
                                    }

                                    return true;
                                case FormulaData.CalculateResult.OK:
                                    // The heap array is read again after a calculation, so the
                                    // reads below use the heap's current values rather than the
                                    // array fetched before the calculation.
                                    datas = columnData._formulaDataHeap.Values;
                                    break;
                            }

                            bool isUnacceptableData = false;

                            switch (datas[num5]._valueType)
                            {
                                case FormulaData.ValueType.SpilledArray:
                                    // Only the first value of a spilled array is used for this
                                    // cell. An empty first value counts as 0.
                                    ref CellValue value = ref datas[num5].ArrayReference.FirstValue;

                                    switch (value._valueType)
                                    {
                                        case GrapeCity.CalcEngine.ValueType.Empty:
                                            array[rowRef, colRef] = 0.0;
                                            rowRef++;
                                            break;
                                        case GrapeCity.CalcEngine.ValueType.Error:
                                            context.Error = value._error;
                                            isUnacceptableData = true;
                                            break;
                                        case GrapeCity.CalcEngine.ValueType.ReferenceSourceArray:
                                            context.Error = CalcError.Value;
                                            isUnacceptableData = true;
                                            break;
                                        case GrapeCity.CalcEngine.ValueType.Number:
                                            array[rowRef, colRef] = value._number;
                                            rowRef++;
                                            break;
                                        case GrapeCity.CalcEngine.ValueType.Date:
                                            array[rowRef, colRef] =
                                                (value._date).ToNumber(
                                                    context._date1904, context.ExcelDateTimeCompatible);
                                            rowRef++;
                                            break;
                                        case GrapeCity.CalcEngine.ValueType.TimeSpan:
                                            array[rowRef, colRef] = (value._timeSpan).ToNumber();
                                            rowRef++;
                                            break;
                                        default:
                                            context.Error = CalcError.Value;
                                            isUnacceptableData = true;
                                            break;
                                    }

                                    break;

                                // A formula whose spill failed is reported as a data-fetch error
                                // rather than #VALUE!.
                                case FormulaData.ValueType.SpilledArrayError:
                                    context.Error = CalcError.GettingData;
                                    isUnacceptableData = true;
                                    break;
                                case FormulaData.ValueType.Zero:
                                    array[rowRef, colRef] = 0.0;
                                    rowRef++;
                                    break;
                                case FormulaData.ValueType.Number:
                                    array[rowRef, colRef] = datas[num5].Value;
                                    rowRef++;
                                    break;
                                case FormulaData.ValueType.Error:
                                    context.Error = datas[num5].Error;
                                    isUnacceptableData = true;
                                    break;
                                case FormulaData.ValueType.Date:
                                    array[rowRef, colRef] = datas[num5].Date.ToNumber(
                                        context._date1904, context.ExcelDateTimeCompatible);
                                    rowRef++;
                                    break;
                                case FormulaData.ValueType.TimeSpan:
                                    array[rowRef, colRef] = datas[num5].TimeSpan.ToNumber();
                                    rowRef++;
                                    break;
                                default:
                                    context.Error = CalcError.Value;
                                    isUnacceptableData = true;
                                    break;
                            }

                            if (isUnacceptableData)
                            {
                                if (columnDataJumper._isUsedDataBinding)
                                {
                                    columnDataJumper.ColumnData.ReleaseInternedStrings();
                                }

                                return true;
                            }
                        }

                        break;
                    default:
                        // Plain numeric, date and time-span blocks are copied by the overload
                        // below.
                        AddElementtoList(context, ref columnDataJumper, array, ref rowRef, colRef);
                        break;
                }

                // The next expected row is the row just past this block. For example, a block at
                // row 5 with length 3 moves it to 8.
                num3 = (columnDataJumper.RowIndex + columnDataJumper.Length);
            }

            // Rows missing at the bottom of the column fail as well. With row = 5 and row2 = 7,
            // blocks ending at row 6 leave num3 at 7, which is not past 7, so the operand is
            // rejected.
            if (num3 <= row2)
            {
                context.Error = CalcError.Value;

                if (columnDataJumper._isUsedDataBinding)
                {
                    columnDataJumper.ColumnData.ReleaseInternedStrings();
                }

                return true;
            }

            // The walk moves to the next column that holds data, and the contiguity check at the
            // top of the loop catches any skipped column.
            columnData = columnDataJumper.MoveNextNonEmptyColumn();
            colRef++;
        } while (columnData != null);

        // Each column of the range was contiguous, so the grid is fully populated.
        return false;
    }

    /// <summary>
    /// Copies one stored block of jumper.Length values, starting at jumper.ArrayIndex, down column
    /// colRef, and advances rowRef by one per value. The storage type comes from the block's data
    /// entry. Formula error or unsupported results record an error and return true, and a cancel
    /// request returns true with no error. Block types that are not listed leave array and rowRef
    /// unchanged.
    /// </summary>
    private static bool AddElementtoList(EvaluationContext context, ref ColumnDataJumper jumper, double[,] array, ref int rowRef, int colRef)
    {
        ColumnData columnData = jumper.ColumnData;
        ColumnData.DataEntry[] blockHeapArray = columnData._dataBlock.Values;
        int arrayIndex = jumper.ArrayIndex;
        int num = (arrayIndex + jumper.Length);

        switch (blockHeapArray[jumper.EntryIndex].DataType)
        {
            // Signed bytes are kept in the byte heap and are reinterpreted by the cast, so a
            // stored 255 becomes -1.
            case ColumnData.DataType.SByte:
                byte[] byteHeapArray = columnData._byteHeap.Values;
                array[rowRef, colRef] = (sbyte)byteHeapArray[arrayIndex++];
                rowRef++;

                for (; arrayIndex < num; arrayIndex++)
                {
                    array[rowRef, colRef] = (sbyte)byteHeapArray[arrayIndex];
                    rowRef++;
                }

                break;
            case ColumnData.DataType.Byte:
                byte[] byteHeapArray2 = columnData._byteHeap.Values;
                array[rowRef, colRef] = byteHeapArray2[arrayIndex++];
                rowRef++;

                for (; arrayIndex < num; arrayIndex++)
                {
                    array[rowRef, colRef] = byteHeapArray2[arrayIndex];
                    rowRef++;
                }

                break;
            case ColumnData.DataType.Int16:
                short[] shortHeapArray = columnData._shortHeap.Values;
                array[rowRef, colRef] = shortHeapArray[arrayIndex++];
                rowRef++;

                for (; arrayIndex < num; arrayIndex++)
                {
                    array[rowRef, colRef] = shortHeapArray[arrayIndex];
                    rowRef++;
                }

                break;
            case ColumnData.DataType.UInt16:
                short[] shortHeapArray2 = columnData._shortHeap.Values;
                // Unsigned 16-bit values share the short heap, so the cast reinterprets them: a
                // stored -1 reads as 65535. UInt32 uses the int heap in the same way.
                array[rowRef, colRef] = (ushort)shortHeapArray2[arrayIndex++];
                rowRef++;

                for (; arrayIndex < num; arrayIndex++)
                {
                    array[rowRef, colRef] = (ushort)shortHeapArray2[arrayIndex];
                    rowRef++;
                }

                break;
            case ColumnData.DataType.Int32:
                int[] intHeapArray = columnData._intHeap.Values;
                array[rowRef, colRef] = intHeapArray[arrayIndex++];
                rowRef++;

                for (; arrayIndex < num; arrayIndex++)
                {
                    array[rowRef, colRef] = intHeapArray[arrayIndex];
                    rowRef++;
                }

                break;
            case ColumnData.DataType.UInt32:
                int[] intHeapArray2 = columnData._intHeap.Values;
                array[rowRef, colRef] = (uint)intHeapArray2[arrayIndex++];
                rowRef++;

                for (; arrayIndex < num; arrayIndex++)
                {
                    array[rowRef, colRef] = (uint)intHeapArray2[arrayIndex];
                    rowRef++;
                }

                break;
            case ColumnData.DataType.Int64:
                // 64-bit values come from the jumper rather than a column heap field. Large Int64
                // and UInt64 values lose precision when converted to double.
                long[] longHeapArray = jumper.GetInt64Array();
                array[rowRef, colRef] = longHeapArray[arrayIndex++];
                rowRef++;

                for (; arrayIndex < num; arrayIndex++)
                {
                    array[rowRef, colRef] = longHeapArray[arrayIndex];
                    rowRef++;
                }

                break;
            case ColumnData.DataType.UInt64:
                ulong[] ulongHeapArray = jumper.GetUInt64Array();
                array[rowRef, colRef] = ulongHeapArray[arrayIndex++];
                rowRef++;

                for (; arrayIndex < num; arrayIndex++)
                {
                    array[rowRef, colRef] = ulongHeapArray[arrayIndex];
                    rowRef++;
                }

                break;
            case ColumnData.DataType.Single:
                float[] floatHeapArray = jumper.GetFloatArray();
                array[rowRef, colRef] = floatHeapArray[arrayIndex++];
                rowRef++;

                for (; arrayIndex < num; arrayIndex++)
                {
                    array[rowRef, colRef] = floatHeapArray[arrayIndex];
                    rowRef++;
                }

                break;
            case ColumnData.DataType.Double:
                double[] doubleHeapArray = columnData._doubleHeap.Values;
                array[rowRef, colRef] = doubleHeapArray[arrayIndex++];
                rowRef++;

                for (; arrayIndex < num; arrayIndex++)
                {
                    array[rowRef, colRef] = doubleHeapArray[arrayIndex];
                    rowRef++;
                }

                break;
            case ColumnData.DataType.Decimal:
                decimal[] decimalHeapArray = columnData._decimalHeap.Values;
                // Converting decimal to double can round values that need more digits than a
                // double holds.
                array[rowRef, colRef] = (double)decimalHeapArray[arrayIndex++];
                rowRef++;

                for (; arrayIndex < num; arrayIndex++)
                {
                    array[rowRef, colRef] = (double)decimalHeapArray[arrayIndex];
                    rowRef++;
                }

                break;
            // Dates are stored in DateTime binary form and turned into serial numbers, using the
            // context's 1904-system and Excel-compatibility settings.
            case ColumnData.DataType.DateTime:
                bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
                bool isDate1904System = context._date1904;
                long[] int64Array = jumper.GetInt64Array();
                array[rowRef, colRef] = System.DateTime.FromBinary(int64Array[arrayIndex++]).ToNumber(isDate1904System, excelDateTimeCompatible);
                rowRef++;

                for (; arrayIndex < num; arrayIndex++)
                {
                    array[rowRef, colRef] = System.DateTime.FromBinary(int64Array[arrayIndex]).ToNumber(isDate1904System, excelDateTimeCompatible);
                    rowRef++;
                }

                break;
            case ColumnData.DataType.Formula:
                // Each formula's sheet row comes from num2, which starts at the block's first row
                // and advances with every cell.
                SpreadEvaluationContext formulaContext = (SpreadEvaluationContext)context;
                FormulaData[] datas = columnData._formulaDataHeap.Values;
                int num2 = jumper.RowIndex;

                for (; arrayIndex < num; arrayIndex++)
                {
                    ref FormulaData fd = ref datas[arrayIndex];
                    switch (fd.EnsureCalculated(formulaContext, columnData, num2++))
                    {
                        case FormulaData.CalculateResult.CircularReference:
                            if (context._detectingCircularReferences)
                            {
                                context._circularDetected = true;
                            }

                            break;
                        case FormulaData.CalculateResult.CancelRequested:
                            return true;
                        case FormulaData.CalculateResult.OK:
                            datas = columnData._formulaDataHeap.Values;
                            break;
                    }

                    // Only numbers, zero, dates and time spans are accepted. Errors pass through,
                    // and other results, such as text, fail as #VALUE!.
                    switch (datas[arrayIndex]._valueType)
                    {
                        case FormulaData.ValueType.Number:
                            array[rowRef, colRef] = datas[arrayIndex].Value;
                            rowRef++;
                            break;
                        case FormulaData.ValueType.Error:
                            context.Error = datas[arrayIndex].Error;
                            return true;
                        case FormulaData.ValueType.Zero:
                            array[rowRef, colRef] = 0.0;
                            rowRef++;
                            break;
                        case FormulaData.ValueType.Date:
                            array[rowRef, colRef] = datas[arrayIndex].Date.ToNumber(
                                context._date1904, context.ExcelDateTimeCompatible);
                            rowRef++;
                            break;
                        case FormulaData.ValueType.TimeSpan:
                            array[rowRef, colRef] = datas[arrayIndex].TimeSpan.ToNumber();
                            rowRef++;
                            break;
                        default:
                            context.Error = CalcError.Value;
                            return true;
                    }
                }

                break;
            // Time spans are stored as 64-bit values and turned into numbers with
            // ToTimeSpanNumber.
            case ColumnData.DataType.TimeSpan:
                long[] timeSpanHeapArray = jumper.GetInt64Array();
                array[rowRef, colRef] = timeSpanHeapArray[arrayIndex++].ToTimeSpanNumber();
                rowRef++;

                for (; arrayIndex < num; arrayIndex++)
                {
                    array[rowRef, colRef] = timeSpanHeapArray[arrayIndex].ToTimeSpanNumber();
                    rowRef++;
                }

                break;
        }

        return false;
    }
}

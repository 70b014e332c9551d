/*
 * Flattens an array, range, multi-area reference or 3-D reference into one row for TOROW or one
 * column for TOCOL, chosen by the function id at the end. EvaluateAsMultiCells reads the ignore
 * mode and the scan-by-column flag, then collects cells either by copying whole blocks (keep all)
 * or through Filter, which appends the kept cells to one shared DynamicArray. Scanning by column
 * is done either by transposing a block before reading it row by row or by Filter's column-outer
 * loops. The collected items keep their order, and only the row and column counts are rewritten to
 * give the final shape.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class ToRow_ColFunctionExpression : MultiArgumentsFunctionExpression2
    {
        /// <summary>
        /// Allowed values of the ignore argument; any other integer is rejected with #VALUE!.
        /// </summary>
        private const int KEEP_ALL = 0;
        private const int IGNORE_BLANKS = 1;
        private const int IGNORE_ERRORS = 2;
        private const int IGNORE_BLANKS_ERRORS = 3;

        public ToRow_ColFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
        {
            // The source argument is always evaluated as an array so a whole range or array
            // reaches this code.
            return expressionIndex == 0;
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            // Every argument except the source is reduced to a single value.
            return expressionIndex != 0;
        }

        /// <summary>
        /// Appends the kept cells of srcArray to array in scan order. It is called only with ignore
        /// 1 to 3, so each default branch handles mode 3, which drops both blanks and errors.
        /// </summary>
        private void Filter(ArrayConstants srcArray, bool scan_by_column, int ignore, ref DynamicArray<CellValue> array)
        {
            var row_count = srcArray._rowCount;
            var column_count = srcArray._columnCount;
            if (scan_by_column)
            {
                switch (ignore)
                {
                    // Drops blanks but keeps error cells.
                    case IGNORE_BLANKS:
                        for (int column = 0; column < column_count; ++column)
                        {
                            for (int row = 0; row < row_count; ++row)
                            {
                                var cell = srcArray.GetArrayItemRef(row, column);
                                if (cell._valueType != ValueType.Empty)
                                    array.Add(cell);
                            }
                        }
                        return;
                    // Drops errors, and blanks are appended as 0 instead of staying empty.
                    case IGNORE_ERRORS:
                        for (int column = 0; column < column_count; ++column)
                        {
                            for (int row = 0; row < row_count; ++row)
                            {
                                var cell = srcArray.GetArrayItemRef(row, column);
                                switch(cell._valueType)
                                {
                                    case ValueType.Error:
                                        break;
                                    case ValueType.Empty:
                                        array.Add(CellValue.Zero);
                                        break;
                                    default:
                                        array.Add(cell);
                                        break;
                                }
                            }
                        }
                        return;
                    default:
                        for (int column = 0; column < column_count; ++column)
                        {
                            for (int row = 0; row < row_count; ++row)
                            {
                                var cell = srcArray.GetArrayItemRef(row, column);
                                var valueType = cell._valueType;
                                if (valueType != ValueType.Empty && valueType != ValueType.Error)
                                    array.Add(cell);
                            }
                        }
                        return;
                }
            }
            else
            {
                // The same three modes with row-outer loops, giving row-major order.
                switch (ignore)
                {
                    case IGNORE_BLANKS:
                        for (int row = 0; row < row_count; ++row)
                        {
                            for (int column = 0; column < column_count; ++column)
                            {
                                var cell = srcArray.GetArrayItemRef(row, column);
                                if (cell._valueType != ValueType.Empty)
                                    array.Add(cell);
                            }
                        }
                        return;
                    case IGNORE_ERRORS:
                        for (int row = 0; row < row_count; ++row)
                        {
                            for (int column = 0; column < column_count; ++column)
                            {
                                var cell = srcArray.GetArrayItemRef(row, column);
                                switch (cell._valueType)
                                {
                                    case ValueType.Error:
                                        break;
                                    case ValueType.Empty:
                                        array.Add(CellValue.Zero);
                                        break;
                                    default:
                                        array.Add(cell);
                                        break;
                                }
                            }
                        }
                        return;
                    default:
                        for (int row = 0; row < row_count; ++row)
                        {
                            for (int column = 0; column < column_count; ++column)
                            {
                                var cell = srcArray.GetArrayItemRef(row, column);
                                var valueType = cell._valueType;
                                if (valueType != ValueType.Empty && valueType != ValueType.Error)
                                    array.Add(cell);
                            }
                        }
                        return;
                }
            }
        }

        /// <summary>
        /// Reads the whole range into a temporary array and filters that; the temporary array is
        /// not kept.
        /// </summary>
        private void Filter(EvaluationContext context, IReferenceSource source, ref RangeReference range, bool scan_by_column, int ignore, ref DynamicArray<CellValue> array)
        {
            ArrayConstants srcArray = new ArrayConstants(range.RowCount, range.ColumnCount);

            source.GetValue(context, range.Row, range.Column, range.Row2, range.Column2, srcArray, true);

            Filter(srcArray, scan_by_column, ignore, ref array);
        }

        protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild)
        {
            int expressionsCount = ExpressionCount;
            int ignore = KEEP_ALL;
            bool scan_by_column = false;
            // The ignore argument must be numeric; arrays and references are reduced with
            // GetNumber, an empty argument keeps KEEP_ALL, and any other type, such as text, gives
            // #VALUE!.
            if(expressionsCount > 1)
            {
                var ignore_value = context.GetValue(startIndex + 1);
                switch(ignore_value._valueType)
                {
                    case ValueType.Number:
                    case ValueType.ValuesArray:
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        ignore = context.CastToInt(ignore_value.GetNumber(context, true));
                        if (ignore >= KEEP_ALL && ignore <= IGNORE_BLANKS_ERRORS)
                            break;
                        context.Error = CalcError.Value;
                        return;
                    case ValueType.Empty:
                        break;
                    default:
                        context.Error = CalcError.Value;
                        return;
                }

                if (expressionsCount > 2)
                {
                    var scan_by_column_value = context.GetValue(startIndex + 2);
                    // Scan-by-column is read only when a third argument exists; otherwise it stays
                    // false.
                    scan_by_column = scan_by_column_value.GetLogical(context, true);
                }
            }

            var operand = context.GetValue(startIndex);
            ArrayConstants resultArray;
            DynamicArray<CellValue> array = new DynamicArray<CellValue>(0); 
            switch (operand._valueType)
            {
                // A single value is returned unchanged as the result.
                default:
                    operand.AssignValue(context, result, true);
                    return;

                case ValueType.Empty:
                    context.Error = CalcError.Value;
                    return;

                case ValueType.ValuesArray:
                    {
                        var values = operand.GetValuesArray();
                        if (ignore == KEEP_ALL)
                        {
                            // Transposing makes row-major order follow the columns, e.g. {1,2;3,4}
                            // becomes {1,3;2,4}, read as 1,3,2,4.
                            resultArray = scan_by_column ? values.Transpose(result) : values.Clone(result);
                        }
                        else
                        {
                            Filter(values, scan_by_column, ignore, ref array);
                            // Uses the first _size items of the DynamicArray's buffer as a one-row
                            // array; the final reshape fixes its orientation.
                            resultArray = new ArrayConstants(1, array._size, array._innerArray, 0);
                        }
                    }
                    break;

                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    {
                        var range = operand.GetAccessibleReference(context);
                        var source = operand.GetReferenceSource(context, 0);
                        if (ignore == KEEP_ALL)
                        {
                            // With KEEP_ALL the range is read directly into the result array,
                            // which is transposed in place when scanning by column.
                            resultArray = result.CreateValuesArray(range.RowCount, range.ColumnCount);
                            source.GetValue(context, range.Row, range.Column, range.Row2, range.Column2, resultArray._items, 0);
                            if (scan_by_column)
                                resultArray.Transpose();
                        }
                        else
                        {
                            Filter(context, source, ref range, scan_by_column, ignore, ref array);
                            resultArray = new ArrayConstants(1, array._size, array._innerArray, 0);
                        }
                    }
                    break;

                case ValueType.MultiReference:
                    {
                        // Areas are appended one after another in reference order into the same
                        // DynamicArray.
                        var source = operand.GetReferenceSource(context, 0);
                        var count = operand.ReferenceCount;
                        for (int index = 0; index < count; index++)
                        {
                            var range = operand.GetAccessibleMultiReference(context, index);
                            if (ignore == KEEP_ALL)
                            {
                                if (scan_by_column)
                                {
                                    ArrayConstants values = new ArrayConstants(range.RowCount, range.ColumnCount);
                                    source.GetValue(context, range.Row, range.Column, range.Row2, range.Column2, values._items, 0);
                                    values.Transpose();

                                    array.Add(values._items, 0, values.Length);
                                }
                                else
                                {
                                    var count2 = range.RowCount * range.ColumnCount;
                                    // Capacity is ensured before GetValue writes at offset _size,
                                    // and _size is advanced afterwards, so each area lands right
                                    // after the previous one.
                                    array.EnsureMoreCapacity(count2);
                                    source.GetValue(context, range.Row, range.Column, range.Row2, range.Column2, array._innerArray, array._size);
                                    array._size += count2;
                                }
                            }
                            else
                            {
                                Filter(context, source, ref range, scan_by_column, ignore, ref array);
                            }
                        }
                        resultArray = new ArrayConstants(1, array._size, array._innerArray, 0);
                    }
                    break;

                case ValueType.Reference3D:
                    {
                        // Each sheet from Start3DReferenceIndex to End3DReferenceIndex inclusive
                        // is read, with the range resolved against that sheet's source.
                        for (int index = operand.Start3DReferenceIndex, indexEnd = operand.End3DReferenceIndex; index <= indexEnd; index++)
                        {
                            var source = operand.GetReferenceSource(context, index);
                            var range = operand.GetAccessibleReference3D(context, source);
                            if (ignore == KEEP_ALL)
                            {
                                if (scan_by_column)
                                {
                                    ArrayConstants values = new ArrayConstants(range.RowCount, range.ColumnCount);
                                    source.GetValue(context, range.Row, range.Column, range.Row2, range.Column2, values._items, 0);
                                    values.Transpose();

                                    array.Add(values._items, 0, values.Length);
                                }
                                else
                                {
                                    var count2 = range.RowCount * range.ColumnCount;
                                    array.EnsureMoreCapacity(count2);
                                    source.GetValue(context, range.Row, range.Column, range.Row2, range.Column2, array._innerArray, array._size);
                                    array._size += count2;
                                }
                            }
                            else
                            {
                                Filter(context, source, ref range, scan_by_column, ignore, ref array);
                            }
                        }
                        resultArray = new ArrayConstants(1, array._size, array._innerArray, 0);
                    }
                    break;
            }

            var length = resultArray.Length;
            // Nothing was kept, e.g. all cells blank with ignore 1, which gives #CALC!.
            if (length == 0)
            {
                context.Error = CalcError.Calc;
                return;
            }

            // Only the counts change; the items are already in scan order, so a 1×n or n×1 view
            // holds the same sequence.
            if (_function._functionId == BuiltinFunction.TOROW)
            {
                resultArray._columnCount = length;
                resultArray._rowCount = 1;
            }
            else
            {
                resultArray._rowCount = length;
                resultArray._columnCount = 1;
            }

            result.SetValue(resultArray);
        }
    }
}

/*
 * Implements HSTACK and VSTACK in one expression, choosing the direction by whether the function
 * id is HSTACK. Evaluation makes two passes over the arguments. The first pass sizes the result:
 * HSTACK sums widths and takes the tallest height, and VSTACK sums heights and takes the widest
 * width. The second pass copies each argument into the new array at a moving row/column cursor.
 * Cells an argument does not cover are padded with NotAvailable, and empty source cells become
 * zero.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class V_HStackFunctionExpression : MultiArgumentsFunctionExpression2
    {
        public V_HStackFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return false;
        }

        /// <summary>
        /// Measures one argument's size and raises rowCount and columnCount to it. The counts are
        /// only ever increased, so callers seed them with the smallest size they accept. Scalars
        /// and ArrayReference values return early and leave the seeds untouched.
        /// </summary>
        internal override void UpdateArrayDimensions(EvaluationContext context, ref int rowCount, ref int columnCount, Value result)
        {
            int rows, columns;
            bool horizontal = _function._functionId == BuiltinFunction.HSTACK;
            switch (result._valueType)
            {
                default:
                    return;
                case ValueType.ValuesArray:
                    var array = result.GetValuesArray();
                    rows = array._rowCount;
                    columns = array._columnCount;
                    break;
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    rows = result.GetRowCount(context, false);
                    columns = result.GetColumnCount(context);
                    break;
                case ValueType.MultiReference:
                    // The areas are laid along the stacking direction. For example, in HSTACK,
                    // areas of 3x2 and 5x1 give rows max(3,5)=5 and columns 2+1=3.
                    rows = columns = 0;
                    for (int i = 0, count = result._rangeRefCount; i < count; i++)
                    {
                        var range = result.GetAccessibleMultiReference(context, i);
                        if (horizontal)
                        {
                            if (rows < range.RowCount) rows = range.RowCount;
                            columns += range.ColumnCount;
                        }
                        else
                        {
                            rows += range.RowCount;
                            if (columns < range.ColumnCount) columns = range.ColumnCount;
                        }
                    }
                    break;
                case ValueType.Reference3D:
                    rows = columns = 0;
                    // Each sheet of the 3D reference counts as one more block along the stacking
                    // direction, sized by that sheet's accessible range.
                    for (int sheet = result.Start3DReferenceIndex, end = result.End3DReferenceIndex; sheet <= end; sheet++)
                    {
                        var range = result.GetAccessibleReference3D(context, context.GetReferenceSource(sheet));
                        if (horizontal)
                        {
                            if (rows < range.RowCount) rows = range.RowCount;
                            columns += range.ColumnCount;
                        }
                        else
                        {
                            rows += range.RowCount;
                            if (columns < range.ColumnCount) columns = range.ColumnCount;
                        }
                    }
                    break;
                case ValueType.ArrayReference:
                    return;
            }
            if (rows > rowCount) rowCount = rows;
            if (columns > columnCount) columnCount = columns;
        }

        protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild)
        {
            int arrayRows, arrayColumns;
            bool horizontal = _function._functionId == BuiltinFunction.HSTACK;
            // The cross dimension starts at 1, so even all-scalar input yields one row (HSTACK) or
            // one column (VSTACK). The stacking dimension starts at 0 so that it becomes a plain
            // sum.
            if (horizontal)
            {
                arrayRows = 1;
                arrayColumns = 0;
            }
            else
            {
                arrayRows = 0;
                arrayColumns = 1;
            }
            int endIndex = startIndex + ExpressionCount;
            for (int i = startIndex; i < endIndex; i++)
            {
                var operand = context.GetValue(i);
                switch (operand._valueType)
                {
                    // An empty argument fails the whole call with Value, and an error argument
                    // propagates its own error; both stop before any array is built.
                    case ValueType.Empty:
                        context.Error = CalcError.Value;
                        return;
                    case ValueType.Error:
                        context.Error = operand._error;
                        return;
                }
                // Seeding with 1x1 makes a scalar, which UpdateArrayDimensions leaves alone, count
                // as one cell. For example, HSTACK of a 2x3 array and 5 gives rows max(1,2,1)=2
                // and columns 0+3+1=4.
                int rows = 1, columns = 1;
                UpdateArrayDimensions(context, ref rows, ref columns, operand);
                if (horizontal)
                {
                    arrayRows = System.Math.Max(arrayRows, rows);
                    arrayColumns += columns;
                }
                else
                {
                    arrayRows += rows;
                    arrayColumns = System.Math.Max(arrayColumns, columns);
                }
            }
            // The array is created at its final size here, and Fill then writes into it by index.
            var array = result.CreateValuesArray(arrayRows, arrayColumns);
            // The cursor starts at the top-left cell. Each Fill moves the column for HSTACK, or
            // the row for VSTACK, past what it wrote.
            int row = 0, column = 0;
            for (int i = startIndex; i < endIndex; i++)
            {
                var operand = context.GetValue(i);
                Fill(context, array, ref row, ref column, horizontal, operand);
            }
            result.SetValue(array);
        }

        /// <summary>
        /// Writes one argument at the cursor and advances it. A scalar fills one cell, and the rest
        /// of its column (HSTACK) or row (VSTACK) is padded with NotAvailable. Integer values are
        /// stored as double, and types not listed become a NotAvailable error cell.
        /// </summary>
        private void Fill(EvaluationContext context, ArrayConstants array, ref int row, ref int column, bool isHorizontal, Value operand)
        {
            RangeReference range;
            IReferenceSource source;
            switch (operand._valueType)
            {
                case ValueType.Error:
                    array.GetArrayItemRef(row, column).SetValue(operand._error);
                    break;
                case ValueType.Logical:
                    array.GetArrayItemRef(row, column).SetValue(operand._boolean);
                    break;
                case ValueType.Text:
                    array.GetArrayItemRef(row, column).SetValue(operand._text);
                    break;
                case ValueType.Number:
                    array.GetArrayItemRef(row, column).SetValue(operand._number);
                    break;
                case ValueType.DateTime:
                    array.GetArrayItemRef(row, column).SetValue(operand._date);
                    break;
                case ValueType.TimeSpan:
                    array.GetArrayItemRef(row, column).SetValue(operand._timeSpan);
                    break;
                case ValueType.Integer:
                    array.GetArrayItemRef(row, column).SetValue((double)operand._integer);
                    break;
                case ValueType.Delegate:
                    array.GetArrayItemRef(row, column).Delegate = operand._delegate;
                    break;
                case ValueType.Image:
                case ValueType.Object:
                    array.GetArrayItemRef(row, column).Object = operand._obj;
                    break;
                case ValueType.ValuesArray:
                    // The array overload receives the cursor by reference and NotAvailable as
                    // padding; this method then returns, so the advance at the end is skipped for
                    // arrays.
                    array.Fill(ref row, ref column, operand.GetValuesArray(), ref CellValue.NotAvailable, isHorizontal);
                    return;
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    range = operand.GetAccessibleReference(context);
                    source = operand.GetReferenceSource(context, 0);
                    Fill(context, isHorizontal, array, ref row, ref column, source, ref range);
                    return;
                case ValueType.MultiReference:
                    // Every area of a multi-area reference is read through the source at index 0,
                    // and the areas are copied one after another along the stacking direction.
                    source = operand.GetReferenceSource(context, 0);
                    for (int i = 0, count = operand.ReferenceCount; i < count; i++)
                    {
                        range = operand.GetAccessibleMultiReference(context, i);
                        Fill(context, isHorizontal, array, ref row, ref column, source, ref range);
                    }
                    return;
                case ValueType.Reference3D:
                    for (int sheet = operand.Start3DReferenceIndex, end = operand.End3DReferenceIndex; sheet <= end; sheet++)
                    {
                        source = operand.GetReferenceSource(context, sheet);
                        range = operand.GetAccessibleReference3D(context, source);
                        Fill(context, isHorizontal, array, ref row, ref column, source, ref range);
                    }
                    return;
                default:
                    array.GetArrayItemRef(row, column).SetValue(CalcError.NotAvailable);
                    break;
            }
            if (isHorizontal)
            {
                // Padding begins at row 1 because HSTACK writes scalars in row 0; the cursor row
                // starts at 0 and these paths only move the column. The VSTACK branch does the
                // same with column 0.
                if (array._rowCount > 1)
                {
                    array.Fill(1, column, array._rowCount - 1, column, CellValue.NotAvailable);
                }
                column++;
            }
            else
            {
                if (array._columnCount > 1)
                {
                    array.Fill(row, 1, row, array._columnCount - 1, CellValue.NotAvailable);
                }
                row++;
            }
        }

        /// <summary>
        /// Copies one rectangular range from its reference source into the array at the cursor,
        /// column by column. It then pads the uncovered cells and advances the cursor, as the
        /// scalar path does.
        /// </summary>
        private void Fill(EvaluationContext context, bool isHorizontal, ArrayConstants array, ref int row, ref int column, IReferenceSource source, ref RangeReference range)
        {
            int fromRow = range.Row, toRow = range.Row2, rows = range.RowCount;
            // offset maps source columns to target columns. For example, a range starting at
            // source column 4 with the cursor at column 2 has offset -2, so source column 4 lands
            // in array column 2.
            int baseColumn = range.Column, offset = column - baseColumn;
            // One buffer of RowCount cells is reused for every source column; GetValue fills it
            // with that column's cells from fromRow to toRow.
            var values = new CellValue[range.RowCount];
            for (int fromColumn = baseColumn, endColumn = range.Column2; fromColumn <= endColumn; fromColumn++)
            {
                source.GetValue(context, fromRow, fromColumn, toRow, fromColumn, values);
                for (int i = 0; i < rows; i++)
                {
                    if (values[i]._valueType == ValueType.Empty)
                    {
                        array.GetArrayItemRef(row + i, fromColumn + offset).SetZero();
                    }
                    else
                    {
                        array.GetArrayItemRef(row + i, fromColumn + offset) = values[i];
                    }
                }
            }
            if (isHorizontal)
            {
                int columns = range.ColumnCount;
                // When the range is shorter than the result, the rows below it down to the array
                // bottom get NotAvailable across the range's columns. For example, a 2-row range
                // in a 4-row result pads rows 2 and 3.
                if (rows < array._rowCount)
                {
                    array.Fill(rows, column, array._rowCount - 1, column + columns - 1, CellValue.NotAvailable);
                }
                column += columns;
            }
            else
            {
                // When the range is narrower than the result, the columns to its right up to the
                // last array column get NotAvailable for each copied row.
                if (range.ColumnCount < array._columnCount)
                {
                    array.Fill(row, range.ColumnCount, row + rows - 1, array._columnCount - 1, CellValue.NotAvailable);
                }
                row += rows;
            }
        }
    }
}

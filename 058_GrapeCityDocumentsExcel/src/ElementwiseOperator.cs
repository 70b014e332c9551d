/*
 * Applies a two-argument cell operation to formula operands with spreadsheet-style broadcasting
 * and returns the result as a new range. ApplyBroadcast turns each argument into a CellMatrix,
 * wrapping a non-array value in a 1×1 matrix, and works out the result shape and the overlap both
 * operands cover. It then picks one of three loops by workload: ApplyDirect for small areas,
 * ApplyWithCursors for large full-width areas when all three matrices hand out cursors, and
 * ApplyIndexed otherwise. Cells outside the overlap are filled with NA errors or, on request, by
 * FillUnmatchedCell, and the operand matrices are released before the result is wrapped.
 */
using System;


namespace GrapeCity.Documents.Excel
{
    internal static class ElementwiseOperator
    {
        /// <summary>
        /// useReaderFlags chooses whether an argument counts as an array from reader.IsVolatile or
        /// from the reference's HasSingleArea, and fillMismatches switches the policy for cells
        /// outside the overlap. The operation runs once for the default value and then for the
        /// computed cells, and the cursor path may reuse one result across a whole row.
        /// </summary>
        public static CalcReferenceBase ApplyBroadcast(EvalContext context, ArgumentReader reader, bool useReaderFlags, Func<CalcValue, CalcValue, CalcValue> operation, bool fillMismatches = false)
        {
            CalcValue defaultValue;
            CalcReferenceBase leftRef = reader.EvaluateAt(context, 0);
            bool leftIsArray = useReaderFlags ? reader.IsVolatile(0) : leftRef.HasSingleArea;
            // A lambda reference is always treated as a scalar, whatever either flag says, and is
            // evaluated to a single value.
            if (leftRef.RefKind == ReferenceKind2.Lambda)
            {
                leftIsArray = false;
            }
            CellMatrix left;
            if (leftIsArray)
            {
                // An array operand reads area 0 of its reference. A scalar operand is evaluated
                // once and stored in a 1×1 matrix, so every later step can index both sides the
                // same way.
                left = leftRef.GetRange(0, AllocationKind.PoolAllocatedItems);
            }
            else
            {
                left = new CellMatrix(1, 1, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                left[0, 0] = leftRef.Evaluate(context);
            }

            CalcReferenceBase rightRef = reader.EvaluateAt(context, 1);
            bool rightIsArray = useReaderFlags ? reader.IsVolatile(1) : rightRef.HasSingleArea;
            if (rightRef.RefKind == ReferenceKind2.Lambda)
            {
                rightIsArray = false;
            }
            CellMatrix right;
            if (rightIsArray)
            {
                right = rightRef.GetRange(0, AllocationKind.PoolAllocatedItems);
                // defaultValue is the operation applied to the operands' default values, or to the
                // scalar itself, and becomes the result matrix's default. Cells the loops never
                // write carry this value; for example, an array compared with the scalar 5 uses
                // operation(left.DefaultValue, 5).
                if (leftIsArray)
                    defaultValue = operation(left.DefaultValue, right.DefaultValue);
                else
                    defaultValue = operation(left[0, 0], right.DefaultValue);
            }
            else
            {
                right = new CellMatrix(1, 1, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                right[0, 0] = rightRef.Evaluate(context);
                if (leftIsArray)
                    defaultValue = operation(left.DefaultValue, right[0, 0]);
                else
                    defaultValue = operation(left[0, 0], right[0, 0]);
            }
            // The result takes the larger size on each axis. The common size becomes the smaller
            // one only when both sides exceed 1, since a size of 1 stretches to any length. For
            // example, left 3×1 and right 5×4 give a 5×4 result with commonRows 3 and
            // commonColumns 4, which leaves rows 3 and 4 outside the overlap.
            int leftRows = left.GetDimension(0), leftColumns = left.GetDimension(1), rightRows = right.GetDimension(0), rightColumns = right.GetDimension(1);
            int rowCount = Math.Max(leftRows, rightRows), columnCount = Math.Max(leftColumns, rightColumns);
            int commonRows = rowCount;
            if (leftRows > 1 && rightRows > 1)
            {
                commonRows = Math.Min(leftRows, rightRows);
            }

            int commonColumns = columnCount;
            if (leftColumns > 1 && rightColumns > 1)
            {
                commonColumns = Math.Min(leftColumns, rightColumns);
            }

            CellMatrix result = new CellMatrix(rowCount, columnCount, defaultValue, ArrayOptions.Default, AllocationKind.PoolAllocatedItems);
            var leftView = left.CellView;
            var rightView = right.CellView;
            // The loops cover only the union of the two operands' cell views, clipped to the
            // common size, and cells inside the overlap but outside that span keep defaultValue.
            // For example, views spanning rows 2 to 6 and 0 to 4 give rowStart 0 and rowEnd 6, and
            // rowLimit is then min(6, commonRows).
            int rowStart = Math.Min(leftView.RowStart, rightView.RowStart), rowEnd = Math.Max(leftView.RowStart + leftView.RowExtent, rightView.RowStart + rightView.RowExtent);
            int columnStart = Math.Min(leftView.ColumnStart, rightView.ColumnStart), columnEnd = Math.Max(leftView.ColumnStart + leftView.ColumnExtent, rightView.ColumnStart + rightView.ColumnExtent);
            int rowLimit = Math.Min(rowEnd, commonRows), columnLimit = Math.Min(columnEnd, commonColumns), cellCount = (rowLimit - rowStart) * (columnLimit - columnStart);
            // Under 25 cells, the per-cell branching of ApplyDirect is used. From 100 cells with
            // no column mismatch the cursor path is tried, and anything in between, or a cursor
            // request that fails, goes to ApplyIndexed.
            if (cellCount < 25)
                ElementwiseOperator.ApplyDirect(operation, left, right, leftRows, leftColumns, rightRows, rightColumns, result, rowStart, columnStart, rowLimit, columnLimit);
            else
            {
                bool handled = false;
                // The cursor path needs commonColumns == columnCount, so every result column is
                // computed, and it slices rows rowStart to rowLimit from all three matrices.
                // TryGetCursor may return null, and any null leads back to the indexed loop.
                if (cellCount >= 100 && commonColumns == columnCount)
                {
                    var leftGrid = left.GetRows(rowStart, rowLimit);
                    var leftCursor = leftGrid.TryGetCursor();
                    if (leftCursor != null)
                    {
                        var rightGrid = right.GetRows(rowStart, rowLimit);
                        var rightCursor = rightGrid.TryGetCursor();
                        if (rightCursor != null)
                        {
                            var resultGrid = result.GetRows(rowStart, rowLimit);
                            var resultCursor = resultGrid.TryGetCursor();
                            if (resultCursor != null)
                            {
                                ElementwiseOperator.ApplyWithCursors(operation, left, right, leftRows, leftColumns, rightRows, rightColumns, rowStart, columnStart, rowLimit, columnLimit, leftCursor, rightCursor, resultCursor);
                                handled = true;
                            }
                        }
                    }
                }

                if (!handled)
                {
                    ElementwiseOperator.ApplyIndexed(operation, left, right, leftRows, leftColumns, rightRows, rightColumns, result, rowStart, columnStart, rowLimit, columnLimit);
                }
            }

            // Cells beyond the common rows, across every column, are handled first, then cells
            // beyond the common columns within the common rows. The two passes never meet, so each
            // outside cell is written exactly once.
            if (fillMismatches)
            {
                for (int row = commonRows; row < rowCount; row++)
                for (int column = 0; column < columnCount; column++)
                    ElementwiseOperator.FillUnmatchedCell(row, column, right, left, result);
                for (int column = commonColumns; column < columnCount; column++)
                for (int row = 0; row < commonRows; row++)
                    ElementwiseOperator.FillUnmatchedCell(row, column, right, left, result);
            }
            else
            {
                // Without fillMismatches every cell outside the overlap becomes an NA error,
                // overwriting defaultValue; for example, an equality test of a 3×1 and a 5×1 array
                // gives NA in rows 3 and 4.
                for (int row = commonRows; row < rowCount; row++)
                for (int column = 0; column < columnCount; column++)
                    result[row, column] = new CalcValue {ErrorValue = CalcError.NA};
                for (int column = commonColumns; column < columnCount; column++)
                for (int row = 0; row < commonRows; row++)
                    result[row, column] = new CalcValue {ErrorValue = CalcError.NA};
            }

            // Release runs only after the mismatch pass because FillUnmatchedCell still reads
            // left.
            left.Release();
            right.Release();
            // The result matrix becomes the single area of a new CalcRange for the reader's host.
            CalcRange range = new CalcRange(reader.Host, true);
            range.OnArea(result);              
            return range;
        }

        /// <summary>
        /// Gives a value to a cell outside the overlap. Where the position lies inside left but
        /// outside right, a left value that is logically TRUE yields NA and anything else yields
        /// FALSE, and every other position yields NA. Left is read with broadcasting, using index 0
        /// on any axis of size 1, and the call sites pass right before left to match this parameter
        /// order.
        /// </summary>
        private static void FillUnmatchedCell(int row, int column, CellMatrix right, CellMatrix left, CellMatrix result)
        {
            if (!ElementwiseOperator.IsOutside(row, column, left) && ElementwiseOperator.IsOutside(row, column, right))
            {
                var value = left[left.RowCount == 1 ? 0 : row, left.ColumnCount == 1 ? 0 : column];
                if (value.LogicalValue)
                {
                    result[row, column] = new CalcValue {ErrorValue = CalcError.NA};
                }
                else
                {
                    result[row, column] = new CalcValue {LogicalValue = false};
                }
            }
            else
            {
                result[row, column] = new CalcValue {ErrorValue = CalcError.NA};
            }
        }

        /// <summary>
        /// Reports whether a position falls outside a matrix once broadcasting is allowed. A
        /// single-row matrix covers every row for columns within its width, and a single-column
        /// matrix covers every column for rows within its height. Otherwise both indices must be in
        /// range, so for a 1×3 matrix (7, 2) is inside and (0, 3) is outside.
        /// </summary>
        private static bool IsOutside(int row, int column, CellMatrix matrix)
        {
            var rows = matrix.RowCount;
            if (rows == 1 && column < matrix.ColumnCount)
            {
                return false;
            }

            var columns = matrix.ColumnCount;
            if (columns == 1 && row < matrix.RowCount)
            {
                return false;
            }

            if (row < rows && column < matrix.ColumnCount)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Computes the overlap by walking sequential cursors instead of indexing, with one
        /// unrolled loop for each combination of operand shapes so the shape tests happen once
        /// rather than per cell. Advance must be called in step with the loop. A full
        /// two-dimensional operand and the result advance once per cell, a single-column operand
        /// advances once per row, and single-row or single-cell operands are read by index so their
        /// cursors never move.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ApplyWithCursors(Func<CalcValue, CalcValue, CalcValue> operation, CellMatrix left, CellMatrix right, int leftRows, int leftColumns, int rightRows, int rightColumns, int rowStart, int columnStart, int rowEnd, int columnEnd, ChunkCursor leftCursor, ChunkCursor rightCursor, ChunkCursor resultCursor)
        {
            CalcValue leftValue;
            CalcValue rightValue;
            if (leftRows > 1)
                if (leftColumns > 1)
                    if (rightRows > 1)
                        if (rightColumns > 1)
                            for (int row = rowStart; row < rowEnd; row++)
                                for (int column = columnStart; column < columnEnd; column++)
                                {
                                    // In every branch Advance comes before reading Current2, and
                                    // the three cursors move together so the nth left and right
                                    // values land in the nth result cell.
                                    leftCursor.Advance();
                                    leftValue = leftCursor.Current2;
                                    rightCursor.Advance();
                                    rightValue = rightCursor.Current2;
                                    resultCursor.Advance();
                                    resultCursor.Current2 = operation(leftValue, rightValue);
                                }
                        else
                            for (int row = rowStart; row < rowEnd; row++)
                            {
                                // The right operand has one column here, so its cursor moves once
                                // per row, and that value is paired with each left cell in the
                                // row.
                                rightCursor.Advance();
                                rightValue = rightCursor.Current2;
                                for (int column = columnStart; column < columnEnd; column++)
                                {
                                    leftCursor.Advance();
                                    leftValue = leftCursor.Current2;
                                    resultCursor.Advance();
                                    resultCursor.Current2 = operation(leftValue, rightValue);
                                }
                            }
                    else if (rightColumns > 1)
                        for (int row = rowStart; row < rowEnd; row++)
                            for (int column = columnStart; column < columnEnd; column++)
                            {
                                leftCursor.Advance();
                                leftValue = leftCursor.Current2;
                                // A single-row right operand is indexed by column on every row
                                // instead of using its cursor.
                                rightValue = right[0, column];
                                resultCursor.Advance();
                                resultCursor.Current2 = operation(leftValue, rightValue);
                            }
                    else
                    {
                        // A single-cell right operand is read once before the loops and reused for
                        // every cell.
                        rightValue = right[0, 0];
                        for (int row = rowStart; row < rowEnd; row++)
                            for (int column = columnStart; column < columnEnd; column++)
                            {
                                leftCursor.Advance();
                                leftValue = leftCursor.Current2;
                                resultCursor.Advance();
                                resultCursor.Current2 = operation(leftValue, rightValue);
                            }
                    }
                else if (rightRows > 1)
                    if (rightColumns > 1)
                        for (int row = rowStart; row < rowEnd; row++)
                        {
                            // Left has one column, so its value is fetched once per row and reused
                            // across the row while the full right operand advances per cell.
                            leftCursor.Advance();
                            leftValue = leftCursor.Current2;
                            for (int column = columnStart; column < columnEnd; column++)
                            {
                                rightCursor.Advance();
                                rightValue = rightCursor.Current2;
                                resultCursor.Advance();
                                resultCursor.Current2 = operation(leftValue, rightValue);
                            }
                        }
                    else
                        for (int row = rowStart; row < rowEnd; row++)
                        {
                            // Both operands are single columns, so the operation runs once per row
                            // and the same result is written into every column of that row.
                            leftCursor.Advance();
                            leftValue = leftCursor.Current2;
                            rightCursor.Advance();
                            rightValue = rightCursor.Current2;
                            var value = operation(leftValue, rightValue);
                            for (int column = columnStart; column < columnEnd; column++)
                            {
                                resultCursor.Advance();
                                resultCursor.Current2 = value;
                            }
                        }
                else if (rightColumns > 1)
                    for (int row = rowStart; row < rowEnd; row++)
                    {
                        leftCursor.Advance();
                        leftValue = leftCursor.Current2;
                        for (int column = columnStart; column < columnEnd; column++)
                        {
                            rightValue = right[0, column];
                            resultCursor.Advance();
                            resultCursor.Current2 = operation(leftValue, rightValue);
                        }
                    }
                else
                {
                    rightValue = right[0, 0];
                    for (int row = rowStart; row < rowEnd; row++)
                    {
                        leftCursor.Advance();
                        leftValue = leftCursor.Current2;
                        for (int column = columnStart; column < columnEnd; column++)
                        {
                            resultCursor.Advance();
                            resultCursor.Current2 = operation(leftValue, rightValue);
                        }
                    }
                }
            else if (leftColumns > 1)
                if (rightRows > 1)
                    if (rightColumns > 1)
                        for (int row = rowStart; row < rowEnd; row++)
                            for (int column = columnStart; column < columnEnd; column++)
                            {
                                // Left is a single row here, so it is indexed by column while the
                                // right cursor supplies the per-cell values.
                                leftValue = left[0, column];
                                rightCursor.Advance();
                                rightValue = rightCursor.Current2;
                                resultCursor.Advance();
                                resultCursor.Current2 = operation(leftValue, rightValue);
                            }
                    else
                        for (int row = rowStart; row < rowEnd; row++)
                        {
                            rightCursor.Advance();
                            rightValue = rightCursor.Current2;
                            for (int column = columnStart; column < columnEnd; column++)
                            {
                                leftValue = left[0, column];
                                resultCursor.Advance();
                                resultCursor.Current2 = operation(leftValue, rightValue);
                            }
                        }
                else if (rightColumns > 1)
                    for (int row = rowStart; row < rowEnd; row++)
                        for (int column = columnStart; column < columnEnd; column++)
                        {
                            // Both operands are single rows, so neither input cursor moves and
                            // only the result cursor advances.
                            leftValue = left[0, column];
                            rightValue = right[0, column];
                            resultCursor.Advance();
                            resultCursor.Current2 = operation(leftValue, rightValue);
                        }
                else
                {
                    rightValue = right[0, 0];
                    for (int row = rowStart; row < rowEnd; row++)
                        for (int column = columnStart; column < columnEnd; column++)
                        {
                            leftValue = left[0, column];
                            resultCursor.Advance();
                            resultCursor.Current2 = operation(leftValue, rightValue);
                        }
                }
            else if (rightRows > 1)
                if (rightColumns > 1)
                {
                    // A single-cell left value stays fixed for the whole loop.
                    leftValue = left[0, 0];
                    for (int row = rowStart; row < rowEnd; row++)
                        for (int column = columnStart; column < columnEnd; column++)
                        {
                            rightCursor.Advance();
                            rightValue = rightCursor.Current2;
                            resultCursor.Advance();
                            resultCursor.Current2 = operation(leftValue, rightValue);
                        }
                }
                else
                {
                    leftValue = left[0, 0];
                    for (int row = rowStart; row < rowEnd; row++)
                    {
                        rightCursor.Advance();
                        rightValue = rightCursor.Current2;
                        for (int column = columnStart; column < columnEnd; column++)
                        {
                            resultCursor.Advance();
                            resultCursor.Current2 = operation(leftValue, rightValue);
                        }
                    }
                }
            else if (rightColumns > 1)
            {
                leftValue = left[0, 0];
                for (int row = rowStart; row < rowEnd; row++)
                    for (int column = columnStart; column < columnEnd; column++)
                    {
                        rightValue = right[0, column];
                        resultCursor.Advance();
                        resultCursor.Current2 = operation(leftValue, rightValue);
                    }
            }
            else
            {
                // Both operands are single cells, so every cell in the area gets the operation
                // applied to the same pair, computed again for each cell.
                leftValue = left[0, 0];
                rightValue = right[0, 0];
                for (int row = rowStart; row < rowEnd; row++)
                    for (int column = columnStart; column < columnEnd; column++)
                    {
                        resultCursor.Advance();
                        resultCursor.Current2 = operation(leftValue, rightValue);
                    }
            }
        }

        /// <summary>
        /// Uses the same shape dispatch as ApplyWithCursors but reads and writes by row and column
        /// index, using index 0 on any axis of size 1. It handles areas of 25 to 99 cells,
        /// column-mismatched areas, and any case where a cursor could not be obtained.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ApplyIndexed(Func<CalcValue, CalcValue, CalcValue> operation, CellMatrix left, CellMatrix right, int leftRows, int leftColumns, int rightRows, int rightColumns, CellMatrix result, int rowStart, int columnStart, int rowEnd, int columnEnd)
        {
            CalcValue leftValue;
            CalcValue rightValue;
            if (leftRows > 1)
                if (leftColumns > 1)
                    if (rightRows > 1)
                        if (rightColumns > 1)
                            for (int row = rowStart; row < rowEnd; row++)
                                for (int column = columnStart; column < columnEnd; column++)
                                {
                                    leftValue = left[row, column];
                                    rightValue = right[row, column];
                                    result[row, column] = operation(leftValue, rightValue);
                                }
                        else
                            for (int row = rowStart; row < rowEnd; row++)
                            {
                                rightValue = right[row, 0];
                                for (int column = columnStart; column < columnEnd; column++)
                                {
                                    leftValue = left[row, column];
                                    result[row, column] = operation(leftValue, rightValue);
                                }
                            }
                    else if (rightColumns > 1)
                        for (int row = rowStart; row < rowEnd; row++)
                            for (int column = columnStart; column < columnEnd; column++)
                            {
                                leftValue = left[row, column];
                                rightValue = right[0, column];
                                result[row, column] = operation(leftValue, rightValue);
                            }
                    else
                    {
                        rightValue = right[0, 0];
                        for (int row = rowStart; row < rowEnd; row++)
                            for (int column = columnStart; column < columnEnd; column++)
                            {
                                leftValue = left[row, column];
                                result[row, column] = operation(leftValue, rightValue);
                            }
                    }
                else if (rightRows > 1)
                    if (rightColumns > 1)
                        for (int row = rowStart; row < rowEnd; row++)
                        {
                            leftValue = left[row, 0];
                            for (int column = columnStart; column < columnEnd; column++)
                            {
                                rightValue = right[row, column];
                                result[row, column] = operation(leftValue, rightValue);
                            }
                        }
                    else
                        for (int row = rowStart; row < rowEnd; row++)
                        {
                            // Both operands are single columns, so values are read once per row,
                            // but unlike the cursor path the operation is still called for every
                            // column.
                            leftValue = left[row, 0];
                            rightValue = right[row , 0];
                            for (int column = columnStart; column < columnEnd; column++)
                            {
                                result[row, column] = operation(leftValue, rightValue);
                            }
                        }
                else if (rightColumns > 1)
                    for (int row = rowStart; row < rowEnd; row++)
                    {
                        leftValue = left[row, 0];
                        for (int column = columnStart; column < columnEnd; column++)
                        {
                            rightValue = right[0, column];
                            result[row, column] = operation(leftValue, rightValue);
                        }
                    }
                else
                {
                    rightValue = right[0, 0];
                    for (int row = rowStart; row < rowEnd; row++)
                    {
                        leftValue = left[row, 0];
                        for (int column = columnStart; column < columnEnd; column++)
                        {
                            result[row, column] = operation(leftValue, rightValue);
                        }
                    }
                }
            else if (leftColumns > 1)
                if (rightRows > 1)
                    if (rightColumns > 1)
                        for (int row = rowStart; row < rowEnd; row++)
                            for (int column = columnStart; column < columnEnd; column++)
                            {
                                leftValue = left[0, column];
                                rightValue = right[row, column];
                                result[row, column] = operation(leftValue, rightValue);
                            }
                    else
                        for (int row = rowStart; row < rowEnd; row++)
                            for (int column = columnStart; column < columnEnd; column++)
                            {
                                // A single-row left and a single-column right form an outer
                                // product: each cell pairs left's value for its column with
                                // right's value for its row. For example, left 1×3 and right 4×1
                                // fill a 4×3 result.
                                leftValue = left[0, column];
                                rightValue = right[row, 0];
                                result[row, column] = operation(leftValue, rightValue);
                            }
                else if (rightColumns > 1)
                    for (int row = rowStart; row < rowEnd; row++)
                        for (int column = columnStart; column < columnEnd; column++)
                        {
                            leftValue = left[0, column];
                            rightValue = right[0, column];
                            result[row, column] = operation(leftValue, rightValue);
                        }
                else
                {
                    rightValue = right[0, 0];
                    for (int row = rowStart; row < rowEnd; row++)
                        for (int column = columnStart; column < columnEnd; column++)
                        {
                            leftValue = left[0, column];
                            result[row, column] = operation(leftValue, rightValue);
                        }
                }
            else if (rightRows > 1)
                if (rightColumns > 1)
                {
                    // A single-cell left value is read once, and the full right operand supplies
                    // the value for each cell.
                    leftValue = left[0, 0];
                    for (int row = rowStart; row < rowEnd; row++)
                        for (int column = columnStart; column < columnEnd; column++)
                        {
                            rightValue = right[row, column];
                            result[row, column] = operation(leftValue, rightValue);
                        }
                }
                else
                {
                    leftValue = left[0, 0];
                    for (int row = rowStart; row < rowEnd; row++)
                    {
                        rightValue = right[row, 0];
                        for (int column = columnStart; column < columnEnd; column++)
                        {
                            result[row, column] = operation(leftValue, rightValue);
                        }
                    }
                }
            else if (rightColumns > 1)
            {
                leftValue = left[0, 0];
                for (int row = rowStart; row < rowEnd; row++)
                    for (int column = columnStart; column < columnEnd; column++)
                    {
                        rightValue = right[0, column];
                        result[row, column] = operation(leftValue, rightValue);
                    }
            }
            else
            {
                leftValue = left[0, 0];
                rightValue = right[0, 0];
                for (int row = rowStart; row < rowEnd; row++)
                    for (int column = columnStart; column < columnEnd; column++)
                    {
                        result[row, column] = operation(leftValue, rightValue);
                    }
            }
        }

        /// <summary>
        /// Works out the broadcast index for both operands inside the loop for every cell, paying
        /// the shape tests per cell. ApplyBroadcast uses it only below 25 cells, and it is marked
        /// for aggressive inlining.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private static void ApplyDirect(Func<CalcValue, CalcValue, CalcValue> operation, CellMatrix left, CellMatrix right, int leftRows, int leftColumns, int rightRows, int rightColumns, CellMatrix result, int rowStart, int columnStart, int rowEnd, int columnEnd)
        {
            for (int row = rowStart; row < rowEnd; row++)
                for (int column = columnStart; column < columnEnd; column++)
                {
                    CalcValue leftValue;
                    if (leftRows > 1)
                        if (leftColumns > 1)
                            leftValue = left[row, column];
                        else
                            leftValue = left[row, 0];
                    else if (leftColumns > 1)
                        leftValue = left[0, column];
                    else
                        leftValue = left[0, 0];

                    CalcValue rightValue;
                    if (rightRows > 1)
                        if (rightColumns > 1)
                            rightValue = right[row, column];
                        else
                        {
                            rightValue = right[row, 0];
                        }
                    else if (rightColumns > 1)
                        rightValue = right[0, column];
                    else
                        rightValue = right[0, 0];

                    // Each result cell is written by index, so cells outside rowStart..rowEnd and
                    // columnStart..columnEnd keep the result's default value.
                    result[row, column] = operation(leftValue, rightValue);
                }
        }
    }
}

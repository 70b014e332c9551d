/*
 * Implements the array-reshaping functions TOCOL, TAKE, DROP, CHOOSEROWS, CHOOSECOLS, EXPAND,
 * WRAPROWS and WRAPCOLS, plus the database functions DAVERAGE, DCOUNT, DCOUNTA, DGET and DMAX,
 * each as a class constructed with its formula name. The reshaping classes read their operands
 * through ArgumentReader. On failure they set context.Error and return null; otherwise they build
 * a CellMatrix and wrap it in a CalcRange. Most of them size a grid from the shapes of their
 * option arguments: when every option is a single value the function returns the whole reshaped
 * array, and when any option is an array the grid holds one result per option position. The
 * database functions walk a DatabaseIterator built from the database, field and criteria, fold
 * each Current value into an average, count, single value or maximum, and turn the first error
 * value they meet into context.Error. CriteriaParser splits alternating field and criteria
 * arguments into parallel arrays of fields, comparison operators and values.
 */
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
    #region TOCOL
    /// <summary>
    /// Flattens a source array into a single column, optionally skipping empty cells, error cells
    /// or both, and scanning either row by row or column by column.
    /// </summary>
    internal class ToColFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public ToColFunction()
            : base("TOCOL")
        {
            // The three value operands are the source array, the ignore mode and the
            // scan-by-column flag, read below at indexes 0, 1 and 2.
            this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value));
            this.IsRangeResult = true;
        }

        /// <summary>
        /// Reads all three arguments, works out the grid shape from the option arguments, then
        /// either flattens the source once (scalar options) or fills each grid position from that
        /// position's options.
        /// </summary>
        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase array = args.EvaluateAt(context, 0);
            CalcReferenceBase ignoreArg = args.EvaluateAt(context, 1);
            CalcReferenceBase scanByColumnArg = args.EvaluateAt(context, 2);
            // An error raised while any of the three arguments was evaluated stops the function
            // here, so the caller sees null with context.Error already set.
            if (context.Error != CalcError.None)
            {
                return null;
            }

            // rows and cols start at 1 and grow to the largest row and column counts of the ignore
            // and scan arguments. Example: ignore given as a 1x3 array and scan as a scalar gives
            // a 1x3 grid; two scalars, or omitted arguments, leave it at 1x1.
            int rows = 1;
            int cols = 1;
            rows = System.Math.Max(rows, ignoreArg == null ? 0 : ignoreArg.RowCount);
            rows = System.Math.Max(rows, scanByColumnArg == null ? 0 : scanByColumnArg.RowCount);
            cols = System.Math.Max(cols, ignoreArg == null ? 0 : ignoreArg.ColumnCount);
            cols = System.Math.Max(cols, scanByColumnArg == null ? 0 : scanByColumnArg.ColumnCount);
            CalcError error;
            // Sized for the per-position results; in the all-scalar case it is replaced wholesale
            // by the flattened column.
            CellMatrix grid = new CellMatrix(rows, cols, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
            // A missing or empty-cell source fills every grid position with CalcError.Value
            // without reading the option arguments at all.
            if (array == null || array.IsEmptyCell)
            {
                ArrayHelpers.FillWithError(ref grid, CalcError.Value);
            }
            else
            {
                for (int row = 0; row < rows; row++)
                {
                    for (int col = 0; col < cols; col++)
                    {
                        error = CalcError.None;
                        // The ignore value is read at this grid position, so an array of modes is
                        // handled one element at a time; error is reset first because GetInteger
                        // reports failure only through the ref parameter.
                        int ignore = ArrayHelpers.GetInteger(context, ignoreArg, ref error, row, col, ArrayHelpers.MatchMode.LogicalIsInvalid);
                        // A failed read stores its error in this position only, and evaluation
                        // continues with the next position.
                        if (error != CalcError.None)
                        {
                            grid[row, col] = new CalcValue() { ErrorValue = error };
                        }
                        else if (ignore < 0 || ignore > 3)
                        {
                            grid[row, col] = new CalcValue() { ErrorValue = CalcError.Value };
                        }
                        else
                        {
                            error = CalcError.None;
                            // The scan flag is read at the same position as the ignore mode, after
                            // its own error reset.
                            bool scanByColumn = ArrayHelpers.GetBoolean(context, scanByColumnArg, ref error, row, col);
                            if (error != CalcError.None)
                            {
                                grid[row, col] = new CalcValue() { ErrorValue = error };
                            }
                            else if (rows == 1 && cols == 1)
                            {
                                CellMatrix flattened = this.Flatten(array, ignore, scanByColumn);
                                // Flatten returns null when no cell survived the filter; that case
                                // becomes a single CalcError.Calc cell.
                                if (flattened == null)
                                {
                                    grid[row, col] = new CalcValue() { ErrorValue = CalcError.Calc };
                                }
                                else
                                {
                                    grid = flattened;
                                }
                            }
                            else
                            {
                                // With array options each position gets only the first cell kept
                                // under the ignore and scan values read at that position, not a
                                // whole column.
                                grid[row, col] = this.FirstIncluded(array, ignore, scanByColumn);
                            }
                        }
                    }
                }
            }

            // The finished matrix, whichever branch built it, is handed to a new CalcRange as its
            // area.
            CalcRange result = new CalcRange(context.Context, true);
            result.OnArea(grid);
            return result;
        }

        /// <summary>
        /// Collects, in scan order, every cell of every area that passes ShouldInclude and copies
        /// them into an N x 1 matrix. Areas are taken in index order and each is finished before
        /// the next starts. Example with a 2x2 area {a,b;c,d}: byColumn false yields a,b,c,d and
        /// byColumn true yields a,c,b,d.
        /// </summary>
        private CellMatrix Flatten(CalcReferenceBase source, int ignore, bool byColumn)
        {
            System.Collections.Generic.List<CalcValue> list = new System.Collections.Generic.List<CalcValue>();
            if (!byColumn)
            {
                for (int i = 0; i < source.AreaCount; i++)
                {
                    CalcReferenceBase arraySrc = source.GetArea(i);
                    for (int j = 0; j < arraySrc.RowCount; j++)
                    {
                        for (int k = 0; k < arraySrc.ColumnCount; k++)
                        {
                            if (ShouldInclude(arraySrc, j, k, ignore))
                                list.Add(arraySrc.GetCell(j, k));
                        }
                    }
                }
            }
            else
            {
                // Column scan: the outer loop j walks columns and the inner loop k walks rows,
                // while ShouldInclude and GetCell still take (row, col), hence the swapped (k, j)
                // arguments.
                for (int i = 0; i < source.AreaCount; i++)
                {
                    CalcReferenceBase arraySrc = source.GetArea(i);
                    for (int j = 0; j < arraySrc.ColumnCount; j++)
                    {
                        for (int k = 0; k < arraySrc.RowCount; k++)
                        {
                            if (ShouldInclude(arraySrc, k, j, ignore))
                                list.Add(arraySrc.GetCell(k, j));
                        }
                    }
                }
            }
            // An empty list means no cell was kept, or the source had no cells; returning null
            // lets the caller report CalcError.Calc instead of building a zero-row matrix.
            if (!list.Any())
                return null;
            // One output row per kept cell and a single column; list order becomes top-to-bottom
            // order.
            var result = new CellMatrix(list.Count, 1, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
            for (int i = 0; i < list.Count; i++)
                result[i, 0] = list[i];
            return result;
        }

        /// <summary>
        /// Keeps or drops one source cell by ignore mode: 0 keeps every cell, 1 drops empty cells,
        /// 2 drops error cells, 3 drops both. Any other mode drops every cell, though
        /// EvaluateResult rejects such modes before calling.
        /// </summary>
        private bool ShouldInclude(CalcReferenceBase arraySrc, int row, int col, int ignore)
        {
            var cell = arraySrc.GetCell(row, col);
            switch (ignore)
            {
                case 0: //CheckNone
                    return true;
                case 1://CheckBlank
                    return cell.Type != ValueKind2.Empty;
                case 2://CheckError
                    return cell.Type != ValueKind2.Error;
                case 3://CheckBlankError
                    return cell.Type != ValueKind2.Empty && cell.Type != ValueKind2.Error;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Walks areas in the same order as Flatten but returns the first kept cell at once. When
        /// no area holds a kept cell, it returns a CalcError.Calc value, which matches the
        /// null-from-Flatten case in the scalar path.
        /// </summary>
        private CalcValue FirstIncluded(CalcReferenceBase source, int ignore, bool byColumn)
        {
            CalcValue result = new CalcValue();
            for (int i = 0; i < source.AreaCount; i++)
            {
                CalcReferenceBase arraySrc = source.GetArea(i);
                if (!byColumn)
                {
                    for (int j = 0; j < arraySrc.RowCount; j++)
                    {
                        for (int k = 0; k < arraySrc.ColumnCount; k++)
                        {
                            if (ShouldInclude(arraySrc, j, k, ignore))
                                return arraySrc.GetCell(j, k);
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < arraySrc.ColumnCount; j++)
                    {
                        for (int k = 0; k < arraySrc.RowCount; k++)
                        {
                            if (ShouldInclude(arraySrc, k, j, ignore))
                                return arraySrc.GetCell(k, j);
                        }
                    }
                }
            }
            result.ErrorValue = CalcError.Calc;
            return result;
        }
    }
    #endregion

    #region TAKE
    /// <summary>
    /// Keeps a block of rows and columns from the start of the source, or from its end when a count
    /// is negative.
    /// </summary>
    internal class TakeFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public TakeFunction()
            : base("TAKE")
        {
            // The operands are the source array, the row count and the column count.
            this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value));
            this.IsRangeResult = true;
        }

        /// <summary>
        /// Validates the counts, clamps them to the source size and copies the selected block;
        /// array-valued counts take the per-position path instead.
        /// </summary>
        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase array = args.EvaluateAt(context, 0);
            CalcReferenceBase rowsArg = args.EvaluateAt(context, 1);
            CalcReferenceBase colsArg = args.EvaluateAt(context, 2);
            if (context.Error != CalcError.None)
            {
                return null;
            }

            // The grid shape comes from the largest row and column counts of the two count
            // arguments, in the same way as in TOCOL.
            int rows = 1;
            int cols = 1;
            rows = System.Math.Max(rows, rowsArg == null ? 0 : rowsArg.RowCount);
            rows = System.Math.Max(rows, colsArg == null ? 0 : colsArg.RowCount);
            cols = System.Math.Max(cols, rowsArg == null ? 0 : rowsArg.ColumnCount);
            cols = System.Math.Max(cols, colsArg == null ? 0 : colsArg.ColumnCount);
            CalcError error;
            CellMatrix grid;
            if (cols == 1 && rows == 1)
            {
                // Only a present, single-area source can be sliced; otherwise the whole call fails
                // with CalcError.Value rather than filling a grid.
                if (array == null || array.AreaCount > 1)
                {
                    context.Error = CalcError.Value;
                    return null;
                }

                error = CalcError.None;
                // The row count is read with MatchMode.None, while the column count below uses
                // MatchMode.LogicalIsInvalid, so the two counts go through different read modes.
                int rowValue = ArrayHelpers.GetInteger(context, rowsArg, ref error, 0, 0, ArrayHelpers.MatchMode.None);
                if (error != CalcError.None)
                {
                    context.Error = error;
                    return null;
                }

                // An omitted rows argument means every source row, replacing whatever GetInteger
                // returned.
                rowValue = rowsArg == null ? array.RowCount : rowValue;

                // A zero count would produce an empty result, so it is reported as CalcError.Calc.
                if (rowValue == 0)
                {
                    context.Error = CalcError.Calc;
                    return null;
                }

                error = CalcError.None;
                int colValue = ArrayHelpers.GetInteger(context, colsArg, ref error, 0, 0, ArrayHelpers.MatchMode.LogicalIsInvalid);
                if (error != CalcError.None)
                {
                    context.Error = error;
                    return null;
                }

                // An omitted cols argument likewise means every source column.
                colValue = colsArg == null ? array.ColumnCount : colValue;

                if (colValue == 0)
                {
                    context.Error = CalcError.Calc;
                    return null;
                }

                // The magnitudes are clamped to the source size. Example: a 5x3 source with rows
                // -2 and cols 7 gives rowCount 2 and colCount 3.
                int colCount = System.Math.Min(System.Math.Abs(colValue), array.ColumnCount);
                int rowCount = System.Math.Min(System.Math.Abs(rowValue), array.RowCount);
                grid = new CellMatrix(rowCount, colCount, default(CalcValue), ArrayOptions.Default, AllocationKind.None);

                // Converts each signed count into a start offset: positive counts start at 0, and
                // negative counts start that many from the end. Example: 5 rows with rowValue -2
                // gives start 3, so rows 3 and 4 are copied; rowValue -7 gives max(0, -2) = 0, and
                // all five rows are copied.
                rowValue = rowValue < 0 ? System.Math.Max(0, rowValue + array.RowCount) : 0;
                colValue = colValue < 0 ? System.Math.Max(0, colValue + array.ColumnCount) : 0;
                int outRow = 0;
                int outCol = 0;
                // i and j walk the source from the computed offsets, while outRow and outCol walk
                // the destination from [0,0].
                for (int i = rowValue; i < rowValue + rowCount; i++)
                {
                    for (int j = colValue; j < colValue + colCount; j++)
                    {
                        grid[outRow, outCol++] = array.GetCell(i, j);
                    }
                    outRow++;
                    outCol = 0;
                }
            }
            else
            {
                // When either count is an array, each position validates its own pair of counts,
                // and a read error or a zero count is stored in that position.
                grid = new CellMatrix(rows, cols, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        error = CalcError.None;
                        int rowValue = ArrayHelpers.GetInteger(context, rowsArg, ref error, i, j, ArrayHelpers.MatchMode.None);
                        if (error != CalcError.None)
                        {
                            grid[i, j] = new CalcValue() { ErrorValue = error };
                        }
                        else if (rowValue == 0)
                        {
                            grid[i, j] = new CalcValue() { ErrorValue = CalcError.Calc };
                        }
                        else
                        {
                            error = CalcError.None;
                            int colValue = ArrayHelpers.GetInteger(context, colsArg, ref error, i, j, ArrayHelpers.MatchMode.LogicalIsInvalid);
                            if (error != CalcError.None)
                            {
                                grid[i, j] = new CalcValue() { ErrorValue = error };
                            }
                            else if (colValue == 0)
                            {
                                grid[i, j] = new CalcValue() { ErrorValue = CalcError.Calc };
                            }
                            else
                            {
                                grid[i, j] = new CalcValue() { ErrorValue = CalcError.Value };
                            }
                        }
                    }
                }
            }
            CalcRange result = new CalcRange(context.Context, true);
            result.OnArea(grid);
            return result;
        }
    }
    #endregion

    #region DROP
    /// <summary>
    /// Removes rows and columns from the start of the source, or from its end when a count is
    /// negative, and returns what is left.
    /// </summary>
    internal class DropFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public DropFunction()
            : base("DROP")
        {
            this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value));
            this.IsRangeResult = true;
        }

        /// <summary>
        /// Validates the drop counts against the source size, computes the surviving range and
        /// copies it; array-valued counts take the per-position path.
        /// </summary>
        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase array = args.EvaluateAt(context, 0);
            CalcReferenceBase rowsArg = args.EvaluateAt(context, 1);
            CalcReferenceBase colsArg = args.EvaluateAt(context, 2);
            if (context.Error != CalcError.None)
            {
                return null;
            }

            int rows = 1;
            int cols = 1;
            rows = System.Math.Max(rows, rowsArg == null ? 0 : rowsArg.RowCount);
            rows = System.Math.Max(rows, colsArg == null ? 0 : colsArg.RowCount);
            cols = System.Math.Max(cols, rowsArg == null ? 0 : rowsArg.ColumnCount);
            cols = System.Math.Max(cols, colsArg == null ? 0 : colsArg.ColumnCount);
            CalcError error;
            CellMatrix grid;
            if (cols == 1 && rows == 1)
            {
                // A missing or multi-area source fails the whole call with CalcError.Value.
                if (array == null || array.AreaCount > 1)
                {
                    context.Error = CalcError.Value;
                    return null;
                }

                error = CalcError.None;
                // Here the count comes straight from GetInteger, with no fallback to the source
                // size when the argument is omitted.
                int dropRows = ArrayHelpers.GetInteger(context, rowsArg, ref error, 0, 0, ArrayHelpers.MatchMode.None);
                if (error != CalcError.None)
                {
                    context.Error = error;
                    return null;
                }
                // Dropping as many rows as the source has, or more, would leave nothing, so it is
                // CalcError.Calc. Example: with 4 rows, 3 and -3 pass, while 4 and -4 fail.
                if (System.Math.Abs(dropRows) >= array.RowCount)
                {
                    context.Error = CalcError.Calc;
                    return null;
                }

                error = CalcError.None;
                int dropCols = ArrayHelpers.GetInteger(context, colsArg, ref error, 0, 0, ArrayHelpers.MatchMode.None);
                if (error != CalcError.None)
                {
                    context.Error = error;
                    return null;
                }

                // The same bound applies to columns: |dropCols| must be less than ColumnCount.
                if (System.Math.Abs(dropCols) >= array.ColumnCount)
                {
                    context.Error = CalcError.Calc;
                    return null;
                }

                // The surviving size does not depend on the sign. Example: 5 rows with dropRows 2
                // or -2 both keep 3 rows.
                int rowCount = array.RowCount - System.Math.Abs(dropRows);
                int colCount = array.ColumnCount - System.Math.Abs(dropCols);
                grid = new CellMatrix(rowCount, colCount, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                int endRow = array.RowCount;
                int endCol = array.ColumnCount;

                // A negative count trims from the end, so the copy range becomes [0, RowCount +
                // dropRows). Example: 5 rows with dropRows -2 gives endRow 3, and rows 0 to 2 are
                // copied; a positive 2 keeps the start at 2 and endRow at 5, and rows 2 to 4 are
                // copied.
                if (dropRows < 0)
                {
                    endRow = dropRows + array.RowCount;
                    dropRows = 0;
                }

                if (dropCols < 0)
                {
                    endCol = dropCols + array.ColumnCount;
                    dropCols = 0;
                }

                int outRow = 0;
                int outCol = 0;
                // The range [dropRows, endRow) x [dropCols, endCol) has exactly rowCount x
                // colCount cells, so outRow and outCol stay inside the grid.
                for (int i = dropRows; i < endRow; i++)
                {
                    for (int j = dropCols; j < endCol; j++)
                    {
                        grid[outRow, outCol++] = array.GetCell(i, j);
                    }
                    outRow++;
                    outCol = 0;
                }
            }
            else
            {
                // When either count is an array, each position checks its own counts against the
                // source size and records any error in that position.
                grid = new CellMatrix(rows, cols, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        error = CalcError.None;
                        int dropRows = ArrayHelpers.GetInteger(context, rowsArg, ref error, i, j, ArrayHelpers.MatchMode.None);
                        if (error != CalcError.None)
                        {
                            grid[i, j] = new CalcValue() { ErrorValue = error };
                        }
                        else if (System.Math.Abs(dropRows) >= array.RowCount)
                        {
                            grid[i, j] = new CalcValue() { ErrorValue = CalcError.Calc };
                        }
                        else
                        {
                            error = CalcError.None;
                            int dropCols = ArrayHelpers.GetInteger(context, colsArg, ref error, i, j, ArrayHelpers.MatchMode.None);
                            if (error != CalcError.None)
                            {
                                grid[i, j] = new CalcValue() { ErrorValue = error };
                            }
                            else if (System.Math.Abs(dropCols) >= array.ColumnCount)
                            {
                                grid[i, j] = new CalcValue() { ErrorValue = CalcError.Calc };
                            }
                            else
                            {
                                grid[i, j] = new CalcValue() { ErrorValue = CalcError.Value };
                            }
                        }
                    }
                }
            }
            CalcRange result = new CalcRange(context.Context, true);
            result.OnArea(grid);
            return result;
        }
    }
    #endregion

    #region CHOOSEROWS
    /// <summary>
    /// Builds an array from chosen source rows, in the order the indexes are given; an index may
    /// repeat, and a negative index counts back from the last row.
    /// </summary>
    internal class ChooseRowsFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public ChooseRowsFunction()
            : base("CHOOSEROWS")
        {
            // One fixed operand for the source, then any number of index operands.
            this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Value));
            this.VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
            this.IsRangeResult = true;
        }

        /// <summary>
        /// Collects every index from the variable arguments, validates each one against the source
        /// height, then copies the whole row for each index.
        /// </summary>
        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase array = args.EvaluateAt(context, 0);
            if (array == null)
            {
                context.Error = CalcError.Value;
                return null;
            }
            // A multi-area source is reported as CalcError.Ref, unlike the CalcError.Value for a
            // missing source.
            if (array.AreaCount > 1)
            {
                context.Error = CalcError.Ref;
                return null;
            }
            // Every argument from position 1 onward is evaluated together as the list of index
            // arguments.
            CalcReferenceBase[] arrayrows = args.EvaluateFrom(context, 1);
            if (arrayrows == null)
            {
                context.Error = CalcError.Value;
                return null;
            }
            var rows = new System.Collections.Generic.List<int>();
            foreach (var row in arrayrows)
            {
                // Each index argument must be present, single-area and a single row or single
                // column (a scalar counts too); since && binds tighter than ||, the shape test
                // fails only when both dimensions exceed 1, such as a 2x2 block.
                if (row == null || row.AreaCount > 1 || row.RowCount != 1 && row.ColumnCount != 1)
                {
                    context.Error = CalcError.Value;
                    return null;
                }
                for (int i = 0; i < row.RowCount; i++)
                    for (int j = 0; j < row.ColumnCount; j++)
                    {
                        CalcError error = CalcError.None;
                        // A 1x1 argument is read with mode value 0 and a vector with
                        // MatchMode.None; the elements of a vector are collected row by row.
                        int rowIndex = ArrayHelpers.GetInteger(context, row, ref error, i, j, row.RowCount == 1 && row.ColumnCount == 1 ? 0 : ArrayHelpers.MatchMode.None);
                        if (error != CalcError.None)
                        {
                            context.Error = error;
                            return null;
                        }
                        // Valid indexes are 1..RowCount and -RowCount..-1. Zero or anything
                        // outside fails the whole call with CalcError.Value, and the first bad
                        // index stops the scan.
                        if (System.Math.Abs(rowIndex) > array.RowCount || rowIndex == 0)
                        {
                            context.Error = CalcError.Value;
                            return null;
                        }
                        rows.Add(rowIndex);
                    }
            }
            // With no collected index there is nothing to build, so the call fails with
            // CalcError.Value.
            if (rows.Count == 0)
            {
                context.Error = CalcError.Value;
                return null;
            }
            // The output has one row per collected index and keeps every source column.
            var result = new CellMatrix(rows.Count, array.ColumnCount, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
            for (int i = 0; i < rows.Count; i++)
            {
                for (int j = 0; j < array.ColumnCount; j++)
                {
                    int index = rows[i];
                    // Maps a 1-based positive index to a 0-based row and a negative index from the
                    // end. Example: with 5 rows, index 2 gives row 1, -1 gives row 4 and -5 gives
                    // row 0.
                    index = index > 0 ? index - 1 : index + array.RowCount;
                    result[i, j] = array.GetCell(index, j);
                }
            }
            CalcRange calcResult = new CalcRange(context.Context, true);
            calcResult.OnArea(result);
            return calcResult;
        }
    }
    #endregion

    #region CHOOSECOLS
    /// <summary>
    /// Column-wise counterpart of CHOOSEROWS: builds an array from chosen source columns, in index
    /// order, with negative indexes counting back from the last column.
    /// </summary>
    internal class ChooseColsFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public ChooseColsFunction()
            : base("CHOOSECOLS")
        {
            this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Value));
            this.VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
            this.IsRangeResult = true;
        }

        /// <summary>
        /// Follows the same steps as CHOOSEROWS, but validates the indexes against ColumnCount and
        /// copies whole columns.
        /// </summary>
        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase array = args.EvaluateAt(context, 0);
            if (array == null)
            {
                context.Error = CalcError.Value;
                return null;
            }
            if (array.AreaCount > 1)
            {
                context.Error = CalcError.Ref;
                return null;
            }
            CalcReferenceBase[] arrayrows = args.EvaluateFrom(context, 1);
            if (arrayrows == null)
            {
                context.Error = CalcError.Value;
                return null;
            }
            var cols = new System.Collections.Generic.List<int>();
            foreach (var col in arrayrows)
            {
                // The same argument shape rule as in CHOOSEROWS: present, single-area and one row
                // or one column.
                if (col == null || col.AreaCount > 1 || col.RowCount != 1 && col.ColumnCount != 1)
                {
                    context.Error = CalcError.Value;
                    return null;
                }
                for (int i = 0; i < col.RowCount; i++)
                    for (int j = 0; j < col.ColumnCount; j++)
                    {
                        CalcError error = CalcError.None;
                        int colIndex = ArrayHelpers.GetInteger(context, col, ref error, i, j, col.RowCount == 1 && col.ColumnCount == 1 ? 0 : ArrayHelpers.MatchMode.None);
                        if (error != CalcError.None)
                        {
                            context.Error = error;
                            return null;
                        }
                        // Valid indexes are 1..ColumnCount and -ColumnCount..-1; any other value
                        // fails the call with CalcError.Value.
                        if (System.Math.Abs(colIndex) > array.ColumnCount || colIndex == 0)
                        {
                            context.Error = CalcError.Value;
                            return null;
                        }
                        cols.Add(colIndex);
                    }
            }
            if (cols.Count == 0)
            {
                context.Error = CalcError.Value;
                return null;
            }
            // Every source row is kept, and the output has one column per collected index.
            var result = new CellMatrix(array.RowCount, cols.Count, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = 0; j < array.RowCount; j++)
                {
                    int index = cols[i];
                    index = index > 0 ? index - 1 : index + array.ColumnCount;
                    // The write is transposed relative to CHOOSEROWS: i picks the output column,
                    // and j walks every source row. Example: with 4 columns, index -1 maps to
                    // column 3.
                    result[j, i] = array.GetCell(j, index);
                }
            }
            CalcRange calcResult = new CalcRange(context.Context, true);
            calcResult.OnArea(result);
            return calcResult;
        }
    }
    #endregion

    #region EXPAND
    /// <summary>
    /// Grows the source to a target row and column count, copying it into the top-left corner and
    /// filling the added cells with a pad value.
    /// </summary>
    internal class ExpandFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public ExpandFunction()
            : base("EXPAND")
        {
            // The four operands are the source, the target rows, the target columns and the pad
            // value.
            this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value));
            this.IsRangeResult = true;
        }

        /// <summary>
        /// Checks the source and pad shapes, reads each target size, rejects shrinking and builds
        /// the padded array; array-valued targets take the per-position path.
        /// </summary>
        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase array = args.EvaluateAt(context, 0);
            CalcReferenceBase rowsArg = args.EvaluateAt(context, 1);
            CalcReferenceBase colsArg = args.EvaluateAt(context, 2);
            CalcReferenceBase padArg = args.EvaluateAt(context, 3);
            if (context.Error != CalcError.None)
            {
                return null;
            }

            // Only the two target arguments shape the grid; the pad argument never widens it here.
            int rows = 1;
            int cols = 1;
            rows = System.Math.Max(rows, rowsArg == null ? 0 : rowsArg.RowCount);
            rows = System.Math.Max(rows, colsArg == null ? 0 : colsArg.RowCount);
            cols = System.Math.Max(cols, rowsArg == null ? 0 : rowsArg.ColumnCount);
            cols = System.Math.Max(cols, colsArg == null ? 0 : colsArg.ColumnCount);
            CalcError error;
            CellMatrix grid = new CellMatrix(rows, cols, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
            // A missing or multi-area source fills every position with CalcError.Value.
            if (array == null || array.AreaCount > 1)
            {
                ArrayHelpers.FillWithError(ref grid, CalcError.Value);
            }
            else if (padArg != null && (padArg.RowCount != 1 || padArg.ColumnCount != 1))
            {
                ArrayHelpers.FillWithError(ref grid, CalcError.Value);
            }
            else
            {
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        error = CalcError.None;
                        int targetRows = ArrayHelpers.GetInteger(context, rowsArg, ref error, i, j, ArrayHelpers.MatchMode.LogicalIsInvalid);
                        if (error != CalcError.None)
                        {
                            grid[i, j] = new CalcValue() { ErrorValue = error };
                        }
                        else
                        {
                            // An omitted target means the source size, so giving only a rows
                            // target keeps the source's column count.
                            targetRows = rowsArg == null ? array.RowCount : targetRows;

                            error = CalcError.None;
                            int targetCols = ArrayHelpers.GetInteger(context, colsArg, ref error, i, j, ArrayHelpers.MatchMode.LogicalIsInvalid);
                            if (error != CalcError.None)
                            {
                                grid[i, j] = new CalcValue() { ErrorValue = error };
                            }
                            else
                            {
                                targetCols = colsArg == null ? array.ColumnCount : targetCols;

                                // Shrinking is not allowed: a target smaller than the source in
                                // either dimension gives CalcError.Value, while equal sizes pass
                                // and yield a copy of the source.
                                if (array.RowCount > targetRows || array.ColumnCount > targetCols)
                                {
                                    grid[i, j] = new CalcValue() { ErrorValue = CalcError.Value };
                                }
                                else if (rows == 1 && cols == 1)
                                {
                                    // Without a pad argument the added cells hold CalcError.NA.
                                    CalcValue padValue = new CalcValue();
                                    if (padArg != null)
                                        padValue = padArg.Evaluate(context);
                                    else
                                        padValue.ErrorValue = CalcError.NA;
                                    // The 1x1 grid is replaced by a grid of the full target size.
                                    // Example: a 2x2 source expanded to 3x4 copies cells [0..1,
                                    // 0..1] and writes the pad value into the other 8 cells.
                                    grid = new CellMatrix(targetRows, targetCols, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                                    for (int ui = 0; ui < targetRows; ui++)
                                    {
                                        for (int uj = 0; uj < targetCols; uj++)
                                        {
                                            if (ui < array.RowCount && uj < array.ColumnCount)
                                            {
                                                grid[ui, uj] = array.GetCell(ui, uj);
                                            }
                                            else
                                            {
                                                grid[ui, uj] = padValue;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // With array targets each position receives only a single
                                    // value from ExpandScalar, not an expanded array.
                                    grid[i, j] = this.ExpandScalar(array, targetRows, targetCols);
                                }
                            }
                        }
                    }
                }
            }

            CalcRange result = new CalcRange(context.Context, true);
            result.OnArea(grid);
            return result;
        }

        /// <summary>
        /// Returns the source's top-left cell when the target covers the source in both dimensions,
        /// and a CalcError.Value value otherwise.
        /// </summary>
        private CalcValue ExpandScalar(CalcReferenceBase source, int targetRows, int targetCols)
        {
            if (targetRows >= source.RowCount && targetCols >= source.ColumnCount)
            {
                return source.GetCell(0, 0);
            }
            else
            {
                return new CalcValue() { ErrorValue = CalcError.Value };
            }
        }
    }
    #endregion

    #region WRAPROWS
    /// <summary>
    /// Lays out a one-row or one-column source in rows of wrapCount cells each, padding the
    /// unfilled end of the last row.
    /// </summary>
    internal class WrapRowsFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public WrapRowsFunction()
            : base("WRAPROWS")
        {
            // The operands are the source vector, the wrap count and the pad value.
            this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value));
            this.IsRangeResult = true;
        }

        /// <summary>
        /// Checks the source shape and wrap count, then either wraps the whole source into a new
        /// grid or, for array options, fills one value per position.
        /// </summary>
        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase array = args.EvaluateAt(context, 0);
            CalcReferenceBase wrapCountArg = args.EvaluateAt(context, 1);
            CalcReferenceBase padArg = args.EvaluateAt(context, 2);
            if (context.Error != CalcError.None)
            {
                return null;
            }

            int rows = 1;
            int cols = 1;
            // Besides the wrap count, a single-area pad argument also widens the grid, so an array
            // pad switches evaluation to the per-position path.
            rows = System.Math.Max(rows, wrapCountArg == null ? 0 : wrapCountArg.RowCount);
            cols = System.Math.Max(cols, wrapCountArg == null ? 0 : wrapCountArg.ColumnCount);
            if (padArg != null && padArg.AreaCount == 1)
            {
                rows = System.Math.Max(rows, padArg.RowCount);
                cols = System.Math.Max(cols, padArg.ColumnCount);
            }
            CalcError error;
            CellMatrix grid = new CellMatrix(rows, cols, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
            if (array == null)
            {
                ArrayHelpers.FillWithError(ref grid, CalcError.Value);
            }
            else
            {
                for (int row = 0; row < rows; row++)
                    for (int col = 0; col < cols; col++)
                    {
                        error = CalcError.None;
                        int wrapCount = 0;
                        // wrapCount stays 0 when the argument is missing, and the check further
                        // down turns that into CalcError.Num.
                        if (wrapCountArg != null)
                            wrapCount = ArrayHelpers.GetInteger(context, wrapCountArg, ref error, row, col, ArrayHelpers.MatchMode.LogicalIsInvalid);
                        if (error != CalcError.None)
                        {
                            grid[row, col] = new CalcValue() { ErrorValue = error };
                        }
                        else if (array.RowCount != 1 && array.ColumnCount != 1)
                        {
                            grid[row, col] = new CalcValue() { ErrorValue = CalcError.Value };
                        }
                        else
                        {
                            // A missing or non-positive wrap count is CalcError.Num.
                            if (wrapCountArg == null || wrapCount < 1)
                            {
                                grid[row, col] = new CalcValue() { ErrorValue = CalcError.Num };
                            }
                            else
                            {
                                if (rows == 1 && cols == 1)
                                {
                                    // Because one dimension is 1, mxCount is the number of source
                                    // cells. colsResult holds the output row count, rounded up: 5
                                    // cells with wrapCount 2 gives 2 + 1 = 3 rows.
                                    var mxCount = System.Math.Max(array.RowCount, array.ColumnCount);
                                    var colsResult = mxCount / wrapCount + (mxCount % wrapCount != 0 ? 1 : 0);
                                    var pad_with = ArrayHelpers.GetCellValue(padArg, 0, 0);
                                    // The clamp comes after colsResult is computed, so a wrap
                                    // count above the cell count gives a single row exactly
                                    // mxCount wide. Example: 3 cells with wrapCount 5 give one row
                                    // of 3 cells and no padding.
                                    wrapCount = System.Math.Min(wrapCount, mxCount);
                                    grid = new CellMatrix(colsResult, wrapCount, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                                    int outRow = 0;
                                    int outCol = 0;
                                    for (int srcRow = 0; srcRow < array.RowCount; srcRow++)
                                    {
                                        for (int srcCol = 0; srcCol < array.ColumnCount; srcCol++)
                                        {
                                            // The row advances only just before writing a cell
                                            // that no longer fits, so a source that fills the last
                                            // row exactly never steps past the grid.
                                            if (outCol == wrapCount)
                                            {
                                                outCol = 0;
                                                outRow++;
                                            }
                                            grid[outRow, outCol] = array.GetCell(srcRow, srcCol);
                                            outCol++;
                                        }
                                    }
                                    // Only the unfilled tail of the last row is padded. Example: 5
                                    // cells with wrapCount 2 end at outRow 2, outCol 1, so one pad
                                    // cell goes to [2,1]; when the cells divide evenly, outCol
                                    // already equals wrapCount and nothing is padded.
                                    while (outCol < wrapCount)
                                    {
                                        grid[outRow, outCol] = pad_with;
                                        outCol++;
                                    }
                                }
                                else
                                {
                                    grid[row, col] = array.GetCell(0, 0);
                                }
                            }
                        }
                    }
            }

            CalcRange result = new CalcRange(context.Context, true);
            result.OnArea(grid);
            return result;
        }
    }
    #endregion

    #region WRAPCOLS
    /// <summary>
    /// Column-wise counterpart of WRAPROWS: fills columns of wrapCount cells from top to bottom,
    /// moves right, and pads the bottom of the last column.
    /// </summary>
    internal class WrapColsFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public WrapColsFunction()
            : base("WRAPCOLS")
        {
            this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value));
            this.IsRangeResult = true;
        }

        /// <summary>
        /// Uses the same argument checks and grid sizing as WRAPROWS, with the output laid out by
        /// column instead of by row.
        /// </summary>
        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase array = args.EvaluateAt(context, 0);
            CalcReferenceBase wrapCountArg = args.EvaluateAt(context, 1);
            CalcReferenceBase padArg = args.EvaluateAt(context, 2);
            if (context.Error != CalcError.None)
            {
                return null;
            }

            int rows = 1;
            int cols = 1;
            rows = System.Math.Max(rows, wrapCountArg == null ? 0 : wrapCountArg.RowCount);
            cols = System.Math.Max(cols, wrapCountArg == null ? 0 : wrapCountArg.ColumnCount);
            if (padArg != null && padArg.AreaCount == 1)
            {
                rows = System.Math.Max(rows, padArg.RowCount);
                cols = System.Math.Max(cols, padArg.ColumnCount);
            }
            CalcError error;
            CellMatrix grid = new CellMatrix(rows, cols, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
            if (array == null)
            {
                ArrayHelpers.FillWithError(ref grid, CalcError.Value);
            }
            else
            {
                for (int row = 0; row < rows; row++)
                    for (int col = 0; col < cols; col++)
                    {
                        error = CalcError.None;
                        int wrapCount = 0;
                        if (wrapCountArg != null)
                            wrapCount = ArrayHelpers.GetInteger(context, wrapCountArg, ref error, row, col, ArrayHelpers.MatchMode.LogicalIsInvalid);
                        // The error, source-shape and wrap-count checks match WRAPROWS, with the
                        // same error for each case.
                        if (error != CalcError.None)
                        {
                            grid[row, col] = new CalcValue() { ErrorValue = error };
                        }
                        else if (array.RowCount != 1 && array.ColumnCount != 1)
                        {
                            grid[row, col] = new CalcValue() { ErrorValue = CalcError.Value };
                        }
                        else
                        {
                            if (wrapCountArg == null || wrapCount < 1)
                            {
                                grid[row, col] = new CalcValue() { ErrorValue = CalcError.Num };
                            }
                            else
                            {
                                if (rows == 1 && cols == 1)
                                {
                                    var mxCount = System.Math.Max(array.RowCount, array.ColumnCount);
                                    // rowsResult holds the output column count here, rounded up: 7
                                    // cells with wrapCount 3 gives 2 + 1 = 3 columns, in a grid of
                                    // wrapCount rows by rowsResult columns.
                                    var rowsResult = mxCount / wrapCount + (mxCount % wrapCount != 0 ? 1 : 0);
                                    var padWith = ArrayHelpers.GetCellValue(padArg, 0, 0);
                                    // The same clamp as in WRAPROWS: a wrap count above the cell
                                    // count gives a single column exactly mxCount tall.
                                    wrapCount = System.Math.Min(wrapCount, mxCount);
                                    grid = new CellMatrix(wrapCount, rowsResult, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                                    int outRow = 0;
                                    int outCol = 0;
                                    for (int srcRow = 0; srcRow < array.RowCount; srcRow++)
                                    {
                                        for (int srcCol = 0; srcCol < array.ColumnCount; srcCol++)
                                        {
                                            // This is the WRAPROWS wrap with the roles swapped:
                                            // outRow is post-incremented on each write and resets
                                            // to 0, with a new column, only when the next cell
                                            // needs room.
                                            if (outRow == wrapCount)
                                            {
                                                outRow = 0;
                                                outCol++;
                                            }
                                            grid[outRow++, outCol] = array.GetCell(srcRow, srcCol);
                                        }
                                    }
                                    // Pads the rest of the last column. Example: 7 cells with
                                    // wrapCount 3 end at outRow 1 in column 2, so rows 1 and 2 of
                                    // that column get the pad value.
                                    while (outRow < wrapCount)
                                    {
                                        grid[outRow++, outCol] = padWith;
                                    }
                                }
                                else
                                {
                                    grid[row, col] = array.GetCell(0, 0);
                                }

                            }
                        }
                    }
            }

            CalcRange result = new CalcRange(context.Context, true);
            result.OnArea(grid);
            return result;
        }
    }
    #endregion

    #region Database Functions
    /// <summary>
    /// Splits a flat argument list into field and criteria pairs for comparison-based matching.
    /// </summary>
    internal static class CriteriaParser
    {
        /// <summary>
        /// Pairs are read as arguments[2i] (field) and arguments[2i+1] (criteria), and count is
        /// Length / 2, so a trailing unpaired argument is ignored. The three output arrays are
        /// parallel: entry i of fields, operators and values describes pair i.
        /// </summary>
        public static void ParseCriteria(CalcReferenceBase[] arguments, out int count, out CalcReferenceBase[] fields, out CompareOp[] operators, out object[] values)
        {
            count = arguments.Length / 2;
            fields = new CalcReferenceBase[count];
            operators = new CompareOp[count];
            values = new object[count];
            // The settings and formats come from the first argument, so the array must be
            // non-empty even when count works out to 0.
            var array = arguments[0];
            CalcSettings settings = array.Context;
            InvariantFormats calcContext = array.Calc;

            for (int i = 0; i < count; i++)
            {
                var index = i * 2;
                fields[i] = arguments[index];
                // A null criteria argument is treated as an equals-to comparison against the empty
                // string.
                if (arguments[index + 1] == null)//Empty
                {
                    operators[i] = CompareOp.EqualsTo;
                    values[i] = "";
                }
                else
                {
                    var ev = arguments[index + 1].GetValue();
                    // Any other criteria value is split by ValueConversion.ParseCriteria into a
                    // comparison operator and a comparison value, using the settings taken from
                    // the first argument.
                    ValueConversion.ParseCriteria(settings, ev, out operators[i], out values[i], calcContext, false);
                }
            }
        }
    }
    #endregion

    #region DAVERAGE
    /// <summary>
    /// Averages the numeric values produced by DatabaseIterator for the given database, field and
    /// criteria.
    /// </summary>
    internal class DAverageFunction : NumberFunction
    {
        public DAverageFunction()
            : base("DAVERAGE")
        {
            // The field operand is flagged Element while the database and criteria are Value
            // operands; the field is read as a single scalar below.
            this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Value));
        }

        /// <summary>
        /// Sums and counts the numeric iterator values, stopping at the first error value, and
        /// divides at the end.
        /// </summary>
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase database = args.EvaluateAt(context, 0);
            CalcValue field = args.GetScalarAt(context, 1);
            CalcReferenceBase criteria = args.EvaluateAt(context, 2);
            // A missing database or criteria throws instead of setting context.Error.
            if (database == null || criteria == null)
            {
                throw new System.ArgumentNullException("arguments");
            }

            // The field must be text or a number; any other kind fails with CalcError.Value before
            // iteration starts.
            if (field.RawType != ValueKind2.Text && field.RawType != ValueKind2.Number)
            {
                context.Error = CalcError.Value;
                return 0.0;
            }

            double sum = 0.0;
            int count = 0;
            DatabaseIterator iterator = new DatabaseIterator(database, field, criteria);
            while (iterator.MoveNext())
            {
                CalcValue current = iterator.Current;
                // Only numbers contribute, other non-error kinds are skipped, and an error value
                // ends evaluation with that error. Example: values 4, "x" and 6 give sum 10 over
                // count 2, which is 5.
                if (current.RawType == ValueKind2.Number)
                {
                    sum += current.NumberValue;
                    count++;
                }
                else if (current.RawType == ValueKind2.Error)
                {
                    context.Error = current.ErrorValue;
                    return 0.0;
                }
            }

            // With no numeric value the average is undefined, so it becomes CalcError.Div0.
            if (count == 0)
            {
                context.Error = CalcError.Div0;
                return 0.0;
            }

            return sum / (double)count;
        }
    }
    #endregion

    #region DCOUNT
    /// <summary>
    /// Counts iterator values: only numbers when a field is given, and every non-error value when
    /// it is not.
    /// </summary>
    internal class DCountFunction : NumberFunction
    {
        public DCountFunction()
            : base("DCOUNT")
        {
            this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Value));
        }

        /// <summary>
        /// Reads the field only when it is pending, validates it when present and passes it,
        /// possibly null, to DatabaseIterator.
        /// </summary>
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase database = args.EvaluateAt(context, 0);
            // field stays null unless args.IsPending(1) is true, and that null is handed to
            // DatabaseIterator as it is.
            CalcValue? field = null;
            if (args.IsPending(1))
            {
                field = args.GetScalarAt(context, 1);
            }
            CalcReferenceBase criteria = args.EvaluateAt(context, 2);
            if (database == null || criteria == null)
            {
                throw new System.ArgumentNullException("arguments");
            }
            // A field that is present must be text or a number, or the call fails with
            // CalcError.Value.
            if (field != null)
            {
                CalcValue value = field.Value;
                if (value.RawType != ValueKind2.Text)
                {
                    CalcValue value2 = field.Value;
                    if (value2.RawType != ValueKind2.Number)
                    {
                        context.Error = CalcError.Value;
                        return 0.0;
                    }
                }
            }
            int count = 0;
            DatabaseIterator iterator = new DatabaseIterator(database, field, criteria);
            while (iterator.MoveNext())
            {
                CalcValue current = iterator.Current;
                // The two ifs are independent. With a field, a number is counted and the else-if
                // still checks for errors; without a field, any non-error value is counted. In
                // both cases an error value ends evaluation with that error.
                if (field != null && current.RawType == ValueKind2.Number)
                    count++;
                if (field == null && current.RawType != ValueKind2.Error)
                    count++;
                else if (current.RawType == ValueKind2.Error)
                {
                    context.Error = current.ErrorValue;
                    return 0.0;
                }
            }
            return (double)count;
        }
    }
    #endregion

    #region DCOUNTA
    /// <summary>
    /// Counts the iterator values: non-empty ones when a field is given, and all of them when no
    /// field is given, stopping at the first error.
    /// </summary>
    internal class DCountAFunction : NumberFunction
    {
        public DCountAFunction()
            : base("DCOUNTA")
        {
            this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Value));
        }

        /// <summary>
        /// Reads and validates the optional field as DCOUNT does, then counts while stopping at the
        /// first error value.
        /// </summary>
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase database = args.EvaluateAt(context, 0);
            CalcValue? field = null;
            if (args.IsPending(1))
            {
                field = args.GetScalarAt(context, 1);
            }
            CalcReferenceBase criteria = args.EvaluateAt(context, 2);
            if (database == null || criteria == null)
            {
                throw new System.ArgumentNullException("arguments");
            }
            if (field != null)
            {
                CalcValue value = field.Value;
                if (value.RawType != ValueKind2.Text)
                {
                    CalcValue value2 = field.Value;
                    if (value2.RawType != ValueKind2.Number)
                    {
                        context.Error = CalcError.Value;
                        return 0.0;
                    }
                }
            }
            int count = 0;
            DatabaseIterator iterator = new DatabaseIterator(database, field, criteria);
            while (iterator.MoveNext())
            {
                CalcValue current = iterator.Current;
                // Errors are checked before counting, so an error value is never counted and it
                // ends the call.
                if (current.RawType == ValueKind2.Error)
                {
                    context.Error = current.ErrorValue;
                    return 0.0;
                }
                // With a field, empty values are skipped; without one, each value the iterator
                // yields is counted.
                if (field != null)
                {
                    if (current.RawType != ValueKind2.Empty)
                    {
                        count++;
                    }
                }
                else
                {
                    count++;
                }
            }
            return (double)count;
        }
    }
    #endregion
    #region DGET
    /// <summary>
    /// Returns the one field value that DatabaseIterator yields for the given database, field and
    /// criteria.
    /// </summary>
    internal class DGetFunction : ElementFunction
    {
        public DGetFunction()
            : base("DGET")
        {
            this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Value));
        }

        /// <summary>
        /// Validates the field, then asks the iterator for at most two values to tell none, one and
        /// several matches apart.
        /// </summary>
        protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase database = args.EvaluateAt(context, 0);
            CalcValue field = args.GetScalarAt(context, 1);
            CalcReferenceBase criteria = args.EvaluateAt(context, 2);
            // A default CalcValue is what the call returns alongside each early error.
            CalcValue result = new CalcValue();
            if (database == null || criteria == null)
            {
                throw new System.ArgumentNullException("arguments");
            }
            if (field.RawType != ValueKind2.Text && field.RawType != ValueKind2.Number)
            {
                context.Error = CalcError.Value;
                return result;
            }

            DatabaseIterator iterator = new DatabaseIterator(database, field, criteria);

            // Exactly one value is expected: none gives CalcError.Value, and a second gives
            // CalcError.Num, in which case the first value is still returned with the error set.
            if (iterator.MoveNext())
            {
                result = iterator.Current;
                if (iterator.MoveNext())
                {
                    context.Error = CalcError.Num;
                    return result;
                }
            }
            else
            {
                context.Error = CalcError.Value;
                return result;
            }

            return result;
        }
    }
    #endregion

    #region DMAX
    /// <summary>
    /// Finds the largest numeric value from the iterator; non-numeric values are skipped and error
    /// values end the call.
    /// </summary>
    internal class DMaxFunction : NumberFunction
    {
        public DMaxFunction()
            : base("DMAX")
        {
            this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Value));
        }

        /// <summary>
        /// Tracks the running maximum over numeric iterator values and reports an error when no
        /// number is found.
        /// </summary>
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase database = args.EvaluateAt(context, 0);
            CalcValue field = args.GetScalarAt(context, 1);
            CalcReferenceBase criteria = args.EvaluateAt(context, 2);
            if (database == null || criteria == null)
            {
                throw new System.ArgumentNullException("arguments");
            }
            if (field.RawType != ValueKind2.Text && field.RawType != ValueKind2.Number)
            {
                context.Error = CalcError.Value;
                return 0.0;
            }
            DatabaseIterator iterator = new DatabaseIterator(database, field, criteria);
            // found records that at least one number was seen, so the first number overwrites the
            // double.MinValue seed without a comparison, and a run with no numbers can be told
            // apart. Example: -5 then -2 sets max to -5 and then to -2.
            bool found = false;
            double max = double.MinValue;
            while (iterator.MoveNext())
            {
                CalcValue current = iterator.Current;
                if (current.RawType == ValueKind2.Number)
                {
                    if (!found || current.NumberValue > max)
                    {
                        max = current.NumberValue;
                    }
                    found = true;
                }
                else if (current.RawType == ValueKind2.Error)
                {
                    context.Error = current.ErrorValue;
                    return 0.0;
                }
            }
            // With no numbers at all the result is CalcError.Value rather than 0.
            if (!found)
            {
                context.Error = CalcError.Value;
                return 0.0;
            }
            return max;
        }
    }
    #endregion
}

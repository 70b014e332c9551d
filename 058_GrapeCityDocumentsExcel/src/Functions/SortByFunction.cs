/*
 * Implements dynamic-array functions that return a CalcRange wrapping a freshly built CellMatrix
 * instead of a single number. SORTBY sorts the row or column indexes of its first argument, using
 * comparers that try each by-array key in turn, and then copies cells in that order. UNIQUE
 * compares rows or columns in pairs and keeps either first occurrences or only the ones that
 * appear once. SINGLE reduces a reference to one cell, choosing the cell in the caller's row or
 * column for a one-column or one-row reference. QUERY yields #NAME! on every call.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Functions
{
    // SORTBY of Excel
    class SortByFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public SortByFunction()
            : base(new string[] { "SORTBY" })
        {
            // One array operand comes first, followed by pairs of a by-array and a numeric sort
            // order.
            FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
            VariableArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Number, 1, false, false) });
            IsRangeResult = true;
        }

        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader cci)
        {
            var sort = new SortContext();
            sort.Context = context;
            var array = cci.EvaluateAt(context, 0);
            // Each pair adds one key, so 5 arguments give 2 keys; an unpaired trailing by-array is
            // dropped by the integer division.
            var count = (cci.Count - 1) / 2;
            sort.Ranges = new CalcReferenceBase[count];
            sort.Orders = new int[count];
            var rows = 1;
            var cols = 1;
            for (var i = 0; i < count; i++)
            {
                sort.Ranges[i] = cci.EvaluateAt(context, i * 2 + 1);
                if (sort.Ranges[i] == null)
                {
                    context.Error = CalcError.Value;
                    return null;
                }

                // The first by-array decides the sort direction. It must be a single row or
                // column, and its row count or its column count must equal the array's; every
                // later by-array must have exactly its shape.
                if (i == 0)
                {
                    rows = sort.Ranges[i].RowCount;
                    cols = sort.Ranges[i].ColumnCount;
                    if (rows > 1 && cols > 1 ||
                        rows != array.RowCount && cols != array.ColumnCount)
                    {
                        context.Error = CalcError.Value;
                        return null;
                    }
                }
                else if (sort.Ranges[i].RowCount != rows ||
                    sort.Ranges[i].ColumnCount != cols)
                {
                    context.Error = CalcError.Value;
                    return null;
                }

                // Orders are truncated to int and must be 1 or -1, otherwise #VALUE!; multiplying
                // a comparison by -1 reverses it.
                sort.Orders[i] = (int)cci.GetNumberAt(context, i * 2 + 2);
                if (sort.Orders[i] != 1 && sort.Orders[i] != -1)
                {
                    context.Error = CalcError.Value;
                    return null;
                }
            }

            var rowCount = array.RowCount;
            var columnCount = array.ColumnCount;
            // A by-array with more than one row sorts the array's rows; otherwise, including a 1x1
            // by-array, the columns are sorted.
            if (rows > 1)
            {
                var rowIndexes = new List<int>();
                for (var i = 0; i < rowCount; i++)
                {
                    rowIndexes.Add(i);
                }
                // List.Sort is not stable, so rows whose keys all compare equal may come out in
                // any relative order.
                rowIndexes.Sort(sort.CompareRows);

                // Row i of the result is filled from row rowIndexes[i] of the array.
                var rowValues = new CellMatrix(rowCount, columnCount, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                for (var i = 0; i < rowCount; i++)
                {
                    for (var j = 0; j < columnCount; j++)
                    {
                        rowValues[i, j] = array.GetCell(rowIndexes[i], j);
                    }
                }
                var rowResult = new CalcRange(sort.Context.Context, true);
                rowResult.OnArea(rowValues);
                return rowResult;
            }

            var columnIndexes = new List<int>();
            for (var i = 0; i < columnCount; i++)
            {
                columnIndexes.Add(i);
            }
            // Columns are sorted the same way as rows, and column j of the result is filled from
            // column columnIndexes[j].
            columnIndexes.Sort(sort.CompareColumns);

            var columnValues = new CellMatrix(rowCount, columnCount, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
            for (var i = 0; i < rowCount; i++)
            {
                for (var j = 0; j < columnCount; j++)
                {
                    columnValues[i, j] = array.GetCell(i, columnIndexes[j]);
                }
            }
            var columnResult = new CalcRange(sort.Context.Context, true);
            columnResult.OnArea(columnValues);
            return columnResult;
        }

        /// <summary>
        /// Bundles the by-arrays, their orders and the evaluation context so that instance methods
        /// can serve as the Comparison delegates passed to List.Sort.
        /// </summary>
        private sealed class SortContext
        {
            public CalcReferenceBase[] Ranges;
            public EvalContext Context;
            public int[] Orders;

            /// <summary>
            /// Compares two row indexes one key at a time, reading column 0 of each by-array. The
            /// first key whose cells differ decides, scaled by its order, and if every key ties the
            /// result is 0.
            /// </summary>
            internal int CompareRows(int first, int second)
            {
                for (var i = 0; i < Ranges.Length; i++)
                {
                    var x = Ranges[i].GetCell(first, 0);
                    var y = Ranges[i].GetCell(second, 0);
                    var err = CalcError.None;
                    var compared = ValueComparer.CompareValues(ref err, Context.Context.SheetContext, x, y);
                    if (compared != 0)
                    {
                        return compared * Orders[i];
                    }
                }
                return 0;
            }

            /// <summary>
            /// Compares two column indexes the same way as CompareRows, reading row 0 of each
            /// by-array.
            /// </summary>
            internal int CompareColumns(int first, int second)
            {
                for (var i = 0; i < Ranges.Length; i++)
                {
                    var x = Ranges[i].GetCell(0, first);
                    var y = Ranges[i].GetCell(0, second);
                    var err = CalcError.None;
                    var compared = ValueComparer.CompareValues(ref err, Context.Context.SheetContext, x, y);
                    if (compared != 0)
                    {
                        return compared * Orders[i];
                    }
                }
                return 0;
            }
        }
    }

    // UNIQUE of Excel
    class UniqueFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public UniqueFunction()
            : base(new string[] { "UNIQUE" })
        {
            // The operands are the array, whether to compare columns instead of rows, and whether
            // to keep only entries that occur exactly once.
            FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value, ArgumentValueFlags.Logical, ArgumentValueFlags.Logical });
            IsRangeResult = true;
        }

        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader cci)
        {
            var array = cci.EvaluateAt(context, 0);
            var byColumn = cci.GetLogicalAt(context, 1);
            var exactlyOnce = cci.GetLogicalAt(context, 2);
            var blankFound = false;
            var sheet = array.Sheet;

            if (byColumn)
            {
                var columnCount = array.ColumnCount;
                if (sheet != null)
                {
                    // When the array has a sheet, the scan stops at the used range's column count,
                    // so columns past it are never compared one by one.
                    columnCount = System.Math.Min(array.ColumnCount, sheet.UsedRange.ColumnCount);
                }

                var columnIndexes = new List<int>();
                // Marks later columns already matched to an earlier one, so they are never used as
                // a starting point and never added.
                var columnDuplicated = new bool[columnCount];
                for (var i = 0; i < columnCount; i++)
                {
                    if (columnDuplicated[i])
                    {
                        continue;
                    }

                    var unique = true;
                    // Each unmarked column is compared with every later column; any match marks
                    // the later one and makes this one not unique.
                    for (var j = i + 1; j < columnCount; j++)
                    {
                        if (AreColumnsEqual(array, i, j, context.Context.SheetContext))
                        {
                            columnDuplicated[j] = true;
                            unique = false;
                        }
                    }

                    // Only the first blank column found is checked. If the array extends past the
                    // scanned count, a unique blank column is treated as repeated by the unscanned
                    // tail, so exactlyOnce drops it.
                    if (!blankFound && IsBlank(array, i, false))
                    {
                        blankFound = true;
                        if (unique && array.ColumnCount > columnCount)
                        {
                            unique = false;
                        }
                    }

                    // A column is kept when it is unique, or whenever exactlyOnce is false, so
                    // duplicates survive only as their first occurrence.
                    if (unique || !exactlyOnce)
                    {
                        columnIndexes.Add(i);
                    }
                }

                // With no blank column seen but an unscanned tail, index columnCount stands for
                // that tail. It is skipped only when exactlyOnce is set and more than one tail
                // column exists, so 10 columns capped at 8 add nothing under exactlyOnce.
                if (!blankFound && array.ColumnCount > columnCount)
                {
                    if (!exactlyOnce || array.ColumnCount - columnCount == 1)
                    {
                        columnIndexes.Add(columnCount);
                    }
                }

                // If nothing is kept, the result is #CALC!.
                if (columnIndexes.Count == 0)
                {
                    context.Error = CalcError.Calc;
                    return null;
                }

                // The result keeps every row of the array and copies only the kept columns, in
                // their original order.
                var columnValues = new CellMatrix(array.RowCount, columnIndexes.Count, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                for (var i = 0; i < array.RowCount; i++)
                {
                    for (var j = 0; j < columnIndexes.Count; j++)
                    {
                        columnValues[i, j] = array.GetCell(i, columnIndexes[j]);
                    }
                }
                var columnResult = new CalcRange(context.Context, true);
                columnResult.OnArea(columnValues);
                return columnResult;
            }

            // The row path mirrors the column path above, using the used range's row count,
            // AreRowsEqual, and a blank-row check.
            var rowCount = array.RowCount;
            if (sheet != null)
            {
                rowCount = System.Math.Min(array.RowCount, sheet.UsedRange.RowCount);
            }

            var rowIndexes = new List<int>();
            var rowDuplicated = new bool[rowCount];
            for (var i = 0; i < rowCount; i++)
            {
                if (rowDuplicated[i])
                {
                    continue;
                }

                var unique = true;
                for (var j = i + 1; j < rowCount; j++)
                {
                    if (AreRowsEqual(array, i, j, context.Context.SheetContext))
                    {
                        rowDuplicated[j] = true;
                        unique = false;
                    }
                }

                if (!blankFound && IsBlank(array, i, true))
                {
                    blankFound = true;
                    if (unique && array.RowCount > rowCount)
                    {
                        unique = false;
                    }
                }

                if (unique || !exactlyOnce)
                {
                    rowIndexes.Add(i);
                }
            }

            if (!blankFound && array.RowCount > rowCount)
            {
                if (!exactlyOnce || array.RowCount - rowCount == 1)
                {
                    rowIndexes.Add(rowCount);
                }
            }

            if (rowIndexes.Count == 0)
            {
                context.Error = CalcError.Calc;
                return null;
            }

            var rowValues = new CellMatrix(rowIndexes.Count, array.ColumnCount, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
            for (var i = 0; i < rowIndexes.Count; i++)
            {
                for (var j = 0; j < array.ColumnCount; j++)
                {
                    rowValues[i, j] = array.GetCell(rowIndexes[i], j);
                }
            }
            var rowResult = new CalcRange(context.Context, true);
            rowResult.OnArea(rowValues);
            return rowResult;
        }

        /// <summary>
        /// Returns true when every cell of the given row (when isRow) or column has type Empty; a
        /// direction with no cells also counts as blank.
        /// </summary>
        private bool IsBlank(CalcReferenceBase array, int index, bool isRow)
        {
            if (isRow)
            {
                for (int count = array.ColumnCount, i = 0; i < count; i++)
                {
                    var value = array.GetCell(index, i);
                    if (value.Type != ValueKind2.Empty)
                    {
                        return false;
                    }
                }
            }
            else
            {
                for (int count = array.RowCount, i = 0; i < count; i++)
                {
                    if (array.GetCell(i, index).Type != ValueKind2.Empty)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Two rows are equal only when CompareValues returns 0 at every column position.
        /// </summary>
        private bool AreRowsEqual(CalcReferenceBase array, int first, int second, CalcSettings settings)
        {
            var count = array.ColumnCount;
            var err = CalcError.None;
            for (var i = 0; i < count; i++)
            {
                var x = array.GetCell(first, i);
                var y = array.GetCell(second, i);
                if (ValueComparer.CompareValues(ref err, settings, x, y) != 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Two columns are equal only when CompareValues returns 0 at every row position.
        /// </summary>
        private bool AreColumnsEqual(CalcReferenceBase array, int first, int second, CalcSettings settings)
        {
            var count = array.RowCount;
            var err = CalcError.None;
            for (var i = 0; i < count; i++)
            {
                var x = array.GetCell(i, first);
                var y = array.GetCell(i, second);
                if (ValueComparer.CompareValues(ref err, settings, x, y) != 0)
                {
                    return false;
                }
            }
            return true;
        }
    }

    // SINGLE of Excel
    class SingleFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public SingleFunction()
            : base(new string[] { "SINGLE" })
        {
            ResultType = ArgumentValueFlags.Number | ArgumentValueFlags.Text | ArgumentValueFlags.Logical | ArgumentValueFlags.Error | ArgumentValueFlags.CellReference;
            FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
            IsRangeResult = true;
        }

        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader cci)
        {
            var arg0 = cci.EvaluateAt(context, 0);
            // A single cell is returned unchanged.
            if (arg0.AreaCount == 1 &&
                arg0.RowCount == 1 &&
                arg0.ColumnCount == 1)
            {
                return arg0;
            }
            else  if (arg0.RefKind == ReferenceKind2.Reference)
            {
                var err = CalcError.None;
                // Only the first address of the reference is considered.
                var addrs = arg0.GetRanges(context.Sheet.Name, ref err).First();

                // For a one-row reference, the cell in context.ColumnOffset's column is chosen
                // when that column lies within the reference. So a row spanning columns 2 to 5,
                // evaluated at offset 3, yields the cell at its row and column 3.
                if (addrs.RowCount == 1)
                {
                    if (context.ColumnOffset >= addrs.Column &&
                        context.ColumnOffset <= addrs.LastColumn)
                    {
                        var refv = new CellReference()
                        {
                            SheetIndex = addrs.SheetIndex,
                            Flags = ReferenceFlags.Row | ReferenceFlags.Column,
                            Row = addrs.Row,
                            Column = context.ColumnOffset,
                            SheetName = addrs.SheetName
                        };
                        var result = new CalcRange(context.Context, true);
                        result.SetReference(refv);
                        return result;
                    }
                }
                else if (addrs.ColumnCount == 1)
                {
                    // For a one-column reference, the cell in context.RowOffset's row is chosen in
                    // the same way.
                    if (context.RowOffset >= addrs.Row &&
                        context.RowOffset <= addrs.LastRow)
                    {
                        var refv = new CellReference()
                        {
                            SheetIndex = addrs.SheetIndex,
                            Flags = ReferenceFlags.Row | ReferenceFlags.Column,
                            Row = context.RowOffset,
                            Column = addrs.Column,
                            SheetName = addrs.SheetName
                        };
                        var result = new CalcRange(context.Context, true);
                        result.SetReference(refv);
                        return result;
                    }
                }
                // #VALUE! エラーが返されます
                context.Error = CalcError.Value;
                return null;
            }
            // A value of several cells that is not a reference yields its top-left element.
            var result2 = new CalcRange(context.Context, true);
            result2.OnValue(arg0.GetCell(0, 0));
            return result2;
        }
    }

    // QUERY of Excel
    class QueryFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public QueryFunction()
            : base(new string[] { "QUERY" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Value, 255);
        }

        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader cci)
        {
            // The context is set to #NAME!, and an empty range is returned whatever the arguments.
            context.Error = CalcError.Name;
            return new CalcRange(context.Context, true);
        }
    }
}

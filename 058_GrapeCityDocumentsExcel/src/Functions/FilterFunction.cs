/*
 * Implements the FILTER and SORT sheet functions, and both return a new CalcRange that wraps a
 * freshly built CellMatrix, except where FILTER hands back an argument as is. FILTER checks that
 * its include mask is one row, one column or one cell and that its length matches the source. It
 * then keeps the source rows or columns whose mask entry converts to true, or falls back to the
 * third argument when none do. SORT never moves cells while sorting: it bubble-sorts a list of row
 * or column indices with Compare and then copies the source through the permuted indices. Compare
 * puts empty cells last and flips the sign of other comparisons for descending order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
    #region w

    /// <summary>
    /// FILTER関数
    /// </summary>
    internal class FilterFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public FilterFunction()
            : base(new string[] { "FILTER" })
        {
            FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value, ArgumentValueFlags.Value, ArgumentValueFlags.Value });
            IsRangeResult = true;
        }


        /// <summary>
        /// All three arguments are evaluated before any check, so a failing fallback argument is
        /// evaluated even when the mask selects something; d is only consulted when nothing is
        /// selected.
        /// </summary>
        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader c)
        {
            CalcReferenceBase a = c.EvaluateAt(context, 0);
            CalcReferenceBase b = c.EvaluateAt(context, 1);
            CalcReferenceBase d = c.EvaluateAt(context, 2); // 該当しない場合
            // A null source keeps an error already recorded by argument evaluation and only sets
            // #VALUE! when none was set.
            if (a == null)
            {
                if (context.Error == CalcError.None)
                    context.Error = CalcError.Value;
                return null;
            }
            // The mask may be one cell, one row or one column; a 3x2 mask, for example, is
            // rejected with #VALUE!.
            if (b == null || (b.RowCount > 1 && b.ColumnCount > 1))
            {
                context.Error = CalcError.Value;
                return null;
            }
            // A mask longer than one cell must match the source along its own axis: a 5x1 mask
            // needs a source with 5 rows, and a 1x4 mask needs 4 columns. A 1x1 mask skips both
            // tests.
            if (b.RowCount > 1 && b.RowCount != a.RowCount || b.ColumnCount > 1 && b.ColumnCount != a.ColumnCount)
            {
                context.Error = CalcError.Value;
                return null;
            }

            if (b.RowCount == 1 && b.ColumnCount == 1) // スカラー値で絞り込む場合、aはベクトルでなければならない
            {
                // The test fails only when both dimensions differ from 1, so a 1x4 or 4x1 source
                // passes and a 3x3 source is #VALUE!.
                if (a.RowCount != 1 && a.ColumnCount != 1)
                {
                    context.Error = CalcError.Value;
                    return null;
                }
                var exception = CalcError.None;
                // Any error from the conversion lands in the local exception and is not looked at.
                // A true scalar returns the source reference object itself rather than a copy.
                if ((ValueConversion.ToBool(b.GetCell(0, 0), ref exception, context.Context.SheetContext)))
                    return a;

                if (d != null)
                    return d;

                // With no fallback argument, an empty selection becomes #CALC!.
                context.Error = CalcError.Calc;
                return null;
            }
            else if (b.RowCount > 1)
            {
                // In the column-mask branch, each mask row is read at column 0: a mask
                // {TRUE;FALSE;TRUE} gives the indices 0 and 2.
                var indicesToHit = new List<int>();
                for (var i = 0; i < b.RowCount; i++)
                {
                    var exception = CalcError.None;
                    if ((ValueConversion.ToBool(b.GetCell(i, 0), ref exception, context.Context.SheetContext)))
                    {
                        indicesToHit.Add(i);
                    }
                }

                if (indicesToHit.Count == 0)
                {
                    if (d != null)
                        return d;

                    context.Error = CalcError.Calc;
                    return null;
                }

                // The result has one row per hit and every source column: hits 0 and 2 on a 4x3
                // source give a 2x3 matrix that holds source rows 0 and 2 in their original order.
                CellMatrix array = new CellMatrix(indicesToHit.Count, a.ColumnCount, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                for (var ii = 0; ii < indicesToHit.Count; ii++)
                {
                    for (var jj = 0; jj < a.ColumnCount; jj++)
                    {
                        array[ii, jj] = a.GetCell(indicesToHit[ii], jj);
                    }
                }
                // The matrix is handed to a new CalcRange through OnArea; the later branch does
                // the same.
                CalcRange result = new CalcRange(context.Context, true);
                result.OnArea(array);
                return result;
            }
            else
            {
                // The row-mask branch mirrors the column-mask branch: mask columns are tested in
                // row 0, and the matching source columns are kept with all of their rows.
                var indicesToHit = new List<int>();
                for (var j = 0; j < b.ColumnCount; j++)
                {
                    var exception = CalcError.None;
                    if ((ValueConversion.ToBool(b.GetCell(0, j), ref exception, context.Context.SheetContext)))
                    {
                        indicesToHit.Add(j);
                    }
                }

                if (indicesToHit.Count == 0)
                {
                    if (d != null)
                        return d;

                    context.Error = CalcError.Calc;
                    return null;
                }

                // Here ii and jj index the result, while tempJj maps the result column back to the
                // source column it copies.
                CellMatrix array = new CellMatrix(a.RowCount, indicesToHit.Count, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                for (var ii = 0; ii < a.RowCount; ii++)
                {
                    for (var jj = 0; jj < indicesToHit.Count; jj++)
                    {
                        var tempJj = indicesToHit[jj];

                        array[ii, jj] = a.GetCell(ii, tempJj);
                    }
                }
                CalcRange result = new CalcRange(context.Context, true);
                result.OnArea(array);
                return result;
            }
        }
    }

    /// <summary>
    /// SORT関数
    /// </summary>
    internal class SortFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public SortFunction()
            : base(new string[] { "SORT" })
        {
            FixedArguments = new OperandList(new Operand[]{
                new Operand(ArgumentValueFlags.Value),
                new Operand(ArgumentValueFlags.Number, 1, false, false),
                new Operand(ArgumentValueFlags.Number, 1, false, false),
                new Operand(ArgumentValueFlags.Logical, false, false, false)
            });
            IsRangeResult = true;
        }

        /// <summary>
        /// The arguments are read in order before the error check; casting to int truncates, so a
        /// sort index of 2.9 becomes 2.
        /// </summary>
        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader c)
        {
            var inputArray = c.EvaluateAt(context, 0);
            var sortIndex = (int)c.GetNumberAt(context, 1);
            var sortOrder = (int)c.GetNumberAt(context, 2);
            var byCol = c.GetLogicalAt(context, 3);
            // The dimensions are read after the error check; any argument error returns null.
            if (context.Error != CalcError.None || inputArray == null)
                return null;
            var rows = inputArray.RowCount;
            var cols = inputArray.ColumnCount;
            // The sort index is 1-based and counts along the axis the key lies in. When sorting
            // rows (byCol false), the key is a column, so a 3x4 array allows 1 to 4; when sorting
            // columns, the key is a row and 1 to 3 are allowed.
            if (sortIndex < 1 || sortIndex > (byCol ? rows : cols))
            {
                context.Error = CalcError.Value;
                return null;
            }
            // Only 1 and -1 are accepted, because Compare multiplies the comparison result by this
            // value to reverse the order.
            if (sortOrder != 1 && sortOrder != -1)
            {
                context.Error = CalcError.Value;
                return null;
            }
            if (byCol)
            {
                // 絞り込み軸が横方向の場合は列インデックスを整列し、その列インデックスに基づいて配列を再構成する
                var colIndices = new List<int>();
                // Column indices are sorted instead of cells so that every column moves as a
                // whole.
                for (var i = 0; i < cols; i++)
                {
                    colIndices.Add(i);
                }
                // The comparator reads the key row sortIndex-1 at the two candidate columns and
                // captures context and inputArray for the whole sort.
                SortBubble(colIndices, (x, y) => Compare(context.Context.SheetContext, inputArray.GetCell(sortIndex - 1, x), inputArray.GetCell(sortIndex - 1, y), sortOrder));
                CellMatrix array = new CellMatrix(rows, cols, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                for (var rowIndex = 0; rowIndex < rows; rowIndex++)
                {
                    for (var colIndex = 0; colIndex < cols; colIndex++)
                    {
                        // Result column colIndex copies source column colIndices[colIndex]. For
                        // example, key row {3,1,2} sorts the indices to {1,2,0} in ascending
                        // order.
                        array[rowIndex, colIndex] = inputArray.GetCell(rowIndex, colIndices[colIndex]);
                    }
                }
                CalcRange result = new CalcRange(context.Context, true);
                result.OnArea(array);
                return result;
            }
            else
            {
                // 絞り込み軸が縦方向の場合は行インデックスを整列し、その行インデックスに基づいて配列を再構築する
                var rowIndices = new List<int>();
                for (var i = 0; i < rows; i++)
                {
                    rowIndices.Add(i);
                }
                // The same scheme applies along rows, with the key read from column sortIndex-1 of
                // each candidate row.
                SortBubble(rowIndices, (x, y) => Compare(context.Context.SheetContext, inputArray.GetCell(x, sortIndex - 1), inputArray.GetCell(y, sortIndex - 1), sortOrder));
                CellMatrix array = new CellMatrix(rows, cols, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                for (var rowIndex = 0; rowIndex < rows; rowIndex++)
                {
                    for (var colIndex = 0; colIndex < cols; colIndex++)
                    {
                        var sourceRowIndex = rowIndices[rowIndex];
                        array[rowIndex, colIndex] = inputArray.GetCell(sourceRowIndex, colIndex);
                    }
                }
                CalcRange result = new CalcRange(context.Context, true);
                result.OnArea(array);
                return result;
            }
        }

        /// <summary>
        /// 遅いが、わかりやすいのでバブルソート
        /// </summary>
        static void SortBubble<T>(List<T> inputArray, Func<T, T, int> comparer)
        {
            // Swaps happen only when the comparer returns a positive value, so equal keys keep
            // their input order. Each pass i settles the largest remaining item at count-1-i. A
            // list of 0 or 1 items makes no comparisons.
            var count = inputArray.Count;
            for (int i = 0; i < count - 1; i++)
            {
                for (int j = 0; j < count - 1 - i; j++)
                {
                    if (comparer(inputArray[j], inputArray[j + 1]) > 0)
                    {
                        var temp = inputArray[j];
                        inputArray[j] = inputArray[j + 1];
                        inputArray[j + 1] = temp;
                    }
                }
            }
        }

        /// <summary>
        /// Comparison used by the SORT index sort: a negative result places a before b, zero keeps
        /// their input order and a positive result swaps them.
        /// </summary>
        int Compare(CalcSettings options, CalcValue a, CalcValue b, int ascDesc)
        {
            // 空の値は並び順に関わらず最後に置く。
            if (a.Type == ValueKind2.Empty)
            {
                if (b.Type == ValueKind2.Empty)
                {
                    return 0;
                }
                else
                    return 1;
            }

            if (b.Type == ValueKind2.Empty)
            {
                return -1;
            }
            var exception = CalcError.None;
            // Any conversion error reported by the comparer is ignored. The empty cases return
            // before this multiplication, so a sortOrder of -1 reverses only non-empty values and
            // empty cells stay at the end in both orders.
            return ValueComparer.CompareValues(ref exception, options, a, b) * ascDesc;
        }
    }
    #endregion
}

/*
 * Implements the spreadsheet math and trigonometry functions, each as a NumberFunction subclass.
 * The constructor of each one registers the function name and declares its operand list, and its
 * EvaluateNumber override reads arguments through the ArgumentReader and returns a double. In the
 * shown code, errors are reported by setting context.Error and returning 0, never by throwing. The
 * summing functions share one pattern: SumRanges adds the numbers of references that are already
 * evaluated. SUMIF and SUMIFS build an IntervalList of matching cell positions with FindMatch and
 * then sum only those positions. SUMPRODUCT first tries a streaming pass over pooled cell matrices
 * and falls back to multiplying whole arrays cell by cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// Computes the count of combinations of k items from n when repetition is allowed, which
    /// equals (n+k-1) choose k.
    /// </summary>
    class CombinaFunction : NumberFunction
    {
        public CombinaFunction()
            : base(new string[] { "COMBINA" })
        {
            FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            var n = cci.GetNumberAt(context, 0);
            var k = cci.GetNumberAt(context, 1);
            // Negative inputs give #NUM! before any truncation happens.
            if (n < 0 || k < 0)
            {
                context.Error = CalcError.Num;
                return 0d;
            }
            else
            {

                // The int cast truncates fractions toward zero, so 4.9 behaves like 4.
                var _n = (int)n;
                var _k = (int)k;
                double ret = 1;
                if (_n >= 0 && _k >= 0)
                {
                    // Choosing zero items yields 1, even when n is 0.
                    if (_k == 0)
                    {
                        return 1d;
                    }

                    // When n truncates to 0 and k is above 0, this branch is skipped and control
                    // falls through to the #NUM! result at the end.
                    if (_n >= 1)
                    {
                        // This loop builds the rising product n(n+1)...(n+k-1), and the next loop
                        // divides it by k!. For n=4 and k=3, the product is 4*5*6=120, and
                        // 120/(2*3) gives 20.
                        for (var x = 1; x <= _k; ++x)
                        {
                            ret *= _n + x - 1;
                        }

                        for (var x = 2; x <= _k; ++x)
                        {
                            ret /= x;
                        }

                        return ret;
                    }
                }
            }
            // Reached only when n truncates to 0 while k is above 0.
            context.Error = CalcError.Num;
            return 0d;
        }
    }

    class AbsFunction : NumberFunction
    {
        public AbsFunction()
            : base(new string[] { "ABS" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            var arg0 = cci.GetNumberAt(context, 0);
            return System.Math.Abs(arg0);
        }
    }

    /// <summary>
    /// Adds every numeric value found across all of its arguments.
    /// </summary>
    class SumFunction : NumberFunction
    {
        public SumFunction()
            : base(new string[] { "SUM" })
        {
            // 最少一つで、要素は何でもいい
            VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            var ei = CalcError.None;
            // Every argument from index 0 is evaluated and passed to SumRanges, and an error it
            // reports is copied into the context only after the total is known.
            var result = SumRanges(ref ei, cci.EvaluateFrom(context, 0), false);

            if (ei != CalcError.None)
            {
                context.Error = ei;
            }

            return result;
        }

        /// <summary>
        /// 集計系の関数で使うドキュメント上の数値を Double だけを取り出して算出する関数です。
        /// </summary>
        public static double SumRanges(ref CalcError ei, CalcReferenceBase[] args, bool keep = false)
        {
            // The incoming error is saved so that, when keep is true, any error picked up while
            // reading values is thrown away and the caller's original error comes back.
            var saveEi = ei;

            var result = 0d;

            foreach (var e in args)
            {
                // Null entries contribute nothing to the total.
                if (e == null) continue;

                // A lambda argument stops the sum at once with #VALUE! and 0, whatever keep says,
                // because this return happens before the restore.
                if (e.RefKind == ReferenceKind2.Lambda)
                {
                    ei = CalcError.Value;
                    return 0;
                }

                // GetNumber adds the numbers of one reference and may set ei; the loop keeps going
                // after an error, so later arguments are still added.
                result += e.GetNumber(ref ei, out _, false);
            }

            if (keep)
            {
                ei = saveEi;
            }
            return result;
        }
    }

    /// <summary>
    /// Sums the cells that meet one criteria, either in the criteria range itself or at the same
    /// offsets in a separate sum range.
    /// </summary>
    class SumIfFunction : NumberFunction
    {
        public SumIfFunction()
            : base(new string[] { "SUMIF" })
        {
            // The operands are the criteria range, one criteria element, and a sum range that may
            // come back null.
            FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Value) });
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            // If evaluating the range fails, the call ends with that error already in the context.
            var range = cci.EvaluateAt(context, 0);
            if (context.Error != CalcError.None)
            {
                return 0;
            }

            var criteria = cci.GetScalarAt(context, 1);
            if (context.Error != CalcError.None)
            {
                // A criteria error ends the call only when it is #N/A. Any other error is stored
                // as the criteria's own error value and the context is cleared, so ParseCriteria
                // receives an error value as the criteria.
                if (context.IsNotAvailable)
                {
                    return 0;
                }
                criteria.ErrorValue = context.Error;
                context.ResetError();
            }

            var sum_range = cci.EvaluateAt(context, 2);

            // An empty range gives #NULL!, and a range with several areas or one that is not a
            // reference gives #VALUE!.
            if (range.AreaCount == 0)
            {
                context.Error = CalcError.Null;
                return 0;
            }

            if (range.AreaCount > 1 || range.RefKind != ReferenceKind2.Reference)
            {
                context.Error = CalcError.Value;
                return 0;
            }

            double result = 0;
            CompareOp type;
            object match_test;
            // ParseCriteria splits the criteria into a comparison operator and a value to test; a
            // null test value returns 0 and leaves the context error as it was.
            ValueConversion.ParseCriteria(range.Context, criteria, out type, out match_test, range.Calc, true);
            if (match_test == null)
            {
                return 0;
            }

            var count = 0;
            var ei = context.Error;
            // Without a sum range, the criteria range itself is summed at the matched positions.
            if (sum_range == null)
            {
                sum_range = range;
                // The matched set starts as the whole RowCount by ColumnCount rectangle, in
                // positions relative to the range, and FindMatch narrows it to the cells that meet
                // the criteria.
                var matched = new IntervalList();
                matched.AddRegion(new CellRange4(0, 0, range.RowCount, range.ColumnCount));
                matched = range.FindMatch(matched, type, match_test);
                // GetNumber adds only the positions in matched, and whatever error it reports
                // replaces the context error.
                result = sum_range.GetNumber(ref ei, matched, out count);
                context.Error = ei;
            }
            else
            {
                // The sum range gets the same area and reference checks as the criteria range.
                if (sum_range.AreaCount == 0)
                {
                    context.Error = CalcError.Null;
                    return 0;
                }

                if (sum_range.AreaCount > 1 || sum_range.RefKind != ReferenceKind2.Reference)
                {
                    context.Error = CalcError.Value;
                    return 0;
                }

                var matched = new IntervalList();
                matched.AddRegion(new CellRange4(0, 0, range.RowCount, range.ColumnCount));
                matched = range.FindMatch(matched, type, match_test);

                // A sum range of a different size is rebuilt from its own top-left cell using the
                // criteria range's row and column counts, so matched offsets land on the same
                // relative cells. For example, a sum range starting at row 10 with a 3-row
                // criteria range gets LastRow 13.
                if (sum_range.RowCount != range.RowCount || sum_range.ColumnCount != range.ColumnCount)
                {
                    // sum_range は range の大きさに合わせる
                    var err = CalcError.None;
                    // GetRanges gets the current sheet's name, and only the first address it
                    // returns is used.
                    var address = sum_range.GetRanges(context.Sheet.Name, ref err).First();
                    address.LastRow = address.Row + range.RowCount;
                    // The stretched edges are clamped so the last row index never passes 1048575
                    // and the last column index never passes 16383.
                    if (address.LastRow >= 1048576)
                    {
                        address.LastRow = 1048575;
                    }
                    address.LastColumn = address.Column + range.ColumnCount;
                    if (address.LastColumn >= 16384)
                    {
                        address.LastColumn = 16383;
                    }
                    // The rebuilt reference is created through the workbook and takes the original
                    // sum range's owner before it replaces sum_range.
                    var resized = context.Sheet.Workbook.CreateFormula(address, false);
                    resized.Owner = sum_range.Owner;
                    resized.Transpose(true);
                    sum_range = resized;
                }

                result = sum_range.GetNumber(ref ei, matched, out count);
                context.Error = ei;
            }

            return result;
        }
    }

    /// <summary>
    /// Sums the cells of the first range at positions that satisfy every pair of criteria range and
    /// criteria.
    /// </summary>
    class SumIfsFunction : NumberFunction
    {
        public SumIfsFunction()
            : base(new string[] { "SUMIFS" })
        {
            // The first operand is the sum range, and the variable operands come in pairs of
            // criteria range and criteria element.
            FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });

            VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value, ArgumentValueFlags.Element });
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            // If an error is already pending in the context, the call returns 0 before evaluating
            // anything.
            if (context.Error != CalcError.None)
            {
                return 0;
            }

            var range = cci.EvaluateAt(context, 0);
            System.Collections.Generic.List<CalcReferenceBase> exps = new System.Collections.Generic.List<CalcReferenceBase>();
            // Arguments from index 1 onward go into exps in order, so even positions of exps hold
            // criteria ranges and odd positions hold criteria.
            for (var i = 1; i < cci.Count; ++i)
            {
                var result1 = cci.EvaluateAt(context, i);
                if (context.Error != CalcError.None)
                {
                    // Even argument indexes are criteria. An error there is wrapped in a CalcRange
                    // that carries the error, and evaluation goes on; an error in a criteria range
                    // ends the call with 0.
                    if (i % 2 == 0)
                    {
                        // 条件式
                        var newresult = new CalcRange(cci.Host, true);
                        newresult.OnError(context.Error);
                        context.ResetError(); // 強制的に式の評価を続ける
                        result1 = newresult;
                    }
                    else
                    {
                        return 0;
                    }
                }
                
                exps.Add(result1);
            }

            var exps1 = exps.ToArray();
            // A missing sum range, one that is not a reference, or a criteria range left without
            // its criteria gives #VALUE!.
            if (range == null ||
                range.RefKind != ReferenceKind2.Reference ||
                exps1.Length % 2 != 0)
            {
                context.Error = CalcError.Value;
                return 0;
            }

            // 一致する配列の範囲をとる
            var mat_range = new IntervalList();
            // The match set starts as every relative cell of the sum range and is intersected with
            // each pair's matches, so a cell survives only if every criterion accepts it.
            mat_range.AddRegion(new CellRange4(0, 0, range.RowCount, range.ColumnCount));
            for (var j = 0; j < exps1.Length; j += 2)
            {
                var cr = exps1[j];
                // Each criteria range must be a reference with exactly the sum range's row and
                // column counts, otherwise #VALUE!.
                if (cr == null || cr.RefKind != ReferenceKind2.Reference ||
                    cr.RowCount != range.RowCount || 
                    cr.ColumnCount != range.ColumnCount)
                {
                    context.Error = CalcError.Value;
                    return 0;
                }

                var condition = exps1[j + 1];
                // A null criteria is treated as a default CalcValue.
                var crit = condition?.Evaluate(context) ?? default(CalcValue);

                CompareOp type;
                object match_test;
                ValueConversion.ParseCriteria(cr.Context, crit, out type, out match_test, cr.Calc, true);
                // When ParseCriteria yields no test value, the remaining pairs are skipped and 0
                // is returned.
                if (match_test == null)
                {
                    return 0;
                }

                var mat_range1 = new IntervalList();
                mat_range1.AddRegion(new CellRange4(0, 0, cr.RowCount, cr.ColumnCount));

                mat_range1 = cr.FindMatch(mat_range1, type, match_test);
                mat_range.IntersectWith(mat_range1);
            }

            var count = 0;
            var er = CalcError.None;
            // 集計する
            var result = range.GetNumber(ref er, mat_range, out count);

            // The context error is overwritten with whatever GetNumber reported while summing.
            context.Error = er;

            return result;
        }
    }

    /// <summary>
    /// Multiplies its same-shaped arguments cell by cell and adds up the products.
    /// </summary>
    class SumProductFunction : NumberFunction
    {
        public SumProductFunction()
        : base(new string[] { "SUMPRODUCT" })
        {
            // 最低一つ必要で、配列は行列のサイズが揃ってなければならない。
            VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });

            IsRangeResult = true;
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            // SliceFrom(0) covers all arguments, and with none at all the result is #VALUE!.
            var range = cci.SliceFrom(0);
            var ig = range.Count;

            if (ig < 1)
            {
                context.Error = CalcError.Value;
                return 0d;
            }
            var arg0 = range.EvaluateAt(context, 0);

            // The first argument fixes the shape every other argument must match, and an empty
            // first argument gives #NULL!.
            var rows = arg0.RowCount;
            var cols = arg0.ColumnCount;

            if (rows == 0 || cols == 0)
            {
                context.Error = CalcError.Null;
                return 0d;
            }

            // All arguments are evaluated before their shapes are compared.
            var args = new CalcReferenceBase[range.Count];
            args[0] = arg0;
            for (var i = 1; i < args.Length; i++)
            {
                args[i] = range.EvaluateAt(context, i);
            }

            if (args.Length > 1)
            {
                for (var i = 1; i < args.Length; i++)
                {
                    // Any later argument whose row or column count differs from the first ends the
                    // call with an error.
                    if (rows != args[i].RowCount ||
                        cols != args[i].ColumnCount)
                    {
                        if (rows == 0||
                            cols == 0)
                        {
                            context.Error = CalcError.Null;
                        }
                        else
                        {
                            context.Error = CalcError.Value;
                        }
                        return 0d;
                    }
                }
            }

            var ee = CalcError.None;
            double[,] values;
            // When every argument is a single cell, their values are multiplied directly, so 2, 3
            // and 4 give 24. An error value becomes the context error, and any other non-number
            // gives #VALUE!.
            if (rows == 1 && cols == 1)
            {
                values = new double[rows, cols];
                values[0, 0] = 1d;
                for (var i = 0; i < args.Length; i++)
                {
                    var result = args[i].Evaluate(context);

                    switch (result.RawType)
                    {
                        case ValueKind2.Number:
                            values[0, 0] *= result.NumberValue;
                            break;

                        case ValueKind2.Error:
                            context.Error = result.ErrorValue;
                            return 0;

                        default:
                            context.Error = CalcError.Value;
                            return 0;
                    }
                }
            }
            else
            {
                // 配列の掛け算
                if (args.Length == 1)
                {
                    // With one array argument there is nothing to multiply, so its numbers are
                    // simply summed.
                    var range1 = args[0];

                    // 1個だけの場合
                    var result = range1.GetNumber(ref ee, out _, true);
                    // OnClear runs before the error check, so the argument is cleared on both the
                    // success path and the error path.
                    range1.OnClear();

                    if (ee != CalcError.None)
                    {
                        context.Error = ee;
                        return 0d;
                    }
                    return result;
                }
                else
                {

                    // ここから 複数配列の掛け算
                    var list = new System.Collections.Generic.List<CellMatrix>(args.Length);
                    var result = 0.0d;
                    // TrySumProducts fills list with the pooled matrices it obtains, and each one
                    // is released whether or not it succeeded. A true result means that either
                    // result or the context error is final.
                    var done = SumProductFunction.TrySumProducts(context, args, list, ref result);
                    foreach (var e in list)
                    {
                        e?.Release();
                    }
                    if (done)
                    {
                        return result;
                    }

                    // In the fallback, a product matrix is seeded with 1 and each argument's
                    // ToArray values are multiplied in. For arguments {1,2} and {3,4}, the cells
                    // become 3 and 8, and the sum is 11.
                    values = new double[rows, cols];
                    for (var i = 0; i < rows; ++i)
                    {
                        for (var j = 0; j < cols; ++j)
                        {
                            values[i, j] = 1d;
                        }
                    }
                    for (var k = 0; k < args.Length; ++k)
                    {
                        var arg = args[k];
                        var arg_values = arg.ToArray(ref ee);

                        // A conversion error stops the call after the current argument is cleared.
                        if (ee != CalcError.None)
                        {
                            context.Error = ee;
                            arg.OnClear();
                            return 0d;
                        }

                        for (var x = 0; x < rows; ++x)
                        {
                            for (var y = 0; y < cols; ++y)
                            {
                                values[x, y] *= arg_values[x, y];
                            }
                        }
                        arg.OnClear();
                    }
                }
            }
            // The final sum over the product matrix serves both the single-cell path and the
            // fallback path.
            var w = 0d;
            for (var x = 0; x < rows; ++x)
            {
                for (var y = 0; y < cols; ++y)
                {
                    w += values[x, y];
                }
            }

            return w;
        }

        /// <summary>
        /// Computes the sum of products by stepping through cursors over row-aligned slices instead
        /// of building full arrays. FindAreas gives each argument an area whose RowStart and
        /// RowExtent bound its rows, plus a pooled matrix that goes into caches for the caller to
        /// release. Returns false when any argument or slice cannot be read this way, so the caller
        /// falls back. Otherwise it returns true with either total or context.Error set.
        /// </summary>
        static bool TrySumProducts(EvalContext context, CalcReferenceBase[] args, System.Collections.Generic.List<CellMatrix> caches, ref double total)
        {
            var window = new RangeWindow();
            // The cache is added before the null check so the caller can release it even when no
            // area comes back.
            var rows = args[0].FindAreas(AllocationKind.PoolAllocatedItems, out var cache, true, new ValueKind2[] { ValueKind2.Number, ValueKind2.Error });
            caches.Add(cache);

            if (rows is null)
            {
                return false;
            }

            // The window starts as the first area's rows, with an inclusive start and an exclusive
            // end at RowStart plus RowExtent.
            window.StartIndex = rows.RowStart;
            window.EndIndex = window.StartIndex + rows.RowExtent;

            for (var i = 1; i < args.Length; i++)
            {
                var cols = args[i].FindAreas(AllocationKind.PoolAllocatedItems, out var cache2, true, new ValueKind2[] { ValueKind2.Number, ValueKind2.Error });
                caches.Add(cache2);

                if (cols is null)
                {
                    return false;
                }
                // Each further area narrows the window to the overlap, so rows 2 to 10 and rows 5
                // to 12 leave 5 to 10.
                window.StartIndex = System.Math.Max(window.StartIndex, cols.RowStart);
                window.EndIndex = System.Math.Min(window.EndIndex, cols.RowStart + cols.RowExtent);
            }

            // If the areas do not overlap, this is zero or negative and the loop below never runs.
            var rowsCount = window.EndIndex - window.StartIndex;

            // 対象となる1次元配列
            var sources = new List<ChunkCursor>();

            // Each cached matrix is sliced to the window's rows and turned into a cursor; a slice
            // with no cursor sends the caller to the fallback.
            foreach (var e in caches.Select(x => window.GetRangeSlice(x)))
            {
                var f = e.TryGetCursor();
                if (f is null)
                {
                    return false;
                }

                sources.Add(f);
            }

            // The number of cells visited is window rows times the first area's column extent, and
            // every cursor advances once per cell so all of them stay in step.
            var n = rowsCount * rows.ColumnExtent;

            var result1 = 0d;
            // One error slot per argument after the first, each keeping only the first error that
            // argument meets.
            var errs = new CalcError[sources.Count - 1];

            for (var i = 0; i < n; i++)
            {
                var aa = sources[0];
                aa.Advance();
                var vv = aa.Current2;
                double s;
                // In the first argument, an error or user-defined value ends the whole computation
                // with that error or with #VALUE!, while other non-numbers count as 0.
                switch (vv.RawType)
                {
                    case ValueKind2.Number:
                        s = vv.NumberValue;
                        break;

                    case ValueKind2.Error:
                        // 結果は 0
                        context.Error = vv.ErrorValue;
                        return true;

                    case ValueKind2.UserDefined:
                        context.Error = CalcError.Value;
                        return true;

                    default:
                        s = 0d;
                        break;
                }

                for (var j = 1; j < sources.Count; j++)
                {
                    var bb = sources[j];
                    bb.Advance();
                    var ww = bb.Current2;

                    // In later arguments, an error or non-number turns this product into 0. An
                    // error is only recorded here, and the iteration continues.
                    switch (ww.RawType)
                    {
                        case ValueKind2.Number:
                            s *= ww.NumberValue;
                            break;

                        case ValueKind2.Error:
                            s = 0;
                            if (errs[j - 1] == CalcError.None)
                            {
                                errs[j - 1] = ww.ErrorValue;
                            }
                            break;

                        case ValueKind2.UserDefined:
                            s = 0;
                            if (errs[j - 1] == CalcError.None)
                            {
                                errs[j - 1] = CalcError.Value;
                            }
                            break;

                        default:
                            s = 0;
                            break;
                    }
                }

                result1 += s;
            }

            // After the loop, the earliest recorded error in argument order is reported instead of
            // the total.
            foreach (var er in errs)
            {
                if (er != CalcError.None)
                {
                    context.Error = er;
                    return true;
                }
            }

            total = result1;
            return true;
        }

        /// <summary>
        /// Holds the shared row window as an inclusive start and an exclusive end, and
        /// GetRangeSlice asks a matrix for exactly those rows.
        /// </summary>
        private sealed class RangeWindow
        {
            public int StartIndex;
            public int EndIndex;

            internal GridView GetRangeSlice(CellMatrix matrix)
            {
                return matrix.GetRows(StartIndex, EndIndex);
            }
        }
    }
    // FLOOR of Excel
    class FloorFunction: NumberFunction
    {
        public FloorFunction()
            : base(new string[] { "FLOOR" })
        {
            FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            var value = cci.GetNumberAt(context, 0);
            var s = cci.GetNumberAt(context, 1);
            // Rounding value to the multiple s is handed to DateFunctions.MRound, which also
            // receives the context for error reporting.
            return DateFunctions.MRound(value, s, context);
        }
    }

    // FLOOR.MATH of Excel
    class FloorMathFunction : NumberFunction
    {
        public FloorMathFunction()
            : base(new string[] { "FLOOR.MATH" })
        {
            FixedArguments = new OperandList(new Operand[] {
                new Operand(ArgumentValueFlags.Number),
                new Operand(ArgumentValueFlags.Number, 1d, false, false),
                new Operand(ArgumentValueFlags.Number, 0d, false, false) });
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            var x = cci.GetNumberAt(context, 0);
            var s = cci.GetNumberAt(context, 1);
            var mode = cci.GetNumberAt(context, 2);

            // A zero number or a zero significance gives 0.
            if (x == 0 || s == 0)
            {
                return 0d;
            }
            else if (x < 0d && mode != 0d)
            {
                // For a negative number with a nonzero mode, the quotient is rounded up, toward
                // zero. So -5.5 with significance 2 gives ceiling(-2.75)=-2, which becomes -4.
                return (NumericExtensions.CeilingWithTolerance(x / (System.Math.Abs(s)))) * System.Math.Abs(s);
            }
            // Otherwise the quotient is rounded down, so -5.5 with 2 gives -6 and 5.5 gives 4. The
            // sign of the significance is dropped by Abs.
            return (NumericExtensions.FloorWithTolerance(x / (System.Math.Abs(s)))) * System.Math.Abs(s);
        }
    }

    class AcosFunction : NumberFunction
    {
        public AcosFunction()
            : base(new string[] { "ACOS" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            var arg0 = cci.GetNumberAt(context, 0);

            // Inputs outside -1 to 1 give #NUM! instead of the NaN that Math.Acos would return.
            if (arg0 < -1
                || arg0 > 1)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            return System.Math.Acos(arg0);
        }
    }

    class AcoshFunction : NumberFunction
    {
        public AcoshFunction()
            : base(new string[] { "ACOSH" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            var arg0 = cci.GetNumberAt(context, 0);

            // Below 1, the square root below would be of a negative number, so #NUM! is returned.
            if (arg0 < 1)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // Computes ln(x + sqrt(x*x - 1)), so an input of 1 gives 0.
            return System.Math.Log(arg0 + System.Math.Sqrt(arg0 * arg0 - 1));
        }
    }

    class AsinFunction : NumberFunction
    {
        public AsinFunction()
            : base(new string[] { "ASIN" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            var arg0 = cci.GetNumberAt(context, 0);

            // Inputs outside -1 to 1 give #NUM! instead of NaN.
            if (arg0 < -1
                || arg0 > 1)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            return System.Math.Asin(arg0);
        }
    }

    class AsinhFunction : NumberFunction
    {
        public AsinhFunction()
            : base(new string[] { "ASINH" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            var arg0 = cci.GetNumberAt(context, 0);
            // Computes ln(x + sqrt(x*x + 1)), which is defined for every real input, so no range
            // check is needed.
            return System.Math.Log(arg0 + System.Math.Sqrt(arg0 * arg0 + 1));
        }
    }

    class Atan2Function : NumberFunction
    {
        public Atan2Function()
            : base(new string[] { "ATAN2" })
        {
            FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            var arg0 = cci.GetNumberAt(context, 0);
            var arg1 = cci.GetNumberAt(context, 1);

            // Both coordinates zero give #DIV/0!.
            if (arg0 == 0 && arg1 == 0)
            {
                context.Error = CalcError.Div0;
                return 0;
            }

            // The arguments reach Math.Atan2 in swapped order, so ATAN2(0, 1) calls Math.Atan2(1,
            // 0).
            return System.Math.Atan2(arg1, arg0);
        }
    }

    class AtanFunction : NumberFunction
    {
        public AtanFunction()
            : base(new string[] { "ATAN" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            var arg0 = cci.GetNumberAt(context, 0);
            return System.Math.Atan(arg0);
        }
    }

    class AtanhFunction : NumberFunction
    {
        public AtanhFunction()
            : base(new string[] { "ATANH" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            var ei = CalcError.None;
            var arg0 = cci.GetNumberAt(context, 0);
            // The shared helper below does the work and reports its error through ei.
            double result = ComputeAtanh(ref ei, arg0);

            if (ei != CalcError.None)
            {
                context.Error = ei;
            }

            return result;
        }

        /// <summary>
        /// Rejects inputs of 1 or more and -1 or less, setting #NUM! only when no earlier error is
        /// held. Otherwise it returns ln((1+x)/(1-x))/2, so 0.5 gives ln(3)/2.
        /// </summary>
        static internal double ComputeAtanh(ref CalcError error, double arg0)
        {
            if (arg0 >= 1
                || arg0 <= -1)
            {
                if (error == CalcError.None)
                {
                    error = CalcError.Num;
                }
                return 0;
            }
            var c = (1 + arg0) / (1 - arg0);
            return System.Math.Log(c) / 2D;
        }
    }

    // CEILING of Excel
    class CeilingFunction : NumberFunction
    {
        public CeilingFunction()
            : base(new string[] { "CEILING" })
        {
            FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            var value = cci.GetNumberAt(context, 0);
            var s = cci.GetNumberAt(context, 1);
            // A zero value or zero significance gives 0, and a positive value with a negative
            // significance gives #NUM!.
            if (value == 0 || s == 0)
            {
                return 0;
            }
            else if (value > 0 && s < 0)
            {
                context.Error = CalcError.Num;
                return 0d;
            }
            else if (value < 0 && 0 < s)
            {
                // A negative value with a positive significance flips the significance and rounds
                // the now-positive quotient down. So -5.5 with 2 gives floor(2.75)*-2 = -4.
                s = -s;
                return NumericExtensions.FloorWithTolerance(value / s) * s;
            }

            // When the signs agree, the quotient is rounded up: 5.5 with 2 gives 6, and -5.5 with
            // -2 gives ceiling(2.75)*-2 = -6.
            return NumericExtensions.CeilingWithTolerance(value / s) * s;
        }
    }

    class CosFunction : NumberFunction
    {
        public CosFunction()
            : base(new string[] { "COS" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            var arg0 = cci.GetNumberAt(context, 0);

            // Only magnitudes below 1.34217728E+08 are computed; larger ones give #NUM! unless an
            // error is already set.
            if (System.Math.Abs(arg0) < 1.34217728E+08D)
            {
                var result = System.Math.Cos(arg0);
                // The negated comparison also catches NaN, and any result smaller in magnitude
                // than 2.2250738585072014E-308 is returned as exactly 0.
                if (!(System.Math.Abs(result) >= 2.2250738585072014E-308))
                {
                    return 0;
                }
                return result;
            }

            if (context.Error == CalcError.None)
            {
                context.Error = CalcError.Num;
            }
            return 0;
        }
    }

    class CoshFunction : NumberFunction
    {
        public CoshFunction()
            : base(new string[] { "COSH" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            var arg0 = cci.GetNumberAt(context, 0);

            var ret = System.Math.Cosh(arg0);

            // Overflow to infinity, for example with an argument of 1000, gives #NUM!.
            if (double.IsNaN(ret) || double.IsInfinity(ret))
            {
                context.Error = CalcError.Num;
                return 0d;
            }

            return ret;
        }
    }

    class DegreesFunction : NumberFunction
    {
        public DegreesFunction()
            : base(new string[] { "DEGREES" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            var arg0 = cci.GetNumberAt(context, 0);

            // Multiplies by 180 and divides by the literal, so passing that same literal returns
            // 180.
            return ((180 * arg0) / 3.1415926535897931);
        }
    }

    // EVEN of Excel.
    class EvenFunction : NumberFunction
    {
        public EvenFunction()
            : base(new string[] { "EVEN" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            var num = cci.GetNumberAt(context, 0);

            // Negative numbers are floored and then moved to the next lower even value, so -1.5
            // gives -2 and -3 gives -4. Other numbers are ceiled and then moved up, so 1.5 gives
            // 2, 3 gives 4 and 0 stays 0.
            if (num < 0)
            {
                num = NumericExtensions.FloorWithTolerance(num);
                if (num % 2 != 0)
                {
                    num -= 1;
                }
            }
            else
            {
                num = NumericExtensions.CeilingWithTolerance(num);
                if (num % 2 != 0)
                {
                    num += 1;
                }
            }

            return (num);
        }
    }

    class ExpFunction : NumberFunction
    {
        public ExpFunction()
            : base(new string[] { "EXP" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            var arg0 = cci.GetNumberAt(context, 0);

            var ret = System.Math.Exp(arg0);

            // The negated comparison catches both infinity and NaN and gives #NUM! unless an error
            // is already set.
            if (!(ret <= double.MaxValue))
            {
                if (context.Error == CalcError.None)
                {
                    context.Error = CalcError.Num;
                }
                return 0d;
            }

            // Positive results below 2.2250738585072014E-308 are flushed to 0.
            if (!(ret >= 2.2250738585072014E-308))
            {
                return 0d;
            }

            return ret;
        }
    }

    class FactDoubleFunction : NumberFunction
    {
        public FactDoubleFunction()
            : base(new string[] { "FACTDOUBLE" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            // The argument is evaluated as a reference first, so references of several cells and
            // logical values can be rejected with #VALUE! before any number conversion.
            var v1 = cci.EvaluateAt(context, 0);

            if (v1.RefKind == ReferenceKind2.Reference)
            {
                if (v1.AreaCount != 1 ||
                   v1.RowCount != 1 ||
                   v1.ColumnCount != 1)
                {
                    context.Error = CalcError.Value;
                    return 0;
                }
            }
            // bool型は数値として無効
            if (v1.ValueType == ValueKind2.Logical)
            {
                context.Error = CalcError.Value;
                return 0;
            }

            var val = v1.EvaluateNumber(context);
            if (context.Error != CalcError.None)
            {
                return 0;
            }

            double result = 1;
            // The cast truncates fractions, and anything outside 0 to 300 gives #NUM!.
            var v = (int)val;

            if (v < 0 || 300 < v)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // Multiplies v, v-2, and so on down to 2 or 3, so 7 gives 7*5*3=105, while 0 and 1
            // give 1.
            for (var i = v; i > 1; i -= 2)
            {
                result *= i;
            }
            return result;
        }
    }

    class FactFunction : NumberFunction
    {
        public FactFunction()
            : base(new string[] { "FACT" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            // The argument is truncated to int first, so 5.9 gives 120; values outside 0 to 170
            // give #NUM!.
            var val = (int)cci.GetNumberAt(context, 0);
            double result = 1;
            if (val < 0 || 170 < val)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            for (var i = 1; i <= val; ++i)
            {
                result *= i;
            }

            return result;
        }
    }

    /// <summary>
    /// Folds every numeric argument, including each numeric cell of a single-area reference, into a
    /// running long through ArithmeticHelpers.Renlabex.
    /// </summary>
    class RenlabexFunction : NumberFunction
    {
        public RenlabexFunction() : base(new string[] { "RENLABEX" })
        {
            // 最低０引数で、要素は何でもよい
            VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            var ig = cci.SliceFrom(0);
            // Running RENLABEX, starting from 0 because RENLABEX(0, n) = n. With no arguments the result is
            // 0.
            long stuck = 0;
            // saveEi starts as the context's existing error and is what gets written back on
            // failure, so an earlier error wins over a new #NUM! or #VALUE!.
            var saveEi = context.Error;

            for (var i = 0; i < ig.Count; ++i)
            {
                var arg = ig.EvaluateAt(context, i);
                // A reference with more than one area gives #VALUE!.
                if (arg.RefKind == ReferenceKind2.Reference && arg.AreaCount > 1)
                {
                    context.Error = CalcError.Value;
                    return 0;
                }

                // 配列（参照）とそれ以外で大きく別れる
                if (arg.HasSingleArea)
                {
                    // Reset is called before the loop that reads the area's cells through
                    // IsNumericValue and ValueType.
                    arg.Reset();
                    // Logicals inside a range give #VALUE! and blanks are skipped. Each number is
                    // truncated to a long before it joins the RENLABEX.
                    while (arg.IsNumericValue())
                    {
                        var v = arg.ValueType;
                        if (v == ValueKind2.Logical)
                        {
                            context.Error = CalcError.Value;
                            return 0;
                        }
                        else if (v == ValueKind2.Empty)
                        {
                            continue;
                        }

                        // A negative number gives #NUM!, and a cell that TryGetDouble cannot read
                        // gives #VALUE!, unless an earlier error is already held.
                        if (NumericExtensions.TryGetDouble(ref saveEi, arg, out var nv))
                        {
                            if (nv < 0)
                            {
                                if (saveEi == CalcError.None)
                                {
                                    saveEi = CalcError.Num;
                                }
                                context.Error = saveEi;
                                return 0;
                            }

                            // The long cast drops fractions, so 12.7 contributes 12.
                            stuck = ArithmeticHelpers.Renlabex(stuck, (long)nv);
                        }
                        else
                        {
                            if (saveEi == CalcError.None)
                            {
                                saveEi = CalcError.Value;
                            }
                            context.Error = saveEi;
                            return 0;
                        }
                    }
                }
                else
                {
                    // A single value follows the same rules as range cells: a logical gives
                    // #VALUE! and an empty value is skipped.
                    if (arg.ValueType == ValueKind2.Logical)
                    {
                        context.Error = CalcError.Value;
                        return 0;
                    }
                    else if (arg.ValueType == ValueKind2.Empty)
                        continue;

                    if (NumericExtensions.TryGetDouble(ref saveEi, arg, out var nv))
                    {
                        if (nv < 0)
                        {
                            if (saveEi == CalcError.None)
                            {
                                saveEi = CalcError.Num;
                            }
                            context.Error = saveEi;
                            return 0;
                        }

                        stuck = ArithmeticHelpers.Renlabex(stuck, (long)nv);
                    }
                    else
                    {
                        if (saveEi == CalcError.None)
                        {
                            saveEi = CalcError.Value;
                        }
                        context.Error = saveEi;
                        return 0;
                    }
                }
            }
            // The long result is returned as a double.
            return (double)stuck;
        }
    }

    class IntFunction : NumberFunction
    {
        public IntFunction()
            : base(new string[] { "INT" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader cci)
        {
            var arg0 = (cci.GetNumberAt(context, 0));

            // Rounds toward negative infinity, so -2.5 gives -3 and 2.5 gives 2.
            return (NumericExtensions.FloorWithTolerance(arg0));
        }
    }
}

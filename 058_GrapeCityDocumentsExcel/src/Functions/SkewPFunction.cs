/*
 * Implements three spreadsheet functions as NumberFunction subclasses: population skewness over
 * all numeric arguments, and the largest or smallest value of a target range filtered by pairs of
 * criteria ranges and criteria. SKEW.P makes two passes over its evaluated arguments, first
 * summing and counting values to get the mean, then adding up squared and cubed deviations from
 * that mean. MAXIFS and MINIFS share one flow: evaluate the target range, evaluate and check the
 * criteria pairs, parse them with CriteriaParser, then step through the first criteria range and
 * test every criteria range at each position before reading the target cell. Errors are reported
 * by setting context.Error and returning 0.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    // SKEW.P
    internal class SkewPFunction : NumberFunction
    {
        public SkewPFunction()
            : base("SKEW.P")
        {
            VariableArguments = new OperandList(ArgumentValueFlags.Value);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader reader)
        {
            // x holds the context error as it stood on entry, so an error that was already present
            // stops evaluation before any value is read.
            var x = context.Error;

            // get the 1st argument
            CalcReferenceBase[] s = reader.EvaluateFrom(context, 0);
            if (x != CalcError.None) return 0.0;

            // check if null
            if (s == null || s.Length == 0)
            {
                // A call with no usable arguments gives #VALUE!.
                context.Error = CalcError.Value;
                return 0;
            }

            double sum = 0.0;
            int n_val = 0;

            //--- calcualte mean
            foreach (var t in s)
            {
                if (t == null)
                    continue;

                // An error value anywhere inside a reference aborts the whole function with that
                // same error.
                x = t.GetError(true);
                if (x != CalcError.None)
                {
                    context.Error = x;
                    return 0;
                }

                int val_count = 0;
                // Reset rewinds the reference so GetNumber sums all of its numbers and reports
                // through val_count how many it found.
                t.Reset();
                sum += t.GetNumber(ref x, out val_count, true);
                if (x != CalcError.None)
                {
                    context.Error = x;
                    return 0;
                }
                n_val += val_count;
            }

            // Skewness needs at least three numbers; with values 1 and 2, n_val is 2 and the
            // result is #DIV/0!.
            if (n_val <= 2)
            {
                context.Error = CalcError.Div0;
                return 0;
            }

            double mean = sum / n_val;

            // calculate k, m3, m2
            double m3 = 0, m2 = 0;
            double k = 0;
            double sq_sum = 0;
            foreach (var t in s)
            {
                if (t == null)
                    continue;

                double val = 0;
                // A constant that is not a single area is handled as one value: text is parsed as
                // a number in the host culture, a logical is converted to a number, and any other
                // kind is skipped.
                if (t.RefKind == ReferenceKind2.Const && !t.HasSingleArea)
                {
                    switch (t.ValueCategory)
                    {
                        case ValueKind2.Number:
                            val = t.NumberValue;
                            break;
                        case ValueKind2.Text:
                            val = ValueConversion.ParseNumber(t.TextValue, ref x, reader.Host.Culture);
                            if (x != CalcError.None)
                            {
                                context.Error = x;
                                return 0;
                            }
                            break;
                        case ValueKind2.Logical:
                            val = ValueConversion.BoolToNumber(t.LogicalValue);
                            break;
                        default:
                            continue;
                    }
                    k = (val - mean);
                    sq_sum += k * k;
                    m3 += k * k * k;
                    continue;
                }
                // Every other reference yields its numbers one at a time until TryGetNumber fails.
                while (t.TryGetNumber(out val))
                {
                    k = (val - mean);
                    sq_sum += k * k;
                    m3 += k * k * k;
                }
            }

            // m2 is the population standard deviation, dividing by n rather than n - 1.
            m2 = Math.Sqrt(sq_sum / n_val);

            // When all values are equal, every deviation is zero, so there is no spread to divide
            // by and the result is #DIV/0!.
            if (m2 == 0)
            {
                context.Error = CalcError.Div0;
                return 0;
            }

            // Mean cubed deviation over the cubed standard deviation; for 1, 2, 6 the mean is 3,
            // sq_sum is 14, m2 is about 2.160, m3 is 18, giving 6 / 10.08, about 0.595.
            double skew = (m3 / n_val) / m2 / m2 / m2;

            // A quotient that overflows or is not a number becomes #NUM!.
            if (double.IsInfinity(skew) || double.IsNaN(skew))
            {
                context.Error = CalcError.Num;
                return 0;
            }

            return skew;
        }
    }

    // MAXIFS
    internal class MaxIfsFunction : NumberFunction
    {
        public MaxIfsFunction()
            : base("MAXIFS")
        {
            // The single fixed argument is the target range, and the variable arguments follow in
            // criteria range and criterion pairs.
            this.FixedArguments = new OperandList(ArgumentValueFlags.Value);
            VariableArguments = new OperandList(ArgumentValueFlags.Value, ArgumentValueFlags.Element);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader reader)
        {
            // t is the range whose values are compared, and its row and column counts are the
            // shape that every criteria range must match.
            CalcReferenceBase t = reader.EvaluateAt(context, 0);
            ArgumentReader a_args = reader.SliceFrom(1);
            var args = new CalcReferenceBase[a_args.Count];
            for (int n = 0; n < a_args.Count; n++)
            {
                // The error is read before and after each argument is evaluated, so the code can
                // tell whether that evaluation added a new error.
                var x = context.Error;
                args[n] = a_args.EvaluateAt(context, n);
                var y = context.Error;
                // Even indexes are criteria ranges; each must be a cell reference with exactly the
                // same rows and columns as t, otherwise the result is #VALUE!.
                if (n % 2 == 0)
                {
                    if (args[n] == null || args[n].RefKind != ReferenceKind2.Reference || args[n].RowCount != t.RowCount || args[n].ColumnCount != t.ColumnCount)
                    {
                        context.Error = CalcError.Value;
                        return 0;
                    }
                }
                else
                {
                    // A null criterion returns 0 without setting any error.
                    if (args[n] == null)
                    {
                        return 0;
                    }
                    // If a criterion's evaluation raised an error where none existed before, the
                    // error is cleared so it does not abort the call.
                    if (x == CalcError.None && x != y)
                        context.ResetError();
                }
            }

            double result = double.NaN;
            // Any error still present, such as one from evaluating t, ends the call with 0.
            if (context.Error != CalcError.None)
                return 0;

            // An odd count means the last criteria range has no criterion, which gives #VALUE!.
            if (args.Length % 2 != 0)
            {
                context.Error = CalcError.Value;
                return 0;
            }

            int count;
            CalcReferenceBase[] r;
            CompareOp[] o;
            object[] p;

            // ParseCriteria fills parallel arrays: the ranges r, the operators o and the operands
            // p, with count entries.
            CriteriaParser.ParseCriteria(args, out count, out r, out o, out p);

            CalcReferenceBase e = args[0];
            e.Reset();
            // Stepping through args[0] yields its current position in Flags and Level, which are
            // used as row and column to read the matching cell in every criteria range and in t.
            while (e.IsNumericValue())
            {
                int row = e.Flags;
                int col = e.Level;

                bool satisfy = true;
                for (int i = 0; i < count; i++)
                {
                    CalcValue y = r[i].GetCell(row, col);
                    if (!CriteriaEvaluator.MatchCriteria(reader.Settings, y, o[i], p[i], reader.Host.Culture))
                    {
                        satisfy = false;
                        break;
                    }
                }

                if (satisfy)
                {
                    CalcValue v = t.GetCell(row, col);
                    // result stays NaN until the first matching numeric cell sets it; after that
                    // only larger numbers replace it, and target cells that are not numbers are
                    // ignored.
                    if (double.IsNaN(result) && v.RawType == ValueKind2.Number)
                        result = v.NumberValue;
                    else
                    {
                        if (v.RawType == ValueKind2.Number && v.NumberValue > result)
                            result = v.NumberValue;
                    }
                }
            }

            // When no cell matched with a number, the result is 0 and no error is set.
            if (double.IsNaN(result))
                return 0;

            return result;
        }
    }

    // MINIFS
    internal class MinIfsFunction : NumberFunction
    {
        public MinIfsFunction()
            : base("MINIFS")
        {
            // The arguments are laid out the same way as in MAXIFS.
            this.FixedArguments = new OperandList(ArgumentValueFlags.Value);
            VariableArguments = new OperandList(ArgumentValueFlags.Value, ArgumentValueFlags.Element);
        }
        /// <summary>
        /// Follows the same steps as MAXIFS; only the final comparison differs.
        /// </summary>
        protected override double EvaluateNumber(EvalContext context, ArgumentReader reader)
        {
            CalcReferenceBase t = reader.EvaluateAt(context, 0);
            ArgumentReader a_args = reader.SliceFrom(1);
            var args = new CalcReferenceBase[a_args.Count];
            for (int n = 0; n < a_args.Count; n++)
            {
                var x = context.Error;
                args[n] = a_args.EvaluateAt(context, n);
                var y = context.Error;
                if (n % 2 == 0)
                {
                    if (args[n] == null || args[n].RefKind != ReferenceKind2.Reference || args[n].RowCount != t.RowCount || args[n].ColumnCount != t.ColumnCount)
                    {
                        context.Error = CalcError.Value;
                        return 0;
                    }
                }
                else
                {
                    if (args[n] == null)
                    {
                        return 0;
                    }
                    if (x == CalcError.None && x != y)
                        context.ResetError();
                }
            }

            double result = double.NaN;
            if (context.Error != CalcError.None)
                return 0;

            if (args.Length % 2 != 0)
            {
                context.Error = CalcError.Value;
                return 0;
            }

            int count;
            CalcReferenceBase[] r;
            CompareOp[] o;
            object[] p;

            CriteriaParser.ParseCriteria(args, out count, out r, out o, out p);

            CalcReferenceBase e = args[0];
            e.Reset();
            while (e.IsNumericValue())
            {
                int row = e.Flags;
                int col = e.Level;

                bool satisfy = true;
                for (int i = 0; i < count; i++)
                {
                    CalcValue y = r[i].GetCell(row, col);
                    if (!CriteriaEvaluator.MatchCriteria(reader.Settings, y, o[i], p[i], reader.Host.Culture))
                    {
                        satisfy = false;
                        break;
                    }
                }

                if (satisfy)
                {
                    CalcValue v = t.GetCell(row, col);
                    if (double.IsNaN(result) && v.RawType == ValueKind2.Number)
                        result = v.NumberValue;
                    else
                    {
                        // Only smaller numbers replace the current result, so it ends at the
                        // minimum of the matching numeric cells.
                        if (v.RawType == ValueKind2.Number && v.NumberValue < result)
                            result = v.NumberValue;
                    }
                }
            }

            // When no cell matched with a number, the result is 0 and no error is set.
            if (double.IsNaN(result))
                return 0;

            return result;
        }
    }
}

/*
 * Computes the plain average. Only the numeric items of ranges are summed and counted, text and
 * logical cells are skipped, and any error item ends evaluation with that error. The instance
 * method handles direct calls. The static AverageOf is the entry point that AGGREGATE uses with
 * references it has already filtered.
 */
namespace GrapeCity.Documents.Excel.Functions
{
    internal class AverageFunction : NumberFunction
    {
        public AverageFunction()
          : base(new[] { "AVERAGE" })
        {
            VariableArguments = new OperandList(new[] { ArgumentValueFlags.Value });
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            var values = args.SliceFrom(0);
            // At least one argument is required; with none, an ArgumentException is thrown rather
            // than a formula error.
            if (values == null || values.Count < 1)
                throw new System.ArgumentException("values");
            var sum = 0.0;
            var count = 0;
            for (var index = 0; index < values.Count; ++index)
            {
                var value = values.EvaluateAt(context, index);
                // Null and empty-cell arguments still add one to the count, so an empty direct
                // argument pulls the average toward zero.
                if (value == null || value.IsEmptyCell)
                {
                    ++count;
                }
                else
                {
                    // A multi-area constant is reduced to one number by TryGetDouble and counts
                    // once.
                    if (value.RefKind == ReferenceKind2.Const && !value.HasSingleArea)
                    {
                        CalcError e = context.Error;
                        if (!NumericExtensions.TryGetDouble(ref e, value, out var number))
                        {
                            context.Error = e;
                            return 0.0;
                        }
                        context.Error = e;
                        sum += number;
                        ++count;
                    }
                    else
                    {
                        value.Reset();
                        // FindAreas is asked for number and error items only. When it returns a
                        // collection, only those items are visited, so text and logical cells
                        // never reach the switch.
                        var source = value.FindAreas(new[]
                        {
              ValueKind2.Number,
              ValueKind2.Error
                        });
                        if (source != null)
                        {
                            foreach (CalcValue item in source)
                            {
                                switch (item.RawType)
                                {
                                    case ValueKind2.Number:
                                        sum += item.NumberValue;
                                        ++count;
                                        continue;
                                    case ValueKind2.Error:
                                        context.Error = item.ErrorValue;
                                        return 0.0;
                                    default:
                                        continue;
                                }
                            }
                        }
                        else
                        {
                            // When FindAreas returns null, the value is reset and walked item by
                            // item under the same rules.
                            value.Reset();
                            while (value.IsNumericValue())
                            {
                                switch (value.ValueCategory)
                                {
                                    case ValueKind2.Number:
                                        sum += value.NumberValue;
                                        ++count;
                                        continue;
                                    case ValueKind2.Error:
                                        context.Error = value.ErrorValue;
                                        return 0.0;
                                    default:
                                        continue;
                                }
                            }
                        }
                    }
                }
            }
            if (count == 0)
            {
                context.Error = CalcError.Div0;
                return 0.0;
            }
            return sum / count;
        }

        /// <summary>
        /// Sums the numbers in each non-null reference through GetNumber, which also reports how
        /// many it counted; any error from GetNumber stays in error. With no numbers counted it
        /// returns 0, and it sets #DIV/0! only if no error was reported earlier, so an earlier
        /// error wins. For example, references holding 1, 2 and 6 give 9 / 3 = 3.
        /// </summary>
        public static double AverageOf(ref CalcError error, CalcReferenceBase[] values)
        {
            var sum = 0.0;
            var count = 0;
            foreach (var value in values)
            {
                if (value != null)
                {
                    var number = value.GetNumber(ref error, out int numberCount, true);
                    sum += number;
                    count += numberCount;
                }
            }
            if (count == 0)
            {
                if (error == CalcError.None)
                    error = CalcError.Div0;
                return 0.0;
            }
            return sum / count;
        }
    }
}

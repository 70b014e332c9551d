/*
 * Averages all arguments, including text and logical cells. Numbers add their value, text adds
 * zero, and TRUE or FALSE add 1 or 0; each one raises the count. For a range holding 2, "a" and
 * TRUE the result is (2 + 0 + 1) / 3 = 1. The first error value found ends evaluation with that
 * error, and a count of zero gives #DIV/0!.
 */
namespace GrapeCity.Documents.Excel.Functions
{
    internal class AverageAFunction : NumberFunction
    {
        public AverageAFunction()
          : base(new[] { "AVERAGEA" })
          => VariableArguments = new OperandList(new[] { ArgumentValueFlags.Value });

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
                // A null or empty-cell argument raises the count without adding to the sum, so it
                // averages as zero.
                if (value == null || value.IsEmptyCell)
                {
                    ++count;
                }
                else
                {
                    // A constant that is not a single area is converted as a whole to one number.
                    // If the conversion fails, its error is left on the context and 0 is returned.
                    if (value.RefKind == ReferenceKind2.Const && !value.HasSingleArea)
                    {
                        var calcError = context.Error;
                        if (!NumericExtensions.TryGetDouble(ref calcError, value, out var number))
                        {
                            context.Error = calcError;
                            return 0.0;
                        }
                        context.Error = calcError;
                        sum += number;
                        ++count;
                    }
                    else
                    {
                        value.Reset();
                        while (value.IsNumericValue())
                        {
                            switch (value.ValueCategory)
                            {
                                case ValueKind2.Number:
                                    sum += value.NumberValue;
                                    ++count;
                                    continue;
                                case ValueKind2.Text:
                                    ++count;
                                    continue;
                                case ValueKind2.Logical:
                                    // Logical items are counted only when they come from a
                                    // reference or from a multi-area constant. A single-area
                                    // constant logical is skipped.
                                    if (value.RefKind != ReferenceKind2.Const || !value.HasSingleArea)
                                    {
                                        sum += value.LogicalValue ? 1 : 0;
                                        ++count;
                                        continue;
                                    }
                                    continue;
                                case ValueKind2.Error:
                                    context.Error = value.ErrorValue;
                                    return 0.0;
                                case ValueKind2.Empty:
                                    continue;
                                default:
                                    continue;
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
    }
}

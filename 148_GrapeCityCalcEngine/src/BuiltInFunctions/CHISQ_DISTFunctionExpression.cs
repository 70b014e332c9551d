/*
 * Evaluates the chi-squared distribution from three arguments: x, the degrees of freedom cast to a
 * long, and a flag that picks the cumulative or the density form.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class CHISQ_DISTFunctionExpression : ThreeArgumentsFunctionExpression
    {
        public CHISQ_DISTFunctionExpression(Function function, Expression[] args) : base(function, args) { }

#region Private

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
        {
            double number0 = context.GetValue(startIndex).GetNumber(context, true);
            bool cumulative;
            Value operand2 = context.GetValue(startIndex + 2);
            // Resolves the flag as follows. An error value ends evaluation with that error,
            // logical and text values go through GetLogical, empty means false, and a number means
            // true when non-zero. Any other kind is first read into a primitive value and the
            // switch is retried.
            while (true)
            {
                switch (operand2._valueType)
                {
                case ValueType.Error:
                    context.Error = operand2._error;
                    return;
                case ValueType.Logical:
                case ValueType.Text:
                    cumulative = operand2.GetLogical(context, true);
                    break;
                case ValueType.Empty:
                    cumulative = false;
                    break;
                case ValueType.Number:
                    cumulative = operand2.GetNumber(context, true) != 0;
                    break;
                default:
                    operand2.ReadValueFromNonPrimitive(context);
                    continue;
                }
                break;
            }
            // Freedom is read after the flag, and the distribution runs only if no step has set an
            // error.
            var freedom = context.CastToLong(context.GetValue(startIndex + 1).GetNumber(context, true));
            if (context.Error == CalcError.None)
            {
                if (cumulative)
                    result.SetValue(context.ChiSquaredDistributionCumulative(number0, freedom));
                else
                    result.SetValue(context.ChiSquaredDistribution(number0, freedom));
            }
        }

#endregion
    }
}

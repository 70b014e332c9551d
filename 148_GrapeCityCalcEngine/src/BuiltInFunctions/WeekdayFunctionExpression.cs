/*
 * Computes a weekday number from a date value and an optional return type, which defaults to 1
 * when only one argument was given. The context's GetWeekday result is stored as a double.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class WeekdayFunctionExpression : MultiArgumentsFunctionExpression
    {
        public WeekdayFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
            RemoveFlags(ExpressionFlags.AutoFormatting);
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            double serialNumber = context.GetValue(startIndex).GetNumber(context);
            int returnType;
            // The optional argument is detected from the argument count.
            if (_arguments.Length == 2)
            {
                returnType = context.CastToInt(context.GetValue(startIndex + 1).GetNumber(context));
            }
            else
            {
                returnType = 1;
            }

            if (context.Error is CalcError.Success)
            {
                result.SetValue((double)context.GetWeekday(serialNumber, returnType));
            }
            else
            {
                // Any error left by reading either argument, whatever its kind, is replaced by
                // Number here.
                context.Error = CalcError.Number;
            }
        }
    }
}

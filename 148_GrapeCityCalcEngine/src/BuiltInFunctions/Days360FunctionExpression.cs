/*
 * Evaluates DAYS360 from two dates and an optional method flag, truncating each date to a whole
 * day number before calling the context's Days360 routine.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class Days360FunctionExpression : MultiArgumentsFunctionExpression
    {
        public Days360FunctionExpression(Function function, Expression[] args)
            : base(function, args) {
            RemoveFlags(ExpressionFlags.AutoFormatting);
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild) {
            double argumentStartDate = context.CastToInt(context.GetValue(startIndex).GetNumber(context, true));
            double argumentEndDate = context.CastToInt(context.GetValue(startIndex + 1).GetNumber(context, true));
            // With only two arguments, the third slot is never read and method is false; with
            // three, that slot's logical value decides.
            bool method = ExpressionCount == 3 && context.GetValue(startIndex + 2).GetLogical(context, true);
            if (context.Error == CalcError.None) {
                result.SetValue(context.Days360(argumentStartDate, argumentEndDate, method));
            }
        }
    }
}

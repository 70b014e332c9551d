/*
 * Reads rate, present value and future value as numbers from three consecutive argument slots
 * starting at startIndex, in that order, and stores the context's PDuration of the three.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class PDURATIONFunctionExpression : ThreeArgumentsFunctionExpression
    {
        public PDURATIONFunctionExpression(Function function, Expression[] args)
          : base(function, args) { }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
        {
            var value = context.GetValue(startIndex);
            double per = value.GetNumber(context);
            value = context.GetValue(startIndex + 1);
            double presentValue = value.GetNumber(context);
            value = context.GetValue(startIndex + 2);
            double foutureValue = value.GetNumber(context);
            result.SetValue(context.PDuration(per, presentValue, foutureValue));
        }
    }
}

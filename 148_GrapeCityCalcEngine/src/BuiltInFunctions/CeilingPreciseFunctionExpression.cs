/*
 * Rounds a number with the context's CeilingPrecise, using the second argument as the significance
 * or 1 when it is omitted.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class CeilingPreciseFunctionExpression : MultiArgumentsFunctionExpression
    {
        public CeilingPreciseFunctionExpression(Function function, Expression[] args) : base(function, args) { }

#region Private

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            var number = context.GetValue(startIndex).GetNumber(context, true);
            double significance;
            // ExpressionCount, not the values, decides whether a significance was given, so an
            // explicit second argument is always read.
            if (ExpressionCount == 1)
                significance = 1d;
            else
                significance = context.GetValue(startIndex + 1).GetNumber(context, true);
            result.SetValue(context.CeilingPrecise(number, significance));
        }

#endregion
    }
}

/*
 * Implements EXPONDIST by reading x, lambda and the cumulative flag from three consecutive value
 * slots starting at startIndex. It passes them to context.Expondist and stores the number it
 * returns as the result.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    // EXPONDIST(x, lambda, cumulative)
    internal sealed class ExpondistFunctionExpression : ThreeArgumentsFunctionExpression
    {
        public ExpondistFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
        {
            double x           = context.GetValue(startIndex).GetNumber(context, true);
            double lambda      = context.GetValue(startIndex + 1).GetNumber(context, true);
            bool   cumulative = context.GetValue(startIndex + 2).GetLogical(context, true);
            result.SetValue(context.Expondist(x, lambda, cumulative));
        }
    }
}

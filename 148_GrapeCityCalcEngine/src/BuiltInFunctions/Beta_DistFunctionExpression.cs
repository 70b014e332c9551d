/*
 * Evaluates BETA.DIST from four required arguments plus optional lower and upper bounds,
 * forwarding them to the context's Beta_Dist routine when no conversion error occurred.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class Beta_DistFunctionExpression : MultiArgumentsFunctionExpression
    {
        public Beta_DistFunctionExpression(Function function, Expression[] args)
            : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild) {
            double x = context.GetValue(startIndex).GetNumber(context, true);
            double alpha = context.GetValue(startIndex + 1).GetNumber(context, true);
            double beta = context.GetValue(startIndex + 2).GetNumber(context, true);
            bool cumulative = context.GetValue(startIndex + 3).GetLogical(context, true);
            double a;
            // A bound argument whose expression type is zero is treated like a missing one, so an
            // empty fifth slot gives a = 0 and an empty sixth slot gives b = 1.
            if (_arguments.Length >= 5 && _arguments[4]._exprType != 0) {
                a = context.GetValue(startIndex + 4).GetNumber(context, true);
            } else {
                a = 0.0;
            }
            double b;
            if (_arguments.Length == 6 && _arguments[5]._exprType != 0) {
                b = context.GetValue(startIndex + 5).GetNumber(context, true);
            } else {
                b = 1.0;
            }
            if (context.Error == CalcError.None) {
                result.SetValue(context.Beta_Dist(x, alpha, beta, cumulative, a, b));
            }
        }
    }
}

/*
 * Evaluates LOGNORM.DIST from four arguments in consecutive context slots, reading the fourth as
 * the cumulative flag, and stores the context's LogNorm_Dist result.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class LogNorm_DistFunctionExpression : MultiArgumentsFunctionExpression
    {
        public LogNorm_DistFunctionExpression(Function function, Expression[] args)
            : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild) {
            // The error guard is checked once, before the four arguments are converted, so it
            // reflects only errors already present on entry.
            if (context.Error == CalcError.None) {
                double a = context.GetValue(startIndex).GetNumber(context, true);
                double num = context.GetValue(startIndex + 1).GetNumber(context, true);
                double num2 = context.GetValue(startIndex + 2).GetNumber(context, true);
                bool logical = context.GetValue(startIndex + 3).GetLogical(context, true);
                result.SetValue(context.LogNorm_Dist(a, num, num2, logical));
            }
        }
    }
}

/*
 * Evaluates the right-tail F probability for x and two degrees of freedom by evaluating the
 * regularized incomplete beta at d2/(d2 + d1·x), with the shape parameters swapped to d2/2 and
 * d1/2.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class F_Dist_RtFunctionExpression : ThreeArgumentsFunctionExpression
    {
        public F_Dist_RtFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
        {
            double x = context.Values[startIndex].GetNumber(context, makeCopy: true);
            int deg1 = context.CastToInt(context.Values[startIndex + 1].GetNumber(context, makeCopy: true));
            int deg2 = context.CastToInt(context.Values[startIndex + 2].GetNumber(context, makeCopy: true));

            if (deg1 > 0 && deg2 > 0 && x >= 0)
            {
                // With x = 2, d1 = 3, d2 = 4 the beta point is 4/10 = 0.4 with shapes 2 and 1.5,
                // the complement of the left-tail value for the same inputs.
                result.SetValue(context, Distribution.BetaDistributionCumulative(deg2 / (deg2 + deg1 * x), deg2 * 0.5, deg1 * 0.5));
            }
            else
            {
                context.Error = CalcError.Number;
            }
        }
    }
}

/*
 * Evaluates the F probability distribution for a value x and two degrees of freedom, returning
 * either the cumulative probability, through the regularized incomplete beta function, or the
 * density from the shared Distribution helpers.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class F_DistFunctionExpression : MultiArgumentsFunctionExpression
    {
        public F_DistFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            double x = context.Values[startIndex].GetNumber(context, makeCopy: true);
            // Both degrees of freedom go through CastToInt before the range check, so the check
            // and the formulas see the converted integers.
            int deg1 = context.CastToInt(context.Values[startIndex + 1].GetNumber(context, makeCopy: true));
            int deg2 = context.CastToInt(context.Values[startIndex + 2].GetNumber(context, makeCopy: true));
            bool logic = context.Values[startIndex + 3].GetLogical(context, makeCopy: true);

            if (x >= 0 && deg1 >= 1 && deg2 >= 1)
            {
                // At x = 0 both the cumulative and the density branch return 0 without calling the
                // distribution helpers.
                if (x == 0)
                {
                    result.SetValue(0d);
                    return;
                }

                double dvalue;
                if (logic)
                {
                    // The cumulative F value is the regularized incomplete beta at d1·x/(d2 +
                    // d1·x) with shapes d1/2 and d2/2; for x = 2, d1 = 3, d2 = 4 that is the beta
                    // CDF at 6/10 = 0.6 with shapes 1.5 and 2.
                    dvalue = Distribution.BetaDistributionCumulative((deg1 * x) / (deg2 + deg1 * x), deg1 * 0.5, deg2 * 0.5);
                }
                else
                {
                    dvalue = Distribution.FProbabilityDensityFunction(x, deg1, deg2);
                }
                result.SetValue(context, dvalue);
            }
            else
            {
                context.Error = CalcError.Number;
            }
        }
    }
}

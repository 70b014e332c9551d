/*
 * Implements FINV through the inverse beta distribution. After the range checks, b is the inverse
 * beta cumulative of the probability with shape parameters d2/2 and d1/2, and the result is (d2 −
 * d2·b) / (d1·b).
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class FinvFunctionExpression : ThreeArgumentsFunctionExpression
    {
        public FinvFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
        {
            double fProbability = context.GetValue(startIndex).GetNumber(context, true);
            int fDegreeOfFreedom1 = context.CastToInt(context.GetValue(startIndex + 1).GetNumber(context, true));
            int fDegreeOfFreedom2 = context.CastToInt(context.GetValue(startIndex + 2).GetNumber(context, true));

            // The probability must be in [0, 1] and each degree of freedom at least 1; anything
            // else gives #NUM!.
            if (fProbability >= 0 && fProbability <= 1.0 &&
                fDegreeOfFreedom1 >= 1 && fDegreeOfFreedom1 < 1e10 &&
                fDegreeOfFreedom2 >= 1 && fDegreeOfFreedom2 < 1e10)
            {
                // A probability of exactly 1 returns 0 without calling the inverse beta.
                if (fProbability == 1.0)
                {
                    result.SetValue(0.0);
                    return;
                }

                double fValue = ((Distribution.InverseBetaCumulative(fProbability, fDegreeOfFreedom2 * 0.5, fDegreeOfFreedom1 * 0.5)));
                // Example: d1 = d2 = 2 and b = 0.5 give (2 − 1) / 1 = 1.
                fValue = (double)(fDegreeOfFreedom2 - fDegreeOfFreedom2 * fValue) / (fDegreeOfFreedom1 * fValue);

                result.SetValue(context, fValue);
            }
            else
            {
                context.Error = CalcError.Number;
            }
        }
    }
}

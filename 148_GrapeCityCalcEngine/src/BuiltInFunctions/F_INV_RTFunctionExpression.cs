/*
 * Evaluates F.INV.RT by inverting a beta distribution and rescaling the result into an F value,
 * after range checks on the probability and both degree counts.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class F_INV_RTFunctionExpression : ThreeArgumentsFunctionExpression
    {
        public F_INV_RTFunctionExpression(Function function, Expression[] args)
            : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result) {
            double probability = context.GetValue(startIndex).GetNumber(context, true);
            int degreesFreedom = context.CastToInt(context.GetValue(startIndex + 1).GetNumber(context, true));
            int degreesFreedomInDenominator = context.CastToInt(context.GetValue(startIndex + 2).GetNumber(context, true));
            // Both degree counts must be at least 1 and the probability must lie within 0 to 1;
            // anything else gives #NUM. A probability of exactly 1 returns 0 directly.
            if (degreesFreedom >= 1 && degreesFreedomInDenominator >= 1 && degreesFreedomInDenominator < 1E+10 && probability >= 0.0 && probability <= 1.0) {
                if (probability == 1.0) {
                    result.SetValue(0.0);
                    return;
                }
                double num = Distribution.InverseBetaCumulative(probability, (double)degreesFreedomInDenominator * 0.5, (double)degreesFreedom * 0.5);
                // The beta quantile x maps to d2(1 - x) / (d1 x); with both degree counts at 4 and
                // x = 0.5, this gives (4 - 2) / 2 = 1.
                num = ((double)degreesFreedomInDenominator - (double)degreesFreedomInDenominator * num) / ((double)degreesFreedom * num);
                double num2 = Math.Abs(num);
                // A magnitude beyond double.MaxValue gives #NUM, and one below the smallest normal
                // double is returned as 0.
                if (num2 <= 1.7976931348623157E+308) {
                    result.SetValue((num2 < 2.2250738585072014E-308) ? 0.0 : num);
                    return;
                }
                context.Error = CalcError.Number;
            } else {
                context.Error = CalcError.Number;
            }
        }
    }
}

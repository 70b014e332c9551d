/*
 * Computes ERF with one or two arguments from a pair of rational approximations for erf and erfc.
 * ERF_Precise handles |x| ≤ 1 directly and passes larger magnitudes to ERFC_Precise. ERFC_Precise
 * passes |x| < 1 back to ERF_Precise. Because the two ranges don't overlap, the calls never cycle.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal class ERFFunctionExpression : MultiArgumentsFunctionExpression
    {
        public ERFFunctionExpression(Function function, Expression[] args) : base(function, args) { }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            double x = context.GetValue(startIndex).GetOneCellAvailableNumberExceptLogical(context);
            // A second argument counts only when present and not an empty placeholder. The result
            // is then erf(second) − erf(first), so ERF(0, 1) is erf(1) − erf(0), about 0.8427.
            if (_arguments.Length == 2 && _arguments[1]._exprType != ExpressionTypes.Empty)
            {
                double lowerLimit = context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context);
                result.SetValue(context, ERF_Precise(lowerLimit) - ERF_Precise(x));
            }
            else
            {
                result.SetValue(context, ERF_Precise(x));
            }
        }

        public static double ERF_Precise(double x)
        {
            // At exactly |x| = 1 this branch is skipped and the rational form below is used.
            if (System.Math.Abs(x) > 1) return 1 - ERFC_Precise(x);
            double t = x * x;
            // Odd rational function x·P(t)/Q(t) with t = x², so erf(−x) = −erf(x) holds by
            // construction.
            double p1 = (((9.604973739870516 * t + 90.02601972038427) * t + 2232.005345946843) * t + 7003.325141128051) * t + 55592.30130103949;
            double q1 = ((((t + 33.56171416475031) * t + 521.3579497801527) * t + 4594.323829709801) * t + 22629.000061389095) * t + 49267.39426086359;
            return x * p1 / q1;
        }

        public static double ERFC_Precise(double x)
        {
            double ax = System.Math.Abs(x);
            if (ax < 1) return 1 - ERF_Precise(x);
            // The computation is cautious to avoid overflows
            double e2 = -x * x;
            // Below this bound the exponential is skipped and the limit at the end is returned;
            // for x = −30, e2 = −900 and the result is 2.0.
            if (e2 >= -709.782712893384)
            {
                double p;
                double q;
                // Separate coefficient sets cover 1 ≤ |x| < 8 and |x| ≥ 8.
                if (ax < 8)
                {
                    p = (((((((2.461969814735305e-10 * ax + 0.5641895648310689) * ax + 7.463210564422699) * ax + 48.63719709856814) * ax + 196.5208329560771) * ax + 526.4451949954773) * ax + 934.5285271719576) * ax + 1027.5518868951572) * ax + 557.5353353693994;
                    q = (((((((ax + 13.228195115474499) * ax + 86.70721408859897) * ax + 354.9377788878199) * ax + 975.7085017432055) * ax + 1823.9091668790973) * ax + 2246.3376081871097) * ax + 1656.6630919416134) * ax + 557.5353408177277;
                }
                else
                {
                    p = ((((0.5641895835477551 * ax + 1.275366707599781) * ax + 5.019050422511805) * ax + 6.160210979930536) * ax + 7.4097426995044895) * ax + 2.9788666537210022;
                    q = (((((ax + 2.2605286322011726) * ax + 9.396035249380015) * ax + 12.048953980809666) * ax + 17.08144507475659) * ax + 9.608968090632859) * ax + 3.369076451000815;
                }
                double ret = System.Math.Exp(e2) * p / q;
                // Negative inputs use the symmetry erfc(−x) = 2 − erfc(x).
                if (x < 0) ret = 2 - ret;
                // If the product underflows to zero, control falls through to the limit: 0 for x ≥
                // 0 and 2 for negative x.
                if (ret != 0) return ret;
            }
            return x >= 0 ? 0.0 : 2.0;
        }


        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) => FunctionIsSingleCellAllowable(context, expressionIndex, firstArgResultIndex);

        internal override bool ShouldWrapBySingleFunction(int expressionIndex) => FunctionShouldWrapBySingleFunction(expressionIndex);

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) => FunctionIsAppliedImplicitIntersection(expressionIndex);
    }
}

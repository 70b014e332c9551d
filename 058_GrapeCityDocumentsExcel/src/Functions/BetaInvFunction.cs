/*
 * Inverts the beta distribution. InverseBeta finds the x in [0, 1] whose cumulative probability
 * equals the given one, then maps it onto [lower, upper]. It starts from a closed-form estimate
 * and refines it with damped Newton-style steps, and after a sign change each step is bounded by
 * the previous one. The instance method only evaluates the arguments and passes the error through.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class BetaInvFunction : NumberFunction
    {
        public BetaInvFunction()
          : base(new[] { "BETAINV" })
          => VariableArguments = new OperandList(new[] { ArgumentValueFlags.Value });

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            var values = args.SliceFrom(0);
            var arguments = new CalcReferenceBase[values.Count];
            for (var index = 0; index < values.Count; ++index)
                arguments[index] = values.EvaluateAt(context, index);
            var e = context.Error;
            var result = InverseBeta(ref e, arguments);
            context.Error = e;
            return result;
        }

        public static double InverseBeta(ref CalcError error, [fyx(3)] CalcReferenceBase[] values)
        {
            // With fewer than three values an ArgumentException is thrown instead of setting a
            // formula error.
            if (values == null || values.Length < 3)
                throw new ArgumentException("values");
            double lower = 0;
            double upper = 1;
            double[] numbers;
            if (!ArgPreparer.ToNumbers(ref error, values, out numbers))
                return 0.0;
            double probability = numbers[0];
            double alpha = numbers[1];
            double beta = numbers[2];
            if (numbers.Length > 3)
                lower = numbers[3];
            // An empty fifth argument keeps the upper bound at 1.
            if (numbers.Length > 4 && !values[4].IsEmptyCell)
                upper = numbers[4];
            // The probability must lie strictly between 0 and 1, both shapes must be positive, and
            // the bounds must differ. #NUM! is set only when no earlier error is recorded.
            if (probability <= 0.0 || 1.0 <= probability || (alpha <= 0.0 || beta <= 0.0) || lower == upper)
            {
                if (error == CalcError.None)
                    error = CalcError.Num;
                return 0.0;
            }
            var approxA = 2.30753;
            var approxB = 0.27061;
            var approxC = 0.99229;
            var approxD = 0.04481;
            var zero = 0.0;
            var minStep = 3E-308;
            var minAccuracy = 1E-300;
            var lowerBound = minStep;
            var upperBound = 0.9999999999999998;
            var five = 5.0;
            var six = 6.0;
            var two = 2.0;
            int swapped;
            if (alpha < zero || beta < zero || (probability < zero || probability > 1.0))
                return double.NaN;
            if (probability == zero || probability == 1.0)
                return probability;
            double logBeta = StatisticalFunctions.LogBetaStable(alpha, beta);
            double tail;
            double x;
            double p;
            double q;
            // A probability above 0.5 is solved in the lower tail with the shapes swapped. swapped
            // then flips the result to 1 − x at the end.
            if (probability <= 0.5)
            {
                tail = probability;
                p = alpha;
                q = beta;
                swapped = 0;
            }
            else
            {
                tail = 1.0 - probability;
                p = beta;
                q = alpha;
                swapped = 1;
            }
            // r = sqrt(−ln(tail²)); for example, tail = 0.1 gives about 2.146. The starting value
            // y is formed from r by the fixed rational expression.
            double r = Math.Sqrt(-Math.Log(tail * tail));
            var y = r - (approxA + approxB * r) / (1.0 + (approxC + approxD * r) * r);
            double s;
            // There are two starting formulas: one when both shapes exceed 1, and another
            // otherwise, which itself branches on the sign and size of s.
            if (p > 1.0 && q > 1.0)
            {
                r = (y * y - 3.0) / 6.0;
                var sp = 1.0 / (p + p - 1.0);
                s = 1.0 / (q + q - 1.0);
                var h = 2.0 / (sp + s);
                var w = y * Math.Sqrt(h + r) / h - (s - sp) * (r + five / six - two / (3.0 * h));
                x = p / (p + q * Math.Exp(w + w));
            }
            else
            {
                r = q + q;
                s = 1.0 / (9.0 * q);
                s = r * Math.Pow(1.0 - s + y * Math.Sqrt(s), 3.0);
                if (s <= zero)
                {
                    x = 1.0 - Math.Exp((Math.Log((1.0 - tail) * q) + logBeta) / q);
                }
                else
                {
                    s = (4.0 * p + r - two) / s;
                    if (s <= 1.0)
                        x = Math.Exp((Math.Log(tail * p) + logBeta) / p);
                    else
                        x = 1.0 - two / (s + 1.0);
                }
            }
            r = 1.0 - p;
            s = 1.0 - q;
            double previousY = zero;
            double adjustment = 1.0;
            // The starting x is clamped to [3E-308, 0.9999999999999998], so the logarithms of x
            // and 1 − x below stay finite.
            if (x < lowerBound)
                x = lowerBound;
            else if (x > upperBound)
                x = upperBound;
            // The tolerance tightens as p and tail get smaller, and it never drops below 1E-300.
            // For example, p = 2 and tail = 0.5 give 10^(−13 − 0.625 − 2) ≈ 2.4E-16.
            double accuracy = Math.Max(minAccuracy, Math.Pow(10.0, -13.0 - 2.5 / (p * p) - 0.5 / (tail * tail)));
            double next;
            double stepLimit;
            next = stepLimit = zero;
            var converged = false;
            for (var iteration = 0; iteration < 1000; ++iteration)
            {
                y = StatisticalFunctions.BetaCdfSeries(x, p, q);
                // y becomes the CDF error scaled by exp(logBeta + (1 − p)·ln x + (1 − q)·ln(1 −
                // x)), which serves as the Newton correction for x.
                y = (y - tail) * Math.Exp(logBeta + r * Math.Log(x) + s * Math.Log(1.0 - x));
                // A sign change of y resets stepLimit to the last step size, or to at least
                // minStep. This includes the first pass, because previousY starts at 0, so the
                // first limit is 1.
                if (y * previousY <= zero)
                    stepLimit = Math.Max(Math.Abs(adjustment), minStep);
                double scale = 1.0;
                // The step is divided by 3 until it is shorter than stepLimit and lands inside [0,
                // 1]. Convergence is declared when the limit or |y| is within the accuracy.
                // Otherwise a candidate strictly inside (0, 1) is accepted.
                for (var step = 0; step < 1000; ++step)
                {
                    adjustment = scale * y;
                    if (Math.Abs(adjustment) < stepLimit)
                    {
                        next = x - adjustment;
                        if (next >= zero && next <= 1.0)
                        {
                            if (stepLimit <= accuracy || Math.Abs(y) <= accuracy)
                            {
                                converged = true;
                                break;
                            }
                            if (next != zero && next != 1.0)
                                break;
                        }
                    }
                    scale /= 3.0;
                }
                // The outer loop ends on convergence, when a step no longer moves x, or after 1000
                // iterations.
                if (converged || next == x)
                    break;
                x = next;
                previousY = y;
            }
            if (swapped == 1)
                x = 1.0 - x;
            // For example, x = 0.25 with bounds 2 and 6 returns 3.
            return (upper - lower) * x + lower;
        }
    }
}

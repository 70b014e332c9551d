/*
 * Implements the spreadsheet's statistical worksheet functions: discrete and continuous
 * distributions, their inverses, percentiles, quartiles, ranks, modes, covariance and variance.
 * Each class registers its function name through the base constructor and declares its operands in
 * FixedArguments or VariableArguments. Its evaluation override then reads the arguments through
 * ArgumentReader, checks their ranges, and reports a failure by setting context.Error and
 * returning 0 or null. Most numeric work is handed to helpers such as StatisticalFunctions,
 * passing a local copy of context.Error by ref and writing it back afterwards. Some helpers
 * instead return a dictionary that callers read with Keys.First as the error and Values.First as
 * the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// Finds the smallest success count whose cumulative binomial probability reaches alpha. It
    /// walks the binomial terms one at a time, getting each term from the previous one by a ratio,
    /// so no binomial coefficient is ever computed directly.
    /// </summary>
    internal class BinomialInverseFunction : NumberFunction // BINOM.INV（統計）
    {
        public BinomialInverseFunction()
          : base(new string[] { "BINOM.INV" })
        {
            // The three numeric operands are the number of trials, the success probability and the
            // criterion alpha.
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double d_trials = args.GetNumberAt(context, 0);
            double d_probabilityS = args.GetNumberAt(context, 1);
            double d_alpha = args.GetNumberAt(context, 2);

            // Trials is truncated toward zero, so 10.9 becomes 10; the probability and alpha are
            // used as given.
            int trials = (int)d_trials;

            // Probability and alpha must lie strictly between 0 and 1. Zero trials passes this
            // check.
            if (trials < 0 || d_probabilityS <= 0 || d_probabilityS >= 1 || d_alpha <= 0 || d_alpha >= 1)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // q is the failure probability; it is used both as the base of the first term and in
            // the ratio between terms.
            var q = 1.0 - d_probabilityS;

            // c starts as the probability of zero successes, q^trials. For example, 10 trials with
            // p 0.5 give c = 0.0009765625. With many trials this value underflows to 0.
            var c = Math.Pow(q, trials);
            //q^Trialsがpow()のオーバーフロー対応


            if (c == 0)
            {
                // When q^trials underflows, the walk starts from the other end instead. p^trials
                // is the probability that every trial succeeds, and the loop below counts down
                // from trials.
                c = Math.Pow(d_probabilityS, trials);
                //p^Trialsがpow()のオーバーフロー対応

                if (c == 0)
                {
                    // Neither end term can be represented here, so no walk can start and the
                    // result is #NUM!.
                    context.Error = CalcError.Num;
                    return 0;
                }

                // sum is the cumulative probability of all outcomes strictly below the current top
                // count. Each step down removes one more term from it.
                double sum = 1 - c;
                int k = 0;

                // Each pass turns c into the term one success lower and subtracts it from sum. The
                // loop stops once the remaining cumulative drops below alpha, or when k reaches
                // trials.
                for (; k < trials && sum >= d_alpha; ++k)
                {
                    // This ratio moves from the term for trials-k successes to the term for
                    // trials-k-1 successes: (trials-k)/(k+1) * q/p.
                    c *= (trials - k) / ((k + 1.0) * q / d_probabilityS);

                    sum -= c;
                }

                // After k steps down from the top, the answer is trials - k successes.
                return trials - k;
            }
            else
            {
                // Forward walk: sum is the cumulative probability up to k successes, starting from
                // k = 0.
                double sum = c;
                int k = 0;

                // Stops at the first k whose cumulative probability is at least alpha, or at
                // trials. Example with 2 trials, p 0.5 and alpha 0.5: c = 0.25 and sum = 0.25 is
                // below alpha; the next c = 0.25*2*1 = 0.5, sum = 0.75 and k = 1, so 1 is
                // returned.
                while (k < trials && sum < d_alpha)
                {
                    // Consecutive binomial terms follow P(k+1)/P(k) = (n-k)/(k+1) * p/q. The cast
                    // keeps (trials-k)/(k+1) from being an integer division.
                    c *= (double)(trials - k) / (k + 1) * d_probabilityS / q;

                    sum += c;
                    ++k;
                }

                return k;
            }
        }
    }

    /// <summary>
    /// Evaluates CHISQ.DIST with the degrees of freedom truncated to an integer. The cumulative
    /// form comes from ChiSquareCdf's error-and-value dictionary and the density form from
    /// ChiSquarePdf.
    /// </summary>
    internal class ChiSquaredDistLookup : NumberFunction // CHISQ.DIST（統計）
    {
        public ChiSquaredDistLookup()
          : base(new string[] { "CHISQ.DIST" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Logical));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double d_x = args.GetNumberAt(context, 0);
            double d_freedom = args.GetNumberAt(context, 1);
            bool f_cumulative = args.GetLogicalAt(context, 2);

            // A negative x is rejected before the degrees are looked at.
            if (d_x < 0)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            // Degrees must lie between 1 and 10^10 inclusive. This check runs before truncation,
            // so 0.5 fails while 1.9 passes and then becomes 1.
            if (d_freedom < 1 || d_freedom > Math.Pow(10, 10))
            {
                context.Error = CalcError.Num;
                return 0;
            }
            // The truncated degrees feed both branches, so 2.7 is evaluated as 2 in both the CDF
            // and the PDF.
            d_freedom = (int)d_freedom;
            if (f_cumulative)
            {
                var answer = StatisticalFunctions.ChiSquareCdf(d_x, d_freedom);

                // ChiSquareCdf reports its error as the dictionary's first key. The value is used
                // only when that key is None.
                var err = answer.Keys.First();

                if (err != CalcError.None)
                {
                    context.Error = err;
                    return 0;
                }

                return answer.Values.First();
            }
            else
            {
                // The density path has no error check and returns the helper's result directly.
                return StatisticalFunctions.ChiSquarePdf(d_x, d_freedom);
            }
        }
    }

    /// <summary>
    /// Inverts the chi-squared CDF numerically. BrentRootSearch is given a function whose zero is
    /// the y where ChiSquareCdf(y) equals p, together with deg_freedom * 0.5 and deg_freedom as its
    /// numeric arguments.
    /// </summary>
    internal class ChiSquaredInvFunction : NumberFunction // CHISQ.INV（統計）
    {
        public ChiSquaredInvFunction()
          : base(new string[] { "CHISQ.INV" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double p = args.GetNumberAt(context, 0);
            double deg_freedom = args.GetNumberAt(context, 1);

            // Truncation comes before validation here, so degrees of 0.9 become 0 and are
            // rejected.
            deg_freedom = (int)deg_freedom;

            // p = 0 is accepted and p = 1 is not. Degrees above 10^10 give #NUM!.
            if (p < 0 || p >= 1 || deg_freedom < 1 || deg_freedom > Math.Pow(10, 10))
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // When the CDF returns an error, the lambda hands back that same dictionary unchanged.
            // Otherwise it wraps the residual p - cdf in a new dictionary under the None key, so
            // the search always receives the same form.
            var answer = StatisticalFunctions.BrentRootSearch(y =>
            {
                var cdf = StatisticalFunctions.ChiSquareCdf(y, deg_freedom);
                if (cdf.Keys.First() != CalcError.None)
                {
                    return cdf;
                }
                return new Dictionary<CalcError, double> { { CalcError.None, p - cdf.Values.First() } };
            }, deg_freedom * 0.5, deg_freedom);

            // The search result uses the same error-key convention, so its first key decides
            // between an error and the root.
            var err = answer.Keys.First();

            if (err != CalcError.None)
            {
                context.Error = err;
                return 0;
            }

            return answer.Values.First();
        }
    }

    /// <summary>
    /// Evaluates the right-tail chi-squared inverse as a gamma inverse. It first converts the
    /// right-tail probability to a left-tail one, then passes half the degrees and 2 to
    /// ComputeGammaInv.
    /// </summary>
    internal class ChiSquaredInvRightTailFunction : NumberFunction // CHISQ.INV.RT（統計）
    {
        public ChiSquaredInvRightTailFunction()
          : base(new string[] { "CHISQ.INV.RT" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double probability = args.GetNumberAt(context, 0);
            double deg_freedom = args.GetNumberAt(context, 1);

            deg_freedom = (int)deg_freedom;

            // A probability of exactly 1 is accepted and leads to p = 0. Unlike CHISQ.INV, there
            // is no upper limit on the degrees here.
            if (probability <= 0 || probability > 1 || deg_freedom < 1)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // A right-tail probability of 0.05 becomes a left-tail probability of 0.95.
            var p = 1.0 - probability;

            // The error is copied to a local, passed by ref, and written back afterwards, so
            // whatever the helper sets reaches the context.
            var err = context.Error;
            var x = GammaInvFunction.ComputeGammaInv(ref err, p, 0.5 * deg_freedom, 2);
            context.Error = err;

            return x;
        }
    }

    /// <summary>
    /// Computes the half-width of a t-based confidence interval as sd * t / sqrt(n). The t quantile
    /// comes from InverseStudentT with trials - 1 degrees of freedom and 2 as its last argument.
    /// </summary>
    internal class ConfidenceTFunction : NumberFunction // CONFIDENCE.T（統計）
    {
        public ConfidenceTFunction()
          : base(new string[] { "CONFIDENCE.T" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double alpha = args.GetNumberAt(context, 0);
            double dStandardDev = args.GetNumberAt(context, 1);
            double trials = args.GetNumberAt(context, 2);

            // The sample size is truncated before validation, so 1.9 becomes 1 and then reaches
            // the #DIV/0! case below.
            trials = (int)trials;

            if (alpha <= 0 || alpha >= 1 || dStandardDev <= 0 || trials < 1)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // A single sample leaves zero degrees of freedom, which is reported as #DIV/0! rather
            // than #NUM!.
            if (trials == 1)
            {
                context.Error = CalcError.Div0;
                return 0;
            }

            var err = context.Error;
            // Example: an sd of 1 and 4 samples use 3 degrees of freedom, and the quantile is
            // divided by sqrt(4) = 2.
            var x = dStandardDev * StatisticalFunctions.InverseStudentT(ref err, alpha, trials - 1, 2) / Math.Sqrt(trials);
            context.Error = err;

            return x;
        }
    }

    /// <summary>
    /// Computes the sample covariance in two passes over the paired cells. The first pass finds
    /// both means, the second sums the products of deviations, and the total is divided by the pair
    /// count minus one.
    /// </summary>
    internal class CovarianceSampleFunction : NumberFunction // COVARIANCE.S（統計）
    {
        public CovarianceSampleFunction()
          : base(new string[] { "COVARIANCE.S" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value));
            IsRangeResult = true;
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            // A null first argument gives #VALUE! and a null second one gives #DIV/0!. When both
            // are null, the first check wins.
            CalcReferenceBase x = args.EvaluateAt(context, 0);
            CalcReferenceBase y = args.EvaluateAt(context, 1);

            if (x == null)
            {
                context.Error = CalcError.Value;
                return 0.0;
            }

            if (y == null)
            {
                context.Error = CalcError.Div0;
                return 0.0;
            }

            // ValidateRanges reports only through context.Error, so the error must be checked
            // right after it returns.
            ValidateRanges(x, y, context);

            if (context.Error != CalcError.None)
            {
                return 0.0;
            }

            double xaverage = 0.0, yaverage = 0.0, answer = 0.0;
            int cnt = 0;

            // Both cursors are rewound so the paired walk starts at the first cells. The walk ends
            // as soon as either side reports no further value.
            x.Reset();
            y.Reset();

            while (x.IsNumericValue() && y.IsNumericValue())
            {
                CalcValue datum_x = x.GetValue();
                CalcValue datum_y = y.GetValue();

                // A pair counts only when both cells are numbers. A text or blank in either cell
                // drops the whole pair, so both means are taken over the same rows.
                if (datum_x.RawType == ValueKind2.Number && datum_y.RawType == ValueKind2.Number)
                {
                    xaverage += datum_x.NumberValue;
                    yaverage += datum_y.NumberValue;

                    cnt += 1;
                }
            }

            // With fewer than two usable pairs, the n - 1 divisor would be zero or negative.
            if (cnt <= 1)
            {
                context.Error = CalcError.Div0;
                return 0.0;
            }

            xaverage /= cnt;
            yaverage /= cnt;

            // The first pass moved the cursors to the end, so both are rewound again before the
            // second pass.
            x.Reset();
            y.Reset();

            while (x.IsNumericValue() && y.IsNumericValue())
            {
                CalcValue datum_x = x.GetValue();
                CalcValue datum_y = y.GetValue();

                // The same both-numbers filter as in the first pass keeps the set of summed pairs
                // matching cnt.
                if (datum_x.RawType == ValueKind2.Number && datum_y.RawType == ValueKind2.Number)
                {
                    answer += (datum_x.NumberValue - xaverage) * (datum_y.NumberValue - yaverage);
                }
            }

            // Example: x {1,2,3} and y {2,4,6} have means 2 and 4. The deviation products are 2, 0
            // and 2, so the result is 4/2 = 2.
            return answer / (cnt - 1);
        }

        /// <summary>
        /// Checks two arguments for compatible shapes by comparing their cell counts: all cells,
        /// numeric cells and empty cells. The rules applied depend on whether each argument is a
        /// reference or a constant. It stops at the first rule that sets an error and changes
        /// nothing when every rule passes.
        /// </summary>
        public static void ValidateRanges(CalcReferenceBase first, CalcReferenceBase second, EvalContext context)
        {
            // The *_city1, *_city2 and *_city3 counts are all cells, numeric cells and empty
            // cells, respectively.
            int x_city1 = first.CountCells(CriteriaTypeFlags.All);
            int y_city1 = second.CountCells(CriteriaTypeFlags.All);

            int x_city2 = first.CountCells(CriteriaTypeFlags.Number);
            int y_city2 = second.CountCells(CriteriaTypeFlags.Number);

            int x_city3 = first.CountCells(CriteriaTypeFlags.Empty);
            int y_city3 = second.CountCells(CriteriaTypeFlags.Empty);

            // When both arguments are references: a size mismatch gives #N/A, an entirely empty
            // range gives #DIV/0!, and a range with no numbers gives #VALUE!.
            if (first.RefKind == ReferenceKind2.Reference && second.RefKind == ReferenceKind2.Reference)
            {
                if (y_city1 != x_city1)
                {
                    context.Error = CalcError.NA;
                    return;
                }

                if (x_city1 == x_city3 || y_city1 == y_city3)
                {
                    context.Error = CalcError.Div0;
                    return;
                }

                if (x_city2 == 0 || y_city2 == 0)
                {
                    context.Error = CalcError.Value;
                    return;
                }
            }

            // This block also runs after the one above when both arguments are references, but
            // then its checks have already passed. When only one argument is a reference, an
            // entirely empty side gives #VALUE! instead of #DIV/0!.
            if (first.RefKind == ReferenceKind2.Reference || second.RefKind == ReferenceKind2.Reference)
            {
                if (y_city1 != x_city1)
                {
                    context.Error = CalcError.NA;
                    return;
                }

                if (x_city1 == x_city3 || y_city1 == y_city3)
                {
                    context.Error = CalcError.Value;
                    return;
                }
            }

            // A single-area constant on either side still has to match the other side's cell
            // count.
            if ((first.RefKind == ReferenceKind2.Const && first.HasSingleArea) || (second.RefKind == ReferenceKind2.Const && second.HasSingleArea))
            {
                if (y_city1 != x_city1)
                {
                    context.Error = CalcError.NA;
                    return;
                }
            }

            // A multi-area constant on either side requires both arguments' ValueType to be
            // Number. This rule only fills in #VALUE! when no error is set yet.
            if ((first.RefKind == ReferenceKind2.Const && !first.HasSingleArea) || (second.RefKind == ReferenceKind2.Const && !second.HasSingleArea))
            {
                if (first.ValueType != ValueKind2.Number || second.ValueType != ValueKind2.Number)
                {
                    if (context.Error == CalcError.None)
                    {
                        context.Error = CalcError.Value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Evaluates the F distribution. The cumulative form is 1 minus FDistributionCdf, and the
    /// density uses the closed form with the beta function.
    /// </summary>
    internal class FDistFunction : NumberFunction //F.DIST（統計）
    {
        public FDistFunction()
          : base(new string[] { "F.DIST" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Logical));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double x = args.GetNumberAt(context, 0);
            double degree1 = args.GetNumberAt(context, 1);
            double degree2 = args.GetNumberAt(context, 2);
            bool cumulative = args.GetLogicalAt(context, 3);

            // Validation happens before truncation, so degrees of 0.5 fail and 1.5 pass as 1. x =
            // 0 is accepted, and degrees must stay strictly below 10^10.
            if (x < 0 || degree1 < 1 || degree1 >= Math.Pow(10, 10) || degree2 < 1 || degree2 >= Math.Pow(10, 10))
            {
                context.Error = CalcError.Num;
                return 0;
            }

            degree1 = (int)degree1;
            degree2 = (int)degree2;
            if (cumulative)
            {
                var err = context.Error;
                var z = 1 - StatisticalFunctions.FDistributionCdf(ref err, x, degree1, degree2);
                context.Error = err;
                return z;
            }
            else
            {
                var err = context.Error;
                // Density formula: (d1/d2)^(d1/2) * x^(d1/2-1) / ((1 + x*d1/d2)^((d1+d2)/2) *
                // B(d1/2, d2/2)). The degrees are doubles, so d1 = 3 gives d1/2 = 1.5 rather than
                // an integer quotient.
                var z = Math.Pow(degree1 / degree2, degree1 / 2) * Math.Pow(x, degree1 / 2 - 1) / (Math.Pow(1 + x * degree1 / degree2, (degree1 + degree2) / 2) * StatisticalFunctions.Beta(ref err, degree1 / 2, degree2 / 2));
                context.Error = err;
                return z;
            }
        }
    }

    /// <summary>
    /// Also evaluates CHISQ.DIST, like ChiSquaredDistLookup, but never truncates the degrees. A
    /// value of 2.5 is passed to ChiSquareCdf or ChiSquarePdf unchanged.
    /// </summary>
    internal class ChiSquaredDistFunction : NumberFunction //CHISQ.DIST（統計）
    {
        public ChiSquaredDistFunction()
          : base(new string[] { "CHISQ.DIST" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Logical));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double x = args.GetNumberAt(context, 0);
            double degree = args.GetNumberAt(context, 1);
            bool cumulative = args.GetLogicalAt(context, 2);

            if (x < 0 || degree < 1 || degree > Math.Pow(10, 10))
            {
                context.Error = CalcError.Num;
                return 0;
            }
            if (cumulative)
            {
                var answer = StatisticalFunctions.ChiSquareCdf(x, degree);
                var err = answer.Keys.First();
                if (err != CalcError.None)
                {
                    context.Error = err;
                    return 0;
                }
                // answer[err] reads the value stored under the None key that was just confirmed.
                return answer[err];
            }
            else
            {
                return StatisticalFunctions.ChiSquarePdf(x, degree);
            }
        }
    }

    /// <summary>
    /// Gets the F quantile through an inverse beta. InverseBeta is called on (1 - probability,
    /// d2/2, d1/2), and its result incb is mapped to (1/incb - 1) * d2/d1.
    /// </summary>
    internal class FDistInverseFunction : NumberFunction //F.INV（統計）
    {
        public FDistInverseFunction()
          : base(new string[] { "F.INV" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double probability = args.GetNumberAt(context, 0);
            double degree1 = args.GetNumberAt(context, 1);
            double degree2 = args.GetNumberAt(context, 2);
            // A probability of 0 is accepted and 1 is not. Both degrees must lie in [1, 10^10)
            // before truncation.
            if (probability < 0 || probability >= 1 || degree1 < 1 || degree1 >= System.Math.Pow(10, 10) || degree2 < 1 || degree2 >= System.Math.Pow(10, 10))
            {
                context.Error = CalcError.Num;
                return 0;
            }
            degree1 = (int)degree1;
            degree2 = (int)degree2;
            double p = 1 - probability;

            // InverseBeta takes its arguments as references, so each number goes into its own
            // CalcRange through OnNumber.
            var lx_incb = new CalcRange(null, true);
            lx_incb.OnNumber(p);

            var lx_df2 = new CalcRange(null, true);
            lx_df2.OnNumber(degree2 / 2);

            var lx_df1 = new CalcRange(null, true);
            lx_df1.OnNumber(degree1 / 2);

            var err = context.Error;
            // The argument order is significant: the probability, then half of the second degree,
            // then half of the first degree.
            double incb = BetaInvFunction.InverseBeta(ref err, new CalcReferenceBase[] { lx_incb, lx_df2, lx_df1 });
            context.Error = err;

            if (context.Error != CalcError.None)
            {
                return 0;
            }

            return (1 / incb - 1) * (degree2 / degree1);
        }
    }

    /// <summary>
    /// Maps x to z = (ln x - mean)/sd. The cumulative form is the standard normal CDF of z; the
    /// density is the standard normal density of z divided by sd and by x.
    /// </summary>
    internal class LogNormalDistFunction : NumberFunction //LOGNORM.DIST（統計）
    {
        public LogNormalDistFunction()
          : base(new string[] { "LOGNORM.DIST" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Logical));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double x = args.GetNumberAt(context, 0);
            double mean = args.GetNumberAt(context, 1);
            double sd = args.GetNumberAt(context, 2);
            bool cumulative = args.GetLogicalAt(context, 3);

            // x must be positive because it goes into a logarithm, and sd must be positive because
            // it is a divisor. The mean may take any value.
            if (x <= 0 || sd <= 0)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            if (cumulative)
            {
                var err = context.Error;
                // Example: x = e, mean 1 and sd 1 give z = 0, the centre of the normal CDF.
                var z = NormSDistFunction.Cdf(ref err, (Math.Log(x) - mean) / sd);
                context.Error = err;
                return z;
            }
            else
            {
                return StatisticalFunctions.StandardNormalPdf((Math.Log(x) - mean) / sd) / sd / x;
            }
        }
    }

    /// <summary>
    /// Evaluates hypergeometric probabilities from four truncated counts. The cumulative form adds
    /// up the single-value probabilities from 0 through x.
    /// </summary>
    internal class HypergeometricDistFunction : NumberFunction //HYPGEOM.DIST（統計）
    {
        public HypergeometricDistFunction()
          : base(new string[] { "HYPGEOM.DIST" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Logical));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double x = args.GetNumberAt(context, 0);
            double maxsplNum = args.GetNumberAt(context, 1);
            double numSpl = args.GetNumberAt(context, 2);
            double population = args.GetNumberAt(context, 3);
            bool cumulative = args.GetLogicalAt(context, 4);

            // All four counts are truncated toward zero before any check, so 3.9 is treated as 3.
            int ix = (int)x;
            int imaxsplNum = (int)maxsplNum;
            int inumSpl = (int)numSpl;
            int ipopulation = (int)population;

            // x may not exceed the smaller of the second and third arguments.
            if (ix < 0 || ix > Math.Min(imaxsplNum, inumSpl))
            {
                context.Error = CalcError.Num;
                return 0;
            }
            // x may not fall below second + third - population (or 0). For example, a second
            // argument of 8, a third of 5 and a population of 10 require x >= 3.
            if (ix < Math.Max(0d, imaxsplNum - ipopulation + inumSpl))
            {
                context.Error = CalcError.Num;
                return 0;
            }
            if (imaxsplNum < 0 || imaxsplNum > ipopulation)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            if (inumSpl < 0 || inumSpl > ipopulation)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            if (ipopulation < 0)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            if (cumulative)
            {
                double answer = 0;
                // The cumulative sum adds the terms 0..x one at a time. Each term starts from the
                // current context error and writes the helper's result back.
                for (int i = 0; i <= ix; i++)
                {
                    var err = context.Error;
                    answer += StatisticalFunctions.HypergeometricPmf(ref err, i, imaxsplNum, inumSpl, ipopulation);
                    context.Error = err;
                }
                return answer;
            }
            else
            {
                var err = context.Error;
                var z = StatisticalFunctions.HypergeometricPmf(ref err, ix, imaxsplNum, inumSpl, ipopulation);
                context.Error = err;
                return z;
            }
        }
    }

    /// <summary>
    /// Returns every most-frequent value as a one-row array. Numbers are gathered from all
    /// arguments, each element counts how many later elements equal it, and the values tied for the
    /// highest count are kept.
    /// </summary>
    internal class ModeMultipleFunction : GrapeCity.Documents.Excel.ValueFunction //MODE.MULT（統計）
    {
        public ModeMultipleFunction()
          : base(new string[] { "MODE.MULT" })
        {
            VariableArguments = new OperandList(ArgumentValueFlags.Value);
            IsRangeResult = true;
        }

        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader args)
        {
            // A missing argument anywhere gives #VALUE!.
            if (FunctionHelpers.ContainsMissingArgument(args))
            {
                context.Error = CalcError.Value;
                return null;
            }

            // An empty argument slice throws instead of setting an error.
            ArgumentReader subbase_value = args.SliceFrom(0);
            if (subbase_value == null || subbase_value.Count == 0)
            {
                throw new ArgumentException("vlst");
            }

            int max_cnt = 0;
            List<double> max_candidates = new List<double>();
            List<double> data = new List<double>();

            for (int i = 0; i < subbase_value.Count; ++i)
            {
                CalcReferenceBase temp = subbase_value.EvaluateAt(context, i);
                // An argument that evaluates to an error passes that error on and ends the call.
                if (temp.ValueCategory == ValueKind2.Error)
                {
                    context.Error = temp.ErrorValue;
                    return null;
                }
                // In a single-area reference, cells that are not numbers are skipped silently.
                if (temp.HasSingleArea && temp.RefKind == ReferenceKind2.Reference)
                {
                    temp.Reset();

                    while (temp.IsNumericValue())
                    {
                        CalcValue datum = temp.GetValue();
                        if (datum.RawType == ValueKind2.Number)
                        {
                            data.Add(datum.NumberValue);
                        }
                    }
                }
                else if (temp.HasSingleArea && temp.RefKind == ReferenceKind2.Const)
                {
                    // In a single-area constant array, any element that is not a number gives
                    // #N/A, unlike in a reference, where it is skipped.
                    temp.Reset();

                    while (temp.IsNumericValue())
                    {
                        CalcValue datum = temp.GetValue();
                        if (datum.RawType == ValueKind2.Number)
                        {
                            data.Add(datum.NumberValue);
                        }
                        else
                        {
                            context.Error = CalcError.NA;
                            return null;
                        }
                    }
                }
                else
                {
                    // Any other argument must be a single number, otherwise the result is #VALUE!.
                    double datum;
                    if (temp.ValueCategory == ValueKind2.Number)
                    {
                        datum = temp.NumberValue;
                    }
                    else
                    {
                        context.Error = CalcError.Value;
                        return null;
                    }
                    data.Add(datum);
                }
            }

            // tmp counts the later elements equal to data[i], so a value's first occurrence
            // carries its full duplicate count and later occurrences carry less. Each value is
            // therefore kept at most once, in order of first appearance. Example: {1,1,2,2} gives
            // the counts 1,0,1,0 and the result {1,2}.
            for (int i = 0; i < data.Count; ++i)
            {
                var tmp = 0;
                for (int j = i + 1; j < data.Count; ++j)
                {
                    if (data[i] == data[j])
                    {
                        ++tmp;
                    }
                }
                if (tmp > max_cnt)
                {
                    max_cnt = tmp;
                    max_candidates.Clear();
                    max_candidates.Add(data[i]);
                }
                else if (tmp == max_cnt)
                {
                    max_candidates.Add(data[i]);
                }
            }

            // If no value repeats, the max count stays 0 and the result is #N/A, even though
            // candidates were collected along the way.
            if (max_cnt == 0)
            {
                context.Error = CalcError.NA;
                return null;
            }

            CalcRange answer = new CalcRange(args.Host, true);
            // The array has one row with one column per mode. Because i < mat_w, i / mat_w is
            // always 0 and i % mat_w is simply i.
            var mat = new double[1, max_candidates.Count];
            var mat_w = mat.GetLength(1);
            for (int i = 0; i < max_candidates.Count; ++i)
            {
                mat[i / mat_w, i % mat_w] = max_candidates[i];
            }

            answer.SetNumbers(mat);

            return answer;
        }
    }

    /// <summary>
    /// Evaluates the negative binomial distribution for numtemp failures and numS successes. The
    /// cumulative form is 1 - IncompleteBeta(1 - p, failures + 1, successes), and the single-value
    /// form is an iterative product.
    /// </summary>
    internal class NegativeBinomialDistFunction : NumberFunction //NEGBINOM.DIST（統計）
    {
        public NegativeBinomialDistFunction()
          : base(new string[] { "NEGBINOM.DIST" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Logical));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double number_f_temp = args.GetNumberAt(context, 0);
            double number_s = args.GetNumberAt(context, 1);
            double probability_s = args.GetNumberAt(context, 2);
            bool cumulative = args.GetLogicalAt(context, 3);

            // Both counts are truncated toward zero before validation.
            int numtemp = (int)number_f_temp;
            int numS = (int)number_s;

            if (numtemp < 0 || numS < 1 || probability_s <= 0 || probability_s >= 1)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // Since failures >= 0 and successes >= 1 here, this check only rejects 0 failures
            // together with 1 success.
            if (numtemp + numS - 1 <= 0)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            if (cumulative)
            {
                var err = context.Error;
                var x = 1.0 - StatisticalFunctions.IncompleteBeta(ref err, 1.0 - probability_s, numtemp + 1, numS);
                context.Error = err;

                return x;
            }
            else
            {
                // Starts from p^s, the zero-failure term, and multiplies by (i+s)/(i+1) * (1-p)
                // for each failure. This builds C(f+s-1, f) p^s (1-p)^f without factorials.
                // Example with f 2, s 3, p 0.5: 0.125 * 1.5 * 1 = 0.1875.
                double res = Math.Pow(probability_s, (double)numS);
                for (int i = 0; i < numtemp; ++i)
                {
                    res *= (i + numS) / (i + 1.0) * (1 - probability_s);
                }

                return res;
            }
        }
    }

    internal class StandardNormalDistFunction : NumberFunction //NORM.S.DIST（統計）
    {
        public StandardNormalDistFunction()
          : base(new string[] { "NORM.S.DIST" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Logical));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double z = args.GetNumberAt(context, 0);
            bool cumulative = args.GetLogicalAt(context, 1);

            // A NaN argument gives #VALUE! before either branch runs.
            if (double.IsNaN(z))
            {
                context.Error = CalcError.Value;
                return 0;
            }

            if (cumulative)
            {
                var err = context.Error;
                var result = StatisticalFunctions.StandardNormalCdf(ref err, z);
                context.Error = err;
                return result;
            }
            else
            {
                // Standard normal density e^(-z²/2)/sqrt(2π), computed inline; z = 0 gives about
                // 0.3989.
                return Math.Exp(-Math.Pow(z, 2) / 2) / Math.Sqrt(2 * Math.PI);
            }
        }
    }

    internal class PercentileExclusiveFunction : NumberFunction //PERCENTILE.EXC（統計）
    {
        public PercentileExclusiveFunction()
          : base(new string[] { "PERCENTILE.EXC" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Number));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            // Only the first argument is wrapped, and PercentileOf's default reads only refs[0].
            var lx_vals = new[]{args.EvaluateAt(context, 0)};
            double p = args.GetNumberAt(context, 1);

            var err = context.Error;
            var result = PercentileOf(ref err, lx_vals, p);
            context.Error = err;

            return result;
        }

        /// <summary>
        /// Computes an exclusive percentile. The collected numbers are sorted, and the result is
        /// interpolated at the zero-based position percent*(n+1) - 1; positions outside the data
        /// give #NUM!.
        /// </summary>
        public static double PercentileOf(ref CalcError error, CalcReferenceBase[] refs, double percent, bool useAllRefs = false)
        {
            //p = k / (n + 1) where 1<=k<=n, 0 < p < 1


            if (FunctionHelpers.AnyNull(refs))
            {
                error = CalcError.Num;
                return 0.0;
            }

            var vals = new List<double>();

            // Only the first reference is read unless useAllRefs is set.
            int ref_num = useAllRefs ? refs.Length : 1;

            for (int r = 0; r < ref_num; r++)
            {
                CalcReferenceBase x = refs[r];

                int temp_cnt = x.CountCells(CriteriaTypeFlags.All);

                double temp;

                // When IsNumericResult holds for the reference but TryGetDouble cannot convert it,
                // the result is #VALUE!.
                if (FunctionHelpers.IsNumericResult(x) && !NumericExtensions.TryGetDouble(ref error, x, out temp))
                {
                    error = CalcError.Value;
                    return 0.0;
                }

                // An empty reference or a percent outside [0,1] gives #NUM!, but an error that is
                // already set is kept.
                if (temp_cnt == 0 || percent < 0 || 1 < percent)
                {
                    if (error == CalcError.None)
                    {
                        error = CalcError.Num;
                    }

                    return 0.0;
                }

                x.Reset();

                while (x.IsNumericValue())
                {
                    // An error cell anywhere ends the whole calculation with that error.
                    if (x.ValueCategory == ValueKind2.Error)
                    {
                        error = x.ErrorValue;

                        return 0.0;
                    }

                    // Single-area references keep only their numeric cells; other references keep
                    // whatever TryGetDouble converts.
                    if (x.HasSingleArea)
                    {
                        if (x.ValueCategory == ValueKind2.Number)
                        {
                            vals.Add(x.NumberValue);

                        }
                    }
                    else
                    {
                        double d_data;

                        if (FunctionHelpers.IsNumericResult(x) && NumericExtensions.TryGetDouble(ref error, x, out d_data))
                        {
                            vals.Add(d_data);
                        }
                    }
                }
            }

            // 昇順に並び変え
            vals.Sort((left, right) => left.CompareTo(right));

            // k = 1から始まるので、Listからアクセスするときは-1して、リストの要素番号に変換する

            var tmp = percent * (vals.Count + 1) - 1;

            // Example: five values and percent 0.25 give tmp = 0.25*6 - 1 = 0.5, so k = 0 and
            // fraction = 0.5. The result lies halfway between the first and second sorted values.
            var fraction = tmp % 1;

            // The position must land within 0..n-1. Percent 0 gives -1 and percent 1 gives n, so
            // both ends are always rejected.
            if (tmp < 0 || vals.Count - 1 < tmp)
            {
                // 0 <= k < vals.Countの範囲をcheckして、飛び越していた場合は、#Num!で返却

                if (error == CalcError.None)
                {
                    error = CalcError.Num;
                }

                return 0;
            }

            var k = (int)Math.Floor(tmp);

            // A whole-number position returns that element directly. Since the top valid position
            // is exactly n-1, this also keeps vals[k+1] from being read past the end.
            if (fraction == 0)
            {
                return vals[k];
            }
            else
            {
                return vals[k] + fraction * (vals[k + 1] - vals[k]);
            }
        }
    }

    internal class PercentRankExclusiveFunction : NumberFunction //PERCENTRANK.EXC（統計）
    {
        public PercentRankExclusiveFunction()
          : base(new string[] { "PERCENTRANK.EXC" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number, (object)3.0, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            // Both arguments are evaluated here only to reject a null. They are evaluated again
            // below for the actual computation.
            var lx_list = new[]{args.EvaluateAt(context, 0), args.EvaluateAt(context, 1)};
            if (FunctionHelpers.AnyNull(lx_list))
            {
                // 戻り値参照（値a）は#NUM!を与えるが、実機では#N/Aとなる
                context.Error = CalcError.NA;

                return 0.0;
            }

            var lx_array = args.EvaluateAt(context, 0);
            var d_x = args.GetNumberAt(context, 1);
            var d_significance = args.GetNumberAt(context, 2);

            var err = context.Error;
            // PercentRank does the work with the significance value and false as its final flag.
            var result = StatisticalFunctions.PercentRank(ref err, lx_array, d_x, d_significance, false);
            context.Error = err;

            return result;
        }
    }

    internal class QuartileExclusiveFunction : NumberFunction //QUARTILE.EXC（統計）
    {
        public QuartileExclusiveFunction()
          : base(new string[] { "QUARTILE.EXC" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Number));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            var lx_vals = new[] { args.EvaluateAt(context, 0) };
            double temp = args.GetNumberAt(context, 1);

            var err = context.Error;
            var result = QuartileExclusiveFunction.QuartileOf(ref err, lx_vals, temp);
            context.Error = err;

            return result;
        }

        /// <summary>
        /// Maps the quartile number to a percent and hands it to PercentileOf. Fractional quartiles
        /// are truncated, so 2.7 becomes 2 and maps to 0.5.
        /// </summary>
        public static double QuartileOf(ref CalcError error, CalcReferenceBase[] refs, double quart, bool useAllRefs = false)
        {
            var _int_quart = (int)quart;
            var _res_p_value = 0.0;

            switch (_int_quart)
            {
                // Quartile 0 maps to percent 0, which PercentileOf rejects because its position
                // comes out as -1.
                case 0:
                    _res_p_value = 0.0;
                    break;
                case 1:
                    _res_p_value = 0.25;
                    break;
                case 2:
                    _res_p_value = 0.5;
                    break;
                case 3:
                    _res_p_value = 0.75;
                    break;
                // Any quartile outside 0..3, after truncation, gives #NUM! without reading the
                // data.
                default:
                    error = CalcError.Num;
                    return 0.0;
            }

            var err = error;
            var result = PercentileExclusiveFunction.PercentileOf(ref err, refs, _res_p_value, useAllRefs);
            error = err;

            return result;
        }
    }

    /// <summary>
    /// Computes a rank that averages ties: 1, plus the number of values ranked ahead, plus half of
    /// (ties - 1).
    /// </summary>
    internal class RankAverageFunction : NumberFunction //RANK.AVG（統計）
    {
        public RankAverageFunction()
          : base(new string[] { "RANK.AVG" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Number, (object)0.0, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double temp = args.GetNumberAt(context, 0);

            // The first argument is also evaluated as a reference. It passes if it is a single
            // area or its value type is number, logical or empty.
            var element = args.EvaluateAt(context, 0);
            if (!(element.HasSingleArea || element.ValueType == ValueKind2.Number || element.ValueType == ValueKind2.Logical || element.ValueType == ValueKind2.Empty))
            {
                context.Error = CalcError.Value;
                return 0;
            }

            var arr = args.EvaluateAt(context, 1);
            // An order of 0 ranks descending by counting greater values; any other order counts
            // smaller values.
            double type2 = args.GetNumberAt(context, 2);

            double less_count = 0, equal_count = 0, great_count = 0;

            arr.Reset();

            while (arr.IsNumericValue())
            {
                CalcValue datum = arr.GetValue();
                // Only number cells are counted. Any other cell type except an error is skipped.
                if (datum.RawType == ValueKind2.Number)
                {
                    if (datum.NumberValue < temp)
                    {
                        less_count += 1;
                    }
                    else if (datum.NumberValue > temp)
                    {
                        great_count += 1;
                    }
                    else
                    {
                        equal_count += 1;
                    }
                }
                else if (datum.RawType == ValueKind2.Error)
                {
                    context.Error = datum.ErrorValue;
                    return 0;
                }
            }

            // If the number is not found in the list, the result is #N/A.
            if (equal_count == 0)
            {
                context.Error = CalcError.NA;
                return 0;
            }

            // Example: the list {5,3,3,1}, number 3 and order 0 give 1 greater value and 2 equal
            // ones, so the rank is 1 + 1 + 0.5 = 2.5.
            return 1.0 + (type2 == 0 ? great_count : less_count) + (equal_count - 1.0) / 2.0;
        }
    }

    /// <summary>
    /// Delegates to StudentTDistribution, passing 4 for the cumulative form and 3 for the density
    /// form. Its result is unpacked with the same error-key convention.
    /// </summary>
    internal class StudentTDistFunction : NumberFunction //T.DIST（統計）
    {
        public StudentTDistFunction()
          : base(new string[] { "T.DIST" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Logical));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double x = args.GetNumberAt(context, 0);
            double degrees_freedom = args.GetNumberAt(context, 1);
            bool cumulative = args.GetLogicalAt(context, 2);

            // An error raised while reading the arguments stops evaluation here.
            if (context.Error != CalcError.None)
            {
                return 0;
            }
            // Only the cumulative form rejects degrees below 1. The density form passes any value
            // on to the helper.
            if (cumulative && degrees_freedom < 1)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            var distResult = StatisticalFunctions.StudentTDistribution(x, degrees_freedom, cumulative ? 4 : 3);

            var err = distResult.Keys.First();
            if (err != CalcError.None)
            {
                context.Error = err;
                return 0.0;
            }

            var answer = distResult.Values.First();

            // A NaN or infinite result from the helper is reported as #DIV/0!.
            if (Double.IsNaN(answer) || Double.IsInfinity(answer))
            {
                context.Error = CalcError.Div0;
                return 0;
            }

            return answer;
        }
    }

    /// <summary>
    /// Evaluates the two-tailed t distribution by calling TDistCore with a tails value of 2.
    /// </summary>
    internal class StudentTDistTwoTailedFunction : NumberFunction //T.DIST.2T（統計）
    {
        public StudentTDistTwoTailedFunction()
          : base(new string[] { "T.DIST.2T" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double x = args.GetNumberAt(context, 0);
            double degree_freedom = args.GetNumberAt(context, 1);

            var err = context.Error;
            var answer = TDistFunction.TDistCore(ref err, x, degree_freedom, 2d);
            context.Error = err;

            return answer;
        }
    }

    /// <summary>
    /// Computes the right-tail t probability directly from a series in a2 = n/(n + x²). Even
    /// degrees use a square-root closed form, odd degrees add an arctangent term, and the left-tail
    /// value is subtracted from 1.
    /// </summary>
    internal class StudentTDistRightTailFunction : NumberFunction //T.DIST.RT（統計）
    {
        public StudentTDistRightTailFunction()
          : base(new string[] { "T.DIST.RT" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double xRaw = args.GetNumberAt(context, 0);
            double degfreedom = args.GetNumberAt(context, 1);
            // The degrees are truncated before the check, so 0.5 becomes 0 and gives #NUM!.
            degfreedom = (int)degfreedom;

            int tails = 1;
            if (degfreedom < 1 || (tails != 1 && tails != 2))
            {
                context.Error = CalcError.Num;
                return 0;
            }

            double n = degfreedom;
            // a1 = x/sqrt(n) and a2 = n/(n + x²) are the two quantities the series is built from.
            double a1 = xRaw / (Math.Sqrt(n));
            double a2 = n / (n + xRaw * xRaw);

            double n1 = n - 2.0;
            // o is 1 for odd degrees and 0 for even ones, so the series terms start at 2 + o.
            double o = n % 2.0;
            double d = 1.0;
            double e = 1.0;
            // From here on, n holds the previous partial sum, so the loop can stop as soon as
            // adding a term no longer changes d.
            n = 1.0;
            double y = 2.0 + o;
            double f = y;
            if (n1 >= 2)
            {
                // Each pass multiplies the term by a2*(f-1)/f, with f = 2, 4, … for even degrees
                // or 3, 5, … for odd degrees, and adds it to d, up to n - 2. Example with 4
                // degrees: a single pass gives d = 1 + a2/2.
                for (int j = (int)y; j <= n1; j += 2)
                {
                    e = e * a2 * (f - 1) / f;
                    d = d + e;
                    if (d == n)
                    {
                        break;
                    }
                    n = d;
                    f += 2.0;
                }
            }
            double x;
            if (o != 1)
            {
                // For even degrees, x = 0 gives a1 = 0 and therefore a right tail of exactly 0.5.
                x = 1.0 - (0.5 + 0.5 * a1 * Math.Sqrt(a2) * d);
            }
            else
            {
                // With one degree of freedom, the loop never ran and left d at 1, so d is zeroed
                // to leave only the arctangent term.
                if (degfreedom == 1)
                {
                    d = 0.0;
                }
                x = 1.0 - (0.5 + (a1 * a2 * d + Math.Atan(a1)) * 0.3183098862);
            }

            return tails * x;
        }
    }

    /// <summary>
    /// Computes the left-tail t quantile with InverseStudentT, passing 4 as its last argument.
    /// Probabilities below 0.5 use symmetry: for 0.25, the quantile of 0.75 is computed and
    /// negated.
    /// </summary>
    internal class StudentTInvFunction : NumberFunction //T.INV（統計）
    {
        public StudentTInvFunction()
          : base(new string[] { "T.INV" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double probability = args.GetNumberAt(context, 0);
            double deg_freedom = args.GetNumberAt(context, 1);

            deg_freedom = (int)deg_freedom;

            // Probability must lie strictly between 0 and 1, and the degrees, after truncation,
            // must lie within [1, 10^10].
            if (probability <= 0 || probability >= 1 || deg_freedom < 1 || deg_freedom > Math.Pow(10, 10))
            {
                context.Error = CalcError.Num;
                return 0;
            }

            if (probability < 0.5)
            {
                var err = context.Error;
                var z = -StatisticalFunctions.InverseStudentT(ref err, 1.0 - probability, deg_freedom, 4);
                context.Error = err;

                return z;
            }
            else
            {
                var err = context.Error;
                var z = StatisticalFunctions.InverseStudentT(ref err, probability, deg_freedom, 4);
                context.Error = err;

                return z;
            }
        }
    }

    /// <summary>
    /// Evaluates the population variance by passing every argument from index 0 to
    /// PopulationVariance, with true for both flags.
    /// </summary>
    internal class VarPopulationFunction : NumberFunction //VAR.P（統計）
    {
        public VarPopulationFunction()
          : base(new string[] { "VAR.P" })
        {
            VariableArguments = new OperandList(ArgumentValueFlags.Value, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            var err = context.Error;
            var x = StatisticalFunctions.PopulationVariance(ref err, args.EvaluateFrom(context, 0), true, true);
            context.Error = err;

            return x;
        }
    }

    /// <summary>
    /// Computes permutations with repetition as number^chosen after truncating both arguments. For
    /// example, 3 and 2 give 9.
    /// </summary>
    internal class PermutationsAFunction : NumberFunction //PERMUTATIONA（統計）
    {
        public PermutationsAFunction()
          : base(new string[] { "PERMUTATIONA" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double number = args.GetNumberAt(context, 0);
            double number_chosen = args.GetNumberAt(context, 1);

            if (context.Error != CalcError.None)
            {
                return 0;
            }

            // The check uses the raw values, so -0.5 is rejected even though it would truncate to
            // 0.
            if (number < 0 || number_chosen < 0)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // Truncation drops the fractional parts, so 2.9 and 1.9 give 2^1 = 2.
            var w_number = Math.Pow(Math.Truncate(number), Math.Truncate(number_chosen));

            // A power that overflows to infinity is reported as #NUM!.
            if (Double.IsInfinity(w_number))
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // A result whose magnitude is below this threshold is returned as exactly 0.
            if (Math.Abs(w_number) < 2.2250738585072014E-308)
            {
                return 0.0;
            }
            else
            {
                return w_number;
            }
        }
    }

    /// <summary>
    /// Gives the probability that the number of successes falls between s and s2 inclusive. When
    /// n*p*(1-p) exceeds 100, a normal approximation through ErrorFunction is used; otherwise the
    /// exact binomial terms are summed using the ratio between consecutive terms.
    /// </summary>
    internal class BinomialDistRangeFunction : NumberFunction //BINOM.DIST.RANGE（統計）
    {
        public BinomialDistRangeFunction()
          : base(new string[] { "BINOM.DIST.RANGE" })
        {
            // The fourth operand defaults to NaN, which marks s2 as omitted.
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number, Double.NaN, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double trials = args.GetNumberAt(context, 0);
            double probabilityS = args.GetNumberAt(context, 1);
            double number_s = args.GetNumberAt(context, 2);
            double number_s2 = args.GetNumberAt(context, 3);

            if (context.Error != CalcError.None)
            {
                return 0;
            }

            // If s2 is omitted, the range shrinks to the single count s.
            if (Double.IsNaN(number_s2))
            {
                number_s2 = number_s;
            }

            var s = (int)number_s;
            var s2 = (int)number_s2;
            var iTrials = (int)trials;
            var p = probabilityS;

            // The truncated counts must satisfy 0 <= s <= s2 <= trials, and p must lie in [0,1].
            if (s < 0 || iTrials < 0 || iTrials > 2147483646 || iTrials < s || p < 0 || 1 < p || s2 < 0 || iTrials < s2 || s > s2)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // n*p*(1-p) above 100 switches to the normal approximation. For example, 1000 trials
            // at p 0.5 give 250.
            var variance = iTrials * p * (1 - p);
            if (variance > 100)
            {
                variance = Math.Sqrt(variance);
                p = iTrials * p;

                // variance and p now hold the standard deviation and the mean n*p. The bounds s2 +
                // 0.5 and s - 0.5 are standardized, and ErrorFunction is differenced between them.
                return StatisticalFunctions.ErrorFunction((s2 - p + 0.5) / variance) - StatisticalFunctions.ErrorFunction((s - 1 - p + 0.5) / variance);
            }
            else
            {
                var err = context.Error;
                // The first term is P(s) = C(n,s) p^s (1-p)^(n-s).
                var y = StatisticalFunctions.BinomialCoefficient(ref err, iTrials, s) * Math.Pow(p, s) * Math.Pow(1 - p, iTrials - s);
                context.Error = err;

                // A zero first term returns 0 right away. With p = 1, the odds computed below
                // would be infinite, and 0 times infinity would give NaN.
                if (y == 0.0)
                {
                    return 0.0;
                }

                var ans = y;

                variance = y;
                // p now holds the odds p/(1-p), so each next term is the previous term *
                // (n-i)/(i+1) * odds. Example with 2 trials, p 0.5, s 0 and s2 1: 0.25 + 0.5 =
                // 0.75.
                p = p / (1 - p);

                for (int i = s; i < s2; i++)
                {
                    variance *= (iTrials - i) / (i + 1.0) * p;
                    ans += variance;
                }

                // A sum that rounds above 1 is capped at 1.
                return ans <= 1.0 ? ans : 1.0;
            }
        }
    }

    /// <summary>
    /// Evaluates the gamma function. Positive arguments use exp of LogGammaStirling, negative
    /// arguments combine three such terms with an alternating sign, and zero gives #NUM!.
    /// </summary>
    internal class GammaFunction : NumberFunction // GAMMA
    {
        public GammaFunction()
          : base(new string[] { "GAMMA" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            var temp = args.GetNumberAt(context, 0);

            if (context.Error != CalcError.None)
            {
                return 0;
            }

            if (temp == 0)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            if (temp > 0)
            {
                temp = Math.Exp(StatisticalFunctions.LogGammaStirling(temp));
            }
            else
            {
                // iTemp is the magnitude of the integer part and wTemp is the remaining fractional
                // part. For example, -2.5 gives iTemp 2 and wTemp -0.5.
                var iTemp = Math.Abs((int)temp);

                var wTemp = temp + iTemp;
                // The sign factor (-1)^(iTemp-1) is -1 for -0.5 and -2.5 and +1 for -1.5, flipping
                // once per unit step below zero.
                temp = Math.Pow(-1, iTemp - 1) * Math.Exp(StatisticalFunctions.LogGammaStirling(-wTemp)) * Math.Exp(StatisticalFunctions.LogGammaStirling(1.0 + wTemp)) / Math.Exp(StatisticalFunctions.LogGammaStirling(iTemp + 1 - wTemp));
            }

            // Only an infinite magnitude can exceed Double.MaxValue, so this check turns overflow
            // into #NUM!.
            if (Math.Abs(temp) > Double.MaxValue)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            return temp;
        }
    }

    /// <summary>
    /// Evaluates GAUSS as StatisticalFunctions.ErrorFunction of the argument minus 0.5.
    /// ErrorFunction is the same helper that BINOM.DIST.RANGE differences for its approximation.
    /// </summary>
    internal class GaussFunction : NumberFunction // GAUSS
    {
        public GaussFunction()
          : base(new string[] { "GAUSS" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            var temp = args.GetNumberAt(context, 0);

            if (context.Error != CalcError.None)
            {
                return 0;
            }

            // When the helper returns 0.5, the result is 0.
            temp = StatisticalFunctions.ErrorFunction(temp) - 0.5;

            // An infinite result is reported as #NUM!.
            if (Double.IsInfinity(temp))
            {
                context.Error = CalcError.Num;
                return 0;
            }

            return temp;
        }
    }

    /// <summary>
    /// Evaluates PHI as the bell-shaped density exp(-x²/2) scaled by a fixed factor. At x = 0, the
    /// factor itself is returned.
    /// </summary>
    internal class PhiDensityFunction : NumberFunction // PHI
    {
        public PhiDensityFunction()
          : base(new string[] { "PHI" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double temp = args.GetNumberAt(context, 0);

            if (context.Error != CalcError.None)
            {
                return 0;
            }

            // Squaring makes the result symmetric, so x and -x give the same value.
            temp = Math.Exp(-(temp * temp) * 0.5) * 0.3989422804014327;

            // An infinite product is reported as #NUM!.
            if (Double.IsInfinity(temp))
            {
                context.Error = CalcError.Num;
                return 0;
            }

            return Math.Abs(temp);
        }
    }
}

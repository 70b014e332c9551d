using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The probability distributions behind the statistical functions: normal, gamma (chi-square,
    /// Poisson), beta (F, Student's t), binomial and hypergeometric, with the log-gamma, incomplete
    /// gamma and incomplete beta functions they rest on.
    /// </summary>
    internal static class Distribution
    {
        private const double Epsilon = 3E-16;
        private const double TinyValue = 1E-300;
        private const int MaxIterations = 1000;

        private static readonly double[] LanczosCoefficients =
        {
            0.99999999999980993, 676.5203681218851, -1259.1392167224028, 771.32342877765313, -176.61502916214059,
            12.507343278686905, -0.13857109526572012, 9.9843695780195716E-6, 1.5056327351493116E-7,
        };

        #region gamma

        /// <summary>
        /// ln Γ(x) by the Lanczos approximation (g = 7), with the reflection formula below 0.5.
        /// </summary>
        internal static double Lanczos(double x)
        {
            if (x < 0.5)
                return Math.Log(Math.PI / Math.Abs(Math.Sin(Math.PI * x))) - Lanczos(1 - x);
            x -= 1;
            double sum = LanczosCoefficients[0];
            double t = x + 7.5;
            for (int i = 1; i < LanczosCoefficients.Length; i++)
                sum += LanczosCoefficients[i] / (x + i);
            return 0.5 * Math.Log(2 * Math.PI) + (x + 0.5) * Math.Log(t) - t + Math.Log(sum);
        }

        internal static double GammaLn(double x) => Lanczos(x);

        /// <summary>
        /// Γ(x), that is the factorial of x − 1 (also for fractional x).
        /// </summary>
        internal static double Factorial(double x)
        {
            if (x == Math.Floor(x) && x > 0 && x < MathOptimizer.FactorialPrecalculatedValues.Length + 1)
                return MathOptimizer.FactorialPrecalculatedValues[(int)x - 1];
            return Math.Exp(Lanczos(x));
        }

        /// <summary>
        /// The lower regularized incomplete gamma function P(a, x).
        /// </summary>
        private static double LowerGamma(double a, double x)
        {
            if (x <= 0)
                return 0;
            if (x < a + 1)
                return GammaSeries(a, x);
            return 1 - GammaContinuedFraction(a, x);
        }

        private static double GammaSeries(double a, double x)
        {
            double ap = a, sum = 1 / a, del = sum;
            for (int n = 0; n < MaxIterations; n++)
            {
                ap += 1;
                del *= x / ap;
                sum += del;
                if (Math.Abs(del) < Math.Abs(sum) * Epsilon)
                    break;
            }
            return sum * Math.Exp(-x + a * Math.Log(x) - Lanczos(a));
        }

        // Q(a, x) by Lentz's continued fraction, for x >= a + 1.
        private static double GammaContinuedFraction(double a, double x)
        {
            double b = x + 1 - a, c = 1 / TinyValue, d = 1 / b, h = d;
            for (int i = 1; i < MaxIterations; i++)
            {
                double an = -i * (i - a);
                b += 2;
                d = an * d + b;
                if (Math.Abs(d) < TinyValue) d = TinyValue;
                c = b + an / c;
                if (Math.Abs(c) < TinyValue) c = TinyValue;
                d = 1 / d;
                double del = d * c;
                h *= del;
                if (Math.Abs(del - 1) < Epsilon)
                    break;
            }
            return Math.Exp(-x + a * Math.Log(x) - Lanczos(a)) * h;
        }

        /// <summary>
        /// The upper regularized incomplete gamma function Q(a, x) = 1 − P(a, x) (note the argument
        /// order): the right tail of a gamma distribution of shape a.
        /// </summary>
        internal static double RegularizedGamma(double x, double a)
        {
            if (x <= 0)
                return 1;
            if (x < a + 1)
                return 1 - GammaSeries(a, x);
            return GammaContinuedFraction(a, x);
        }

        /// <summary>
        /// The lower regularized incomplete gamma function P(a, x) (note the argument order): the
        /// cumulative gamma distribution of shape a.
        /// </summary>
        internal static double InverseRegularizedGamma(double x, double a) => LowerGamma(a, x);

        /// <summary>
        /// The x whose right gamma tail Q(a, x) is probability.
        /// </summary>
        internal static double ProbabilityDensity(double probability, double a)
        {
            if (probability >= 1)
                return 0;
            if (probability <= 0)
                return double.PositiveInfinity;
            double low = 0, high = Math.Max(1, a);
            while (RegularizedGamma(high, a) > probability)
            {
                low = high;
                high *= 2;
                if (high > 1E300)
                    return high;
            }
            return Bisect(x => RegularizedGamma(x, a) - probability, low, high, false);
        }

        #endregion

        #region normal

        /// <summary>
        /// Φ(z), the cumulative standard normal distribution.
        /// </summary>
        internal static double StandardNormalCumulativeDistribution(double z)
        {
            double half = 0.5 * z * z;
            if (z >= 0)
                return 0.5 + 0.5 * LowerGamma(0.5, half);
            return 0.5 * RegularizedGamma(half, 0.5);
        }

        internal static double NormDistCumulative(double z) => StandardNormalCumulativeDistribution(z);

        /// <summary>
        /// φ(z), the standard normal density.
        /// </summary>
        internal static double GetDensityStandartNormalDistribution(double z) => Math.Exp(-0.5 * z * z) / Math.Sqrt(2 * Math.PI);

        /// <summary>
        /// The density of the normal distribution with the given mean and standard deviation.
        /// </summary>
        internal static double NormDist(double x, double mean, double standardDeviation)
        {
            return GetDensityStandartNormalDistribution((x - mean) / standardDeviation) / standardDeviation;
        }

        /// <summary>
        /// Φ⁻¹(p), the inverse of the cumulative standard normal distribution (Acklam's rational
        /// approximation refined by one Halley step).
        /// </summary>
        internal static double CalculateProbability(double p)
        {
            if (p <= 0)
                return double.NegativeInfinity;
            if (p >= 1)
                return double.PositiveInfinity;
            const double pLow = 0.02425;
            double q, r, x;
            if (p < pLow)
            {
                q = Math.Sqrt(-2 * Math.Log(p));
                x = (((((-7.784894002430293e-03 * q - 3.223964580411365e-01) * q - 2.400758277161838e+00) * q - 2.549732539343734e+00) * q + 4.374664141464968e+00) * q + 2.938163982698783e+00)
                    / ((((7.784695709041462e-03 * q + 3.224671290700398e-01) * q + 2.445134137142996e+00) * q + 3.754408661907416e+00) * q + 1);
            }
            else if (p <= 1 - pLow)
            {
                q = p - 0.5;
                r = q * q;
                x = (((((-3.969683028665376e+01 * r + 2.209460984245205e+02) * r - 2.759285104469687e+02) * r + 1.383577518672690e+02) * r - 3.066479806614716e+01) * r + 2.506628277459239e+00) * q
                    / (((((-5.447609879822406e+01 * r + 1.615858368580409e+02) * r - 1.556989798598866e+02) * r + 6.680131188771972e+01) * r - 1.328068155288572e+01) * r + 1);
            }
            else
            {
                q = Math.Sqrt(-2 * Math.Log(1 - p));
                x = -(((((-7.784894002430293e-03 * q - 3.223964580411365e-01) * q - 2.400758277161838e+00) * q - 2.549732539343734e+00) * q + 4.374664141464968e+00) * q + 2.938163982698783e+00)
                    / ((((7.784695709041462e-03 * q + 3.224671290700398e-01) * q + 2.445134137142996e+00) * q + 3.754408661907416e+00) * q + 1);
            }
            double e = StandardNormalCumulativeDistribution(x) - p;
            double u = e * Math.Sqrt(2 * Math.PI) * Math.Exp(0.5 * x * x);
            return x - u / (1 + 0.5 * x * u);
        }

        #endregion

        #region beta

        private static double LnBeta(double a, double b) => Lanczos(a) + Lanczos(b) - Lanczos(a + b);

        /// <summary>
        /// The regularized incomplete beta function I_x(a, b): the cumulative beta distribution.
        /// </summary>
        internal static double BetaDistributionCumulative(double x, double a, double b)
        {
            if (x <= 0)
                return 0;
            if (x >= 1)
                return 1;
            double front = Math.Exp(a * Math.Log(x) + b * Math.Log(1 - x) - LnBeta(a, b));
            if (x < (a + 1) / (a + b + 2))
                return front * BetaContinuedFraction(a, b, x) / a;
            return 1 - front * BetaContinuedFraction(b, a, 1 - x) / b;
        }

        private static double BetaContinuedFraction(double a, double b, double x)
        {
            double qab = a + b, qap = a + 1, qam = a - 1, c = 1, d = 1 - qab * x / qap;
            if (Math.Abs(d) < TinyValue) d = TinyValue;
            d = 1 / d;
            double h = d;
            for (int m = 1; m < MaxIterations; m++)
            {
                int m2 = 2 * m;
                double aa = m * (b - m) * x / ((qam + m2) * (a + m2));
                d = 1 + aa * d;
                if (Math.Abs(d) < TinyValue) d = TinyValue;
                c = 1 + aa / c;
                if (Math.Abs(c) < TinyValue) c = TinyValue;
                d = 1 / d;
                h *= d * c;
                aa = -(a + m) * (qab + m) * x / ((a + m2) * (qap + m2));
                d = 1 + aa * d;
                if (Math.Abs(d) < TinyValue) d = TinyValue;
                c = 1 + aa / c;
                if (Math.Abs(c) < TinyValue) c = TinyValue;
                d = 1 / d;
                double del = d * c;
                h *= del;
                if (Math.Abs(del - 1) < Epsilon)
                    break;
            }
            return h;
        }

        /// <summary>
        /// The density of the beta distribution on the interval lowerBound..upperBound.
        /// </summary>
        internal static double BetaDistribution(double x, double a, double b, double lowerBound, double upperBound)
        {
            double width = upperBound - lowerBound;
            double y = (x - lowerBound) / width;
            if (y < 0 || y > 1)
                return 0;
            return Math.Exp((a - 1) * Math.Log(y) + (b - 1) * Math.Log(1 - y) - LnBeta(a, b)) / width;
        }

        /// <summary>
        /// The x in 0..1 whose cumulative beta distribution is probability.
        /// </summary>
        internal static double InverseBetaCumulative(double probability, double a, double b)
        {
            if (probability <= 0)
                return 0;
            if (probability >= 1)
                return 1;
            return Bisect(x => BetaDistributionCumulative(x, a, b) - probability, 0, 1, true);
        }

        #endregion

        #region F and t

        /// <summary>
        /// The density of the F distribution with deg1 and deg2 degrees of freedom.
        /// </summary>
        internal static double FProbabilityDensityFunction(double x, double deg1, double deg2)
        {
            if (x <= 0)
                return 0;
            double lnDensity = 0.5 * (deg1 * Math.Log(deg1 * x) + deg2 * Math.Log(deg2) - (deg1 + deg2) * Math.Log(deg1 * x + deg2))
                - Math.Log(x) - LnBeta(deg1 / 2, deg2 / 2);
            return Math.Exp(lnDensity);
        }

        /// <summary>
        /// The density of Student's t distribution.
        /// </summary>
        internal static double StudentLeftTailedTDistribution(double x, double degrees)
        {
            return Math.Exp(Lanczos((degrees + 1) / 2) - Lanczos(degrees / 2) - 0.5 * Math.Log(degrees * Math.PI)
                - (degrees + 1) / 2 * Math.Log(1 + x * x / degrees));
        }

        /// <summary>
        /// The cumulative Student's t distribution (left tail).
        /// </summary>
        internal static double StudentLeftTailedTDistributionCumulative(double x, double degrees)
        {
            double tail = 0.5 * BetaDistributionCumulative(degrees / (degrees + x * x), degrees / 2, 0.5);
            return x >= 0 ? 1 - tail : tail;
        }

        /// <summary>
        /// The probability beyond x (x ≥ 0) in one tail, or in both tails when tails is 2.
        /// </summary>
        internal static double TailedStudentTDistribution(double x, double degrees, int tails)
        {
            double oneTail = 0.5 * BetaDistributionCumulative(degrees / (degrees + x * x), degrees / 2, 0.5);
            return tails == 2 ? 2 * oneTail : oneTail;
        }

        #endregion

        #region discrete

        internal static double Combination(double n, double k)
        {
            if (k < 0 || k > n)
                return 0;
            if (n < MathOptimizer.FactorialPrecalculatedValues.Length)
                return Math.Round(MathOptimizer.FactorialPrecalculatedValues[(int)n] / (MathOptimizer.FactorialPrecalculatedValues[(int)k] * MathOptimizer.FactorialPrecalculatedValues[(int)(n - k)]));
            return Math.Round(Math.Exp(Lanczos(n + 1) - Lanczos(k + 1) - Lanczos(n - k + 1)));
        }

        /// <summary>
        /// The probability of k successes in n trials of probability p.
        /// </summary>
        internal static double Binomial(double k, double n, double p)
        {
            if (k < 0 || k > n)
                return 0;
            if (p == 0)
                return k == 0 ? 1 : 0;
            if (p == 1)
                return k == n ? 1 : 0;
            return Math.Exp(Lanczos(n + 1) - Lanczos(k + 1) - Lanczos(n - k + 1) + k * Math.Log(p) + (n - k) * Math.Log(1 - p));
        }

        internal static double BinomialCumulative(double k, double n, double p)
        {
            double sum = 0;
            for (int i = 0; i <= (int)k; i++)
                sum += Binomial(i, n, p);
            return Math.Min(1, sum);
        }

        /// <summary>
        /// The least number of successes whose cumulative binomial probability reaches alpha.
        /// </summary>
        internal static double CriterionBinomial(double n, double p, double alpha)
        {
            double sum = 0;
            for (int k = 0; k <= (int)n; k++)
            {
                sum += Binomial(k, n, p);
                if (sum >= alpha * (1 - 1E-14))
                    return k;
            }
            return n;
        }

        /// <summary>
        /// The probability of x successes in a sample of n drawn from a population of bigN with m
        /// successes.
        /// </summary>
        internal static double HyperGeometric(double x, double n, double m, double bigN)
        {
            if (x < Math.Max(0, n + m - bigN) || x > Math.Min(n, m))
                return 0;
            return Math.Exp(LnCombination(m, x) + LnCombination(bigN - m, n - x) - LnCombination(bigN, n));
        }

        internal static double HyperGeometricCumulative(double x, double n, double m, double bigN)
        {
            double sum = 0;
            for (int i = (int)Math.Max(0, n + m - bigN); i <= (int)x; i++)
                sum += HyperGeometric(i, n, m, bigN);
            return Math.Min(1, sum);
        }

        private static double LnCombination(double n, double k) => Lanczos(n + 1) - Lanczos(k + 1) - Lanczos(n - k + 1);

        #endregion

        /// <summary>
        /// A root of f between low and high, where f changes sign; increasing tells whether f grows
        /// with x.
        /// </summary>
        private static double Bisect(Func<double, double> f, double low, double high, bool increasing)
        {
            for (int i = 0; i < 200; i++)
            {
                double mid = 0.5 * (low + high);
                if (mid == low || mid == high)
                    break;
                double value = f(mid);
                if (value == 0)
                    return mid;
                if ((value < 0) == increasing)
                    low = mid;
                else
                    high = mid;
            }
            return 0.5 * (low + high);
        }
    }
}

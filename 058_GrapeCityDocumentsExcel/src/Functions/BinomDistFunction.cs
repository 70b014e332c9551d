/*
 * Evaluates the binomial distribution for BINOMDIST and BINOM.DIST. The four arguments are read,
 * the success and trial counts are truncated to integers and checked, and then either
 * CumulativeBinomial or PointBinomial computes the result. For large inputs both routines build
 * each term as a ratio to its neighbour, starting from the term at the mean index, and normalise
 * by the sum of those relative terms. This avoids forming large factorials or powers directly.
 * Magnitudes below 2.2250738585072014E-308 come back as 0, and non-finite results become #NUM!.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
	class BinomDistFunction : NumberFunction
	{
		public BinomDistFunction() : base(new string[] { "BINOMDIST", "BINOM.DIST" })
		{
			FixedArguments = new OperandList(new Operand[] {
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Logical),
			});
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double dblSucc = args.GetNumberAt(context, 0);
			double dblTrials = args.GetNumberAt(context, 1);
			double dblProb = args.GetNumberAt(context, 2);
			bool fCumu = args.GetLogicalAt(context, 3);
			// Casting truncates toward zero, so 2.9 successes count as 2. The range check below
			// runs on the truncated values.
			int nSucc = (int)dblSucc;
			int nTrials = (int)dblTrials;
			double dProb = dblProb;
			bool fCumulative = fCumu;

			if (nSucc < 0 || nTrials < 0 || nTrials < nSucc || dProb < 0.0 || dProb > 1.0)
			{
				context.Error = CalcError.Num;
				return 0.0;
			}

			double value = (fCumulative ? CumulativeBinomial(nSucc, nTrials, dProb) : PointBinomial(nSucc, nTrials, dProb));
			double valueAbs = Math.Abs(value);
			// NaN fails this comparison just as infinity does, so a NaN returned by either helper
			// ends in the #NUM! branch.
			if (valueAbs <= double.MaxValue)
			{
				// MSExcel does return 0 value in this case.
				if (valueAbs < 2.2250738585072014E-308)
					return 0.0;
				return value;
			}
			else
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
		}

		/// <summary>
		/// Computes P(X ≤ probsuccess) without factorials. Each term is kept relative to the term
		/// at mean = (int)(prob·trials), which counts as 1. sumprob collects every relative term,
		/// prodproba collects only those whose index is at or below probsuccess, and their ratio is
		/// the answer. Each walk stops early once adding a term no longer changes the sum.
		/// probsuccess equal to trials gives 1; any other invalid input gives NaN.
		/// </summary>
		private double CumulativeBinomial(int probsuccess, int trials, double prob)
		{
			if (probsuccess >= 0 && prob >= 0.0 && prob <= 1.0)
			{
				if (probsuccess < trials)
				{
					double prodproba, sumprob, currentproba, partialsum;
					int j, mean;

					mean = (int)(prob * trials);
					sumprob = 1.0;
					// The mean term belongs in the cumulative numerator only when its index is at
					// or below probsuccess.
					prodproba = (mean <= probsuccess ? 1.0 : 0.0);
					var q = 1 - prob;
					currentproba = 1.0;
					partialsum = 0.0;
					for (j = mean + 1; j <= probsuccess; j++)
					{
						// The ratio P(j)/P(j−1) = (trials−j+1)·p/(j·q) turns the previous relative
						// term into the next one. Example: trials 10, p 0.5, mean 5 and j 6 give
						// 5·0.5/(6·0.5) ≈ 0.833.
						currentproba = currentproba * (trials - j + 1) * prob / (j * q);
						var tmp = partialsum + currentproba;
						if (tmp <= partialsum)
						{
							// Reach the lowest possible value under the current precesion
							j = trials;
							break;
						}
						partialsum = tmp;
					}
					sumprob += partialsum;
					prodproba += partialsum;

					// The walk continues upward past probsuccess, and these terms enter only the
					// denominator.
					for (; j <= trials; j++)
					{
						currentproba = currentproba * (trials - j + 1) * prob / (j * q);
						var tmp = sumprob + currentproba;
						if (tmp <= sumprob)
						{
							// Reach the highest possible value under the current precesion
							break;
						}
						sumprob = tmp;
					}

					// Restarts from the mean term and walks downward with the inverse ratio
					// P(j)/P(j+1) = (j+1)·q/((trials−j)·p).
					currentproba = 1.0;
					j = mean - 1;
					// Indices between probsuccess and the mean go only into the denominator. Once
					// they stop changing the sum, the inner loop keeps applying the ratio and
					// returns as soon as a term falls under the threshold.
					while (j > probsuccess)
					{
						currentproba = currentproba * (j + 1) * q / ((trials - j) * prob);
						j--;
						var tmp = sumprob + currentproba;
						if (tmp <= sumprob)
						{
							for (; j > probsuccess; j--)
							{
								currentproba = currentproba * (j + 1) * q / ((trials - j) * prob);
								if (currentproba < 2.2250738585072014E-308)
								{
									// Within the precision, currentproba is considered as 0.
									return prodproba / sumprob;
								}
							}
							break;
						}
						sumprob = tmp;
					}

					// Indices from probsuccess down to 0 go into both the numerator and the
					// denominator.
					for (; j >= 0; j--)
					{
						currentproba = currentproba * (j + 1) * q / ((trials - j) * prob);
						if (currentproba < 2.2250738585072014E-308)
							break;

						var tmp = prodproba + currentproba;
						if (tmp <= prodproba)
							break;

						prodproba = tmp;
						sumprob += currentproba;
					}

					return prodproba / sumprob;
				}
				if (probsuccess == trials)
					return 1.0;
			}
			return double.NaN;
		}

		/// <summary>
		/// With fewer than 1030 trials the result is q^(n−k)·p^k·C(n,k), and a power product that
		/// underflows to 0 is returned at once. Example: 3 successes in 5 trials at p 0.5 give
		/// 0.25·0.125·10 = 0.3125. Larger trial counts use relative terms around the mean, as
		/// CumulativeBinomial does. c1 holds the relative term at index successes, and the result
		/// is c1/sum.
		/// </summary>
		public double PointBinomial(int successes, int trials, double probability)
		{
			if (successes < 0 || trials < successes || probability < 0 || probability > 1)
			{
				return double.NaN;
			}

			double q = 1.0 - probability;
			double x = Math.Pow(q, (double)(trials - successes))
				* Math.Pow(probability, (double)successes);

			if (x <= 0.0)
			{
				// Due to the precision limmitaion it becomes 0
				return x;
			}
			if (trials < 1030)
			{
				return x * Combination(trials, successes);
			}

			int mean = (int)(probability * trials);

			// first go in positive direction:
			double sum = 1.0;
			double c1 = (mean <= successes ? 1.0 : 0.0);
			x = 1.0;
			int j = mean;
			// Walks up from mean+1 to successes−1. A term below the threshold is itself returned
			// as the result.
			while (++j < successes)
			{
				x *= (trials - j + 1) * probability / (j * q);
				if (x < 2.2250738585072014E-308)
					return x;
				sum += x;
			}
			// The term at index successes is recorded in c1 before the walk goes on toward trials.
			if (j == successes)
			{
				x *= (trials - j + 1) * probability / (j * q);
				c1 = x;
				sum += x;
				j++;
			}
			for (; j <= trials; j++)
			{
				x *= (trials - j + 1) * probability / (j * q);
				var tmp = sum + x;
				if (tmp <= sum)
					break;
				sum = tmp;
			}

			// now go in negative direction:
			x = 1.0;
			j = mean;
			while (--j > successes)
			{
				x *= (j + 1) * q / ((trials - j) * probability);
				var tmp = sum + x;
				if (tmp <= sum)
				{
					// Reach the lowest possible value under the current precesion
					for (; j > successes; j--)
					{
						x *= (j + 1) * q / ((trials - j) * probability);
						if (x < 2.2250738585072014E-308)
						{
							// Within the precision, x is considered as 0.
							return x;
						}
					}
					break;
				}
				sum = tmp;
			}
			if (j == successes)
			{
				x *= (j + 1) * q / ((trials - j) * probability);
				c1 = x;
				sum += x;
				j--;
			}
			for (; j >= 0; j--)
			{
				x *= (j + 1) * q / ((trials - j) * probability);
				var tmp = sum + x;
				if (tmp <= sum)
					break;
				sum = tmp;
			}

			return c1 / sum;
		}

		/// <summary>
		/// Returns C(n,k) as a double. n == k gives 1, and k &gt; n or a negative k gives NaN. k is
		/// first replaced by the smaller of k and n−k, so k 0 gives 1 and k 1 gives n. Below n 171
		/// the value is a ratio of factorials. Above that, k over 514 gives NaN, n over 8192
		/// multiplies one factor at a time, and the rest multiply four factors per pass. Example:
		/// C(200,3) goes through case 1 as 199·198/(2·3)·200 = 1,313,400.
		/// </summary>
		public static double Combination(int n, int k)
		{
			if (n <= k)
			{
				if (n == k && k >= 0)
					return 1.0;
				return double.NaN;
			}

			if (n < k * 2)
				k = n - k;
			if (k < 2)
			{
				if (k >= 0)
					return (k == 0) ? 1.0 : n;
				return double.NaN;
			}
			if (n < 171)
				return NumericExtensions.Factorial(n) / (NumericExtensions.Factorial(k) * NumericExtensions.Factorial(n - k));
			if (k > 514)
				return double.NaN;
			if (n > 8192)
			{
				double fCount = n;
				for (int j = 2; j <= k; j++)
				{
					fCount *= (double)--n / j;
				}
				return fCount;
			}

			{
				double fCount = n;
				n--;
				int i = 2;
				while (true)
				{
					switch (k - i)
					{
						case -1:
							return fCount;
						case 0:
							return (double)n / i * fCount;
						case 1:
							return (double)n * (n - 1) / ((double)i * (i + 1)) * fCount;
						case 2:
							return (double)n * (n - 1) * (n - 2) / ((double)i * (i + 1) * (i + 2)) * fCount;
					}
					fCount = (double)n * (n - 1) * (n - 2) * (n - 3) / ((double)i * (i + 1) * (i + 2) * (i + 3)) * fCount;
					i += 4;
					n -= 4;
				}
			}
		}
	}
}

/*
 * Computes the chi-squared right-tail probability for CHIDIST and CHISQ.DIST.RT.
 * RightTailProbability is also used by ChiSquareTest. Errors travel through a ref CalcError that
 * is set only when it holds none, so an earlier error wins.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
	class ChiSquareRightTail : NumberFunction
	{
		public ChiSquareRightTail() : base(new string[] { "CHIDIST", "CHISQ.DIST.RT" })
		{
			FixedArguments = new OperandList(new Operand[] {
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
			});
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double x = args.GetNumberAt(context, 0);
			double dDF = args.GetNumberAt(context, 1);
			var error = context.Error;
			var v = RightTailProbability(ref error, x, dDF);
			context.Error = error;
			return v;
		}

		public static double RightTailProbability(ref CalcError valueError, double dX, double dDegreesFreedom)
		{
			if (dX < 0.0)
			{
				if (valueError == CalcError.None)
					valueError = CalcError.Num;
				return 0.0;
			}

			// Now check the range of dDegreesFreedom (1..1E10)
			if (dDegreesFreedom < 1.0 || dDegreesFreedom > Math.Pow(10.0, 10.0))
			{
				if (valueError == CalcError.None)
					valueError = CalcError.Num;
				return 0.0;
			}

			// Degrees of freedom are truncated. Even counts start from e^(−x/2), odd counts start
			// from twice the normal CDF at −√x, and the series below adds the remaining terms.
			dDegreesFreedom = (int)dDegreesFreedom;
			double log_sqrt_pi = Math.Log(Math.Sqrt(Math.PI));
			double sqrt1pi = 1.0 / Math.Sqrt(Math.PI);

			double fE = 0.0, result, v, fS, fTerm;
			double x = dX;
			fS = 0.5 * x;
			bool b_even = dDegreesFreedom % 2 == 0;

			if (dDegreesFreedom > 1.0)
				fE = Math.Exp(-fS);

			double error = NormSDistFunction.Cdf(ref valueError, -Math.Sqrt(x));
			result = b_even ? fE : 2.0 * error;

			if (dDegreesFreedom > 2.0)
			{
				x = 0.5 * (dDegreesFreedom - 1.0);
				v = b_even ? 1.0 : 0.5;

				// When x/2 exceeds 20, each term is built in log space as exp(v·ln s − s − Σln v),
				// so powers of s and the growing product are never formed directly. Below that,
				// each step multiplies the term by s/v, and the sum is scaled by e^(−s) at the
				// end. Example: df 4 and x 2 give s 1 and one term of 1, so the result is 2·e^(−1)
				// ≈ 0.736.
				if (fS > 20)
				{
					fTerm = b_even ? 0 : log_sqrt_pi;
					var log_fs = Math.Log(fS);

					while (v <= x)
					{
						fTerm = Math.Log(v) + fTerm;
						error = Math.Exp(log_fs * v - fS - fTerm);
						result += error;
						v += 1.0;
					}
					return result;
				}

				fTerm = b_even ? 1 : sqrt1pi / Math.Sqrt(fS);
				error = 0;

				while (v <= x)
				{
					fTerm *= (fS / v);
					error += fTerm;
					v += 1.0;
				}

				return error * fE + result;
			}

			return result;
		}
	}
}

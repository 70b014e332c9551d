using System;

namespace GrapeCity.Documents.Excel.Functions
{
	/// <summary>
	/// Implements NORMSDIST, the standard normal cumulative distribution.
	/// </summary>
	internal sealed class NormSDistFunction : NumberFunction
	{
		public NormSDistFunction()
			: base("NORMSDIST")
		{
			this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
		}

		protected override double EvaluateNumber(EvalContext instance, ArgumentReader engine)
		{
			double arg = engine.GetNumberAt(instance, 0);
			CalcError error = instance.Error;
			double result = NormSDistFunction.Cdf(ref error, arg);
			instance.Error = error;
			return result;
		}

		/// <summary>
		/// Uses polynomial approximations in y = |x|/2, computing w = 2*Phi(|x|) - 1 and then
		/// mapping by sign.
		/// </summary>
		public static double Cdf(ref CalcError error, double x)
		{
			double num = 6.0;
			double result;
			// At zero w is 0, which gives exactly 0.5.
			if (x == 0.0)
			{
				result = 0.0;
			}
			else
			{
				double num2 = 0.5 * Math.Abs(x);
				// Beyond |x| = 6 the value is taken as 1, so Phi becomes exactly 0 or 1.
				if (num2 >= num * 0.5)
				{
					result = 1.0;
				}
				else if (num2 < 1.0)
				{
					// For |x| < 2 the series is in y squared.
					double num3 = num2 * num2;
					result = ((((((((0.000124818987 * num3 - 0.001075204047) * num3 + 0.005198775019) * num3 - 0.019198292004) * num3 + 0.059054035642) * num3 - 0.151968751364) * num3 + 0.319152932694) * num3 - 0.5319230073) * num3 + 0.797884560593) * num2 * 2.0;
				}
				else
				{
					// For 2 <= |x| < 6 the series is centred at y = 2.
					num2 -= 2.0;
					result = (((((((((((((-4.5255659E-05 * num2 + 0.00015252929) * num2 - 1.9538132E-05) * num2 - 0.000676904986) * num2 + 0.001390604284) * num2 - 0.00079462082) * num2 - 0.002034254874) * num2 + 0.006549791214) * num2 - 0.010557625006) * num2 + 0.011630447319) * num2 - 0.009279453341) * num2 + 0.005353579108) * num2 - 0.002141268741) * num2 + 0.000535310849) * num2 + 0.999936657524;
				}
			}
			// Negative x mirrors by symmetry: Phi(-a) = (1 - w)/2.
			if (!(x > 0.0))
			{
				return (1.0 - result) * 0.5;
			}
			return (result + 1.0) * 0.5;
		}
	}
}

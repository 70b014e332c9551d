/*
 * Evaluates ERF(lower, upper) and provides the static Erf that ERFC also calls. Erf rejects any
 * negative limit, or any limit above 27, with #NUM!, and it keeps an error that is already set. It
 * derives erf from NormSDistFunction.Cdf through the identity erf(z) = 2Φ(z√2) − 1.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class ErfFunction : NumberFunction
	{
		public ErfFunction()
			: base("ERF")
		{
			this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number, 0.0, false, false)
				);
		}

		protected override double EvaluateNumber(EvalContext instance, ArgumentReader engine)
		{
			double arg = engine.GetNumberAt(instance, 0);
			double arg2 = engine.GetNumberAt(instance, 1);
			CalcError error = instance.Error;
			double result = ErfFunction.Erf(ref error, arg, arg2);
			instance.Error = error;
			return result;
		}

		/// <summary>
		/// Erf only overwrites the error when it is still None, so an earlier argument error passed
		/// in through ref is kept.
		/// </summary>
		public static double Erf(ref CalcError error, double lower, double upper = 0.0)
		{
			if (lower < 0.0 || upper < 0.0)
			{
				if (error == CalcError.None)
				{
					error = CalcError.Num;
				}
				return 0.0;
			}
			if (lower > 27.0 || upper > 27.0)
			{
				if (error == CalcError.None)
				{
					error = CalcError.Num;
				}
				return 0.0;
			}
			CalcError calcError = CalcError.None;
			// This new local starts at None, so only an error from this call to Cdf makes the
			// method return NaN.
			double num = NormSDistFunction.Cdf(ref calcError, lower * Math.Sqrt(2.0));
			if (calcError != CalcError.None)
			{
				return double.NaN;
			}
			double num2 = num * 2.0 - 1.0;
			// A positive upper limit turns the result into erf(upper) - erf(lower). An upper limit
			// of 0, which is the default, leaves plain erf(lower), so ERF(0.5) makes only one Cdf
			// call.
			if (upper > 0.0)
			{
				calcError = CalcError.None;
				double num3 = NormSDistFunction.Cdf(ref calcError, upper * Math.Sqrt(2.0));
				if (calcError != CalcError.None)
				{
					return double.NaN;
				}
				num2 = num3 * 2.0 - 1.0 - num2;
			}
			return num2;
		}
	}
}

/*
 * Implements TDIST. It checks that x is at least 0, that the degrees of freedom (cast to a whole
 * number) are at least 1, and that tails is 1 or 2; any failure gives #NUM!. It then sums a finite
 * series and returns tails times the upper-tail probability. If an error was raised while reading
 * the arguments, no result is set.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
#pragma warning disable CS1591
	/// <summary>
	/// Returns the one-tailed or two-tailed probability of Student’s t-distribution, which is used to identify whether two samples have means that are different from one another.
	/// </summary>
	internal sealed class TdistFunctionExpression : ThreeArgumentsFunctionExpression
	{

		public TdistFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
		{
			double x = context.GetValue(startIndex).GetNumber(context, true);
			long degreesFreedom = context.CastToLong(context.GetValue(startIndex + 1).GetNumber(context, true));
			long tails = context.CastToLong(context.GetValue(startIndex + 2).GetNumber(context, true));

			if (context.Error == CalcError.None)
			{
				if (degreesFreedom < 1)
				{
					context.Error = CalcError.Number;
					return;
				}
				else if (tails != 1 && tails != 2)
				{
					context.Error = CalcError.Number;
					return;
				}
				else if (x < 0)
				{
					context.Error = CalcError.Number;
					return;
				}

				double df = degreesFreedom;
				double x2 = x / Math.Sqrt(df);
				// y = df/(df+x²) is the ratio that each series term is multiplied by.
				double y = df / (df + x * x);
				double d = df - 2.0;
				// The parity of df selects which closed form is applied below: r is 0 for even df
				// and 1 for odd df.
				double r = df % 2.0;
				double s = 1.0;
				double c = 1.0;
				double oldz = 1.0;
				double ii = 2.0 + r;
				double i = ii;
				if (d >= 2.0)
				{
					// Each term is the previous one times y·(i-1)/i for i = 2+r, 4+r, up to df-2.
					// The loop stops early once adding a term no longer changes s.
					for (int iii = context.CastToInt(ii); iii <= d; iii += 2)
					{
						c = c * y * (i - 1.0) / i;
						s = s + c;
						if (s == oldz)
						{ break; }
						oldz = s;
						i = i + 2.0;
					}
				}
				if (r != 1.0)
				{ //degrees_freedom even
					result.SetValue(context, tails * (1.0 - (0.5 + 0.5 * x2 * Math.Sqrt(y) * s)));
				}
				else
				{
					// For one degree of freedom the series part is dropped, leaving only the
					// arctangent term.
					if (degreesFreedom == 1.0)
					{ s = 0.0; }
					result.SetValue(context, tails * (1.0 - (0.5 + (x2 * y * s + Math.Atan(x2)) * 0.3183098862)));
				}
			}
		}

	}
#pragma warning restore CS1591
}

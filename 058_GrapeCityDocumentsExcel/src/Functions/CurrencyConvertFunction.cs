/*
 * Implements EUROCONVERT. It converts a number from one currency code to another by dividing by
 * the source rate and multiplying by the target rate, with optional rounding of the intermediate
 * amount and of the result. FinanceMath.al supplies the rate for each code, and FinanceMath.am
 * supplies the result's rounding digits.
 */
using System;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class CurrencyConvertFunction : NumberFunction
	{
		public CurrencyConvertFunction() : base(new string[] { "EUROCONVERT" })
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Text),
				new Operand(ArgumentValueFlags.Text),
				new Operand(ArgumentValueFlags.Logical),
				new Operand(ArgumentValueFlags.Number, double.NaN, false, false)
			});
		}
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double number = args.GetNumberAt(context, 0);
			string code = args.GetTextAt(context, 1);
			string code2 = args.GetTextAt(context, 2);
			bool fullPrecision = args.GetLogicalAt(context, 3);
			double precision = args.GetNumberAt(context, 4);
			// An error raised while reading any argument ends the call before validation.
			if (context.Error != CalcError.None)
			{
				return 0.0;
			}
			// NaN is the value the constructor gives the fifth operand. It becomes 0 here, which
			// disables the intermediate rounding below. A given value below 3 is a Value error,
			// and one above 15 is capped, so 2.5 fails and 20 becomes 15. Values in between are
			// truncated by the (int) cast, so 3.7 rounds to 3 digits.
			if (double.IsNaN(precision))
			{
				precision = 0.0;
			}
			else
			{
				if (precision < 3.0)
				{
					context.Error = CalcError.Value;
					return 0.0;
				}
				if (precision > 15.0)
				{
					precision = 15.0;
				}
			}
			double sourceRate;
			double targetRate;
			// Both codes must resolve to a rate; an unknown code on either side gives Value.
			if (!FinanceMath.al(code, out sourceRate) || !FinanceMath.al(code2, out targetRate))
			{
				context.Error = CalcError.Value;
				return 0.0;
			}
			// Identical codes, compared without regard to case, return the input as it is, with no
			// rounding even when fullPrecision is false.
			if (string.Equals(code, code2, StringComparison.OrdinalIgnoreCase))
			{
				return number;
			}
			// Example: number 100, sourceRate 2 and targetRate 3 give 50 here and 150 as the
			// result before the final rounding.
			double euros = number / sourceRate;
			if (precision != 0.0)
			{
				euros = Math.Round(euros, (int)precision);
			}
			double result = euros * targetRate;
			if (!fullPrecision)
			{
				int decimals;
				int displayDecimals;
				FinanceMath.am(code2, out decimals, out displayDecimals);
				result = Math.Round(result, decimals);
			}
			return result;
		}
	}
}

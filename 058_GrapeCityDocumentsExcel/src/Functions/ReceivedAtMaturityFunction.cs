/*
 * Implements RECEIVED: the amount received at maturity for a discounted investment. It divides the
 * investment by one minus the discount applied over the days from settlement to maturity, counted
 * by FinanceMath.ak as a share of the year length from FinancialMath.h.
 */
using System;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class ReceivedAtMaturityFunction : NumberFunction
	{
		public ReceivedAtMaturityFunction() : base(new string[] { "RECEIVED" })
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number, 0.0, false, false)
			});
		}
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double settlement = args.GetNumberAt(context, 0);
			double maturity = args.GetNumberAt(context, 1);
			double investment = args.GetNumberAt(context, 2);
			double discount = args.GetNumberAt(context, 3);
			double basis = args.GetNumberAt(context, 4);
			// Dates are compared after conversion to DateTime; settlement on or after maturity, a
			// non-positive investment or discount, or a basis outside 0..4 gives Num.
			if ((System.DateTime.Compare(DateConverter.ToDateTime(settlement), DateConverter.ToDateTime(maturity)) >= 0) || (investment <= 0.0 || discount <= 0.0) || (basis < 0.0 || 4.0 < basis))
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			double days;
			// Any error from FinanceMath.ak is passed back to the context through calcError.
			CalcError calcError = context.Error;
			days = FinanceMath.ak(ref calcError, DateConverter.ToDateTime(settlement), DateConverter.ToDateTime(maturity), (int)basis);
			context.Error = calcError;
			double yearDays = FinancialMath.h(DateConverter.ToDateTime(settlement), (int)basis);
			if ((days <= 0.0) || (yearDays <= 0.0))
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			// Example: discount 0.1, 180 days and a 360-day year give a factor of 0.95, so an
			// investment of 950 returns 1000.
			double factor = 1.0 - discount * days / yearDays;
			// A discount large enough to use up the whole factor would give a zero or negative
			// divisor, so it is rejected with Num.
			if (factor <= 0.0)
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			return investment / factor;
		}
	}
}

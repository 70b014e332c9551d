/*
 * Implements TBILLEQ: it turns a treasury bill's discount rate into a bond-equivalent yield using
 * the day count between the two serials, a 365-day year in the numerator and a 360-day basis in
 * the denominator.
 */
using System;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class TreasuryBillEquivalentFunction : NumberFunction
	{
		public TreasuryBillEquivalentFunction() : base(new string[] { "TBILLEQ" })
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number)
			});
		}
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double settlement = args.GetNumberAt(context, 0);
			double maturity = args.GetNumberAt(context, 1);
			double discount = args.GetNumberAt(context, 2);
			System.DateTime settlementDate = DateConverter.ToDateTime(settlement);
			System.DateTime maturityDate = DateConverter.ToDateTime(maturity);
			// Settlement must be before maturity and the discount positive; otherwise
			// context.Error is set to Num.
			if ((System.DateTime.Compare(settlementDate, maturityDate) >= 0) || (discount <= 0.0))
			{
				context.Error = CalcError.Num;
			}
			// The day count is the plain difference of the two serial numbers, and a term longer
			// than 365 days sets Num.
			double days = maturity - settlement;
			if (days > 365.0)
			{
				context.Error = CalcError.Num;
			}
			// Example: discount 0.05 and 90 days give 18.25 / (360 - 4.5), about 0.05134.
			double numerator = 365.0 * discount;
			double denominator = 360.0 - discount * days;
			// A zero denominator sets Div0 and a negative one sets Num.
			if (denominator == 0.0)
			{
				context.Error = CalcError.Div0;
			}
			else if (denominator < 0.0)
			{
				context.Error = CalcError.Num;
			}
			return numerator / denominator;
		}
	}
}

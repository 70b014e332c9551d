/*
 * Implements TBILLPRICE: the price per 100 face value of a treasury bill, found by taking off the
 * discount for its day count on a 360-day basis.
 */
using System;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class TreasuryBillPriceFunction : NumberFunction
	{
		public TreasuryBillPriceFunction() : base(new string[] { "TBILLPRICE" })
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
			// Settlement must come before maturity and the discount must be positive; otherwise
			// context.Error becomes Num.
			if ((System.DateTime.Compare(settlementDate, maturityDate) >= 0) || (discount <= 0.0))
			{
				context.Error = CalcError.Num;
			}
			// Days are the raw difference of the serials, and more than 365 sets Num.
			double days = maturity - settlement;
			if (days > 365.0)
			{
				context.Error = CalcError.Num;
			}
			// Example: discount 0.05 over 90 days gives 100 * (1 - 0.0125) = 98.75.
			return 100.0 * (1.0 - (discount * days / 360.0));
		}
	}
}

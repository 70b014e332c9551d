/*
 * Implements TBILLYIELD: the yield of a treasury bill from its price per 100 face value, found by
 * scaling the gain to 100 by 360 over the day count.
 */
using System;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class TreasuryBillYieldFunction : NumberFunction
	{
		public TreasuryBillYieldFunction() : base(new string[] { "TBILLYIELD" })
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
			double price = args.GetNumberAt(context, 2);
			System.DateTime settlementDate = DateConverter.ToDateTime(settlement);
			System.DateTime maturityDate = DateConverter.ToDateTime(maturity);
			// Settlement on or after maturity, or a price that is not positive, sets context.Error
			// to Num.
			if ((System.DateTime.Compare(settlementDate, maturityDate) >= 0) || (price <= 0.0))
			{
				context.Error = CalcError.Num;
			}
			// The day count is maturity minus settlement as serials; over 365 sets Num.
			double days = maturity - settlement;
			if (days > 365.0)
			{
				context.Error = CalcError.Num;
			}
			// Example: price 98.75 over 90 days gives (1.25 / 98.75) * 4, about 0.05063.
			return ((100.0 - price) / price) * (360.0 / days);
		}
	}
}

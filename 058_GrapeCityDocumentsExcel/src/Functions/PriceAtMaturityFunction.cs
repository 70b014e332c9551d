/*
 * Implements PRICEMAT, the price of a security that pays its interest at maturity. After range
 * checks, FinanceMath.ak measures three day spans (issue to maturity, issue to settlement,
 * settlement to maturity) under the chosen basis, and FinancialMath.h gives the year length. These
 * feed a formula that adds the interest accrued from issue to maturity to 100, discounts the total
 * over the remaining term at the yield, and subtracts the interest accrued from issue to
 * settlement.
 */
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class PriceAtMaturityFunction : NumberFunction
	{
		public PriceAtMaturityFunction() : base(new string[] { "PRICEMAT" })
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Number),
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
			double issue = args.GetNumberAt(context, 2);
			double rate = args.GetNumberAt(context, 3);
			double yield = args.GetNumberAt(context, 4);
			double basis = args.GetNumberAt(context, 5);
			// Num for a negative rate or yield, a basis outside 0..4, or a settlement on or after
			// maturity. The issue date is not checked here; the span checks below catch a bad one.
			if ((rate < 0.0) || (yield < 0.0) || (basis < 0.0) || ((4.0 < basis) || (settlement - maturity >= 0.0)))
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			double issueToSettlement;
			double yearDays;
			double settlementToMaturity;
			double issueToMaturity;
			double denominator;
			// One error value is threaded through all three FinanceMath.ak calls and then copied
			// back to the context.
			CalcError calcError = context.Error;
			settlementToMaturity = FinanceMath.ak(ref calcError, DateConverter.ToDateTime(settlement), DateConverter.ToDateTime(maturity), (int)basis);
			issueToMaturity = FinanceMath.ak(ref calcError, DateConverter.ToDateTime(issue), DateConverter.ToDateTime(maturity), (int)basis);
			issueToSettlement = FinanceMath.ak(ref calcError, DateConverter.ToDateTime(issue), DateConverter.ToDateTime(settlement), (int)basis);
			context.Error = calcError;
			yearDays = FinancialMath.h(DateConverter.ToDateTime(settlement), (int)basis);
			// All three spans and the year length must be positive, which also enforces issue
			// before settlement.
			if (((issueToSettlement <= 0.0) || (yearDays <= 0.0)) || ((settlementToMaturity <= 0.0) || (issueToMaturity <= 0.0)))
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			denominator = 1.0 + settlementToMaturity / yearDays * yield;
			if (denominator == 0.0)
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			// Example: yearDays 360, issue to maturity 360, issue to settlement 180, settlement to
			// maturity 180, rate 0.1 and yield 0.1. The denominator is 1.05, and the result is 110
			// / 1.05 - 5, about 99.76.
			return (100.0 + issueToMaturity / yearDays * rate * 100.0) / denominator - (issueToSettlement / yearDays) * rate * 100.0;
		}
	}
}

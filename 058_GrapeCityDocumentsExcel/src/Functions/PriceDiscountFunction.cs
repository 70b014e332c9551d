/*
 * Implements PRICEDISC: the price of a discounted security, found by taking off the discount for
 * the days from settlement to maturity, counted under the basis, as a share of the year length
 * FinancialMath.h gives.
 */
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class PriceDiscountFunction : NumberFunction
	{
		public PriceDiscountFunction() : base(new string[] { "PRICEDISC" })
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
			double discount = args.GetNumberAt(context, 2);
			double redemption = args.GetNumberAt(context, 3);
			double basis = args.GetNumberAt(context, 4);
			// Num when settlement is not before maturity, when discount or redemption is not
			// positive, or when basis is outside 0..4.
			if (((settlement - maturity >= 0.0) || (discount <= 0.0)) || ((redemption <= 0.0) || (basis < 0.0)) || (4.0 < basis))
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			double days;
			// FinanceMath.ak reports any error through calcError, which is then copied back to the
			// context.
			CalcError calcError = context.Error;
			days = FinanceMath.ak(ref calcError, DateConverter.ToDateTime(settlement), DateConverter.ToDateTime(maturity), (int)basis);
			context.Error = calcError;
			double yearDays = FinancialMath.h(DateConverter.ToDateTime(settlement), (int)basis);
			// A day span or year length that is not positive gives Num rather than a meaningless
			// price.
			if ((days <= 0.0) || (yearDays <= 0.0))
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			// Example: redemption 100, discount 0.05, 90 days and a 360-day year give 100 - 1.25 =
			// 98.75.
			return redemption - discount * redemption * days / yearDays;
		}
	}
}

/*
 * Implements PRICE: it validates seven numeric arguments and returns whatever FinancialMath.ah
 * computes from them, with the two serials converted to DateTime and frequency and basis cast to
 * int.
 */
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class PriceFunction : NumberFunction
	{
		public PriceFunction() : base(new string[] { "PRICE" })
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Number),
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
			double frate = args.GetNumberAt(context, 2);
			double yield = args.GetNumberAt(context, 3);
			double redemption = args.GetNumberAt(context, 4);
			double frequency = args.GetNumberAt(context, 5);
			double basis = args.GetNumberAt(context, 6);
			// Num for a negative yield or rate, a redemption of exactly zero, a basis outside
			// 0..4, a frequency other than 1, 2 or 4, or a settlement after maturity. Only zero is
			// rejected for redemption, so negative values reach FinancialMath.ah.
			if (((yield < 0.0) || (frate < 0.0)) || ((redemption == 0.0) || (basis < 0.0) || ((4.0 < basis) || ((frequency != 1.0 && frequency != 2.0 && frequency != 4.0) || (settlement - maturity > 0.0)))))
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			return FinancialMath.ah(DateConverter.ToDateTime(settlement), DateConverter.ToDateTime(maturity), frate, yield, redemption, (int)frequency, (int)basis);
		}
	}
}

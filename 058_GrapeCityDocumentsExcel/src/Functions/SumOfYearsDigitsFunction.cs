/*
 * Implements SYD: sum-of-years'-digits depreciation for one period, where each period's share
 * falls linearly from life down to 1 over the sum 1 + 2 + ... + life.
 */
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class SumOfYearsDigitsFunction : NumberFunction
	{
		public SumOfYearsDigitsFunction() : base(new string[] { "SYD" })
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number)
			});
		}
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double cost = args.GetNumberAt(context, 0);
			double salvage = args.GetNumberAt(context, 1);
			double life = args.GetNumberAt(context, 2);
			double period = args.GetNumberAt(context, 3);
			// Num for a negative salvage, a life below 1, or a period that is not in the range (0,
			// life].
			if ((salvage < 0.0) || ((life < 1.0) || (period <= 0.0 || period > life)))
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			// Example: cost 1000, salvage 100, life 3 and period 1 give 900 * 3 * 2 / 12 = 450.
			return (cost - salvage) * (life - period + 1.0) * 2.0 / (life * (life + 1.0));
		}
	}
}

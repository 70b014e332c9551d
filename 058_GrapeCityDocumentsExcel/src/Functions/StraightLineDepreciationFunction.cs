/*
 * Implements SLN: the depreciation per period, found by spreading cost minus salvage evenly over
 * the life.
 */
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal class StraightLineDepreciationFunction : NumberFunction
	{
		public StraightLineDepreciationFunction() : base(new string[] { "SLN" })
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
			double cost = args.GetNumberAt(context, 0);
			double salvage = args.GetNumberAt(context, 1);
			double life = args.GetNumberAt(context, 2);
			// Only a life of exactly zero is rejected; negative lives give a negative result.
			if (life == 0.0)
			{
				context.Error = CalcError.Div0;
				return 0.0;
			}
			// Example: cost 1000, salvage 100 and life 9 give 100 per period.
			return (cost - salvage) / life;
		}
	}
}

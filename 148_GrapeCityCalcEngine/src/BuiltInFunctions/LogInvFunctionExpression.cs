/*
 * Implements the lognormal inverse: for a probability strictly between 0 and 1 and a positive
 * standard deviation, it returns exp(mean + sd * z), where z comes from
 * Distribution.CalculateProbability.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
	internal sealed class LogInvFunctionExpression : ThreeArgumentsFunctionExpression
	{
		public LogInvFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
		{
			double num = context.GetValue(startIndex).GetNumber(context, allowFullRowColumnReferences: true);
			double num2 = context.GetValue(startIndex + 1).GetNumber(context, allowFullRowColumnReferences: true);
			double num3 = context.GetValue(startIndex + 2).GetNumber(context, allowFullRowColumnReferences: true);
			if (!(context.Error != 0))
			{
				// Bounds are exclusive, so a probability of exactly 0 or 1, or a deviation of 0,
				// gives #NUM!; an error raised while reading the arguments leaves the result
				// unset.
				if (num3 <= 0.0 || num <= 0.0 || num >= 1.0)
				{
					context.Error = CalcError.Number;
					return;
				}
				double closestZDistribution = Distribution.CalculateProbability(num);
				result.SetValue(context, context.Exp(num2 + num3 * closestZDistribution));
			}
		}
	}
}

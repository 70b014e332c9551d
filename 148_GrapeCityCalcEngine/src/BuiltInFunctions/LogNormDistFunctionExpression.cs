/*
 * Implements the cumulative lognormal distribution as the standard normal CDF of (ln x - mean) /
 * sd.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
	internal sealed class LogNormDistFunctionExpression : ThreeArgumentsFunctionExpression
	{
		public LogNormDistFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
		{
			double number = context.GetValue(startIndex).GetNumber(context, allowFullRowColumnReferences: true);
			double average = context.GetValue(startIndex + 1).GetNumber(context, allowFullRowColumnReferences: true);
			double standardDev = context.GetValue(startIndex + 2).GetNumber(context, allowFullRowColumnReferences: true);
			if (!(context.Error != 0))
			{
				// An x or sd that is not above 0 gives #NUM!, and errors raised while reading the
				// arguments leave the result unset.
				if (number <= 0.0 || standardDev <= 0.0)
				{
					context.Error = CalcError.Number;
				}
				else
				{
					// Example: x = 1, mean 0 and sd 1 give ln 1 = 0, and a result of 0.5.
					result.SetValue(context, Distribution.StandardNormalCumulativeDistribution((Math.Log(number) - average) / standardDev));
				}
			}
		}
	}
}

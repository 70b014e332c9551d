/*
 * Evaluates NEGBINOM.DIST. The failure count is cast to int and the success count is floored;
 * together with the probability and the cumulative flag they go to context.NEGBINOM_DIST.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class NEGBINOM_DISTFunctionExpression : MultiArgumentsFunctionExpression
    {
        public NEGBINOM_DISTFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
		{
			int nf = context.CastToInt(context.GetValue(startIndex).GetNumber(context, true));
			double ns = context.GetValue(startIndex + 1).GetNumber(context, true);
			double p = context.GetValue(startIndex + 2).GetNumber(context, true);
			bool cumulativeProbability = context.GetValue(startIndex + 3).GetLogical(context, true);

			// Flooring means a success count of 2.7 is passed as 2.0; no value is set if any read
			// failed.
			if (context.Error == CalcError.None)
				result.SetValue(context.NEGBINOM_DIST(nf, Math.Floor(ns), p, cumulativeProbability));
		}
    }
}

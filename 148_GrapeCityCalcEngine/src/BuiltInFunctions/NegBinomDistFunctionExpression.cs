/*
 * Evaluates NEGBINOMDIST from three slots starting at startIndex. The first is cast to int, the
 * second is floored, and the third, a probability, is passed as it is to context.NegBinomDist.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class NegBinomDistFunctionExpression : ThreeArgumentsFunctionExpression
    {
        public NegBinomDistFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
		{
			int nf = context.CastToInt(context.GetValue(startIndex).GetNumber(context, true));
			double ns = context.GetValue(startIndex + 1).GetNumber(context, true);
			double p = context.GetValue(startIndex + 2).GetNumber(context, true);
			// Any read error leaves the result unset.
			if (context.Error == CalcError.None)
				result.SetValue(context.NegBinomDist(nf, Math.Floor(ns), p));
		}
    }
}

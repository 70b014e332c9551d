/*
 * Evaluates HYPGEOMDIST from four integer-cast arguments, storing Distribution.HyperGeometric, 0
 * or a #NUM! error depending on where they fall.
 */
using System;
using System.Linq;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class HypGeomDistFunctionExpression : MultiArgumentsFunctionExpression
    {
        public HypGeomDistFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
		{
			int x = context.CastToInt(context.GetValue(startIndex).GetNumber(context, true));
			int n = context.CastToInt(context.GetValue(startIndex + 1).GetNumber(context, true));
			int M = context.CastToInt(context.GetValue(startIndex + 2).GetNumber(context, true));
			int N = context.CastToInt(context.GetValue(startIndex + 3).GetNumber(context, true));

			if (context.Error == CalcError.None)
			{
				// Needs 0 <= x <= min(n, M) and n and M within 0..N. Otherwise x = n+1 or n = M+1,
				// e.g. (1,0,0,0), gives 0, and anything else gives #NUM!.
				if (x >= 0 && x <= n && x <= M && n >= 0 && n <= N && M >= 0 && M <= N && N >= 0)
				{
					// Below n - N + M the probability is 0: for x=0, n=3, M=4, N=5 the bound is 2,
					// so 0 is stored without calling HyperGeometric.
					if(x >= Math.Max(0, n - N + M))
						result.SetValue(context, Distribution.HyperGeometric(x, n, M, N));
					else
						result.SetValue(0);
				}
				else if((n >= 0 && n + 1 == x) || (M >= 0 && M + 1 == n))//P is not restricted, e.G =HYPGEOMDIST(1,0,0,0), =HYPGEOMDIST(1,1,-1,1)
					result.SetValue(0);
				else
					context.Error = CalcError.Number;
			}
		}
	}
}

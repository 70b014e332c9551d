using System;
using System.Linq;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class HYPGEOM_DISTFunctionExpression : MultiArgumentsFunctionExpression
    {
        public HYPGEOM_DISTFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
		{
			int x = context.CastToInt(context.GetValue(startIndex).GetNumber(context, true));
			int n = context.CastToInt(context.GetValue(startIndex + 1).GetNumber(context, true));
			int M = context.CastToInt(context.GetValue(startIndex + 2).GetNumber(context, true));
			int N = context.CastToInt(context.GetValue(startIndex + 3).GetNumber(context, true));
			bool cumulative = context.GetValue(startIndex + 4).GetLogical(context, true);
			if (context._calcError != CalcError.None)
				return;
			// x above n or M lies outside the domain and is not passed to the
			// cumulative or density code.
			if (x >= 0 && x <= Math.Min(n, M) && n >= 0 && n <= N && M >= 0 && M <= N && N >= 0)
			{
				//in this case, the domain within which the Hypergeometric Distribution function is defined is: 
				//max( 0, n - N + M ) < = r < =  min( n, M )
				//source: https://zh.wikipedia.org/wiki/%E8%B6%85%E5%87%A0%E4%BD%95%E5%88%86%E5%B8%83 
				if (cumulative)
					result.SetValue(context, Distribution.HyperGeometricCumulative(x, n, M, N));
				else
				{
					// The lower bound max(0, n-N+M) gives probability 0 below it for the density.
					if (x >= Math.Max(0, n - N + M))
						result.SetValue(context, Distribution.HyperGeometric(x, n, M, N));
					else
						result.SetValue(0);
				}
			}
			else if ((n >= 0 && n + 1 == x) || (M >= 0 && M + 1 == n))//P is not restricted, e.G =HYPGEOM.DIST(1,0,0,0), =HYPGEOM.DIST(1,1,-1,1)
				result.SetValue(cumulative ? 1 : 0);
			else
				context.Error = CalcError.Number;
		}
	}
}

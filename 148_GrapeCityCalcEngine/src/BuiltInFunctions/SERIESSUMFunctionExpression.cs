/*
 * Evaluates SERIESSUM. Its first three arguments are treated as scalars, and its fourth, at index
 * 3, is an unrestricted value passed straight through to context.SERIESSUM.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class SERIESSUMFunctionExpression : MultiArgumentsFunctionExpression
    {
        public SERIESSUMFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
			// Indexes 0 to 2 may be single cells, wrapped and implicitly intersected; index 3
			// returns false in all three overrides.
			return expressionIndex != 3;
		}

		internal override bool ShouldWrapBySingleFunction(int expressionIndex)
		{
			return expressionIndex != 3;
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex)
		{
			return expressionIndex != 3;
		}

		internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
		{
			// Returns true as soon as any of the first three arguments holds a reference; the
			// fourth is not checked.
			for (int i = 0; i < 3; i++)
			{
				if (_arguments[i].ContainsReference())
					return true;
			}
			return false;
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
		{
			result.SetValue(context.SERIESSUM(context.GetValue(startIndex).GetOneCellAvailableNumberExceptLogical(context), context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context),
				context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context), context.GetValue(startIndex + 3)));
		}
    }
}

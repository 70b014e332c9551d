/*
 * Evaluates INTRATE. Settlement and maturity are cast to integers, investment and redemption stay
 * doubles, and an optional basis completes the arguments passed to context.INTRATE, whose result
 * is stored. The three overrides return false, so the arguments are read as they are, without
 * single-cell wrapping or implicit intersection.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class INTRATEFunctionExpression : MultiArgumentsFunctionExpression
    {
        public INTRATEFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return false;
        }

		internal override bool ShouldWrapBySingleFunction(int expressionIndex)
		{
			return false;
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex)
		{
			return false;
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
		{
			int settlement = context.CastToInt(context.GetValue(startIndex).GetOneCellAvailableNumberExceptLogical(context));
			int maturity = context.CastToInt(context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context));
			double investment = context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context);
			double redemption = context.GetValue(startIndex + 3).GetOneCellAvailableNumberExceptLogical(context);
			// An ExpressionCount of 4 means basis was omitted and 0 is used; with five arguments
			// the fifth is cast to int.
			int basis = ExpressionCount == 4 ? 0 : context.CastToInt(context.GetValue(startIndex + 4).GetOneCellAvailableNumberExceptLogical(context));
			result.SetValue(context.INTRATE(settlement, maturity, investment, redemption, basis));
		}
	}
}

/*
 * Evaluates YIELDDISC. Settlement and maturity are cast to integers and price and redemption stay
 * doubles; with an optional basis they are passed to context.YIELDDISC, whose result is stored.
 * The three overrides return false, so no argument is narrowed to a single cell, wrapped or
 * implicitly intersected.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class YIELDDISCFunctionExpression : MultiArgumentsFunctionExpression
    {
        public YIELDDISCFunctionExpression(Function function, Expression[] args) : base(function, args)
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
			double price = context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context);
			double redemption = context.GetValue(startIndex + 3).GetOneCellAvailableNumberExceptLogical(context);
			// Four arguments mean basis 0; a fifth, such as 3, is cast to int and passed as 3.
			int basis = ExpressionCount == 4 ? 0 : context.CastToInt(context.GetValue(startIndex + 4).GetOneCellAvailableNumberExceptLogical(context));
			result.SetValue(context.YIELDDISC(settlement, maturity, price, redemption, basis));
		}
	}
}

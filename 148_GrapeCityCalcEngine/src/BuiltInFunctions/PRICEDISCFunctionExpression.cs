/*
 * Evaluates PRICEDISC. Settlement and maturity are read as integers and discount and redemption as
 * doubles; with an optional basis they go to context.PRICEDISC, whose result is stored. All three
 * overrides return false, keeping every argument off the single-cell, wrapping and
 * implicit-intersection paths.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class PRICEDISCFunctionExpression : MultiArgumentsFunctionExpression
    {
        public PRICEDISCFunctionExpression(Function function, Expression[] args) : base(function, args)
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
			double discount = context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context);
			double redemption = context.GetValue(startIndex + 3).GetOneCellAvailableNumberExceptLogical(context);
			// Unlike the other four arguments, a given basis is read with GetNumber(context, true)
			// before the int cast; with four arguments it is 0.
			int basis = ExpressionCount == 4 ? 0 : context.CastToInt(context.GetValue(startIndex + 4).GetNumber(context, true));
			result.SetValue(context.PRICEDISC(settlement, maturity, discount, redemption, basis));
		}
	}
}

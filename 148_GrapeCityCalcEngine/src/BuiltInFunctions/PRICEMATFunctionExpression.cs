/*
 * Evaluates PRICEMAT from five required arguments and an optional basis. Settlement, maturity and
 * issue are cast to integers, rate and yield stay doubles, and context.PRICEMAT computes the
 * stored value. The three overrides return false, so this expression reduces no argument to a
 * single cell.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class PRICEMATFunctionExpression : MultiArgumentsFunctionExpression
    {
        public PRICEMATFunctionExpression(Function function, Expression[] args) : base(function, args)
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
			// Issue is the third slot, after maturity, matching the order in which
			// context.PRICEMAT receives it.
			int issue = context.CastToInt(context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context));
			double rate = context.GetValue(startIndex + 3).GetOneCellAvailableNumberExceptLogical(context);
			double yld = context.GetValue(startIndex + 4).GetOneCellAvailableNumberExceptLogical(context);
			// Five arguments give basis 0; a sixth is cast to int.
			int basis = ExpressionCount == 5 ? 0 : context.CastToInt(context.GetValue(startIndex + 5).GetOneCellAvailableNumberExceptLogical(context));
			result.SetValue(context.PRICEMAT(settlement, maturity, issue, rate, yld, basis));
		}
	}
}

/*
 * Evaluates TBILLYIELD. Settlement, maturity and price are read as doubles, and context.TBILLYIELD
 * computes the stored value. All three overrides return false, so the arguments skip single-cell
 * handling, wrapping and implicit intersection.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class TBILLYIELDFunctionExpression : MultiArgumentsFunctionExpression
    {
        public TBILLYIELDFunctionExpression(Function function, Expression[] args) : base(function, args)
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
			// The three slots start at startIndex in argument order; no basis or other optional
			// argument is read.
			double settlement = context.GetValue(startIndex).GetOneCellAvailableNumberExceptLogical(context);
			double maturity = context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context);
			double pr = context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context);
			result.SetValue(context.TBILLYIELD(settlement, maturity, pr));
		}
	}
}

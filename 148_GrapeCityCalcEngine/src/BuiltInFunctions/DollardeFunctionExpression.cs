/*
 * Evaluates DOLLARDE from two operands, a price and a fraction, each read by
 * GetOneCellAvailableNumberExceptLogical, and stores the result of context.DollarDe. The overrides
 * turn off single-cell handling, wrapping and implicit intersection for both operands.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class DollardeFunctionExpression : TwoArgumentsFunctionExpression
    {
        public DollardeFunctionExpression(Function function, Expression[] args) : base(function, args)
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

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
			double price = operand1.GetOneCellAvailableNumberExceptLogical(context);
			double fraction = operand2.GetOneCellAvailableNumberExceptLogical(context);
			// Both operands are read before this check, so an error from either one keeps the
			// result from being set.
			if (context.Error == CalcError.None)
				result.SetValue(context.DollarDe(price, fraction));
		}
	}
}

/*
 * Evaluates SQRTPI on one numeric operand and stores context.SQRTPI of it. The three overrides
 * return false, so the operand is not narrowed to one cell here.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class SQRTPIFunctionExpression : OneArgumentFunctionExpression
    {
        public SQRTPIFunctionExpression(Function function, Expression[] args) : base(function, args)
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

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
		{
			// Uses the SetValue overload that takes the context as well as the number.
			result.SetValue(context, context.SQRTPI(operand.GetOneCellAvailableNumberExceptLogical(context)));
		}
	}
}

/*
 * Evaluates NOMINAL by reading its two operands as numbers and storing context.NOMINAL of them.
 * The overrides keep both operands out of single-cell, wrapping and implicit-intersection
 * handling.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class NOMINALFunctionExpression : TwoArgumentsFunctionExpression
    {
        public NOMINALFunctionExpression(Function function, Expression[] args) : base(function, args)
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
			// The operands are read left to right inside the call, so operand1 is converted before
			// operand2.
			result.SetValue(context.NOMINAL(operand1.GetOneCellAvailableNumberExceptLogical(context), operand2.GetOneCellAvailableNumberExceptLogical(context)));
		}
	}
}

/*
 * Evaluates ERFC.PRECISE by reading one number and storing ERFFunctionExpression.ERFC_Precise of
 * it, a helper that sits in the same class as ERF.PRECISE's. All three overrides return false, so
 * this expression does not narrow the operand to one cell.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class ERFC_PRECISEFunctionExpression : OneArgumentFunctionExpression
    {
        public ERFC_PRECISEFunctionExpression(Function function, Expression[] args) : base(function, args)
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
			double number = operand.GetOneCellAvailableNumberExceptLogical(context);
			// Skips the result when the read set an error.
			if (context.Error == CalcError.None)
				result.SetValue(ERFFunctionExpression.ERFC_Precise(number));
		}
	}
}

/*
 * Evaluates ERF.PRECISE by reading one number and storing ERFFunctionExpression.ERF_Precise of it.
 * Only IsSingleCellAllowable is overridden here, so wrapping and implicit intersection follow the
 * base class.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class ERF_PRECISEFunctionExpression : OneArgumentFunctionExpression
    {
        public ERF_PRECISEFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return false;
        }

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
		{
			double number = operand.GetOneCellAvailableNumberExceptLogical(context);
			// If the read set an error, the error is kept and no result is stored.
			if (context.Error == CalcError.None)
				result.SetValue(ERFFunctionExpression.ERF_Precise(number));
		}
	}
}

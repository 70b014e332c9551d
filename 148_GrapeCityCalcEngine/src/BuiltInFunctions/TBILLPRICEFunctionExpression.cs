/*
 * Evaluates TBILLPRICE from settlement, maturity and discount read as doubles, and stores
 * context.TBILLPRICE of them. IsSingleCellAllowable and ShouldWrapBySingleFunction return false;
 * implicit intersection is left to the base class.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class TBILLPRICEFunctionExpression : MultiArgumentsFunctionExpression
    {
        public TBILLPRICEFunctionExpression(Function function, Expression[] args) : base(function, args)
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

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
		{
			// The dates are passed on as doubles, with no cast to int.
			double settlement = context.GetValue(startIndex).GetOneCellAvailableNumberExceptLogical(context);
			double maturity = context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context);
			double discount = context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context);
			result.SetValue(context.TBILLPRICE(settlement, maturity, discount));
		}
	}
}

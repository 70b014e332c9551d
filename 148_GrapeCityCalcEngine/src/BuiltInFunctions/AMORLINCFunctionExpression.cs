/*
 * Evaluates the AMORLINC worksheet function. It reads six required arguments from consecutive
 * context slots starting at startIndex, plus an optional seventh basis, and hands them to
 * context.AMORLINC. All three overrides return false, so no argument takes the single-cell,
 * wrapping or implicit-intersection paths.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class AMORLINCFunctionExpression : MultiArgumentsFunctionExpression
    {
        public AMORLINCFunctionExpression(Function function, Expression[] args) : base(function, args)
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
			double cost = context.GetValue(startIndex).GetOneCellAvailableNumberExceptLogical(context);
			int purchasedDate = context.CastToInt(context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context));
			int firstPeriodEnd = context.CastToInt(context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context));
			double salvage = context.GetValue(startIndex + 3).GetOneCellAvailableNumberExceptLogical(context);
			int period = context.CastToInt(context.GetValue(startIndex + 4).GetOneCellAvailableNumberExceptLogical(context));
			double rate = context.GetValue(startIndex + 5).GetOneCellAvailableNumberExceptLogical(context);
			int basis;
			// A basis is read only when a seventh argument was written; with six arguments it
			// defaults to 0.
			if (ExpressionCount == 7)
			{
				Value basisValue = context.GetValue(startIndex + 6);
				// A seventh slot that evaluates to Empty, as in AMORLINC(a,b,c,d,e,f,), also gives
				// basis 0 instead of being converted.
				basis = basisValue._valueType == ValueType.Empty ? 0 : context.CastToInt(basisValue.GetOneCellAvailableNumberExceptLogical(context));
			}
			else
				basis = 0;
			// Any error raised while reading the arguments is left in context.Error, and no value
			// is stored.
			if (context.Error == CalcError.None)
				result.SetValue(context.AMORLINC(cost, purchasedDate, firstPeriodEnd, salvage, period, rate, basis));
		}
	}
}

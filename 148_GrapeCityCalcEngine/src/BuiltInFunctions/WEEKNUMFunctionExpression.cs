/*
 * Evaluates WEEKNUM from a date serial and an optional return type and passes both to
 * context.WEEKNUM. The constructor clears the AutoFormatting flag for this expression.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class WEEKNUMFunctionExpression : MultiArgumentsFunctionExpression
    {
        public WEEKNUMFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
			RemoveFlags(ExpressionFlags.AutoFormatting);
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
			double date = context.GetValue(startIndex).GetOneCellAvailableNumberExceptLogical(context);
			// returnType stays 1 when only the date is given or the second argument is Empty, so
			// WEEKNUM(d,) is treated like WEEKNUM(d); otherwise the second slot is cast to int.
			int returnType=1;
			if (ExpressionCount != 1)
			{
				Value valOfReturnType = context.GetValue(startIndex + 1);
				if (valOfReturnType._valueType != ValueType.Empty)
					returnType = context.CastToInt(context.GetValue(startIndex + 1).GetNumber(context, true));
			}
			result.SetValue(context.WEEKNUM(date, returnType));
		}
	}
}

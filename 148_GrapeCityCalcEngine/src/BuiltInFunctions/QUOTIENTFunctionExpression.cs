/*
 * Evaluates QUOTIENT on two numeric operands through context.QUOTIENT. An operand may be taken as
 * a single cell only when it holds an array of values.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class QUOTIENTFunctionExpression : TwoArgumentsFunctionExpression
    {
        public QUOTIENTFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

		internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
		{
			// When no first-argument slot is known (-1) and this is operand 0, the value comes
			// from context._firstArgumentValue; otherwise it comes from slot firstArgResultIndex +
			// expressionIndex.
			Value firstArg = firstArgResultIndex == -1 && expressionIndex == 0 ? context._firstArgumentValue : context.GetValue(firstArgResultIndex + expressionIndex);
			return firstArg._valueType == ValueType.ValuesArray;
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
			result.SetValue(context.QUOTIENT(operand1.GetOneCellAvailableNumberExceptLogical(context), operand2.GetOneCellAvailableNumberExceptLogical(context)));
		}

		/// <summary>
		/// Returns the expression unchanged, so no implicit-intersection operator is added.
		/// </summary>
		internal override Expression AddImplicitIntersectionOperator()
		{
			return this;
		}
	}
}

/*
 * Implements CHOOSE: the first argument is a 1-based index into the remaining arguments, and the
 * chosen argument's value passes through unchanged. The array-related overrides look only at the
 * first argument. A range or array constant there marks it for wrapping and implicit intersection,
 * and any range or array constant among the arguments makes the guessed return type an array. No
 * implicit intersection operator is ever inserted around the call itself.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    using System;
    using ValueType = GrapeCity.CalcEngine.ValueType;

    internal sealed class ChooseFunctionExpression : MultiArgumentsFunctionExpression
    {
        public ChooseFunctionExpression(Function function, Expression[] args) : base(function, args) { }

#region Private

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            // With an evaluated first argument, single-cell evaluation is allowed for a values
            // array or a reference to more than one cell. Without one, the context's current mode
            // decides.
            if (firstArgResultIndex >= 0)
            {
                var firstArg = context.GetValue(firstArgResultIndex);
                switch (firstArg._valueType)
                {
                case ValueType.ValuesArray:
                    return true;
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    return !firstArg.IsReferredOneCell();
                }
                return false;
            }
            return context._isCalculatingSingleCellFormula;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            // the first arg is range reference
            if (expressionIndex == 0)
            {
                switch (_arguments[0]._exprType)
                {
                case ExpressionTypes.CellReference:
                    return false;
                case ExpressionTypes.ArrayConstants:
                case ExpressionTypes.RangeReference:
                    return true;
                }
            }
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            // the first arg is range reference
            if (expressionIndex == 0)
            {
                switch (_arguments[0]._exprType)
                {
                case ExpressionTypes.CellReference:
                    return false;
                case ExpressionTypes.ArrayConstants:
                case ExpressionTypes.RangeReference:
                    return true;
                }
            }
            return false;
        }

        protected internal override bool IsImplicitIntersectionOperatorAdded()
        {
            return false;
        }

        internal override Expression AddImplicitIntersectionOperatorIfNeeded(FormulaEngine engine)
        {
            return this;   // We must not add IMPLICIT_INTERSECTION operator.
        }

        internal override ExpressionFlags GuessReturnTypeCore()
        {
            // Any array constant or range reference among all the arguments, not just the chosen
            // one, makes the guess an array.
            for (int i = 0, c = ExpressionCount; i < c; i++)
            {
                switch (_arguments[i]._exprType)
                {
                case ExpressionTypes.ArrayConstants:
                case ExpressionTypes.RangeReference:
                    return ExpressionFlags.Array;
                }
            }
            return ExpressionFlags.Variant;
        }
        
        protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild)
        {
            int index = context.CastToInt(context.GetValue(startIndex).GetNumber(context, true));
            // _arguments includes the index argument itself. So with three arguments the valid
            // indexes are 1 and 2, and 3 gives #VALUE!.
            if (index < 1 || _arguments.Length <= index)
            {
                context.Error = CalcError.Value;
            }
            else
            {
                // The context error is reset so that the copied value alone decides the outcome.
                context.SetErrorDirect(CalcError.None);
                context.GetValue(startIndex + index).CopyTo(result, false);
            }
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            // Applies the same index rule as the method above, but the chosen value is assigned
            // into a single cell value instead of copied into a Value.
            int index = context.CastToInt(context.GetValue(startIndex).GetNumber(context, true));
            if (index < 1 || _arguments.Length <= index)
            {
                context.Error = CalcError.Value;
            }
            else
            {
                context.SetErrorDirect(CalcError.None);
                context.GetValue(startIndex + index).AssignValue(context, ref result, true, true);
            }
        }
        
#endregion
    }
}

/*
 * Computes the AMORDEGRC depreciation result for one cell. It reads six required numeric arguments
 * and an optional basis from the evaluation context, then hands them to the context's AMorDeGrc
 * routine. The three overrides decide, per argument, whether an argument is taken as a single
 * cell, wrapped by a single function, or implicitly intersected. Each of them answers true only
 * when that argument's guessed return type is Array.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class AMorDeGrcFunctionExpression : MultiArgumentsFunctionExpression
    {
        public AMorDeGrcFunctionExpression(Function function, Expression[] args)
            : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild) {
            // Arguments sit in consecutive context slots starting at startIndex, in the order
            // cost, purchase date, first period end, salvage, period, rate, basis; the date and
            // period values are truncated to int.
            double cost = context.GetValue(startIndex).GetOneCellAvailableNumberExceptLogical(context);
            int datePurchased = context.CastToInt(context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context));
            int firstPeriodEndDate = context.CastToInt(context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context));
            double salvage = context.GetValue(startIndex + 3).GetOneCellAvailableNumberExceptLogical(context);
            int period = context.CastToInt(context.GetValue(startIndex + 4).GetOneCellAvailableNumberExceptLogical(context));
            double rate = context.GetValue(startIndex + 5).GetOneCellAvailableNumberExceptLogical(context);
            int basis;
            // Basis is read only when a seventh argument exists, and an empty seventh argument
            // counts as basis 0, the same as leaving it out.
            if (ExpressionCount == 7) {
                Value value = context.GetValue(startIndex + 6);
                ValueType valueType = value._valueType;
                if (valueType == ValueType.Empty) {
                    basis = 0;
                } else {
                    basis = context.CastToInt(value.GetOneCellAvailableNumberExceptLogical(context));
                }
            } else {
                basis = 0;
            }
            // A conversion failure on any argument leaves an error in the context, and the result
            // is then left untouched.
            if (context._calcError == CalcError.None) {
                result.SetValue(context.AMorDeGrc(cost, datePurchased, firstPeriodEndDate, salvage, period, rate, basis));
            }
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) {
            // Unlike the other two checks, this one also requires spilled arrays to be enabled;
            // with them off, every argument is refused.
            if (context._enableSpilledArray) {
                Expression expression = GetExpression(expressionIndex);
                ExpressionFlags expressionFlags = expression.GuessReturnType();
                if (expressionFlags == ExpressionFlags.Array) {
                    return true;
                }
            }
            return false;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex) {
            Expression expression = GetExpression(expressionIndex);
            ExpressionFlags expressionFlags = expression.GuessReturnType();
            if (expressionFlags == ExpressionFlags.Array) {
                return true;
            }
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) {
            Expression expression = GetExpression(expressionIndex);
            ExpressionFlags expressionFlags = expression.GuessReturnType();
            if (expressionFlags == ExpressionFlags.Array) {
                return true;
            }
            return false;
        }
    }
}

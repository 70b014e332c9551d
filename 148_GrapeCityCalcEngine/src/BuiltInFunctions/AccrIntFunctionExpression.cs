/*
 * Evaluates ACCRINT by pulling up to eight arguments from consecutive context slots and filling in
 * defaults for the optional ones. It calls the context's ACCRINT routine only when no conversion
 * error was raised.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class AccrIntFunctionExpression : MultiArgumentsFunctionExpression
    {
        public AccrIntFunctionExpression(Function function, Expression[] args)
            : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild) {
            int argumentStartDate = context.CastToInt(context.GetValue(startIndex).GetOneCellAvailableNumberExceptLogical(context));
            int argumentEndDate = context.CastToInt(context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context));
            int firstInterestDate = context.CastToInt(context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context));
            double rate = context.GetValue(startIndex + 3).GetOneCellAvailableNumberExceptLogical(context);
            Value value = context.GetValue(startIndex + 4);
            double parValue;
            // An empty par argument falls back to 1000, so ACCRINT(a,b,c,0.1,,2) uses a par of
            // 1000.
            if (value._valueType == ValueType.Empty) {
                parValue = 1000.0;
            } else {
                parValue = value.GetOneCellAvailableNumberExceptLogical(context);
            }
            int frequency = context.CastToInt(context.GetValue(startIndex + 5).GetOneCellAvailableNumberExceptLogical(context));
            int basis;
            bool calcMethod;
            // With six arguments, basis is 0 and calcMethod is true; with seven, the basis is read
            // and calcMethod stays true; only an eighth argument is converted to a logical for
            // calcMethod.
            if (ExpressionCount >= 7) {
                basis = context.CastToInt(context.GetValue(startIndex + 6).GetOneCellAvailableNumberExceptLogical(context));
                if (ExpressionCount == 7) {
                    calcMethod = true;
                } else {
                    calcMethod = context.GetValue(startIndex + 7).GetLogical(context, true);
                }
            } else {
                basis = 0;
                calcMethod = true;
            }
            if (context.Error == CalcError.None) {
                result.SetValue(context.ACCRINT(argumentStartDate, argumentEndDate, firstInterestDate, rate, parValue, frequency, basis, calcMethod));
            }
        }
    }
}

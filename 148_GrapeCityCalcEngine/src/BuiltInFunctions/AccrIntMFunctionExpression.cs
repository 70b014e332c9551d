/*
 * Evaluates ACCRINTM from four required arguments and an optional basis held in consecutive
 * context slots. It passes them to the context's AccrIntM routine only when no error was raised
 * while reading them.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class AccrIntMFunctionExpression : MultiArgumentsFunctionExpression
    {
        public AccrIntMFunctionExpression(Function function, Expression[] args)
            : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild) {
            int argumentStartDate = context.CastToInt(context.GetValue(startIndex).GetOneCellAvailableNumberExceptLogical(context));
            int argumentMaturityDate = context.CastToInt(context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context));
            double rate = context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context);
            double par = context.GetValue(startIndex + 3).GetOneCellAvailableNumberExceptLogical(context);
            // Any count other than four reads the fifth slot; with exactly four arguments, basis
            // is 0. The two dates are truncated to int.
            int basis = (ExpressionCount != 4) ? context.CastToInt(context.GetValue(startIndex + 4).GetOneCellAvailableNumberExceptLogical(context)) : 0;
            if (context.Error == CalcError.None) {
                result.SetValue(context.AccrIntM(argumentStartDate, argumentMaturityDate, rate, par, basis));
            }
        }
    }
}

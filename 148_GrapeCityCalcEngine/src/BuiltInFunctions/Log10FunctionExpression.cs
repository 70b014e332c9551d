/*
 * Computes the base-10 logarithm of one argument. A number at or below zero sets the Number error
 * and returns with no result; otherwise the context's Log10 value is stored.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class Log10FunctionExpression : OneArgumentFunctionExpression
    {
        public Log10FunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            var number = operand.GetNumber(context);
            if (number <= 0)
            {
                context.Error = CalcError.Number;
                return;
            }
            result.SetValue(context, context.Log10(number));
        }
    }
}

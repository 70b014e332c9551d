/*
 * Reads one argument as a number and passes it to the context's Cosh helper, storing what it
 * returns as the cell value.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class CoshFunctionExpression : OneArgumentFunctionExpression
    {
        public CoshFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            var number = operand.GetNumber(context);
            result.SetValue(context.Cosh(number));
        }
    }
}

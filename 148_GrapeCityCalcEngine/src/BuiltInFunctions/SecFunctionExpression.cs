/*
 * Reads one argument as a number and passes it to the context's Sec helper, storing the returned
 * value.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class SecFunctionExpression : OneArgumentFunctionExpression
    {
        public SecFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            result.SetValue(context.Sec(operand.GetNumber(context)));
        }
    }
}

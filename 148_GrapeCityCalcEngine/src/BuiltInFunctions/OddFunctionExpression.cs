/*
 * Reads one argument as a number and passes it to the context's Odd helper, storing the returned
 * value.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class OddFunctionExpression : OneArgumentFunctionExpression
    {
        public OddFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            result.SetValue(context.Odd(operand.GetNumber(context)));
        }
    }
}

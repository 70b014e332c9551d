/*
 * Reads one argument as a number and passes it to the context's Cot helper, storing the returned
 * value.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class CotFunctionExpression : OneArgumentFunctionExpression
    {
        public CotFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            result.SetValue(context.Cot(operand.GetNumber(context)));
        }
    }
}

/*
 * Reads one argument as a number and passes it to the context's Fisher helper, storing what it
 * returns as the cell value.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class FisherFunctionExpression : OneArgumentFunctionExpression
    {
        public FisherFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            result.SetValue(context.Fisher(operand.GetNumber(context)));
        }
    }
}

/*
 * Reads one argument as a number and passes it to the context's Even helper, storing what it
 * returns as the cell value.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class EvenFunctionExpression : OneArgumentFunctionExpression
    {
        public EvenFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            result.SetValue(context.Even(operand.GetNumber(context)));
        }
    }
}

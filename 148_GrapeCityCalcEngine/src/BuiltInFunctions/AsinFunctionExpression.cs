/*
 * Reads one argument as a number and passes it to the context's Asin helper, storing what it
 * returns as the cell value.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class AsinFunctionExpression : OneArgumentFunctionExpression
    {
        public AsinFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            result.SetValue(context.Asin(operand.GetNumber(context)));
        }
    }
}

/*
 * Reads one argument as a number and passes it to the context's Csch helper, storing what it
 * returns as the cell value.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class CschFunctionExpression : OneArgumentFunctionExpression
    {
        public CschFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            result.SetValue(context.Csch(operand.GetNumber(context)));
        }
    }
}

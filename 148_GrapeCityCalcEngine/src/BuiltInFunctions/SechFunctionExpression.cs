/*
 * Reads one argument as a number and passes it to the context's Sech helper, storing what it
 * returns as the cell value.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class SechFunctionExpression : OneArgumentFunctionExpression
    {
        public SechFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            result.SetValue(context.Sech(operand.GetNumber(context)));
        }
    }
}

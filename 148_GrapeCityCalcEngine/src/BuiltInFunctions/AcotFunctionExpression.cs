/*
 * Reads one argument as a number and passes it to the context's Acot helper, storing what it
 * returns as the cell value.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class AcotFunctionExpression : OneArgumentFunctionExpression
    {
        public AcotFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            result.SetValue(context.Acot(operand.GetNumber(context)));
        }
    }
}

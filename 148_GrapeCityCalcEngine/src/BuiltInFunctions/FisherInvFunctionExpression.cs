/*
 * Reads one argument as a number and passes it to the context's FisherInv helper, storing what it
 * returns as the cell value.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class FisherInvFunctionExpression : OneArgumentFunctionExpression
    {
        public FisherInvFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            result.SetValue(context.FisherInv(operand.GetNumber(context)));
        }
    }
}

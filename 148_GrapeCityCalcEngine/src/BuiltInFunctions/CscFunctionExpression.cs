/*
 * Reads one argument as a number and passes it to the context's Csc helper, storing the returned
 * value.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class CscFunctionExpression : OneArgumentFunctionExpression
    {
        public CscFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            result.SetValue(context.Csc(operand.GetNumber(context)));
        }
    }
}

/*
 * Passes one argument, read as a number through the context, to the context's Asinh helper and
 * stores what it returns as the cell value.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class ASinhFunctionExpression : OneArgumentFunctionExpression
    {
        public ASinhFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            var number = operand.GetNumber(context);
            result.SetValue(context.Asinh(number));
        }
    }
}

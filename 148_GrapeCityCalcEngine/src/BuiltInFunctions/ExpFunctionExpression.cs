/*
 * Passes one numeric argument to the context's Exp helper and stores the result with the SetValue
 * overload that also takes the evaluation context.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class ExpFunctionExpression : OneArgumentFunctionExpression
    {
        public ExpFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            var number = operand.GetNumber(context);
            result.SetValue(context, context.Exp(number));
        }
    }
}

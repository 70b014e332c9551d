/*
 * Passes one numeric argument to the context's Atan helper, but it stores a result only when
 * reading the operand left the context error at Success; otherwise the result stays untouched.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class AtanFunctionExpression : OneArgumentFunctionExpression
    {
        public AtanFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            var number = operand.GetNumber(context);
            if (context.Error is CalcError.Success)
            {
                result.SetValue(context.Atan(number));
            }
        }
    }
}

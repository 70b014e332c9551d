/*
 * Evaluates UNICHAR by truncating its numeric argument to an int code and storing the context's
 * Unichar result for that code.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class UniCharFunctionExpression : OneArgumentFunctionExpression
    {
        public UniCharFunctionExpression(Function function, Expression[] args)
            : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
            int code = context.CastToInt(operand.GetNumber(context, true));
            result.SetValue(context.Unichar(code));
        }
    }
}

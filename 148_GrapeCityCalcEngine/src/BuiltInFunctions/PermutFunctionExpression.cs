/*
 * Reads both operands as numbers and stores the context's Permut of them, setting the result
 * without checking context.Error between the reads and the call.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class PermutFunctionExpression : TwoArgumentsFunctionExpression
    {
        public PermutFunctionExpression(Function function, Expression[] args)
          : base(function, args) { }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            double number = operand1.GetNumber(context);
            double num2 = operand2.GetNumber(context);
            result.SetValue(context.Permut(number, num2));
        }
    }
}

/*
 * Reads both operands as numbers and stores the context's PermutationA of them only if neither
 * read set context.Error; otherwise result is left unset and the error stays on the context.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class PermutationaFunctionExpression : TwoArgumentsFunctionExpression
    {
        public PermutationaFunctionExpression(Function function, Expression[] args)
          : base(function, args) { }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            double number = operand1.GetNumber(context);
            double num2 = operand2.GetNumber(context);
            if (context.Error == CalcError.None)
            {
                result.SetValue(context.PermutationA(number, num2));
            }
        }
    }
}

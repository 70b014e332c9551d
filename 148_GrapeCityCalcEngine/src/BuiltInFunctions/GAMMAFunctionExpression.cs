/*
 * Evaluates the gamma function of one number through the context's Gamma helper; zero and negative
 * inputs get the Number error.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class GAMMAFunctionExpression : OneArgumentFunctionExpression
    {
        public GAMMAFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            double number = operand.GetNumber(context, makeCopy: true);
            if (number <= 0)
            {
                context.Error = CalcError.Number;
                return;
            }

            result.SetValue(context.Gamma(number));
        }
    }
}

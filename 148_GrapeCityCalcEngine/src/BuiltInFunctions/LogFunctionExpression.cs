/*
 * Evaluates LOG with one or two arguments read from the context by index. With two expressions the
 * second one is the base passed to the context's Log; with one, the value goes to Log10. Unlike
 * the LN and LOG10 expressions, no range check is made here first.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class LogFunctionExpression : MultiArgumentsFunctionExpression
    {
        public LogFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            double number = context.GetValue(startIndex).GetNumber(context);
            if (ExpressionCount == 2)
            {
                double newBase = context.GetValue(startIndex + 1).GetNumber(context);
                result.SetValue(context.Log(number, newBase));
            }
            else
            {
                result.SetValue(context.Log10(number));
            }
        }
    }
}

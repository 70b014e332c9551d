/*
 * Evaluates DAY by converting the operand to a number and returning context.GetDay of it. The
 * constructor clears the AutoFormatting flag.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class DayFunctionExpression : OneArgumentFunctionExpression
    {
        public DayFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
            this.RemoveFlags(ExpressionFlags.AutoFormatting);
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            result.SetValue(context.GetDay(operand.GetNumber(context, true)));
        }
    }
}

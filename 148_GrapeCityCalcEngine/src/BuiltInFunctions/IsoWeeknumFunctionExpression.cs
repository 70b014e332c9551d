/*
 * Computes ISOWEEKNUM by converting the operand to a number and passing it to the context's
 * week-number calculation.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class IsoWeekNumFunctionExpression : OneArgumentFunctionExpression
    {
        public IsoWeekNumFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
            // The result is a plain number, so automatic formatting is switched off.
            RemoveFlags(ExpressionFlags.AutoFormatting);
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            result.SetValue(context.IsoWeeknum(operand.GetNumber(context, true)));
        }
    }
}

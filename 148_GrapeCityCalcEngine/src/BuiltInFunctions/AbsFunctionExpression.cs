/*
 * Returns the absolute value of one numeric argument using System.Math.Abs rather than a context
 * helper. It reports no automatic number format: the constructor clears the AutoFormatting flag,
 * and the format query answers 0.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class AbsFunctionExpression : OneArgumentFunctionExpression
    {
        public AbsFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
            RemoveFlags(ExpressionFlags.AutoFormatting);
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            var number = operand.GetNumber(context);
            result.SetValue(System.Math.Abs(number));
        }

        internal sealed override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            isFromCell = false;
            return 0;
        }
    }
}

/*
 * Implements FLOOR.PRECISE by passing the number and the significance to context.FloorPrecise,
 * using a significance of 1 when only one argument is given.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    // https://support.microsoft.com/en-us/office/floor-precise-function-7894f47f-3706-49cd-89c7-e17663e97428
    internal sealed class FloorPreciseFunctionExpression : MultiArgumentsFunctionExpression
    {
        public FloorPreciseFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            double op1 = context.GetValue(startIndex).GetNumber(context, true);
            double op2;
            // With a single argument the second value slot is never read, so FLOOR.PRECISE(4.7) is
            // FloorPrecise(4.7, 1).
            if (ExpressionCount == 1)
            {
                op2 = 1;
            }
            else
            {
                op2 = context.GetValue(startIndex + 1).GetNumber(context, true);
            }
            result.SetValue(context.FloorPrecise(op1, op2));
        }
    }
}

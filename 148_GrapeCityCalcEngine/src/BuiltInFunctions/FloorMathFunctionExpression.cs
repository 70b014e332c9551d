/*
 * Implements FLOOR.MATH on top of FloorPrecise and CeilingPrecise, with a significance of 1 when
 * only the number is given.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    // https://support.microsoft.com/en-us/office/floor-math-function-c302b599-fbdb-4177-ba19-2c2b1249a2f5
    internal sealed class FloorMathFunctionExpression : MultiArgumentsFunctionExpression
    {
        public FloorMathFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            double op1 = context.GetValue(startIndex).GetNumber(context, true);
            
            var argsLen = ExpressionCount;

            if (argsLen == 1)
            {
                result.SetValue(context.FloorPrecise(op1, 1));
                return;
            }

            double op2 = context.GetValue(startIndex + 1).GetNumber(context, true);

            // The mode argument is read only for a negative number and is truncated to an int. So
            // −5.5 with mode 0.5 still takes FloorPrecise, while mode 1 takes CeilingPrecise.
            if (argsLen == 3 && op1 < 0 && (int)context.GetValue(startIndex + 2).GetNumber(context, true) != 0)
            {
                result.SetValue(context.CeilingPrecise(op1, op2));
                return;
            }

            result.SetValue(context.FloorPrecise(op1, op2));
        }
    }
}

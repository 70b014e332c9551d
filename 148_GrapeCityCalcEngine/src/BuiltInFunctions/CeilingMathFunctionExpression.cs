/*
 * Rounds a number up to a significance, which defaults to 1 when only one argument is given; a
 * third argument can switch negative numbers to FloorPrecise.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class CeilingMathFunctionExpression : MultiArgumentsFunctionExpression
    {
        public CeilingMathFunctionExpression(Function function, Expression[] args) : base(function, args) { }

#region Private

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            var number = context.Values[startIndex].GetNumber(context, true);
            int argCount = ExpressionCount;
            if (argCount == 1)
            {
                // The one-argument form calls CeilingPrecise with significance 1, not
                // FloorPrecise.
                result.SetValue(context.CeilingPrecise(number, 1.0));
            }
            else
            {
                var significance = context.Values[startIndex + 1].GetNumber(context, true);
                // With three arguments, a negative number and a non-zero mode switch to
                // FloorPrecise. The mode is truncated to int first, so 0.5 counts as zero and
                // keeps CeilingPrecise.
                if (argCount == 3 && number < 0d && (int)context.Values[startIndex + 2].GetNumber(context, true) != 0)
                {
                    result.SetValue(context.FloorPrecise(number, significance));
                }
                else
                {
                    result.SetValue(context.CeilingPrecise(number, significance));
                }
            }
        }

#endregion
    }
}

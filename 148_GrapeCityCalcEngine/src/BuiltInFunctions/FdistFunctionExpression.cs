/*
 * Implements FDIST by reading x as a number and converting both degrees of freedom to integers
 * with context.CastToInt. The three values go to context.FDist, and its return value is stored
 * directly.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class FdistFunctionExpression : ThreeArgumentsFunctionExpression
    {
        public FdistFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
        {
            //Ref: https://support.office.com/en-us/article/fdist-function-4b148525-fccd-419c-a01b-9f306239b681
            double x = context.GetValue(startIndex).GetNumber(context, true);
            int deg1 = context.CastToInt(context.GetValue(startIndex + 1).GetNumber(context, true));
            int deg2 = context.CastToInt(context.GetValue(startIndex + 2).GetNumber(context, true));
            result.SetValue(context.FDist(x, deg1, deg2));
        }
    }
}

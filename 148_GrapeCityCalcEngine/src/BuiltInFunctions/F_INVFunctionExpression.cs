/*
 * Inverts the F cumulative distribution by inverting the regularized incomplete beta with shapes
 * d1/2 and d2/2, then mapping the beta quantile t back to the F scale as d2·t/(d1·(1 − t)).
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class F_INVFunctionExpression : ThreeArgumentsFunctionExpression
    {
        public F_INVFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
        {
            double x = context.Values[startIndex].GetNumber(context, makeCopy: true);
            double deg1 = context.CastToInt(context.Values[startIndex + 1].GetNumber(context, makeCopy: true));
            double deg2 = context.CastToInt(context.Values[startIndex + 2].GetNumber(context, makeCopy: true));

            // An error raised while reading any argument ends evaluation here, with that error
            // left on the context and no result stored.
            if (context.Error == CalcError.None)
            {
                if (x < 0 || x >= 1 || deg1 < 1 || deg2 < 1)
                {
                    context.Error = CalcError.Number;
                    return;
                }

                double t = Distribution.InverseBetaCumulative(x, deg1 * 0.5, deg2 * 0.5);
                // For d1 = 3, d2 = 4 and a beta quantile t = 0.6 this gives 4·0.6/(3 − 1.8) =
                // 2.4/1.2 = 2.
                t = deg2 * t / (deg1 - deg1 * t);

                result.SetValue(context, t);
            }
        }
    }
}

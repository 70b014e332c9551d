/*
 * Evaluates CRITBINOM from three numbers in consecutive context slots. The trial count is cast to
 * an int, the ranges are checked, and the work is delegated to Distribution.CriterionBinomial.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// 二項分布の累積分布関数の逆関数の値を返します。
    /// </summary>
    internal sealed class CritbinomFunctionExpression : ThreeArgumentsFunctionExpression
    {
        public CritbinomFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
        {
            int trials = context.CastToInt(context.GetValue(startIndex).GetNumber(context, true));
            double prob = context.GetValue(startIndex + 1).GetNumber(context, true);
            double alpha = context.GetValue(startIndex + 2).GetNumber(context, true);
            // Zero trials is accepted. Probability and alpha must be strictly between 0 and 1, so
            // for example a probability of exactly 1 gives #NUM!.
            if (trials < 0 || prob <= 0 || prob >= 1 || alpha <= 0 || alpha >= 1)
            {
                context.Error = CalcError.Number;
            }
            else
            {
                result.SetValue(context, Distribution.CriterionBinomial(trials, prob, alpha));
            }
        }
    }
}

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// BETAINV(probability, alpha, beta, [A], [B]): the inverse of the cumulative beta distribution
    /// on the interval A..B (0..1 by default).
    /// </summary>
    internal class BetaInvFunctionExpression : MultiArgumentsFunctionExpression
    {
        public BetaInvFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            double probability = context.GetValue(startIndex).GetNumber(context);
            double alpha = context.GetValue(startIndex + 1).GetNumber(context);
            double beta = context.GetValue(startIndex + 2).GetNumber(context);
            double lower = ExpressionCount > 3 && _arguments[3]._exprType != ExpressionTypes.Empty ? context.GetValue(startIndex + 3).GetNumber(context) : 0;
            double upper = ExpressionCount > 4 && _arguments[4]._exprType != ExpressionTypes.Empty ? context.GetValue(startIndex + 4).GetNumber(context) : 1;
            if (context.Error == CalcError.None)
                result.SetValue(context, context.Beta_Inv(probability, alpha, beta, lower, upper));
        }
    }

    /// <summary>
    /// BETA.INV: the same as BETAINV.
    /// </summary>
    internal sealed class Beta_InvFunctionExpression : BetaInvFunctionExpression
    {
        public Beta_InvFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }
    }

    /// <summary>
    /// BINOMDIST and BINOM.DIST(number_s, trials, probability_s, cumulative).
    /// </summary>
    internal sealed class BINOM_DISTFunctionExpression : MultiArgumentsFunctionExpression
    {
        public BINOM_DISTFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            int numberS = context.CastToInt(context.GetValue(startIndex).GetNumber(context));
            int trials = context.CastToInt(context.GetValue(startIndex + 1).GetNumber(context));
            double probability = context.GetValue(startIndex + 2).GetNumber(context);
            bool cumulative = context.GetValue(startIndex + 3).GetLogical(context);
            if (context.Error != CalcError.None)
                return;
            if (numberS < 0 || numberS > trials || probability < 0 || probability > 1)
            {
                context.Error = CalcError.Number;
                return;
            }
            result.SetValue(context, context.Binom_Dist(numberS, trials, probability, cumulative));
        }
    }

    /// <summary>
    /// BINOM.DIST.RANGE(trials, probability_s, number_s, [number_s2]): the probability of between
    /// number_s and number_s2 successes.
    /// </summary>
    internal sealed class BinomDistRangeFunctionExpression : MultiArgumentsFunctionExpression
    {
        public BinomDistRangeFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            int trials = context.CastToInt(context.GetValue(startIndex).GetNumber(context));
            double probability = context.GetValue(startIndex + 1).GetNumber(context);
            int numberS = context.CastToInt(context.GetValue(startIndex + 2).GetNumber(context));
            int numberS2 = ExpressionCount > 3 && _arguments[3]._exprType != ExpressionTypes.Empty
                ? context.CastToInt(context.GetValue(startIndex + 3).GetNumber(context)) : numberS;
            if (context.Error != CalcError.None)
                return;
            if (trials < 0 || probability < 0 || probability > 1 || numberS < 0 || numberS > trials || numberS2 < numberS || numberS2 > trials)
            {
                context.Error = CalcError.Number;
                return;
            }
            double sum = 0;
            for (int k = numberS; k <= numberS2; k++)
                sum += Distribution.Binomial(k, trials, probability);
            result.SetValue(context, sum);
        }
    }

    /// <summary>
    /// CONFIDENCE.T(alpha, standard_dev, size): the half width of a confidence interval from
    /// Student's t distribution.
    /// </summary>
    internal sealed class CONFIDENCE_TFunctionExpression : ThreeArgumentsFunctionExpression
    {
        public CONFIDENCE_TFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
        {
            double alpha = context.GetValue(startIndex).GetNumber(context);
            double standardDev = context.GetValue(startIndex + 1).GetNumber(context);
            int size = context.CastToInt(context.GetValue(startIndex + 2).GetNumber(context));
            if (context.Error == CalcError.None)
                result.SetValue(context, context.ConfidenceT(alpha, standardDev, size));
        }
    }
}

/*
 * Returns the t value whose two-tailed probability equals the given probability. One and two
 * degrees of freedom use closed forms, and larger counts use a series approximation refined
 * through Distribution.CalculateProbability. A negative sign is applied at the end when the halved
 * probability lies in the upper half.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class TinvFunctionExpression : TwoArgumentsFunctionExpression
    {
        /// <summary>
        /// Tolerance used to recognise exactly two degrees of freedom.
        /// </summary>
        private const double eps = 1E-12;
        
        public TinvFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            double fProb = operand1.GetNumber(context, true);
            // The degrees of freedom are converted to an integer with CastToInt before the range
            // check.
            var nFree = context.CastToInt(operand2.GetNumber(context, true));

            // Only runs when neither conversion set an error.
            if(context.Error == CalcError.None)
            {
                // Excel2013の場合、0 < 有意確率 ≦ 1、 自由度 ≧ 1、自由度 ≦ 10^10 以外でエラー
                if (fProb <= 0 || 1.0 < fProb || nFree < 1 || nFree > MathOptimizer.TenPositiveExponents[10])
                {
                    context.Error = CalcError.Number;
                    return;
                }

                double fT, fT1, fT2, fT3, fT4, fT6, fT7, fT8, fT9;
                int nInv;

                // The probability is halved to a single tail; since it is at most 1, fx is at most
                // 0.5.
                double fx = fProb / 2;
                double fTmpProb = fx;

                if(nFree > 1E20)
                {
                    result.SetValue(context, Distribution.CalculateProbability(fx));
                    return;
                }

                // nInv records whether the sign must be flipped at the end. fT9 is twice the tail,
                // which for fx below 0.5 is the original probability again.
                if(fTmpProb < 0.5)
                {
                    nInv = 0;
                    fT9 = 2.0 * fTmpProb;
                }
                else
                {
                    nInv = 1;
                    fT9 = 2.0 * (1.0 - fTmpProb);
                }

                // Two degrees of freedom use the closed form sqrt(2/(p(2-p)) - 2); for example, p
                // = 0.5 gives sqrt(2/0.75 - 2) = 0.8165. A zero probability yields
                // double.MaxValue.
                if(System.Math.Abs(nFree - 2.0) < eps)
                {
                    if (fT9 > 0.0)
                        fT = System.Math.Sqrt((2.0 / (fT9 * (2.0 - fT9))) - 2.0);
                    else
                        fT = double.MaxValue;
                }
                else if(nFree < 1.0 + 1E-12)
                {
                    if (fT9 > 0.0)
                    {
                        // One degree of freedom uses -tan((p + 1)π/2); for example, p = 0.5 gives
                        // -tan(0.75π) = 1.
                        fT1 = (fT9 + 1.0) * (System.Math.PI / 2.0);
                        fT = -context.Tan(fT1);
                    }
                    else
                        fT = double.MaxValue;
                }
                else
                {
                    // For three or more degrees of freedom, fT6 is a first estimate, and comparing
                    // it with 0.05 + fT1 chooses between the refinement through
                    // CalculateProbability and the direct correction below.
                    fT1 = 1.0 / (nFree - 0.5);
                    fT4 = 48.0 / (fT1 * fT1);
                    fT2 = (((((20700.0 * fT1 / fT4 - 98.0) * fT1 - 16.0) * fT1 + 96.36)));
                    fT3 = ((((94.5 / (fT4 + fT2) - 3.0) / fT4) + 1.0)) * System.Math.Sqrt(fT1 * (System.Math.PI / 2.0)) * nFree;
                    fT6 = context.Power(fT3 * fT9, 2.0 / nFree);

                    if (fT6 > 0.05 + fT1)
                    {
                        fT7 = Distribution.CalculateProbability(0.5 * fT9);
                        fT6 = fT7 * fT7;

                        if (nFree < 5.0)
                        {
                            fT2 = fT2 + 0.3 * (nFree - 4.5) * (fT7 + 0.6);
                        }
                        fT2 = ((((0.05 * fT3 * fT7 - 5.0) * fT7 - 7.0) * fT7 - 2.0) * fT7 + fT4) + fT2;
                        fT6 = ((((((0.4 * fT6 + 6.3) * fT6 + 36.0) * fT6 + 94.5) / fT2 - fT6 - 3.0) / fT4 + 1.0) * fT7);
                        fT6 = fT1 * fT6 * fT6;

                        // For small fT6 the sum x + x²/2, the leading terms of e^x − 1, replaces
                        // Exp.
                        if (fT6 > 0.002)
                        {
                            fT6 = context.Exp(fT6) - 1.0;
                        }
                        else
                        {
                            fT6 = 0.5 * fT6 * fT6 + fT6;
                        }
                    }
                    else
                    {
                        fT6 = (((1.0 / (((nFree + 6.0) / (nFree * fT6) - 0.089 * fT3 - 0.822) * (nFree + 2.0) * 3.0) + 0.5 / (nFree + 4.0)) * fT6 - 1.0) * (nFree + 1.0) / (nFree + 2.0)) + 1.0 / fT6;
                    }
                    // The t value is sqrt(nFree · fT6), which is non-negative until the sign flip.
                    fT = System.Math.Sqrt(nFree * fT6);
                }

                if (nInv != 0)
                    fT = -fT;

                result.SetValue(context, fT);
            }
        }
    }
}

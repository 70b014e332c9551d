/*
 * Returns ln Gamma(x) for positive x, both as a worksheet function under two names and as a helper
 * for the gamma distribution and inverse functions. A non-positive input yields 0 and sets Num,
 * unless an error is already present. Otherwise StatisticalFunctions.LogGammaStirling computes the
 * value.
 */
namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// This function returns the natural logarithm of the gamma function.
    /// </summary>
    internal class GammaLnFunction : NumberFunction
    {
        public GammaLnFunction() : base(new string[] { "GAMMALN", "GAMMALN.PRECISE" })
        {
            this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Number) });
        }

        protected override double EvaluateNumber(EvalContext a, ArgumentReader b)
        {
            double d = b.GetNumberAt(a, 0);

            CalcError ie = a.Error;
            double result = GammaLnFunction.ComputeGammaLn(ref ie, d);
            a.Error = ie;

            return result;
        }

        public static double ComputeGammaLn(ref CalcError a, double b)
        {
            if (b <= 0)
            {
                if (a == CalcError.None)
                {
                    a = CalcError.Num;
                }

                return 0;
            }

            return StatisticalFunctions.LogGammaStirling(b);
        }
    }
}

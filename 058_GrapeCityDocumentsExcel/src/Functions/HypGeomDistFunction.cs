/*
 * Computes the hypergeometric probability C(n, x) * C(nt - n, m - x) / C(nt, m) through
 * CombinFunction.ComputeCombin. By that formula, m is the sample size, n is the number of
 * successes in a population of nt, and x is the number of successes in the sample. The range
 * checks return Num before any combinations are computed.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// Returns the hypergeometric distribution.
    /// </summary>
    internal class HypGeomDistFunction : NumberFunction
    {
        public HypGeomDistFunction()
            : base(new string[] { "HYPGEOMDIST" })
        {
            this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
        }

        protected override double EvaluateNumber(EvalContext a, ArgumentReader b)
        {
            double d = b.GetNumberAt(a, 0);
            double e = b.GetNumberAt(a, 1);
            double f = b.GetNumberAt(a, 2);
            double g = b.GetNumberAt(a, 3);

            // The int casts truncate all four arguments toward zero, so 2.9 becomes 2.
            int x = (int)d;
            int m = (int)e;
            int n = (int)f;
            int nt = (int)g;

            if (x < 0 || x > Math.Min(m, n))
            {
                a.Error = CalcError.Num;
                return 0;
            }

            // x must also be at least m + n - nt, the fewest successes any sample can hold. With m
            // = 8, n = 7 and nt = 10 that minimum is 5.
            if (x < Math.Max(0.0, m - nt + n))
            {
                a.Error = CalcError.Num;
                return 0;
            }

            if (m < 0 || m > nt)
            {
                a.Error = CalcError.Num;
                return 0;
            }

            if (n < 0 || n > nt)
            {
                a.Error = CalcError.Num;
                return 0;
            }

            if (nt < 0)
            {
                a.Error = CalcError.Num;
                return 0;
            }

            CalcError ie = a.Error;
            double num = CombinFunction.ComputeCombin(ref ie, n, x);
            a.Error = ie;
            if (a.Error != CalcError.None)
            {
                return 0;
            }

            double num2 = num;
            num = CombinFunction.ComputeCombin(ref ie, nt - n, m - x);
            a.Error = ie;
            if (a.Error != CalcError.None)
            {
                return 0;
            }

            double num3 = num;
            num = CombinFunction.ComputeCombin(ref ie, nt, m);
            if (a.Error != CalcError.None)
            {
                return 0;
            }

            double num4 = num;
            // Example: x = 1, m = 2, n = 2, nt = 4 gives C(2,1) * C(2,1) / C(4,2) = 2 * 2 / 6,
            // about 0.667.
            return num2 * num3 / num4;
        }
    }
}

using System;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// Returns the number of combinations for a given number of items.
    /// </summary>
    internal class CombinFunction : NumberFunction
    {
        public CombinFunction()
            : base(new string[] { "COMBIN" })
        {
            this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
        }

        protected override double EvaluateNumber(EvalContext a, ArgumentReader b)
        {
            double num = b.GetNumberAt(a, 0);
            double c = b.GetNumberAt(a, 1);

            CalcError ie = a.Error;
            double num2 = CombinFunction.ComputeCombin(ref ie, num, c);
            a.Error = ie;
            // Results that overflow to infinity, or fall below the smallest normal double,
            // including 0, are reported as Num.
            double num3 = Math.Abs(num2);
            if (num3 <= double.MaxValue && num3 >= 2.2250738585072014E-308)
            {
                return num2;
            }

            a.Error = CalcError.Num;
            return 0;
        }

        /// <summary>
        /// Returns the number of combinations for a given number of items.
        /// </summary>
        public static double ComputeCombin(ref CalcError a, double n, double m)
        {

            double num = 1.0;
            // Negative arguments, or choosing more than n, give Num.
            if (n < 0 || m < 0 || n < m)
            {
                if (a == CalcError.None)
                {
                    a = CalcError.Num;
                }

                return 0;
            }

            // Symmetry C(n, m) = C(n, n - m) shortens the loop. Multiplying before dividing keeps
            // each partial value a whole binomial: C(5,2) goes 5, then 5 * 4 / 2 = 10. Fractional
            // arguments are truncated to integers first.
            n = Math.Truncate(n);
            m = Math.Truncate(m);
            m = Math.Min(n - m, m);
            for (double num2 = 1; num2 <= m; num2++)
            {
                num *= n - num2 + 1.0;
                num /= num2;
            }

            return num;
        }
    }
}

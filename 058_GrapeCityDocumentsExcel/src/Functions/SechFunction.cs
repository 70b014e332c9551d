/*
 * Computes SECH as 1 / cosh(x) with Math.Cosh. Cosh is never below 1, so the divisor is never
 * zero; a very large |x| makes cosh infinite and the result 0.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class SechFunction : NumberFunction
    {
        public SechFunction() : base(new string[]
        {
            "SECH"
        })
        {
            this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader arguments)
        {
            double value = arguments.GetNumberAt(context, 0);
            return 1.0 / Math.Cosh(value);
        }
    }
}

/*
 * Computes CSCH as 1 / sinh(x) using Math.Sinh with no checks, so a zero input produces an
 * infinite double.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class CschFunction : NumberFunction
    {
        public CschFunction() : base(new string[]
        {
            "CSCH"
        })
        {
            this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader arguments)
        {
            double value = arguments.GetNumberAt(context, 0);
            return 1.0 / Math.Sinh(value);
        }
    }
}

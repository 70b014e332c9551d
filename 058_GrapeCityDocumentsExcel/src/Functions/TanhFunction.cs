/*
 * Computes TANH by applying Math.Tanh to the single argument with no range checks; for any finite
 * input the result lies between -1 and 1.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class TanhFunction : NumberFunction
    {
        public TanhFunction()
            : base(new string[] { "TANH" })
        {
            this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader arguments)
        {
            return Math.Tanh(arguments.GetNumberAt(context, 0));
        }
    }
}

/*
 * Computes COT as 1 divided by the TAN implementation's result. It first rejects zero with the
 * Div0 error and arguments of 2^27 or more with the Num error.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class CotFunction : NumberFunction
    {
        public CotFunction()
            : base(new string[] { "COT" })
        {
            this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader arguments)
        {
            double value = arguments.GetNumberAt(context, 0);
            if (value == 0)
            {
                context.Error = CalcError.Div0;
                return 0;
            }

            if (value >= Math.Pow(2.0, 27.0))
            {
                context.Error = CalcError.Num;
                return 0;
            }

            var tan = new TanFunction();
            // Any error that TAN sets stays on the shared context. TAN itself rejects magnitudes
            // of 1.34217728E+08, which is 2^27, or more.
            return 1.0 / tan.EvaluateSafeNumber(context, new ArgumentList(arguments.Context, tan, new object[] { value }));
        }
    }
}

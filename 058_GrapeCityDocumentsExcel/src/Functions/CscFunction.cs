/*
 * Computes CSC as 1 divided by the SIN implementation's result. Arguments of 2^27 or more set the
 * Num error before any work is done. An error from SIN is returned unchanged, and a sine of
 * exactly zero sets the Div0 error.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class CscFunction : NumberFunction
    {
        public CscFunction() : base(new string[]
        {
            "CSC"
        })
        {
            this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader arguments)
        {
            double value = arguments.GetNumberAt(context, 0);
            if (value >= Math.Pow(2.0, 27.0))
            {
                context.Error = CalcError.Num;
                return 0;
            }

            var sin = new SinFunction();
            double num = sin.EvaluateSafeNumber(context, new ArgumentList(arguments.Context, sin, new object[]
            {
                value
            }));
            if (context.Error != 0)
            {
                return 0;
            }

            // The test is an exact comparison with zero, so only a sine of precisely 0 becomes
            // Div0. A tiny nonzero sine gives a very large result instead.
            if (num == 0d)
            {
                context.Error = CalcError.Div0;
                return 0;
            }

            return 1.0d / num;
        }
    }
}

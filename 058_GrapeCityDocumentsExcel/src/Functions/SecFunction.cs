/*
 * Computes SEC as 1 divided by the COS implementation's result for inputs from -2^27 to 2^27
 * inclusive; inputs outside that range set the Num error. Errors from COS are passed through, and
 * a cosine of exactly zero sets the Div0 error.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class SecFunction : NumberFunction
    {
        public SecFunction()
            : base(new string[] { "SEC" })
        {
            this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader arguments)
        {
            double num = arguments.GetNumberAt(context, 0);
            // Math.Pow(-2.0, 27.0) is -134217728 because the exponent is odd, so the range is
            // symmetric.
            if (num >= Math.Pow(-2.0, 27.0) && num <= Math.Pow(2.0, 27.0))
            {
                var cos = new CosFunction();
                double num2 = cos.EvaluateSafeNumber(context, new ArgumentList(arguments.Context, cos, new object[] { num }));
                if (context.Error != 0)
                {
                    return 0;
                }

                if (num2 == 0)
                {
                    context.Error = CalcError.Div0;
                    return 0;
                }

                return 1.0 / num2;
            }

            context.Error = CalcError.Num;
            return 0;
        }
    }
}

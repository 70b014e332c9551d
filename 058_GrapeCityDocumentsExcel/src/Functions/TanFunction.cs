/*
 * Computes TAN with Math.Tan for arguments whose magnitude is below 1.34217728E+08 (2^27),
 * returning 0 for results of smaller magnitude than the smallest normal double. Larger magnitudes
 * set the Num error unless an error is already present.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class TanFunction : NumberFunction
    {
        public TanFunction() : base(new string[] { "TAN" })
        {
            this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader arguments)
        {
            double value = arguments.GetNumberAt(context, 0);
            if (Math.Abs(value) < 1.34217728E+08)
            {
                value = Math.Tan(value);
                // 2.2250738585072014E-308 is the smallest positive normal double, so only
                // subnormal results and zero are flushed.
                if (Math.Abs(value) < 2.2250738585072014E-308)
                // Excel changes super small numbers to zero
                {
                    return 0d;
                }
                
                return value;
            }

            // Keeps any error already on the context, such as one from reading the argument.
            if (context.Error == CalcError.None)
            {
                context.Error = CalcError.Num;
            }

            return 0;
        }
    }
}

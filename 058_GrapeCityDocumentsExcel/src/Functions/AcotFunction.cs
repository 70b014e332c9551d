/*
 * Computes the ACOT worksheet function by passing the reciprocal of the argument's magnitude to
 * the ATAN implementation, then reflecting the angle for negative arguments.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class AcotFunction : NumberFunction
    {
        public AcotFunction() : base(new string[]
        {
            "ACOT"
        })
        {
            this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader arguments)
        {
            double value = arguments.GetNumberAt(context, 0);
            var atan = new AtanFunction();
            // For nonzero x, atan of 1/|x| lies between 0 and pi/2; for example, x = 1 gives pi/4.
            double result = atan.EvaluateSafeNumber(context, new ArgumentList(arguments.Context, atan, new object[]
            {
                1d / Math.Abs(value)
            }));
            // A negative x becomes pi minus that angle, so x = -1 gives 3pi/4.
            if (value < 0)
            {
                return Math.PI - result;
            }

            return result;
        }
    }
}

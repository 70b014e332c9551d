/*
 * Implements ISO.CEILING with the same steps as CEILING.PRECISE. The number is rounded up to a
 * multiple of the absolute value of significance (default 1), and a zero number or zero
 * significance gives 0.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class IsoCeilingFunction : NumberFunction
    {
        public IsoCeilingFunction()
            : base(new string[] { "ISO.CEILING" })
        {
            this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number, 1.0, false, false) });
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader arguments)
        {
            double number = arguments.GetNumberAt(context, 0);
            double significance = arguments.GetNumberAt(context, 1);
            if (context.Error != 0)
            {
                return 0;
            }

            if (number == 0 || significance == 0)
                return 0;

            // For example, 7 with significance 3: ceiling(2.333) = 3, giving 9. -7 gives
            // ceiling(-2.333)*3 = -6.
            return NumericExtensions.CeilingWithTolerance(number / Math.Abs(significance)) * Math.Abs(significance);
        }
    }
}

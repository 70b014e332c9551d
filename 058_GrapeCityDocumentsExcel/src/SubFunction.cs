/*
 * Subtracts the second number from the first, either as a scalar or element by element across
 * broadcast arrays. The array path converts each pair with ValueConversion.ToNumber before
 * subtracting. Both paths call the private Subtract helper, so a given pair gives the same
 * difference either way.
 */
namespace GrapeCity.Documents.Excel
{
    internal class SubFunction : NumberFunction
    {
        public SubFunction() : base(new string[] { "Sub" })
        {
            // Two numeric operands are declared, and IsArrayArgument is set alongside the
            // EvaluateReference override, which handles array operands.
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 2);
            IsLazy = true;
            IsArrayArgument = true;
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            return Subtract(args.GetNumberAt(context, 0), args.GetNumberAt(context, 1));
        }

        private static double Subtract(double a, double b)
        {
            return a - b;
        }

        public override CalcReferenceBase EvaluateReference(EvalContext context, ArgumentReader args)
        {
            var culture = args.Settings;
            var formats = args.Formatting;
            var result = ElementwiseOperator.ApplyBroadcast(context, args, true, (arg1, arg2) =>
            {
                CalcError error = CalcError.None;
                double number1 = ValueConversion.ToNumber(arg1, ref error,
                    culture, formats);
                double number2 = ValueConversion.ToNumber(arg2, ref error,
                    culture, formats);
                CalcValue crv = new CalcValue();
                // One error variable serves both conversions, so a failure in either operand makes
                // only this element an error value.
                if (error != CalcError.None)
                {
                    crv.ErrorValue = error;
                }
                else
                {
                    crv.NumberValue = Subtract(number1, number2);
                }
                return crv;
            }, false);
            return result;
        }
    }
}

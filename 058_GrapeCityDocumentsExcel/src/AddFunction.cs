/*
 * Adds two numbers, either as one scalar result through EvaluateNumber or element by element
 * across arrays through EvaluateReference. The array path pairs the two operands with
 * ElementwiseOperator.ApplyBroadcast and converts each pair with ValueConversion.ToNumber. Both
 * paths call the private Add helper, so a given pair of numbers gives the same sum either way.
 */
namespace GrapeCity.Documents.Excel
{
    internal class AddFunction : NumberFunction
    {
        public AddFunction() : base(new string[] { "Add1" })
        {
            // Two numeric operands are declared, and IsArrayArgument is set alongside the
            // EvaluateReference override below, which handles array operands.
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 2);
            IsLazy = true;
            IsArrayArgument = true;
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            return Add(args.GetNumberAt(context, 0), args.GetNumberAt(context, 1));
        }

        private static double Add(double number1, double number2)
        {
            return number1 + number2;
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
                // One error variable is shared by both conversions, so a failure in either operand
                // turns only this element into an error value instead of a number.
                if (error != CalcError.None)
                {
                    crv.ErrorValue = error;
                }
                else
                {
                    crv.NumberValue = Add(number1, number2);
                }
                return crv;
            }, false);
            return result;
        }
    }
}

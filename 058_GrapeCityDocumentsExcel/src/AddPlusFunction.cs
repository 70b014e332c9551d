/*
 * Adds two numbers in scalar or element-wise broadcast form, but returns exactly 0.0 when
 * NumericHelper.AreEqual treats the operands as opposites. The scalar path and the array path both
 * go through Add, so this zero rule applies to every element as well as to single values.
 */
namespace GrapeCity.Documents.Excel
{
    internal class AddPlusFunction : NumberFunction
    {
        public AddPlusFunction() : base(new string[] { "AddPlus" })
        {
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
            // Comparing number1 with -number2, rather than testing the raw sum, returns a clean
            // zero when the values cancel. For example, 0.3 plus -(0.1 + 0.2) would give about
            // -5.55e-17 by plain addition, but 0 here if AreEqual counts the two values as equal.
            if (NumericHelper.AreEqual(number1, -number2)) return 0.0;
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
                // If either conversion fails, this element carries the error value and no sum is
                // computed.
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

/*
 * Subtracts the second number from the first in scalar or element-wise broadcast form, but returns
 * exactly 0.0 when NumericHelper.AreEqual treats the operands as equal. Both paths go through
 * Subtract, so this zero rule applies to each element as well as to single values.
 */
namespace GrapeCity.Documents.Excel
{
    internal class SubPlusFunction : NumberFunction
    {
        public SubPlusFunction() : base(new string[] { "SubPlus" })
        {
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
            // This check avoids floating-point residue: 0.3 minus (0.1 + 0.2) is about -5.55e-17
            // by plain subtraction, but gives 0 here if AreEqual counts the two values as equal.
            if (NumericHelper.AreEqual(a, b)) return 0.0;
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
                // If either conversion fails, this element carries the error value and no
                // difference is computed.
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

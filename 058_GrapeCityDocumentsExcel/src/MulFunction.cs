/*
 * Multiplies two numbers, either as a scalar through EvaluateNumber or element by element across
 * broadcast arrays through EvaluateReference. The array path converts each pair with
 * ValueConversion.ToNumber under the argument settings and formatting. Neither path checks the
 * product for infinity or NaN.
 */
namespace GrapeCity.Documents.Excel
{
    internal class MulFunction : NumberFunction
    {
        public MulFunction() : base(new string[] { "Mul" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 2);
            IsLazy = true;
            IsArrayArgument = true;
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            return args.GetNumberAt(context, 0) * args.GetNumberAt(context, 1);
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
                // A failed conversion of either operand makes only this element an error value;
                // otherwise the element holds the product.
                if (error != CalcError.None)
                {
                    crv.ErrorValue = error;
                }
                else
                {
                    crv.NumberValue = number1 * number2;
                }
                return crv;
            }, false);
            return result;
        }
    }
}

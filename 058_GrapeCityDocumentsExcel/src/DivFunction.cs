/*
 * Divides the first operand by the second, either as a scalar or element-wise, and maps any
 * infinite or NaN quotient to a Div0 error. The scalar path reports the error through
 * context.Error. The array path stores the error in the affected element, so the other elements
 * keep their quotients.
 */
namespace GrapeCity.Documents.Excel
{
    internal class DivFunction : NumberFunction
    {
        public DivFunction() : base(new string[] { "Div" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 2);
            IsLazy = true;
            IsArrayArgument = true;
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double xy = args.GetNumberAt(context, 0) / args.GetNumberAt(context, 1);
            // Dividing doubles never throws: 5/0 gives +Infinity and 0/0 gives NaN, so both cases
            // are checked. An overflow such as 1e308/1e-308 also gives Infinity and is reported as
            // Div0 as well.
            if (double.IsInfinity(xy) || double.IsNaN(xy)) context.Error = CalcError.Div0;
            // The raw quotient is still returned after the error is set; the caller acts on
            // context.Error.
            return xy;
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
                if (error != CalcError.None)
                {
                    crv.ErrorValue = error;
                }
                else
                {
                    double xy = number1 / number2;
                    // The error replaces only this element, so {4,6} divided by {2,0} gives {2,
                    // Div0}.
                    if (double.IsInfinity(xy) || double.IsNaN(xy))
                        crv.ErrorValue = CalcError.Div0;
                    else
                        crv.NumberValue = xy;
                }
                return crv;
            }, false);
            return result;
        }
    }
}

/*
 * Raises the first operand to the power of the second by delegating to PowerFunction. The scalar
 * path hands the whole argument reader to PowerFunction.Evaluate. The array path converts each
 * broadcast pair to numbers and calls PowerFunction.ComputePower on it. A conversion error or an
 * error reported by ComputePower becomes that element's error value instead of a number.
 */
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel
{
    internal class ExpFunction : NumberFunction
    {
        public ExpFunction() : base(new string[] { "Exp" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 2);
            IsLazy = true;
            IsArrayArgument = true;
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            // Both operands are read inside PowerFunction.Evaluate, not here.
            return PowerFunction.Evaluate(context, args);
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
                    // The error variable is still None at this point because conversion failures
                    // were handled in the branch above. Any error set now therefore comes from the
                    // power computation itself.
                    var exp = PowerFunction.ComputePower(number1, number2, ref error);
                    if (error != CalcError.None)
                    {
                        crv.ErrorValue = error;
                    } else
                    {
                        crv.NumberValue = exp;
                    }
                }
                return crv;
            }, false);
            return result;
        }
    }
}

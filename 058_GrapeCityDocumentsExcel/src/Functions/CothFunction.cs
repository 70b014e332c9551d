/*
 * Computes COTH as the reciprocal of the TANH implementation's result, evaluated through a new
 * TanhFunction over the caller's argument context. A zero input, or a hyperbolic tangent of
 * exactly zero, sets the Div0 error and returns 0.
 */
namespace GrapeCity.Documents.Excel.Functions
{
    internal class CothFunction : NumberFunction
    {
        public CothFunction()
            : base(new string[] { "COTH" })
        {
            this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader arguments)
        {
            double value = arguments.GetNumberAt(context, 0);
            if (value == 0d)
            {
                context.Error = CalcError.Div0;
                return 0d;
            }

            var tanh = new TanhFunction();
            double num = tanh.EvaluateSafeNumber(context, new ArgumentList(arguments.Context, tanh, new object[]
            {
                value
            }));
            // Checked before the zero test, so an error from reading the argument or from TANH is
            // kept and not replaced by Div0.
            if (context.Error != 0)
            {
                return 0;
            }

            if (num == 0d)
            {
                context.Error = CalcError.Div0;
                return 0;
            }

            return 1.0d / num;
        }
    }
}

/*
 * Computes ACOTH through the identity acoth(x) = atanh(1/x), using the shared atanh helper and
 * copying any error it reports onto the evaluation context.
 */
namespace GrapeCity.Documents.Excel.Functions
{
    internal class AcothFunction : NumberFunction
    {
        public AcothFunction()
            : base(new string[] { "ACOTH" })
        {
            this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader arguments)
        {
            var error = CalcError.None;
            double value = arguments.GetNumberAt(context, 0);
            // For example, x = 2 passes 0.5 to the helper, and the helper's error output decides
            // which inputs fail.
            double result = AtanhFunction.ComputeAtanh(ref error, 1d / value);
            if (error != CalcError.None)
            {
                context.Error = error;
            }

            return result;
        }
    }
}

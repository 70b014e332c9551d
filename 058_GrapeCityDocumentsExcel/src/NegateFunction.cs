/*
 * Returns the negation of its single numeric operand. It is registered under the name "Sub" and
 * has no element-wise array override.
 */
namespace GrapeCity.Documents.Excel
{
    internal class NegateFunction : NumberFunction
    {
        public NegateFunction() : base(new string[] { "Sub" }) { FixedArguments = new OperandList(ArgumentValueFlags.Number, 1); IsLazy = true; }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            return -args.GetNumberAt(context, 0);
        }
    }
}

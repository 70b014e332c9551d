/*
 * Divides its single numeric operand by 100, so 25 becomes 0.25. Only the scalar path exists, with
 * no array override.
 */
namespace GrapeCity.Documents.Excel
{
    internal class PercentFunction : NumberFunction
    {
        public PercentFunction() : base(new string[] { "Per" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
            IsLazy = true;
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            return args.GetNumberAt(context, 0) / 100;
        }
    }
}

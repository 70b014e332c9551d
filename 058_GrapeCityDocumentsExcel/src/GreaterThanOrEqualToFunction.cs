/*
 * Returns TRUE when the first numeric operand is greater than or equal to the second, by the sign
 * of NumericHelper.CompareDoubles; there is no array override.
 */
namespace GrapeCity.Documents.Excel
{
    internal class GreaterThanOrEqualToFunction : LogicalFunction
    {
        public GreaterThanOrEqualToFunction() : base(new string[] { "GreaterThanOrEqualTo" }) { FixedArguments = new OperandList(ArgumentValueFlags.Number, 2); IsLazy = true; }

        public override bool EvaluateLogical(EvalContext context, ArgumentReader args)
        {
            return NumericHelper.CompareDoubles(args.GetNumberAt(context, 0), args.GetNumberAt(context, 1)) >= 0;
        }
    }
}

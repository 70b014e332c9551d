/*
 * Returns TRUE when the first numeric operand is greater than the second, deciding by the sign of
 * NumericHelper.CompareDoubles; there is no element-wise override.
 */
namespace GrapeCity.Documents.Excel
{
    internal class GreaterThanFunction : LogicalFunction
    {
        public GreaterThanFunction() : base(new string[] { "GreaterThan" }) { FixedArguments = new OperandList(ArgumentValueFlags.Number, 2); IsLazy = true; }

        public override bool EvaluateLogical(EvalContext context, ArgumentReader args)
        {
            return NumericHelper.CompareDoubles(args.GetNumberAt(context, 0), args.GetNumberAt(context, 1)) > 0;
        }
    }
}

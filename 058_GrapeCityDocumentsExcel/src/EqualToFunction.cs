/*
 * Returns TRUE when the two numeric operands are equal, deciding by NumericHelper.CompareDoubles
 * returning zero rather than by the == operator on doubles.
 */
namespace GrapeCity.Documents.Excel
{
    internal class EqualToFunction : LogicalFunction
    {
        public EqualToFunction() : base(new string[] { "EqualTo" }) { FixedArguments = new OperandList(ArgumentValueFlags.Number, 2); IsLazy = true; }

        public override bool EvaluateLogical(EvalContext context, ArgumentReader args)
        {
            return NumericHelper.CompareDoubles(args.GetNumberAt(context, 0), args.GetNumberAt(context, 1)) == 0;
        }
    }
}

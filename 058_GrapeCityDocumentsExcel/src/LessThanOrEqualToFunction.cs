namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Returns TRUE when the first numeric operand is less than or equal to the second, by the sign
    /// of NumericHelper.CompareDoubles; there is no array override.
    /// </summary>
    internal class LessThanOrEqualToFunction : LogicalFunction
    {
        public LessThanOrEqualToFunction() : base(new string[] { "LessThanOrEqualTo" }) { FixedArguments = new OperandList(ArgumentValueFlags.Number, 2); IsLazy = true; }

        public override bool EvaluateLogical(EvalContext context, ArgumentReader args)
        {
            return NumericHelper.CompareDoubles(args.GetNumberAt(context, 0), args.GetNumberAt(context, 1)) <= 0;
        }
    }
}

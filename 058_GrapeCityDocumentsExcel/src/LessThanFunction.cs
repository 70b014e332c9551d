namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Returns TRUE when the first numeric operand is less than the second, using the sign of
    /// NumericHelper.CompareDoubles; there is no element-wise override.
    /// </summary>
    internal class LessThanFunction : LogicalFunction
    {
        public LessThanFunction() : base(new string[] { "LessThan" }) { FixedArguments = new OperandList(ArgumentValueFlags.Number, 2); IsLazy = true; }

        public override bool EvaluateLogical(EvalContext context, ArgumentReader args)
        {
            return NumericHelper.CompareDoubles(args.GetNumberAt(context, 0), args.GetNumberAt(context, 1)) < 0;
        }
    }
}

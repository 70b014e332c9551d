namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Numeric not-equal test. Rounding both sides to 15 digits first makes values that differ only
    /// past that precision compare as equal.
    /// </summary>
    internal class NumberNotEqualToFunction: LogicalFunction
    {
        public NumberNotEqualToFunction(): base("NotEqualTo") 
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 2);
            IsLazy = true;
        }

        public override bool EvaluateLogical(EvalContext context, ArgumentReader reader)
        {
            return NumericHelper.RoundTo15Digits(reader.GetNumberAt(context, 0)) != NumericHelper.RoundTo15Digits(reader.GetNumberAt(context, 1));
        }
    }
}

/*
 * ASC and DBCS take one text argument and return it converted to narrow or wide character forms
 * through TextSearch.ConvertWidth, using the evaluation context's culture.
 */
namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// ASC
    /// </summary>
    internal class NarrowTextFunction : TextFunction
    {
        public NarrowTextFunction() : base("ASC")
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
        }

        public override string EvaluateText(EvalContext calcInfo, ArgumentReader args)
        {
            // A pending error stops evaluation with null before the argument is even read.
            if (calcInfo.Error != CalcError.None)
                return null;

            string text = args.GetTextAt(calcInfo, 0);

            InvariantFormats culture = calcInfo.Context.Culture;
            // When culture.cb is false no conversion happens and the argument comes back as it is.
            if (!culture.cb)
                return text;

            // Null or empty text is returned unchanged rather than passed to the converter.
            if (string.IsNullOrEmpty(text))
                return text;

            //To switch between two width forms.
            return TextSearch.ConvertWidth(text, MatchWidth.Narrow, culture);
        }
    }

    /// <summary>
    /// DBCS
    /// </summary>
    internal class WideTextFunction : TextFunction
    {
        public WideTextFunction() : base("DBCS")
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
        }

        public override string EvaluateText(EvalContext calcInfo, ArgumentReader args)
        {
            if (calcInfo.Error != CalcError.None)
                return null;

            string text = args.GetTextAt(calcInfo, 0);

            InvariantFormats culture = calcInfo.Context.Culture;
            
            if (!culture.cb)
                return text;

            if (string.IsNullOrEmpty(text))
                return text;

            // Same guards as ASC; only the target width differs.
            return TextSearch.ConvertWidth(text, MatchWidth.Wide, culture);
        }
    }
}

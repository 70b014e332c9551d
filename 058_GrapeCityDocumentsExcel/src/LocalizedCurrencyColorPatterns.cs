/*
 * Supplies TokenRule sequences that open with a LocalizedCurrency rule given RepeatCount.Any,
 * followed by one ImplicitConstant and the digit run SharpSequence, CommaSequence, SharpSequence,
 * ZeroSequence. No form has EscapeSpace or a trailing ImplicitConstant. The bottom set differs
 * from the top set only by a leading Color rule. Compared with LocalizedCurrencyPatterns, this
 * class has no EscapeSpace tail on the top forms, and the bottom forms have neither the
 * ImplicitConstant rules around LocalizedCurrency nor the trailing ImplicitConstant.
 */
namespace GrapeCity.Documents.Excel
{
    internal class LocalizedCurrencyColorPatterns : RuleSetSections
    {
        /// <summary>
        /// Integer form: LocalizedCurrency with RepeatCount.Any, one ImplicitConstant, then the
        /// digit run. The ZeroSequence of the digit run is the last rule.
        /// </summary>
        private readonly TokenSequence topInteger = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1)
        };

        /// <summary>
        /// The same rules as topInteger followed by a Dot, which ends the form.
        /// </summary>
        private readonly TokenSequence topDot = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1)
        };

        /// <summary>
        /// Adds a ZeroSequence given RepeatCount.Any after the Dot, so this form has two
        /// RepeatCount.Any rules, one at each end.
        /// </summary>
        private readonly TokenSequence topDecimals = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any)
        };

        /// <summary>
        /// Color in front of topInteger. LocalizedCurrency follows the Color rule directly, with no
        /// ImplicitConstant between them.
        /// </summary>
        private readonly TokenSequence bottomInteger = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.Color, 5),
            new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1)
        };

        /// <summary>
        /// Color, LocalizedCurrency, ImplicitConstant, the digit run and a final Dot.
        /// </summary>
        private readonly TokenSequence bottomDot = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.Color, 5),
            new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1)
        };

        /// <summary>
        /// Color in front of the full topDecimals sequence, ending on the RepeatCount.Any
        /// ZeroSequence.
        /// </summary>
        private readonly TokenSequence bottomDecimals = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.Color, 5),
            new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any)
        };

        /// <summary>
        /// Both arrays are built from fields already initialized, in integer, dot, decimals order,
        /// so each position names the same form in both sets.
        /// </summary>
        public LocalizedCurrencyColorPatterns()
        {
            this.TopBorders = new TokenSequence[] { this.topInteger, topDot, topDecimals };
            this.BottomBorders = new TokenSequence[] { bottomInteger, bottomDot, bottomDecimals };
        }
    }
}

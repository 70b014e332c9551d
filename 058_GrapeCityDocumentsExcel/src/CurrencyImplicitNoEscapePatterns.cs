/*
 * Provides TokenRule sequences that begin with an ImplicitConstant rule given RepeatCount.Any,
 * followed by the digit run SharpSequence, CommaSequence, SharpSequence, ZeroSequence. No form
 * contains EscapeSpace, and no form ends with an ImplicitConstant rule. The bottom set places a
 * Color rule before each top form. Compared with CurrencyImplicitPatterns, this class drops the
 * EscapeSpace tail from the top forms and the trailing ImplicitConstant from the bottom forms, and
 * is otherwise identical rule for rule.
 */
namespace GrapeCity.Documents.Excel
{
    internal class CurrencyImplicitNoEscapePatterns : RuleSetSections
    {
        /// <summary>
        /// Integer form. The leading ImplicitConstant takes RepeatCount.Any instead of a literal
        /// count, and the ZeroSequence of the digit run is the last rule.
        /// </summary>
        private readonly TokenSequence topInteger = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1)
        };

        /// <summary>
        /// The digit run followed by a Dot, which is the final rule of this form.
        /// </summary>
        private readonly TokenSequence topDot = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1)
        };

        /// <summary>
        /// Ends with a ZeroSequence given RepeatCount.Any after the Dot. Because there is no tail
        /// rule, the sequence finishes on that ZeroSequence.
        /// </summary>
        private readonly TokenSequence topDecimals = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any)
        };

        /// <summary>
        /// topInteger with a Color rule added in front; the RepeatCount.Any ImplicitConstant comes
        /// right after the Color rule.
        /// </summary>
        private readonly TokenSequence bottomInteger = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.Color, 5),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1)
        };

        /// <summary>
        /// Color, the RepeatCount.Any ImplicitConstant, the digit run, then a Dot as the last rule.
        /// </summary>
        private readonly TokenSequence bottomDot = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.Color, 5),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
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
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any)
        };

        /// <summary>
        /// Each field is initialized before this body runs. Both arrays list integer, dot, decimals
        /// in the same order.
        /// </summary>
        public CurrencyImplicitNoEscapePatterns()
        {
            this.TopBorders = new TokenSequence[] { this.topInteger, topDot, topDecimals };
            this.BottomBorders = new TokenSequence[] { bottomInteger, bottomDot, bottomDecimals };
        }
    }
}

/*
 * Provides TokenRule sequences that begin with an ImplicitConstant given RepeatCount.Any, followed
 * by the digit run SharpSequence, CommaSequence, SharpSequence, ZeroSequence. Every top form ends
 * with EscapeSpace. Every bottom form begins with a Color rule and ends with an ImplicitConstant
 * rule. Each set holds the integer, dot and decimals forms, and the constructor stores them in the
 * inherited TopBorders and BottomBorders. CurrencyImplicitNoEscapePatterns has the same sequences
 * without these EscapeSpace and trailing ImplicitConstant rules.
 */
namespace GrapeCity.Documents.Excel
{
    internal class CurrencyImplicitPatterns : RuleSetSections
    {
        /// <summary>
        /// Integer form: the RepeatCount.Any ImplicitConstant, the digit run, and a closing
        /// EscapeSpace.
        /// </summary>
        private readonly TokenSequence topInteger = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.EscapeSpace, 2)
        };

        /// <summary>
        /// Inserts a Dot between the ZeroSequence and the EscapeSpace, leaving EscapeSpace last.
        /// </summary>
        private readonly TokenSequence topDot = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.EscapeSpace, 2)
        };

        /// <summary>
        /// Adds a ZeroSequence given RepeatCount.Any after the Dot. Two rules in this form use
        /// RepeatCount.Any: the leading ImplicitConstant and this ZeroSequence.
        /// </summary>
        private readonly TokenSequence topDecimals = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.EscapeSpace, 2)
        };

        /// <summary>
        /// Bottom integer form. The bottom forms drop EscapeSpace and add a Color head and an
        /// ImplicitConstant tail. The tail's ImplicitConstant has a literal 1, unlike the head's
        /// RepeatCount.Any.
        /// </summary>
        private readonly TokenSequence bottomInteger = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.Color, 5),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// Places the Dot after the ZeroSequence and before the closing ImplicitConstant.
        /// </summary>
        private readonly TokenSequence bottomDot = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.Color, 5),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// Puts the Dot and the RepeatCount.Any ZeroSequence ahead of the closing ImplicitConstant.
        /// The structure is topDecimals with Color prepended and an ImplicitConstant in place of
        /// EscapeSpace.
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
            new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// Fields are already initialized here, and both arrays are filled in integer, dot,
        /// decimals order.
        /// </summary>
        public CurrencyImplicitPatterns()
        {
            this.TopBorders = new TokenSequence[] { this.topInteger, topDot, topDecimals };
            this.BottomBorders = new TokenSequence[] { bottomInteger, bottomDot, bottomDecimals };
        }
    }
}

/*
 * Supplies top and bottom TokenRule sequences around a single ZeroSequence, with no Color,
 * SharpSequence or CommaSequence rules. Every top form ends with EscapeSpace, and every bottom
 * form sits between two ImplicitConstant rules. The top set matches the top set of
 * ColorZeroPatterns rule for rule. The bottom set matches the ColorZeroPatterns bottom set without
 * its leading Color rule.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ZeroDigitPatterns : RuleSetSections
    {
        /// <summary>
        /// Integer form: one ZeroSequence followed by EscapeSpace.
        /// </summary>
        private readonly TokenSequence topInteger = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.EscapeSpace, 2)
        };

        /// <summary>
        /// Adds a Dot between the ZeroSequence and the EscapeSpace.
        /// </summary>
        private readonly TokenSequence topDot = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.EscapeSpace, 2)
        };

        /// <summary>
        /// Adds a ZeroSequence given RepeatCount.Any after the Dot, with EscapeSpace last.
        /// </summary>
        private readonly TokenSequence topDecimals = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.EscapeSpace, 2)
        };

        /// <summary>
        /// Bottom integer form: the ZeroSequence enclosed by two ImplicitConstant rules, each given
        /// 1.
        /// </summary>
        private readonly TokenSequence bottomInteger = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// Places the Dot before the closing ImplicitConstant.
        /// </summary>
        private readonly TokenSequence bottomDot = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// Places the Dot and the RepeatCount.Any ZeroSequence before the closing ImplicitConstant.
        /// </summary>
        private readonly TokenSequence bottomDecimals = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// An internal constructor on an internal class, so its reach is the same as a public one.
        /// The fields are initialized first, and then both arrays are filled in integer, dot,
        /// decimals order.
        /// </summary>
        internal ZeroDigitPatterns()
        {
            this.TopBorders = new TokenSequence[] { this.topInteger, topDot, topDecimals };
            this.BottomBorders = new TokenSequence[] { bottomInteger, bottomDot, bottomDecimals };
        }
    }
}

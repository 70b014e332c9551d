/*
 * Defines a top set and a bottom set of TokenRule sequences around a single ZeroSequence, with no
 * SharpSequence or CommaSequence rules. Each top form ends with EscapeSpace. Each bottom form is
 * wrapped as Color, ImplicitConstant, ..., ImplicitConstant. This is the layout of
 * ColorSharpCommaPatterns with the digit run cut down to one ZeroSequence. The top set has the
 * same rules as the top set of ZeroDigitPatterns; the two classes differ only in the bottom set's
 * leading Color rule.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ColorZeroPatterns : RuleSetSections
    {
        /// <summary>
        /// Integer form: one ZeroSequence followed by the closing EscapeSpace.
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
        /// Inserts a ZeroSequence given RepeatCount.Any after the Dot, with EscapeSpace still last.
        /// </summary>
        private readonly TokenSequence topDecimals = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.EscapeSpace, 2)
        };

        /// <summary>
        /// Bottom forms replace the EscapeSpace tail with a trailing ImplicitConstant, and put
        /// Color and ImplicitConstant rules in front of the ZeroSequence.
        /// </summary>
        private readonly TokenSequence bottomInteger = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.Color, 5),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// Places the Dot after the ZeroSequence and before the trailing ImplicitConstant.
        /// </summary>
        private readonly TokenSequence bottomDot = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.Color, 5),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// The Dot and the RepeatCount.Any ZeroSequence come between the first ZeroSequence and the
        /// closing ImplicitConstant.
        /// </summary>
        private readonly TokenSequence bottomDecimals = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.Color, 5),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// Gathers the forms in integer, dot, decimals order for both sets.
        /// </summary>
        public ColorZeroPatterns()
        {
            this.TopBorders = new TokenSequence[] { this.topInteger, topDot, topDecimals };
            this.BottomBorders = new TokenSequence[] { bottomInteger, bottomDot, bottomDecimals };
        }
    }
}

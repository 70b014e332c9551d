/*
 * Supplies two sets of TokenRule sequences made only from ZeroSequence, Dot and Color rules. The
 * top set holds a lone ZeroSequence, then a ZeroSequence followed by a Dot, then those two
 * followed by a RepeatCount.Any ZeroSequence. The bottom set repeats each top form behind a Color
 * rule. No form uses EscapeSpace or ImplicitConstant, which is how this class differs from
 * ColorZeroPatterns.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ColorZeroDotPatterns : RuleSetSections
    {
        /// <summary>
        /// Here a single ZeroSequence rule is the entire integer form.
        /// </summary>
        private readonly TokenSequence topInteger = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1)
        };

        private readonly TokenSequence topDot = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1)
        };

        /// <summary>
        /// Decimals form: the same ZeroSequence and Dot as topDot, then a ZeroSequence given
        /// RepeatCount.Any.
        /// </summary>
        private readonly TokenSequence topDecimals = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any)
        };

        /// <summary>
        /// The only difference from topInteger is the leading Color rule.
        /// </summary>
        private readonly TokenSequence bottomInteger = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.Color, 5),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1)
        };

        private readonly TokenSequence bottomDot = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.Color, 5),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1)
        };

        /// <summary>
        /// A Color rule placed in front of the three rules of topDecimals.
        /// </summary>
        private readonly TokenSequence bottomDecimals = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.Color, 5),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any)
        };

        /// <summary>
        /// The fields are already initialized, and both arrays are filled in integer, dot, decimals
        /// order.
        /// </summary>
        public ColorZeroDotPatterns()
        {
            this.TopBorders = new TokenSequence[] { this.topInteger, topDot, topDecimals };
            this.BottomBorders = new TokenSequence[] { bottomInteger, bottomDot, bottomDecimals };
        }
    }
}

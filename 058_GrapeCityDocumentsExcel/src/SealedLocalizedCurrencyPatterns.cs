/*
 * Declares a sealed rule set, so no class can derive from it. Its top sequences match those of
 * LocalizedCurrencyPatterns rule for rule: LocalizedCurrency given RepeatCount.Any, one
 * ImplicitConstant, the digit run SharpSequence, CommaSequence, SharpSequence, ZeroSequence, an
 * optional Dot or Dot plus RepeatCount.Any ZeroSequence, and a closing EscapeSpace. Its bottom
 * sequences match LocalizedCurrencyPatterns without the leading Color rule: ImplicitConstant rules
 * on both sides of LocalizedCurrency and one after the digits. No form here contains a Color rule.
 */
namespace GrapeCity.Documents.Excel
{
    internal sealed class SealedLocalizedCurrencyPatterns : RuleSetSections
    {
        /// <summary>
        /// Integer form: LocalizedCurrency with RepeatCount.Any, ImplicitConstant, the digit run,
        /// and EscapeSpace last.
        /// </summary>
        private readonly TokenSequence topInteger = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.EscapeSpace, 2)
        };

        /// <summary>
        /// Adds a Dot between the ZeroSequence and the EscapeSpace.
        /// </summary>
        private readonly TokenSequence topDot = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.EscapeSpace, 2)
        };

        /// <summary>
        /// Adds a ZeroSequence given RepeatCount.Any after the Dot, with EscapeSpace kept as the
        /// final rule.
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
            new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.EscapeSpace, 2)
        };

        /// <summary>
        /// Bottom integer form with no Color rule. It opens with an ImplicitConstant and
        /// LocalizedCurrency, has a second ImplicitConstant before the digit run, and ends with a
        /// third.
        /// </summary>
        private readonly TokenSequence bottomInteger = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// Adds a Dot after the ZeroSequence and before the trailing ImplicitConstant.
        /// </summary>
        private readonly TokenSequence bottomDot = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// Adds the Dot and the RepeatCount.Any ZeroSequence ahead of the trailing
        /// ImplicitConstant. The ten rules are those of the matching LocalizedCurrencyPatterns
        /// sequence without its Color rule.
        /// </summary>
        private readonly TokenSequence bottomDecimals = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// The fields are populated before this body runs. Both arrays keep the integer, dot,
        /// decimals order.
        /// </summary>
        public SealedLocalizedCurrencyPatterns()
        {
            this.TopBorders = new TokenSequence[] { this.topInteger, topDot, topDecimals };
            this.BottomBorders = new TokenSequence[] { bottomInteger, bottomDot, bottomDecimals };
        }
    }
}

/*
 * Builds top and bottom TokenRule sequences around the digit run SharpSequence, CommaSequence,
 * SharpSequence, ZeroSequence, each framed by ImplicitConstant rules and with no Color rule. Every
 * top form starts with an ImplicitConstant given 1 and ends with EscapeSpace. Every bottom form
 * starts with an ImplicitConstant given 2 and ends with an ImplicitConstant given 1. Each set has
 * integer, dot and decimals forms, and the constructor hands them to the inherited TopBorders and
 * BottomBorders. Against SharpCommaPatterns, the top forms gain a leading ImplicitConstant, and
 * the bottom forms' leading ImplicitConstant is given 2 instead of 1.
 */
namespace GrapeCity.Documents.Excel
{
    internal class GeneralNumberPatterns : RuleSetSections
    {
        /// <summary>
        /// Integer form: one ImplicitConstant rule, the digit run, then EscapeSpace.
        /// </summary>
        private readonly TokenSequence topInteger = new TokenRule[]
        {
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
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.EscapeSpace, 2)
        };

        /// <summary>
        /// Adds a ZeroSequence given RepeatCount.Any after the Dot, with EscapeSpace still last.
        /// </summary>
        private readonly TokenSequence topDecimals = new TokenRule[]
        {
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
        /// The leading ImplicitConstant here is given 2, while the one in topInteger is given 1.
        /// The sequence ends on an ImplicitConstant given 1 in place of EscapeSpace.
        /// </summary>
        private readonly TokenSequence bottomInteger = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 2),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// The Dot comes after the ZeroSequence and before the closing ImplicitConstant.
        /// </summary>
        private readonly TokenSequence bottomDot = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 2),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// The Dot and the RepeatCount.Any ZeroSequence come between the digit run and the closing
        /// ImplicitConstant.
        /// </summary>
        private readonly TokenSequence bottomDecimals = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 2),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// All six fields are initialized before this body runs. The top and bottom arrays share
        /// the integer, dot, decimals order.
        /// </summary>
        public GeneralNumberPatterns()
        {
            this.TopBorders = new TokenSequence[] { this.topInteger, topDot, topDecimals };
            this.BottomBorders = new TokenSequence[] { bottomInteger, bottomDot, bottomDecimals };
        }
    }
}

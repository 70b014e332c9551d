/*
 * Defines top and bottom TokenRule sequences around the digit run SharpSequence, CommaSequence,
 * SharpSequence, ZeroSequence, with no Color rule. Every top form ends with EscapeSpace. Every
 * bottom form is wrapped between two ImplicitConstant rules, each given 1. Each set has integer,
 * dot and decimals forms, and the constructor stores them in the inherited TopBorders and
 * BottomBorders. GeneralNumberPatterns uses the same digit run but adds a leading ImplicitConstant
 * to the top forms and gives the bottom forms' leading ImplicitConstant 2 instead of 1.
 */
namespace GrapeCity.Documents.Excel
{
    internal class SharpCommaPatterns : RuleSetSections
    {
        /// <summary>
        /// Integer form: the four rules of the digit run followed by EscapeSpace.
        /// </summary>
        private readonly TokenSequence topInteger = new TokenRule[]
        {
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
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
            new TokenRule(NumberFormatTokenKind.EscapeSpace, 2)
        };

        /// <summary>
        /// The bottom forms swap the EscapeSpace tail for an ImplicitConstant rule on each side of
        /// the digit run.
        /// </summary>
        private readonly TokenSequence bottomInteger = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// The Dot sits after the ZeroSequence and before the closing ImplicitConstant.
        /// </summary>
        private readonly TokenSequence bottomDot = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// The Dot and the RepeatCount.Any ZeroSequence sit between the digit run and the closing
        /// ImplicitConstant.
        /// </summary>
        private readonly TokenSequence bottomDecimals = new TokenRule[]
        {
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
        /// The constructor is internal, unlike the public ones on most sibling classes. Because the
        /// class itself is internal, it can be reached from exactly the same code either way. The
        /// arrays are built in integer, dot, decimals order.
        /// </summary>
        internal SharpCommaPatterns()
        {
            this.TopBorders = new TokenSequence[] { this.topInteger, topDot, topDecimals };
            this.BottomBorders = new TokenSequence[] { bottomInteger, bottomDot, bottomDecimals };
        }
    }
}

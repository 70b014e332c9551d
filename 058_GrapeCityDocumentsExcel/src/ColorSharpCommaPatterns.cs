/*
 * Builds two sets of TokenRule sequences and hands them to the inherited TopBorders and
 * BottomBorders members, a top set and a bottom set. Each set has three forms of one digit run
 * (SharpSequence, CommaSequence, SharpSequence, ZeroSequence): the run alone, the run plus a Dot
 * rule, and the run plus a Dot and a ZeroSequence given RepeatCount.Any. Every top form ends with
 * an EscapeSpace rule. Every bottom form starts with a Color rule and an ImplicitConstant rule and
 * ends with a second ImplicitConstant rule. The instance field initializers create the six arrays,
 * and the constructor then gathers them.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ColorSharpCommaPatterns : RuleSetSections
    {
        /// <summary>
        /// Integer form of the top set: the digit run followed directly by EscapeSpace, with no
        /// Dot. A TokenRule[] literal is assigned straight to a TokenSequence field, so this code
        /// depends on TokenSequence accepting a TokenRule array through an implicit conversion.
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
        /// Matches topInteger except that a Dot rule sits between the ZeroSequence and the
        /// EscapeSpace, which keeps EscapeSpace as the final rule.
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
        /// Extends topDot with a ZeroSequence given RepeatCount.Any after the Dot. That rule is the
        /// only one in the top set whose second argument is not a literal number.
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
        /// Bottom integer form. The Color and ImplicitConstant rules in front of the digit run, and
        /// the ImplicitConstant rule after it, replace the EscapeSpace that ends the top forms. No
        /// bottom form in this class contains EscapeSpace.
        /// </summary>
        private readonly TokenSequence bottomInteger = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.Color, 5),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// Adds a Dot after the ZeroSequence and before the closing ImplicitConstant, so the
        /// ImplicitConstant rule stays last.
        /// </summary>
        private readonly TokenSequence bottomDot = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.Color, 5),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
            new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
            new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
            new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
            new TokenRule(NumberFormatTokenKind.Dot, 1),
            new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// Places the Dot and the RepeatCount.Any ZeroSequence between the digit run and the
        /// closing ImplicitConstant. Apart from its head and tail rules it matches topDecimals rule
        /// for rule.
        /// </summary>
        private readonly TokenSequence bottomDecimals = new TokenRule[]
        {
            new TokenRule(NumberFormatTokenKind.Color, 5),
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
        /// Instance field initializers run before this constructor body, so all six fields already
        /// hold their arrays when they are read here.
        /// </summary>
        public ColorSharpCommaPatterns()
        {
            // Forms are listed as integer, dot, decimals. Because the this qualifier on topInteger
            // does not change which field is read, all three entries are plain instance fields.
            this.TopBorders = new TokenSequence[] { this.topInteger, topDot, topDecimals };
            // The bottom array uses the same order as the top array, so each position holds the
            // same form in both sets.
            this.BottomBorders = new TokenSequence[] { bottomInteger, bottomDot, bottomDecimals };
        }
    }
}

/*
 * Declares the token orders that a number format section may follow and files them in the four
 * border groups of its base table. All but the text sequence open with escape-space, implicit
 * constant and fill rules. After that they split into integer, integer-with-dot and decimal forms,
 * variants of those bounded by implicit constants, literal forms and a text form. Each rule pairs
 * a token kind with a count, either a small number or RepeatCount.Any, and each array becomes a
 * TokenSequence through an explicit conversion.
 */
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Holds the token sequences that the sections of a number format may follow.
    /// </summary>
    internal sealed class NumberFormatPatterns : FormatSectionsTable
    {
        /// <summary>
        /// The digit placeholders run sharp, comma, sharp, then zero, with no dot; the comma rule
        /// sits between the two sharp rules.
        /// </summary>
        private readonly TokenSequence integerPattern = (TokenSequence)new TokenRule[]
        {
            new(NumberFormatTokenKind.EscapeSpace, 2),
            new(NumberFormatTokenKind.ImplicitConstant, 1),
            new(NumberFormatTokenKind.Fill, 2),
            new(NumberFormatTokenKind.SharpSequence, 1),
            new(NumberFormatTokenKind.CommaSequence, 1),
            new(NumberFormatTokenKind.SharpSequence, 2),
            new(NumberFormatTokenKind.ZeroSequence, 1),
            new(NumberFormatTokenKind.EscapeSpace, 2)
        };

        /// <summary>
        /// Same as integerPattern, with one Dot rule before the closing escape-space.
        /// </summary>
        private readonly TokenSequence integerWithDotPattern = (TokenSequence)new TokenRule[]
        {
            new(NumberFormatTokenKind.EscapeSpace, 2),
            new(NumberFormatTokenKind.ImplicitConstant, 1),
            new(NumberFormatTokenKind.Fill, 2),
            new(NumberFormatTokenKind.SharpSequence, 1),
            new(NumberFormatTokenKind.CommaSequence, 1),
            new(NumberFormatTokenKind.SharpSequence, 2),
            new(NumberFormatTokenKind.ZeroSequence, 1),
            new(NumberFormatTokenKind.Dot, 1),
            new(NumberFormatTokenKind.EscapeSpace, 2)
        };

        /// <summary>
        /// Extends the dotted form with a zero sequence of any count after the dot.
        /// </summary>
        private readonly TokenSequence decimalPattern = (TokenSequence)new TokenRule[]
        {
            new(NumberFormatTokenKind.EscapeSpace, 2),
            new(NumberFormatTokenKind.ImplicitConstant, 1),
            new(NumberFormatTokenKind.Fill, 2),
            new(NumberFormatTokenKind.SharpSequence, 1),
            new(NumberFormatTokenKind.CommaSequence, 1),
            new(NumberFormatTokenKind.SharpSequence, 2),
            new(NumberFormatTokenKind.ZeroSequence, 1),
            new(NumberFormatTokenKind.Dot, 1),
            new(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
            new(NumberFormatTokenKind.EscapeSpace, 2)
        };

        /// <summary>
        /// Differs from integerPattern in two places: a second implicit constant after the fill,
        /// and a closing implicit constant instead of escape-space.
        /// </summary>
        private readonly TokenSequence escapedIntegerPattern = (TokenSequence)new TokenRule[]
        {
            new(NumberFormatTokenKind.EscapeSpace, 2),
            new(NumberFormatTokenKind.ImplicitConstant, 1),
            new(NumberFormatTokenKind.Fill, 2),
            new(NumberFormatTokenKind.ImplicitConstant, 1),
            new(NumberFormatTokenKind.SharpSequence, 1),
            new(NumberFormatTokenKind.CommaSequence, 1),
            new(NumberFormatTokenKind.SharpSequence, 2),
            new(NumberFormatTokenKind.ZeroSequence, 1),
            new(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// The dotted counterpart of escapedIntegerPattern: the Dot rule comes just before the
        /// closing implicit constant.
        /// </summary>
        private readonly TokenSequence escapedIntegerWithDotPattern = (TokenSequence)new TokenRule[]
        {
            new(NumberFormatTokenKind.EscapeSpace, 2),
            new(NumberFormatTokenKind.ImplicitConstant, 1),
            new(NumberFormatTokenKind.Fill, 2),
            new(NumberFormatTokenKind.ImplicitConstant, 1),
            new(NumberFormatTokenKind.SharpSequence, 1),
            new(NumberFormatTokenKind.CommaSequence, 1),
            new(NumberFormatTokenKind.SharpSequence, 2),
            new(NumberFormatTokenKind.ZeroSequence, 1),
            new(NumberFormatTokenKind.Dot, 1),
            new(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// Like escapedIntegerWithDotPattern, with an any-count zero sequence between the dot and
        /// the closing implicit constant.
        /// </summary>
        private readonly TokenSequence escapedDecimalPattern = (TokenSequence)new TokenRule[]
        {
            new(NumberFormatTokenKind.EscapeSpace, 2),
            new(NumberFormatTokenKind.ImplicitConstant, 1),
            new(NumberFormatTokenKind.Fill, 2),
            new(NumberFormatTokenKind.ImplicitConstant, 1),
            new(NumberFormatTokenKind.SharpSequence, 1),
            new(NumberFormatTokenKind.CommaSequence, 1),
            new(NumberFormatTokenKind.SharpSequence, 2),
            new(NumberFormatTokenKind.ZeroSequence, 1),
            new(NumberFormatTokenKind.Dot, 1),
            new(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
            new(NumberFormatTokenKind.ImplicitConstant, 1)
        };

        /// <summary>
        /// Holds no digit placeholders; the common lead is followed by any number of explicit
        /// constants.
        /// </summary>
        private readonly TokenSequence literalPattern = (TokenSequence)new TokenRule[]
        {
            new(NumberFormatTokenKind.EscapeSpace, 2),
            new(NumberFormatTokenKind.ImplicitConstant, 1),
            new(NumberFormatTokenKind.Fill, 2),
            new(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
            new(NumberFormatTokenKind.EscapeSpace, 2)
        };

        /// <summary>
        /// Has exactly the same rules as literalPattern, so the top group lists that order twice.
        /// </summary>
        private readonly TokenSequence alternateLiteralPattern = (TokenSequence)new TokenRule[]
        {
            new(NumberFormatTokenKind.EscapeSpace, 2),
            new(NumberFormatTokenKind.ImplicitConstant, 1),
            new(NumberFormatTokenKind.Fill, 2),
            new(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
            new(NumberFormatTokenKind.EscapeSpace, 2)
        };

        /// <summary>
        /// Like literalPattern, with an any-count question-mark sequence after the explicit
        /// constants.
        /// </summary>
        private readonly TokenSequence literalWithQuestionMarksPattern = (TokenSequence)new TokenRule[]
        {
            new(NumberFormatTokenKind.EscapeSpace, 2),
            new(NumberFormatTokenKind.ImplicitConstant, 1),
            new(NumberFormatTokenKind.Fill, 2),
            new(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
            new(NumberFormatTokenKind.QuestionMarkSequence, RepeatCount.Any),
            new(NumberFormatTokenKind.EscapeSpace, 2)
        };

        /// <summary>
        /// The one sequence without implicit constant or fill: a single At rule between two
        /// escape-space rules.
        /// </summary>
        private readonly TokenSequence textPattern = (TokenSequence)new TokenRule[]
        {
            new(NumberFormatTokenKind.EscapeSpace, 2),
            new(NumberFormatTokenKind.At, 1),
            new(NumberFormatTokenKind.EscapeSpace, 2)
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="NumberFormatPatterns"/> class.
        /// </summary>
        public NumberFormatPatterns()
        {
            // Field initializers run before this body, so each group receives built sequences
            // rather than nulls. The plain digit forms go left, their variants bounded by implicit
            // constants go right, the literal forms go top and the text form goes bottom.
            LeftBorders = new[]
            {
                integerPattern, integerWithDotPattern, decimalPattern
            };
            RightBorders = new[]
            {
                escapedIntegerPattern, escapedIntegerWithDotPattern, escapedDecimalPattern
            };
            TopBorders = new[]
            {
                literalPattern, alternateLiteralPattern, literalWithQuestionMarksPattern
            };
            BottomBorders = new[]
            {
                textPattern
            };
        }
    }
}

/*
 * Enumerations for the chart code: syntax-tree and token kinds for an expression grammar, text
 * writing modes, symbol layout, data-scale filter results and legend kinds. Values are implicit
 * except where set, and several members alias another member's value, so a switch sees them as one
 * case.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public enum SymbolLayout
    {
        Zoom,
        Stretch,
        Legend,
        fitInside,
        middleCenter
    }

    public enum SyntaxTreeKind
    {
        Add,
        Subtract,
        Multiply,
        Divide,
        Modulo,
        Conditional,
        GreaterThan,
        GreaterThanOrEqual,
        LessThan,
        LessThanOrEqual,
        Equal,
        NotEqual,
        AndAlso,
        OrElse,
        Negate,
        UnaryPlus,
        Not,
        True,
        False,
        Null,
        Number,
        String,
        At,
        ElementAccess,
        PropertyAccess,
        Parens,
        Identifier,
        /// <summary>
        /// IsTrue jumps to 83, so IsTrue through TrueLiteral take 83 to 90, while Add through
        /// Identifier take 0 to 26.
        /// </summary>
        IsTrue = 83,
        IsFalse,
        FalseLiteral,
        NullLiteral,
        NumericLiteral,
        Parenthesized,
        StringLiteral,
        TrueLiteral
    }

    public enum TextWritingMode
    {
        Horizontal,
        Vertical,
        /// <summary>
        /// Only two values exist: LeftToRight aliases Horizontal (0), and TopToBottom, VerticalRL
        /// and VerticalRl all alias Vertical (1).
        /// </summary>
        LeftToRight = Horizontal,
        TopToBottom = Vertical,
        VerticalRL = Vertical,
        VerticalRl = Vertical
    }

    public enum _DataScaleFilteredType
    {
        FilterIn,
        FilterOut,
        Empty,
        CATEGORY,
        DATETIME,
        FilteredX,
        OutOfRange,
        Unknown,
        VALUE,
        _NaN,
        included
    }

    public enum _LegendKind
    {
        PlotColor = 1,
        PlotShape = 2,
        PlotSize = 4,
        OverlayColor = 8,
        BackgroundColor = 16,
        Lightness = 32,
        /// <summary>
        /// ColorScale follows Lightness, so it is 33 and the rest run 34 to 38. Only the first six
        /// are single bits; 33 is 32 | 1, so a bit test for PlotColor also matches ColorScale.
        /// </summary>
        ColorScale,
        Points,
        Series,
        ShapeScale,
        Size,
        Slice
    }

    public enum _TokenKind
    {
        /// <summary>
        /// Unknow (0) is the default token kind and is a different value from Unknown (30) at the
        /// end.
        /// </summary>
        Unknow,
        EOF,
        True,
        False,
        Null,
        NumberLiteral,
        StringLiteral,
        Identifier,
        At,
        OpenParen,
        CloseParen,
        OpenBracket,
        CloseBracket,
        Dot,
        LessThan,
        GreaterThan,
        LessThanEqual,
        GreaterThanEqual,
        EqualsEqual,
        ExclamationEqual,
        Plus,
        Minus,
        Asterisk,
        Slash,
        Percent,
        Exclamation,
        AmpersandAmpersand,
        BarBar,
        Question,
        Colon,
        Unknown
    }
}

/*
 * Token kinds for scanning number text: start and end, digit groups, signs, fractions, exponents,
 * percent signs on either side, currency, parentheses, dates and errors.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum NumberTokenKind
    {
        TokenStart,
        Number,
        Integer,
        Decimal,
        Minus,
        Plus,
        Fraction,
        DoubleFraction,
        WhiteSpace,
        Scientific,
        LeftPercentage,
        RightPercentage,
        Currency,
        LeftParenthesis,
        RightParenthesis,
        PercentageWithDecimal,
        Date,
        Error,
        End,
    }
}

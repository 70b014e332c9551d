/*
 * Autonumber schemes for numbered text, with one member per numbering style and punctuation. The
 * value 0 is AlphaLcParenBoth, not Unspecified, which comes last, so a zeroed field selects a real
 * scheme and "no scheme" has to be set as Unspecified. Member order fixes the numeric values, so
 * inserting a member shifts every later value.
 */
namespace GrapeCity.Drawing{
    enum TextAutonumberScheme
    {
        AlphaLcParenBoth,
        AlphaUcParenBoth,
        AlphaLcParenR,
        AlphaUcParenR,
        AlphaLcPeriod,
        AlphaUcPeriod,
        ArabicParenBoth,
        ArabicParenR,
        ArabicPeriod,
        ArabicPlain,
        RomanLcParenBoth,
        RomanUcParenBoth,
        RomanLcParenR,
        RomanUcParenR,
        RomanLcPeriod,
        RomanUcPeriod,
        CircleNumDbPlain,
        CircleNumWdBlackPlain,
        CircleNumWdWhitePlain,
        ArabicDbPeriod,
        ArabicDbPlain,
        Ea1ChsPeriod,
        Ea1ChsPlain,
        Ea1ChtPeriod,
        Ea1ChtPlain,
        Ea1JpnChsDbPeriod,
        Ea1JpnKorPlain,
        Ea1JpnKorPeriod,
        Arabic1Minus,
        Arabic2Minus,
        Hebrew2Minus,
        ThaiAlphaPeriod,
        ThaiAlphaParenR,
        ThaiAlphaParenBoth,
        ThaiNumPeriod,
        ThaiNumParenR,
        ThaiNumParenBoth,
        HindiAlphaPeriod,
        HindiNumPeriod,
        HindiNumParenR,
        HindiAlpha1Period,
        Unspecified
    }
}

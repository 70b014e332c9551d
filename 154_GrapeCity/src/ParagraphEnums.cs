// The paragraph enums of ParagraphProperties, BulletFormat and TabStop (GrapeCity.Spreadsheet.cs), in the global
// namespace beside them. Declared in the order the file's element names list them (a:lvlNpPr, a:tab algn, a:buAutoNum type).

/// <summary>Which paragraph properties element a ParagraphProperties is: a:defPPr or a:lvl1pPr .. a:lvl9pPr.</summary>
internal enum ParagraphLevel : byte
{
    Default,
    Level1,
    Level2,
    Level3,
    Level4,
    Level5,
    Level6,
    Level7,
    Level8,
    Level9,
}

/// <summary>A tab stop's alignment (a:tab algn): l, ctr, r, dec.</summary>
internal enum TabAlignment : byte
{
    Left,
    Center,
    Right,
    Decimal,
}

/// <summary>The numbering scheme of an auto-numbered bullet (a:buAutoNum type), in ST_TextAutonumberScheme order; Bullet: not auto-numbered (a picture, character or no bullet).</summary>
internal enum AutoNumberType : byte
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
    Bullet,
}

/// <summary>BulletFormat.Numbering: declared there and read or set by no file, so it has no names.</summary>
internal enum NumberingOptions : byte
{
}

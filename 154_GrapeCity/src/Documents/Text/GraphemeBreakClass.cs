namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Word break classes of the Unicode text segmentation rules (values of the word break data table); r, q, m and h are other names of Other, CR, LF and Extend.
    /// </summary>
    internal enum GraphemeBreakClass
    {
        Other = 0,
        CR = 1,
        LF = 2,
        Newline = 3,
        Extend = 4,
        ZWJ = 5,
        RegionalIndicator = 6,
        Format = 7,
        Katakana = 8,
        HebrewLetter = 9,
        ALetter = 10,
        SingleQuote = 11,
        DoubleQuote = 12,
        MidNumLet = 13,
        MidLetter = 14,
        MidNum = 15,
        Numeric = 16,
        ExtendNumLet = 17,
        WSegSpace = 18,
        r = Other,
        q = CR,
        m = LF,
        h = Extend
    }
}

namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Grapheme cluster break categories (values of the grapheme break data table); m is another name of Other.
    /// </summary>
    internal enum IndicCategory
    {
        Other = 0,
        CR = 1,
        LF = 2,
        Control = 3,
        Extend = 4,
        ZWJ = 5,
        RegionalIndicator = 6,
        Prepend = 7,
        SpacingMark = 8,
        L = 9,
        V = 10,
        T = 11,
        LV = 12,
        LVT = 13,
        m = Other
    }
}

namespace GrapeCity.Documents.Svg
{
    /// <summary>
    /// FontName is zero and means a named family rather than one of the generic families.
    /// </summary>
    public enum SvgFontFamilyType
    {
        FontName = 0,
        Serif = 1,
        SansSerif = 2,
        Cursive = 3,
        Fantasy = 4,
        Monospace = 5,
        // Other names of the members above, as their callers write them.
        Specific = FontName,
    }
}

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A border line's style, numbered as the binary formats store it (dg: 1 thin .. 13 slantDashDot). Unset (0) is
    /// "not set"; None is an explicit "no line" outside the seven style bits that <see cref="All7"/> masks.
    /// </summary>
    public enum BorderLineStyle : byte
    {
        Unset = 0,
        Thin = 1,
        Medium = 2,
        Dashed = 3,
        Dotted = 4,
        Thick = 5,
        Double = 6,
        Hair = 7,
        MediumDashed = 8,
        DashDot = 9,
        MediumDashDot = 10,
        DashDotDot = 11,
        MediumDashDotDot = 12,
        SlantDashDot = 13,
        /// <summary>The style bits: non-zero for a drawn line.</summary>
        All7 = 0x7F,
        None = 0x80,
    }
}

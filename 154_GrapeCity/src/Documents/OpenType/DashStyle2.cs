namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Byte-backed dash kinds. Solid is 0, so a new or unset value means no dashing.
    /// </summary>
    internal enum DashStyle2 : byte
    {
        Solid = 0,
        Dash = 1,
        Dot = 2,
        DashDot = 3,
        DashDotDot = 4,
        Custom = 5,
        // Other names of the members above, as their callers write them.
        Ambiguous = Solid,
        Fullwidth = Dash,
        Halfwidth = Dot,
        Neutral = DashDot,
        Narrow = DashDotDot,
        Wide = Custom,
        d = DashDot,
        f = Custom,
        L = Dash,
        R = Custom,
    }
}

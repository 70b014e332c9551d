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
        Custom = 5
    }
}

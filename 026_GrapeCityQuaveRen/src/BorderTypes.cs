namespace GrapeCity.QuaveRen
{
    internal enum BorderEdges : byte
    {
        Top,
        Left,
        Right,
        Bottom
    }

    /// <summary>
    /// Maps each line style to a thickness level. Members share values, so converting a number back
    /// to this type gives only the first name for that value. Convert from BorderLineStyle by
    /// member name, not by casting.
    /// </summary>
    internal enum BorderThickness
    {
        None = 0,
        Solid = 1,
        Dash = 1,
        Dot = 1,
        DashDot = 1,
        DashDotDot = 1,
        Double = 1,
        ThickSolid = 2,
        ThickDash = 2,
        ThickDot = 2,
        ThickDashDot = 2,
        ThickDashDotDot = 2,
        ThickDouble = 2,
        ExtraThickSolid = 3
    }
}

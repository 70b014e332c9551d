namespace GrapeCity.Documents.Svg
{
    internal enum SvgMarkerUnits
    {
        StrokeWidth = 0,
        UserSpaceOnUse = 1,
        // Other names of the members above, as their callers write them.
        strokeWidth = StrokeWidth,
    }
}

namespace GrapeCity.Documents.Svg
{
    internal enum SvgMarkerUnits
    {
        StrokeWidth = 0,
        UserSpaceOnUse = 1,
    }
}

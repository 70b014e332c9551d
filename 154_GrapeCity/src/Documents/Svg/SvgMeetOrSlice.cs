namespace GrapeCity.Documents.Svg
{
    internal enum SvgMeetOrSlice
    {
        Meet = 0,
        Slice = 1,
    }
}

/*
 * Whether scaling meets or slices the viewport; Meet is zero and so the default.
 */
namespace GrapeCity.Documents.Svg
{
    public enum SvgMeetOrSlice
    {
        Meet = 0,
        Slice = 1,
    }
}

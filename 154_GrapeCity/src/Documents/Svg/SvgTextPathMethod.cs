/*
 * How text is fitted along a path; Align is zero, the default.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgTextPathMethod
    {
        Align = 0,
        Stretch = 1,
    }
}

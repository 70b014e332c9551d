/*
 * Glyph spacing along a text path; Exact is zero, the default.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgTextPathSpacing
    {
        Exact = 0,
        Auto = 1,
    }
}

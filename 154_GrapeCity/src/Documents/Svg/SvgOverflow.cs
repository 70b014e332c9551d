/*
 * Overflow modes for SVG content; Visible is zero and so the default.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgOverflow
    {
        Visible = 0,
        Hidden = 1,
        Scroll = 2,
        Auto = 3,
        Inherit = 4,
    }
}

/*
 * Visibility states for SVG content; Visible is zero, the default.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgVisibility
    {
        Visible = 0,
        Hidden = 1,
        Collapse = 2,
        Inherit = 3,
    }
}

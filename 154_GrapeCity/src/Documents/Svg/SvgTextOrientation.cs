/*
 * Glyph orientation in vertical text; Mixed is zero and so the default.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgTextOrientation
    {
        Mixed = 0,
        Upright = 1,
        Sideways = 2,
    }
}

/*
 * Font style choices; Normal is zero and so the default value.
 */
namespace GrapeCity.Documents.Svg
{
    public enum SvgFontStyle
    {
        Normal = 0,
        Italic = 1,
        Oblique = 2,
    }
}

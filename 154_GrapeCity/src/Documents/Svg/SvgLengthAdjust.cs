/*
 * How text length is fitted: by spacing alone, or by spacing and glyphs.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgLengthAdjust
    {
        Spacing = 0,
        SpacingAndGlyphs = 1,
    }
}

/*
 * Fill rules for SVG shapes; NonZero is zero and so the default.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgFillRule
    {
        NonZero = 0,
        EvenOdd = 1,
    }
}

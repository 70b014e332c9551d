/*
 * Text decoration line styles; Solid is zero and so the default.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgTextDecorationStyle
    {
        Solid = 0,
        Double = 1,
        Dotted = 2,
        Dashed = 3,
        Wavy = 4,
    }
}

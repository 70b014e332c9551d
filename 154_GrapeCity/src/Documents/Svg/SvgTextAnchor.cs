/*
 * Text anchor positions; Start is zero and so the default.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgTextAnchor
    {
        Start = 0,
        Middle = 1,
        End = 2,
    }
}

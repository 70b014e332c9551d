/*
 * Text direction; LeftToRight is zero and so the default.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgTextDirection
    {
        LeftToRight = 0,
        RightToLeft = 1,
    }
}

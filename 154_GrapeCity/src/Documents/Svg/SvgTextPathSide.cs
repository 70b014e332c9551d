/*
 * Which side of a path text is placed; Left is zero.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgTextPathSide
    {
        Left = 0,
        Right = 1,
    }
}

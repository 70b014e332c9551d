/*
 * Coordinate system for SVG units; UserSpaceOnUse is zero, the default.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgUnitType
    {
        UserSpaceOnUse = 0,
        ObjectBoundingBox = 1,
    }
}

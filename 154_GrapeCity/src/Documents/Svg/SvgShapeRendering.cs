/*
 * Shape rendering hints; Auto is zero and so the default.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgShapeRendering
    {
        Auto = 0,
        OptimizeSpeed = 1,
        CrispEdges = 2,
        GeometricPrecision = 3,
    }
}

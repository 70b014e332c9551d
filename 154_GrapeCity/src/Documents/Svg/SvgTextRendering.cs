/*
 * Text rendering hints; Auto is zero and so the default.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgTextRendering
    {
        Auto = 0,
        OptimizeSpeed = 1,
        OptimizeLegibility = 2,
        GeometricPrecision = 3,
    }
}

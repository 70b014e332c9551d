/*
 * Image rendering hints; Auto is zero and so the default.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgImageRendering
    {
        Auto = 0,
        OptimizeQuality = 1,
        OptimizeSpeed = 2,
    }
}

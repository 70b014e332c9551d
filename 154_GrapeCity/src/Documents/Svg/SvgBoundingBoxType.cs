/*
 * Which box an SVG element is measured by: object, stroke or decorated.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgBoundingBoxType
    {
        Object = 0,
        Stroke = 1,
        Decorated = 2,
    }
}
